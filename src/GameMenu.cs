using UnityEngine;

/// <summary>
/// The HUD's menu, on a Canvas.
/// </summary>
public class GameMenu : MonoBehaviour
{
    public static GameMenu Instance;

    void Awake()
    {
        Instance = this;
    }
}
