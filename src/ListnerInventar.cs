using UnityEngine;

/// <summary>
/// Completes the current quest step once the player's weapon inventory differs from its state when
/// this component started.
/// </summary>
public class ListnerInventar : MonoBehaviour
{
    /// <summary>
    /// Counts captured in Start; Update compares against these and never refreshes them.
    /// </summary>
    private int ak;
    private int pist;
    private int knife;
    private int rpg;
    private int shotg;
    void Start()
    {
        ak = CharParameters_Kostil.inst.InventarAk47;
        pist = CharParameters_Kostil.inst.InventarDEgal;
        knife = CharParameters_Kostil.inst.InventarKnife;
        rpg = CharParameters_Kostil.inst.InventarRPG;
        shotg = CharParameters_Kostil.inst.InventarShotgun;

        AchievementsManager.AddGold(100);
    }

    // Update is called once per frame
    void Update()
    {
        // Any change, up or down, in any of the five counts completes the quest once; removing this
        // component stops repeated completion.
        if (ak != CharParameters_Kostil.inst.InventarAk47 || pist != CharParameters_Kostil.inst.InventarDEgal || knife != CharParameters_Kostil.inst.InventarKnife || rpg != CharParameters_Kostil.inst.InventarRPG || shotg != CharParameters_Kostil.inst.InventarShotgun)
        {
            FindObjectOfType<BaseQuest>().Completed(true);
            Destroy(this);
        }
    }
}
