// Stand-in for the ProCamera2D camera plug-in (Com.LuisPedroFonseca.ProCamera2D): ProCamera2D, CameraTarget and
// the ForwardFocus, NumericBoundaries and LimitDistance extensions. Plain following, no smoothing: in LateUpdate,
// while enabled and with a target, the camera's y becomes the targets' y (weighted by vertical influence) plus
// their TargetOffset.y plus OverallOffset.y, never below BottomBoundary + orthographicSize when the
// NumericBoundaries extension on the same object uses a bottom boundary. Forward focus moves nothing here.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Com.LuisPedroFonseca.ProCamera2D
{
    [Serializable]
    public class CameraTarget
    {
        public Transform TargetTransform;
        public float TargetInfluenceH = 1f;
        public float TargetInfluenceV = 1f;
        public Vector2 TargetOffset;
    }

    public class ProCamera2D : MonoBehaviour
    {
        private static ProCamera2D _instance;

        /// <summary>The ProCamera2D of the scene (the last one awoken, else the first one found).</summary>
        public static ProCamera2D Instance
        {
            get
            {
                if (_instance == null)
                {
                    _instance = FindObjectOfType<ProCamera2D>();
                    if (_instance == null)
                    {
                        throw new InvalidOperationException("ProCamera2D does not exist.");
                    }
                }
                return _instance;
            }
        }

        public List<CameraTarget> CameraTargets = new List<CameraTarget>();

        public Vector2 OverallOffset;

        protected virtual void Awake()
        {
            _instance = this;
        }

        /// <summary>Follows the transform from now on (duration is ignored: no blending here).</summary>
        public CameraTarget AddCameraTarget(Transform targetTransform, float targetInfluenceH = 1f, float targetInfluenceV = 1f, float duration = 0f, Vector2 targetOffset = default(Vector2))
        {
            CameraTarget target = new CameraTarget
            {
                TargetTransform = targetTransform,
                TargetInfluenceH = targetInfluenceH,
                TargetInfluenceV = targetInfluenceV,
                TargetOffset = targetOffset
            };
            CameraTargets.Add(target);
            return target;
        }

        public void RemoveCameraTarget(Transform targetTransform, float duration = 0f)
        {
            for (int i = CameraTargets.Count - 1; i >= 0; i--)
            {
                if (CameraTargets[i].TargetTransform == targetTransform)
                {
                    CameraTargets.RemoveAt(i);
                }
            }
        }

        /// <summary>The first target following that transform, or null.</summary>
        public CameraTarget GetCameraTarget(Transform targetTransform)
        {
            foreach (CameraTarget target in CameraTargets)
            {
                if (target.TargetTransform == targetTransform)
                {
                    return target;
                }
            }
            return null;
        }

        protected virtual void LateUpdate()
        {
            float influence = 0f;
            float weightedY = 0f;
            foreach (CameraTarget target in CameraTargets)
            {
                if (target.TargetTransform == null)
                {
                    continue;
                }
                influence += target.TargetInfluenceV;
                weightedY += (target.TargetTransform.position.y + target.TargetOffset.y) * target.TargetInfluenceV;
            }
            if (influence <= 0f)
            {
                return;
            }
            float y = weightedY / influence + OverallOffset.y;

            ProCamera2DNumericBoundaries boundaries = GetComponent<ProCamera2DNumericBoundaries>();
            if (boundaries != null && boundaries.enabled && boundaries.UseBottomBoundary)
            {
                Camera cam = GetComponent<Camera>();
                float halfHeight = cam != null ? cam.orthographicSize : 0f;
                y = Mathf.Max(y, boundaries.BottomBoundary + halfHeight);
            }

            Vector3 position = transform.position;
            transform.position = new Vector3(position.x, y, position.z);
        }
    }

    /// <summary>Focus margins (fractions of the screen); kept, but they move nothing here.</summary>
    public class ProCamera2DForwardFocus : MonoBehaviour
    {
        public float TopFocus = .3f;
        public float BottomFocus = .3f;
    }

    /// <summary>Read by ProCamera2D on the same object: the camera's bottom edge stays at or above BottomBoundary.</summary>
    public class ProCamera2DNumericBoundaries : MonoBehaviour
    {
        public bool UseBottomBoundary = true;
        public float BottomBoundary = -10f;
    }

    /// <summary>Only its enabled flag is used.</summary>
    public class ProCamera2DLimitDistance : MonoBehaviour
    {
    }
}
