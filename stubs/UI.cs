// Stand-in for the Unity engine's UI (UnityEngine.UI) and TextMesh Pro (TMPro): graphics that hold
// their text, sprite and colour, and buttons whose onClick runs its listeners.
using System;
using System.Collections.Generic;

namespace UnityEngine.UI
{
    public class Graphic : Behaviour
    {
        public Color color { get; set; } = Color.white;
        public RectTransform rectTransform => transform as RectTransform;
    }

    public class Text : Graphic
    {
        public string text { get; set; }
    }

    public class Image : Graphic
    {
        public Sprite sprite { get; set; }
    }

    public class Button : Behaviour
    {
        public ButtonClickedEvent onClick { get; private set; } = new ButtonClickedEvent();

        public class ButtonClickedEvent
        {
            readonly List<Action> calls = new List<Action>();
            public void AddListener(Action call) => calls.Add(call);
            public void Invoke()
            {
                foreach (Action call in calls.ToArray()) call();
            }
        }

        /// <summary> A copy starts with no listeners, as a runtime listener is not copied. </summary>
        internal override void Cloned() => onClick = new ButtonClickedEvent();
    }
}

namespace TMPro
{
    public class TMP_Text : UnityEngine.UI.Graphic
    {
        public string text { get; set; }
    }
}
