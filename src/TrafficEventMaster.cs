using System;
using UnityEngine;

/// <summary>
/// Tells every NPC when a character gets into or out of a car. Instance is null once this is destroyed.
/// </summary>
public class TrafficEventMaster : MonoBehaviour
{
    public static TrafficEventMaster Instance;

    public event Action<CharLife, CarLife> OnGetInTheCar;
    public event Action<CharLife, CarLife> OnGetOutTheCar;

    void Awake()
    {
        Instance = this;
    }

    public void GetInTheCar(CharLife charLife, CarLife carLife)
    {
        OnGetInTheCar?.Invoke(charLife, carLife);
    }

    public void GetOutTheCar(CharLife charLife, CarLife carLife)
    {
        OnGetOutTheCar?.Invoke(charLife, carLife);
    }
}
