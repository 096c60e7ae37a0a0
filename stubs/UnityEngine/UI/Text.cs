// Stand-in for Unity UI's Text: keeps the string, colour and font size (no text is laid out or drawn).
using System;

namespace UnityEngine.UI
{
    public class Text : MaskableGraphic
    {
        [SerializeField] private string _text = "";
        [SerializeField] private int _fontSize = 14;

        public virtual string text
        {
            get { return _text; }
            set { _text = value ?? ""; }
        }

        public int fontSize
        {
            get { return _fontSize; }
            set { _fontSize = value; }
        }
    }
}
