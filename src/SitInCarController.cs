using UnityEngine;

/// <summary>
/// A character's seat: the car it sits in, or null.
/// </summary>
public class SitInCarController : MonoBehaviour
{
    public RCC_CarControllerV3 Vehicle;
}
