using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A character's health. Every character is in charlifes from Awake until it is destroyed.
/// </summary>
public class CharLife : MonoBehaviour
{
    public static List<CharLife> charlifes = new List<CharLife>();

    public float health = 100f;

    void Awake()
    {
        charlifes.Add(this);
    }

    void OnDestroy()
    {
        charlifes.Remove(this);
    }

    /// <summary>
    /// source is what dealt the damage: a character, a weapon or a car. A dead character takes no more.
    /// </summary>
    public void Damage(float damage, GameObject source)
    {
        if (health <= 0)
            return;

        health -= damage;
        NPCEventMaster.Instance.NPCDamaged(this, source);

        if (health <= 0)
            NPCEventMaster.Instance.NPCDied(this);
    }
}
