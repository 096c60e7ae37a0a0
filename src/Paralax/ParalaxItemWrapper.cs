/*
 * Hands out the ParalaxingItem components on this GameObject in shuffled order, returning each one
 * once before any repeats.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Paralax
{
    /// <summary>
    /// Used to make sure that there is only one obj at a time
    /// That contains ParalaxingItem scripts
    /// </summary>
    [Serializable]
    [DisallowMultipleComponent]
    public class ParalaxItemWrapper : MonoBehaviour
    {
        [ReadOnly]
        public int paralaxItemCount;

        private ParalaxingItem[] items = new ParalaxingItem[0];
        private List<int> _cycledIDs = new List<int>();

        public ParalaxingItem CycledItem
        {
            get
            {
                // When the pool of unused indices is empty, it is refilled with every index; the
                // components are fetched only on the first refill and kept afterwards.
                if(_cycledIDs.Count == 0)
                {
                    if (items.Length == 0)
                    {
                        items = new ParalaxingItem[paralaxItemCount];
                        items = gameObject.GetComponents<ParalaxingItem>();

                        if (items.Length == 0)
                            throw new ArgumentException("No paralxing items found in " + gameObject.name);
                    }

                    for (int i = 0; i < items.Length; i++)
                    {
                        _cycledIDs.Add(i);
                    }
                }

                // Random.Range with int bounds excludes the upper one, so with three indices left
                // it picks position 0, 1 or 2, and that index is then removed from the pool.
                int id = _cycledIDs[UnityEngine.Random.Range(0, _cycledIDs.Count)];
                _cycledIDs.RemoveAt(_cycledIDs.FindIndex(e => e == id));

                return items[id];
            }
        }
    }
}
