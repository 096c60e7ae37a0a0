using UnityEngine;

/// <summary>
/// The device's tilt as the accelerometer reports it.
/// </summary>
public static class AccelerationHelper
{
    public static Vector3 Acceleration
    {
        get { return Input.acceleration; }
    }
}
