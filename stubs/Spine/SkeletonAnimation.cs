// Stand-in for spine-unity's SkeletonAnimation (a skeleton in the world, drawn by a MeshRenderer) and
// SkeletonGraphic (a skeleton in the UI, on a RectTransform). Both build a Skeleton and an AnimationState from
// their SkeletonDataAsset in Initialize (called in Awake), and advance the state by Time.deltaTime every Update.
using System;
using UnityEngine;
using UnityEngine.UI;

namespace Spine.Unity
{
    [RequireComponent(typeof(MeshRenderer))]
    public class SkeletonAnimation : MonoBehaviour
    {
        public SkeletonDataAsset skeletonDataAsset;

        [NonSerialized] private SkeletonInstance _instance;

        /// <summary>As in spine-unity, reading the skeleton initialises the component first if needed.</summary>
        public Skeleton skeleton
        {
            get
            {
                Initialize(false);
                return _instance == null ? null : _instance.skeleton;
            }
        }

        public Skeleton Skeleton { get { return skeleton; } }

        public Spine.AnimationState state
        {
            get
            {
                Initialize(false);
                return _instance == null ? null : _instance.state;
            }
        }

        public Spine.AnimationState AnimationState { get { return state; } }

        /// <summary>Builds the skeleton and state from skeletonDataAsset; with overwrite false it keeps a valid one.</summary>
        public void Initialize(bool overwrite)
        {
            if (_instance == null || overwrite)
            {
                _instance = SkeletonInstance.Build(skeletonDataAsset);
            }
        }

        protected virtual void Awake()
        {
            Initialize(false);
        }

        protected virtual void Update()
        {
            if (_instance != null)
            {
                _instance.Step();
            }
        }
    }

    public class SkeletonGraphic : MaskableGraphic
    {
        public SkeletonDataAsset skeletonDataAsset;

        [NonSerialized] private SkeletonInstance _instance;

        /// <summary>Null until the component has initialised (its Awake, or an Initialize call).</summary>
        public Skeleton Skeleton { get { return _instance == null ? null : _instance.skeleton; } }

        public Spine.AnimationState AnimationState { get { return _instance == null ? null : _instance.state; } }

        public void Initialize(bool overwrite)
        {
            if (_instance == null || overwrite)
            {
                _instance = SkeletonInstance.Build(skeletonDataAsset);
            }
        }

        protected virtual void Awake()
        {
            Initialize(false);
        }

        protected virtual void Update()
        {
            if (_instance != null)
            {
                _instance.Step();
            }
        }
    }

    /// <summary>The skeleton and animation state that both components build from their asset and step each frame.</summary>
    internal sealed class SkeletonInstance
    {
        public Skeleton skeleton;
        public Spine.AnimationState state;

        public static SkeletonInstance Build(SkeletonDataAsset asset)
        {
            if (asset == null)
            {
                return null;
            }
            SkeletonData data = asset.GetSkeletonData(false);
            return new SkeletonInstance { skeleton = new Skeleton(data), state = new Spine.AnimationState(data) };
        }

        public void Step()
        {
            state.Update(Time.deltaTime);
            state.Apply(skeleton);
        }
    }
}
