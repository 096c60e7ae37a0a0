/*
 * Serializable linear-motion settings: a time value and a list of Vector3 points.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

[Serializable]
public struct DynamicsLinearJSON
{
    public float time;
    public List<Vector3> points;
}
