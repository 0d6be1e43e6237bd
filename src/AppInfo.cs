using UnityEngine;

public class AppInfo
{
    public static readonly AppInfo Instance = new AppInfo();

    /// <summary>Pausing stops the game's time; clearing it lets time go on.</summary>
    public bool Pause
    {
        get { return Time.timeScale == 0f; }
        set { Time.timeScale = value ? 0f : 1f; }
    }
}
