/*
 * Serializable record holding one integer that picks a collectable's spine skin type.
 */
using UnityEngine;
using System;

[Serializable]

public struct CollectableJSON
{
    public int spineSkinType;
    
}
