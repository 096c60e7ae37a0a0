/*
 * Serializable circular-motion settings: start position, radius, angle, rotation direction, time
 * and spawn point.
 */
using UnityEngine;
using System;


[Serializable]
public struct DynamicsCircularJSON
{
    public float spawnPoint;
    public float time;
    public Vector3 startPos;
    public float radius;
    public Dynamic.RotDir dir;
    public float angle;
}
