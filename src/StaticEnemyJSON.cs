/*
 * Serializable static enemy placement: a position and a single float scale.
 */
using UnityEngine;
using System;


[Serializable]
public struct StaticEnemyJSON
{
    public Vector3 position;
    public float scale;
}
