/*
 * Holds up to four zone sprites for an item and yields the zones that have a sprite in shuffled
 * order, using each one once before any repeats.
 */
using System.Collections.Generic;
using UnityEngine;
using System;
using static Background;

namespace Paralax
{
    [Serializable]
    public struct ZoneTextures
    {
        [SerializeField] public Sprite zone0Texture;
        [SerializeField] public Sprite zone1Texture;
        [SerializeField] public Sprite zone2Texture;
        [SerializeField] public Sprite zone3Texture;

        [HideInInspector][SerializeField] private List<Z_OrderZone> _zoneList;

        public List<Z_OrderZone> ZoneList
        {
            get
            {
                // Built on first read and then cached; a zone is listed only if its sprite is set,
                // in order 0 to 3, so sprite changes made while the list is non-empty are not
                // picked up.
                if(_zoneList.Count == 0)
                {
                    if (zone0Texture != null)
                    {
                        _zoneList.Add(Z_OrderZone.ZONE_0);
                    }

                    if (zone1Texture != null)
                    {
                        _zoneList.Add(Z_OrderZone.ZONE_1);
                    }

                    if (zone2Texture != null)
                    {
                        _zoneList.Add(Z_OrderZone.ZONE_2);
                    }

                    if (zone3Texture != null)
                    {
                        _zoneList.Add(Z_OrderZone.ZONE_3);
                    }
                }
                return _zoneList;
            }
        }

        [SerializeField] [HideInInspector]
        private List<int> _cycledIDs;

        public Z_OrderZone CycledZone
        {
            get
            {
                if (_cycledIDs.Count == 0)
                {
                    // The pool holds positions in ZoneList, not zone values: with sprites only in
                    // zones 1 and 3, ids 0 and 1 map to ZONE_1 and ZONE_3.
                    for (int i = 0; i < ZoneList.Count; i++)
                    {
                        _cycledIDs.Add(i);
                    }
                }
                
                int id = _cycledIDs[UnityEngine.Random.Range(0, _cycledIDs.Count)];
                _cycledIDs.RemoveAt(_cycledIDs.FindIndex(e => e == id));

                return ZoneList[id];
            }
        }
    }
}
