/*
 * Serializable pairing of a Spine skeleton data asset with a character type.
 */
using System;
using Spine.Unity;
using UnityEngine;

[Serializable]
public struct PlayerSkeleton
{
    public SkeletonDataAsset skeletonAsset;
    public CharacterList.Type type;
}
