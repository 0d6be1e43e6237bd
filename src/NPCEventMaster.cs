using System;
using UnityEngine;

/// <summary>
/// Tells every NPC when a character is damaged or dies. Instance is null once this is destroyed.
/// </summary>
public class NPCEventMaster : MonoBehaviour
{
    public static NPCEventMaster Instance;

    public event Action<CharLife, GameObject> OnNPCDamaged;
    public event Action<CharLife> OnNPCDied;

    void Awake()
    {
        Instance = this;
    }

    public void NPCDamaged(CharLife victim, GameObject source)
    {
        OnNPCDamaged?.Invoke(victim, source);
    }

    public void NPCDied(CharLife victim)
    {
        OnNPCDied?.Invoke(victim);
    }
}
