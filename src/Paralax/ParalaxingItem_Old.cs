/*
 * Defines the data for parallax scenery: a zone groups item wrappers and draws items from them,
 * each item carries its randomization ranges, and MinMaxPoint holds one min/max pair. A zone's
 * CycledItem shuffles across its wrappers the same way each wrapper shuffles across its own items,
 * so picks are spread evenly at both levels.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

namespace Paralax
{
    [Serializable]
    public struct ParalaxZone
    {
        [SerializeField] public string name;
        [SerializeField] public MinMaxPoint length;
        [SerializeField] public ParalaxItemWrapper[] items;

        [HideInInspector] [SerializeField] private List<int> _cycledIDs;
        public ParalaxingItem CycledItem
        {
            get
            {
                // Refills the index pool once all wrappers have been used; with 4 wrappers it
                // holds 0 to 3 and empties again after four reads.
                if (_cycledIDs.Count == 0)
                {
                    for (int i = 0; i < items.Length; i++)
                    {
                        _cycledIDs.Add(i);
                    }
                }

                int id = _cycledIDs[UnityEngine.Random.Range(0, _cycledIDs.Count)];
                _cycledIDs.RemoveAt(_cycledIDs.FindIndex(e => e == id));

                return items[id].CycledItem;
            }
        }

        public ParalaxingItem[] RandomItem
        {
            get
            {
                // Unlike CycledItem, this picks a wrapper with no memory of earlier picks and
                // returns all of that wrapper's ParalaxingItem components.
                return items[UnityEngine.Random.Range(0, items.Length)]
                    .GetComponents<ParalaxingItem>();
            }
        }
    }
	
	
    [RequireComponent(typeof(ParalaxItemWrapper))]
    public class ParalaxingItem : MonoBehaviour
    {
        public string name;

        public ZoneTextures textureVarients;
        public ChildTexture[] children;
        public bool isPreFlipped = false;
        public bool isFlipable;
        [Range(0, 255)]
        public int alpha = 255;

        public MinMaxPoint scale;
        public MinMaxPoint rotation;

        public bool useMinMaxPosition;
        public MinMaxPoint positionX;

        public Material mat;
        public Shader shader;

        [HideInInspector]
        public int countOnGameObject;
    }
	
	
    /// <summary>
    /// Struct for setting max and min values for randomization.
    /// </summary>
    [Serializable]
    public struct MinMaxPoint
    {
        public float min;
        public float max;

        /// <summary>
        /// Width of the interval, for example min 2 and max 5 give 3.
        /// </summary>
        public float Range { get { return max - min; } }

        public bool ContainsPoint(float point)
        {
            // Both ends count as inside.
            return point >= min && point <= max;
        }
    }
}
