using UnityEngine;

/// <summary>
/// A weapon held as a child object of its character.
/// </summary>
public class Weapon : MonoBehaviour
{
    public float damage = 25f;
}
