/*
 * Every frame, in edit mode too, hides the object from the Hierarchy.
 */
using UnityEngine;

[ExecuteInEditMode]
public class HideObject : MonoBehaviour
{
	void Update ()
    {
        gameObject.hideFlags = HideFlags.HideInHierarchy;
	}
}
