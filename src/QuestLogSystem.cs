using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The quest log on screen: each entry is its author's line and its text under it, in rich text colours.
/// </summary>
public class QuestLogSystem : MonoBehaviour
{
    public static QuestLogSystem Instance;

    [SerializeField] private Text logText;

    void Awake()
    {
        Instance = this;
    }

    public void AddEntry(string text, Color textColor, string author, Color authorColor)
    {
        string entry = Colored(author, authorColor) + "\n" + Colored(text, textColor);
        logText.text = logText.text.Length == 0 ? entry : logText.text + "\n" + entry;
    }

    private static string Colored(string text, Color color)
    {
        return string.Format("<color=#{0:X2}{1:X2}{2:X2}>{3}</color>", (int)(color.r * 255), (int)(color.g * 255), (int)(color.b * 255), text);
    }
}
