// Stand-in for Unity's UnityEngine.UI Button and Image (held values and click listeners; nothing is drawn).
using UnityEngine.Events;

namespace UnityEngine.UI
{
    public class Button : Behaviour
    {
        // Listeners added at run time belong to this button only, so the event is not copied by Instantiate.
        public UnityEvent onClick { get; } = new UnityEvent();
    }

    public class Image : Behaviour
    {
        public Color color = Color.white;
    }
}
