using UnityEngine;

/// <summary>
/// Cached yield instructions, so coroutines don't allocate a new one every frame.
/// </summary>
public static class Yield
{
    public static readonly WaitForEndOfFrame EndOfFrame = new WaitForEndOfFrame();
    public static readonly WaitForFixedUpdate FixedUpdate = new WaitForFixedUpdate();

    public static WaitForSeconds WaitSeconds(float seconds)
    {
        return new WaitForSeconds(seconds);
    }
}
