using UnityEngine;

/// <summary>
/// Marks a car's root, beside its RCC_CarControllerV3 and Rigidbody.
/// </summary>
public class CarLife : MonoBehaviour
{
}
