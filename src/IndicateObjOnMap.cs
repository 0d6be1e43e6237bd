using UnityEngine;

/// <summary>
/// Puts a marker for its object on the map; the marker shows its own object until told another target.
/// </summary>
public class IndicateObjOnMap : MonoBehaviour
{
    public MapMarker Mark;

    void Awake()
    {
        Mark = new GameObject("Mark " + name).AddComponent<MapMarker>();
        Mark.target = transform;
    }
}
