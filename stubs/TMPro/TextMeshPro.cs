// Stand-in for TextMesh Pro's TextMeshProUGUI, TextMeshPro and TMP_InputValidator (held text and color; nothing is drawn).
using UnityEngine;

namespace TMPro
{
    public class TextMeshProUGUI : Behaviour
    {
        public string text = "";
        public Color color = Color.white;
    }

    public class TextMeshPro : Behaviour
    {
        public string text = "";
        public Color color = Color.white;
    }

    public abstract class TMP_InputValidator
    {
        // Returns the character to insert (or '\0' to refuse it) and moves the caret pos.
        public abstract char Validate(ref string text, ref int pos, char ch);
    }
}
