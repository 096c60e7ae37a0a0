/*
 * Serializable set-object data that holds only a spawn point value.
 */
using System;
using UnityEngine;

[Serializable]
public struct SetObjectJSON
{
    public float spawnPoint;
}
