/*
 * Record of a completed mission set, holding its id and a standard flag.
 */
using UnityEngine;

public struct MissionSetCompleted
{
    public int id;
    public bool standard;
}
