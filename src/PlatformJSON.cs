/*
 * Serializable platform data that holds only the platform's size type.
 */
using UnityEngine;
using System;

[Serializable]
public struct PlatformJSON
{   
    public PlatformBase.P_Size sizeType;
}
