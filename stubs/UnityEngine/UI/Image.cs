// Stand-in for Unity UI's Image: keeps its sprite (colour and enabled come from Graphic and Behaviour).
using System;

namespace UnityEngine.UI
{
    public class Image : MaskableGraphic
    {
        [SerializeField] private Sprite _sprite;

        public Sprite sprite
        {
            get { return _sprite; }
            set { _sprite = value; }
        }
    }
}
