/*
 * Holds a square table of relation values between NPC fractions, loaded from a resource named
 * "FractionMap" or created empty if none is found. Instance also resizes the table to the number
 * of NPCFraction values.
 */
using UnityEngine;

public class FractionMap : ScriptableObject 
{
    private static FractionMap instance;
    public static FractionMap Instance
    {
        get
        {
            if(instance == null)
            {
                instance = Resources.Load<FractionMap>("FractionMap");
            }

            if(instance == null)
            {
                instance = FractionMap.CreateInstance<FractionMap>();
            }

			int counts = System.Enum.GetNames(typeof(NPCFraction)).Length;

            // A missing table or one of a different size is replaced with a new one, which
            // discards any stored relations and sets all of them to 0.
            if (instance.fractions == null || instance.fractions.GetLength(0) != counts)
                instance.fractions = new int[counts, counts];

            return instance;
        }
    }

    public int[,] fractions;

    private FractionMap() { }

    void Awake()
    {

    }

    /// <summary>
    /// Looks up the value stored for the ordered pair (a, b), so relations need not be symmetric.
    /// </summary>
    public int GetRelation(NPCFraction a, NPCFraction b)
    {
        return fractions[(int)a, (int)b];
    }

    public void SetRelation(NPCFraction a, NPCFraction b, int relation)
    {
        fractions[(int)a, (int)b] = relation;
    }
}
