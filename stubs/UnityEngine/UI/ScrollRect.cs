// Stand-in for Unity UI's ScrollRect: keeps its content and horizontal normalised scroll position (nothing is scrolled).
using System;

namespace UnityEngine.UI
{
    [RequireComponent(typeof(RectTransform))]
    public class ScrollRect : MonoBehaviour
    {
        public RectTransform content;

        [SerializeField] private float _horizontalNormalizedPosition;

        public float horizontalNormalizedPosition
        {
            get { return _horizontalNormalizedPosition; }
            set { _horizontalNormalizedPosition = value; }
        }
    }
}
