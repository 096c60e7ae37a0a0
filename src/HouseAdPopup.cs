/*
 * A popup that holds a clickable advert image. HouseAdSet is true only while a sprite is assigned,
 * and the exit animation event clears both the sprite and the button's listeners.
 */
using UnityEngine;
using UnityEngine.UI;

public class HouseAdPopup : BasePopup
{
    public Button closeBtn;

    public Button advertButton;
    public Image advertImage;

    public bool HouseAdSet
    {
        get { return advertImage.sprite != null; }
    }

    public void Init()
    {
        advertImage.enabled = false;
    }

    // Called by the animations animation event.
    protected override void AnimExitCompleteEvent()
    {
        // Clearing the sprite makes HouseAdSet return false until a new sprite is assigned.
        advertImage.sprite = null;

        advertButton.onClick.RemoveAllListeners();
    }
}
