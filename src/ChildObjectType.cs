/*
 * Categories of child object, where zero means no child object type.
 */
using UnityEngine;


public enum ChildObjectType
{
    None = 0,
    Static_Enemy = 1
}
