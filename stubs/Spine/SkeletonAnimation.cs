// Stand-in for spine-unity's SkeletonAnimation (a skeleton in the world, drawn by a MeshRenderer) and
// SkeletonGraphic (a skeleton in the UI, on a RectTransform). Both build a Skeleton and an AnimationState from
// their SkeletonDataAsset in Initialize (called in Awake), and advance the state by Time.deltaTime every Update.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Spine.Unity
{
    [RequireComponent(typeof(MeshRenderer))]
    public class SkeletonAnimation : MonoBehaviour
    {
        public SkeletonDataAsset skeletonDataAsset;

        [NonSerialized] private Skeleton _skeleton;
        [NonSerialized] private Spine.AnimationState _state;

        /// <summary>As in spine-unity, reading the skeleton initialises the component first if needed.</summary>
        public Skeleton skeleton
        {
            get
            {
                Initialize(false);
                return _skeleton;
            }
        }

        public Skeleton Skeleton { get { return skeleton; } }

        public Spine.AnimationState state
        {
            get
            {
                Initialize(false);
                return _state;
            }
        }

        public Spine.AnimationState AnimationState { get { return state; } }

        public bool valid { get { return _skeleton != null; } }

        /// <summary>Builds the skeleton and state from skeletonDataAsset; with overwrite false it keeps a valid one.</summary>
        public void Initialize(bool overwrite)
        {
            if (valid && !overwrite)
            {
                return;
            }
            _skeleton = null;
            _state = null;
            if (skeletonDataAsset == null)
            {
                return;
            }
            SkeletonData data = skeletonDataAsset.GetSkeletonData(false);
            _skeleton = new Skeleton(data);
            _state = new Spine.AnimationState(data);
        }

        protected virtual void Awake()
        {
            Initialize(false);
        }

        protected virtual void Update()
        {
            if (!valid)
            {
                return;
            }
            _state.Update(Time.deltaTime);
            _state.Apply(_skeleton);
        }
    }

    public class SkeletonGraphic : MaskableGraphic
    {
        public SkeletonDataAsset skeletonDataAsset;

        [NonSerialized] private Skeleton _skeleton;
        [NonSerialized] private Spine.AnimationState _state;

        /// <summary>Null until the component has initialised (its Awake, or an Initialize call).</summary>
        public Skeleton Skeleton { get { return _skeleton; } }

        public Spine.AnimationState AnimationState { get { return _state; } }

        public bool IsValid { get { return _skeleton != null; } }

        public void Initialize(bool overwrite)
        {
            if (IsValid && !overwrite)
            {
                return;
            }
            _skeleton = null;
            _state = null;
            if (skeletonDataAsset == null)
            {
                return;
            }
            SkeletonData data = skeletonDataAsset.GetSkeletonData(false);
            _skeleton = new Skeleton(data);
            _state = new Spine.AnimationState(data);
        }

        protected virtual void Awake()
        {
            Initialize(false);
        }

        protected virtual void Update()
        {
            if (!IsValid)
            {
                return;
            }
            _state.Update(Time.deltaTime);
            _state.Apply(_skeleton);
        }
    }
}
