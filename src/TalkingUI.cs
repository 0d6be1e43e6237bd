using UnityEngine;

/// <summary>
/// The talking panel, on a Canvas; its next button steps the talk.
/// </summary>
public class TalkingUI : MonoBehaviour
{
    private static TalkingUI instance;

    void Awake()
    {
        instance = this;
    }

    public static void Show()
    {
        instance.GetComponent<Canvas>().enabled = true;
    }

    public static void Hide()
    {
        instance.GetComponent<Canvas>().enabled = false;
    }
}
