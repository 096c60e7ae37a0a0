using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// Tells the player when a touch is held on a HUD button, so that touch does not steer.
/// </summary>
public class ButtonStateHolder : MonoBehaviour
{
    public bool isDown;

    private void Update()
    {
        isDown = Input.touchCount > 0 && EventSystem.current != null && EventSystem.current.IsPointerOverGameObject();
    }
}
