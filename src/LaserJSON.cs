/*
 * Serializable laser settings: local start and end points, a spawn point and an active interval.
 */
using UnityEngine;
using System;

[Serializable]
public struct LaserJSON
{
    public Vector3 localPosEndPoint;
    public Vector3 localPosStartPoint;
    public float spawnPoint;
    public float activeInterval;
}
