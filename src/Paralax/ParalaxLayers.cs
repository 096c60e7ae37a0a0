/*
 * Serializable parallax data: a depth zone given as a minimum and maximum float, and a named child
 * sprite with its local 2D position.
 */
using UnityEngine;

namespace Paralax
{
    [System.Serializable]
    public struct DepthZones
    {
        public float min;
        public float max;
    }

    [System.Serializable]
    public struct ChildTexture
    {
        [UnityEngine.SerializeField]
        public string name;
        [UnityEngine.SerializeField]
        public Vector2 localChildPos;
        [UnityEngine.SerializeField]
        public Sprite childTexture;

    }
}
