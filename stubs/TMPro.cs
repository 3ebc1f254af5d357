// Stand-in for TextMeshPro's text component (not TextMeshPro itself): the text it holds and how it looks.
using UnityEngine;

namespace TMPro
{
    public class TMP_Text : Component
    {
        public string text = "";
        public float fontSize = 36f;
        public Color faceColor = Color.white;

        public void SetText(string sourceText)
        {
            text = sourceText;
        }

        public void SetText(string sourceText, bool syncTextInputBox)
        {
            text = sourceText;
        }
    }
}
