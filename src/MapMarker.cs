using UnityEngine;

/// <summary>
/// A marker on the map that keeps to its target's position.
/// </summary>
public class MapMarker : MonoBehaviour
{
    public Transform target;

    void Update()
    {
        if (target)
            transform.position = target.position;
    }
}
