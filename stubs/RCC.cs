// Stand-in for the car-controller asset's classes that the game's scripts use, not the asset itself:
// the car is driven through its Rigidbody's velocity, and the car camera only names its car.
using UnityEngine;

public class RCC_CarControllerV3 : MonoBehaviour
{
    public bool AIController;
}

public class RCC_Camera : MonoBehaviour
{
    public RCC_CarControllerV3 playerCar;
}
