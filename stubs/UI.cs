// Stand-in for Unity's UI and events, not Unity itself: what the game's scripts set and call.
using UnityEngine.Events;

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);

    public abstract class UnityEventBase { }

    public class UnityEvent : UnityEventBase
    {
        private UnityAction calls;

        public void AddListener(UnityAction call) { calls += call; }
        public void Invoke() { calls?.Invoke(); }
    }

    public class UnityEvent<T0> : UnityEventBase
    {
        private UnityAction<T0> calls;

        public void AddListener(UnityAction<T0> call) { calls += call; }
        public void Invoke(T0 arg0) { calls?.Invoke(arg0); }
    }
}

namespace UnityEngine.UI
{
    public class Graphic : Behaviour
    {
        public Color color = Color.white;
    }

    public class Text : Graphic
    {
        public string text = "";
    }

    public class Image : Graphic { }

    public struct ColorBlock
    {
        public Color normalColor;
    }

    /// <summary>A press is onClick.Invoke().</summary>
    public class Button : Behaviour
    {
        /// <summary>
        /// There is no interactable flag here, so nothing blocks a press; a Unity button ignores
        /// presses while it is inactive or not interactable.
        /// </summary>
        public UnityEvent onClick = new UnityEvent();
        public ColorBlock colors = new ColorBlock { normalColor = Color.white };
    }
}
