// A plain stand-in for Unity's UI (UnityEngine.UI): only what the game's scripts and its start use; nothing is drawn.
using System.Collections.Generic;

namespace UnityEngine.UI
{
    public class Image : Component
    {
        public Sprite sprite;
    }

    public class Text : Component
    {
        public string text = "";
        public float lineSpacing = 1;
        public int resizeTextMaxSize = 40;
    }

    public class Button : Component
    {
        public bool interactable = true;
        public ButtonClickedEvent onClick = new ButtonClickedEvent();

        public class ButtonClickedEvent
        {
            readonly List<System.Action> listeners = new List<System.Action>();
            public void AddListener(System.Action call) => listeners.Add(call);
            public void RemoveAllListeners() => listeners.Clear();
            public void Invoke() => listeners.ForEach(call => call());
        }
    }
}
