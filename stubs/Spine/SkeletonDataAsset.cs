// Stand-in for spine-unity's SkeletonDataAsset and AtlasAssetBase. There are no exported .json/.atlas files:
// the game's scene builder fills the asset's public lists with placeholder data (skin, bone and slot names,
// and each animation's duration in seconds), from which GetSkeletonData builds the SkeletonData.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Spine.Unity
{
    public class SkeletonDataAsset : UnityEngine.Object
    {
        public AtlasAssetBase[] atlasAssets = new AtlasAssetBase[0];

        /// <summary>Not in spine-unity: placeholder data set by the scene builder.</summary>
        public List<string> skinNames = new List<string>();
        public List<string> boneNames = new List<string>();
        public List<string> slotNames = new List<string>();
        public Dictionary<string, float> animationDurations = new Dictionary<string, float>();

        [NonSerialized] private SkeletonData _skeletonData;

        /// <summary>Drops the loaded SkeletonData, so the next GetSkeletonData reads the lists again.</summary>
        public void Clear()
        {
            _skeletonData = null;
        }

        /// <summary>The SkeletonData built from the lists (once, until Clear).</summary>
        public SkeletonData GetSkeletonData(bool quiet)
        {
            if (_skeletonData == null)
            {
                SkeletonData data = new SkeletonData();
                data.Name = name;
                data.SkinNames.AddRange(skinNames);
                data.BoneNames.AddRange(boneNames);
                data.SlotNames.AddRange(slotNames);
                foreach (KeyValuePair<string, float> pair in animationDurations)
                {
                    data.Animations.Add(new Animation(pair.Key, pair.Value));
                }
                _skeletonData = data;
            }
            return _skeletonData;
        }
    }

    /// <summary>The atlas (textures and materials) a skeleton draws with; nothing is loaded, so Clear has nothing to drop.</summary>
    public class AtlasAssetBase : UnityEngine.Object
    {
        public virtual void Clear()
        {
        }
    }
}
