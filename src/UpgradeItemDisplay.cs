/*
 * Shows a powerup's upgrade level as filled Spine slots, plus the cost of the next upgrade.
 * Refresh runs from Start: it poses the icon and each filled slot at their final frame with time
 * scale zero, hides the unfilled slots, and swaps to the completed text at level 6. IncrementSlot
 * plays the fill animation on one slot, then PlayIconAnimation plays the icon animation after that
 * slot's animation length has passed.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using Spine.Unity;

public class UpgradeItemDisplay : MonoBehaviour
{
    public SkeletonGraphic[] upgradeSlots;

    public SkeletonGraphic icon;

    public GameObject completedTxt;
    public Text cost;
    public Button upgradeButton;

    public PowerupObject.ItemType type;

    [SpineAnimation, SerializeField]
    public string upgradeSlotAnimation;

    [SpineAnimation, SerializeField]
    public string iconAnimation;

    private float _upgradeSlotAnimDuration;
    private float _iconAnimDuration;

    /// <summary>
    /// At 30 fps, these are about 0.867 s for a slot and 1.0 s for the icon.
    /// </summary>
    private const int kUpgradeSlotAnimationFrameCount = 26;
    private const int kIconAnimationFrameCount = 30;

    private void Start()
    {
        _upgradeSlotAnimDuration = (float)kUpgradeSlotAnimationFrameCount / 30f;
        _iconAnimDuration = (float)kIconAnimationFrameCount / 30f;

        Refresh();
    }

    private void Refresh()
    {
        Spine.TrackEntry track = icon.AnimationState.SetAnimation(0, iconAnimation, false);
        track.TimeScale = 0;
        // Freezing the track at its full duration shows the last frame.
        track.TrackTime = _iconAnimDuration;

        var item = ItemUpgradeData.Instance.ItemList[(int)type];

        int upgradeValue = UpgradePrefs.GetUpgradeValue(item.type);

        for (int i = 0; i < upgradeSlots.Length; i++)
        {
            track = upgradeSlots[i].AnimationState.SetAnimation(0, upgradeSlotAnimation, false);
            // Example: an upgradeValue of 2 fills slots 0 and 1 and hides the rest.
            if (i < upgradeValue)
            {
                upgradeSlots[i].gameObject.SetActive(true);
                track.TimeScale = 0;
                track.TrackTime = _upgradeSlotAnimDuration;
            }
            else
            {
                upgradeSlots[i].AnimationState.SetAnimation(0, upgradeSlotAnimation, false).TimeScale = 0;
                upgradeSlots[i].gameObject.SetActive(false);
            }
        }

        // Level 6 is treated as the maximum, so no cost is shown.
        if (upgradeValue >= 6)
        {
            completedTxt.SetActive(true);
            upgradeButton.gameObject.SetActive(false);
        }
        else
        {
            completedTxt.SetActive(false);
            upgradeButton.gameObject.SetActive(true);

            // Reads the cost at upgradeValue + 1, so level 2 shows upgrades[3].cost. The upgrades
            // array needs at least upgradeValue + 2 entries.
            cost.text = item.upgrades[upgradeValue + 1].cost.ToString("n0");
        }
    }

    /// <summary>
    /// currentUpgrade picks which slot to fill. The completed check and the cost both read the
    /// stored value from UpgradePrefs, not currentUpgrade.
    /// </summary>
    public void IncrementSlot(int currentUpgrade)
    {
        var track = upgradeSlots[currentUpgrade].AnimationState.SetAnimation(0, upgradeSlotAnimation, false);
        track.TimeScale = 1;
        track.TrackTime = 0;
        upgradeSlots[currentUpgrade].gameObject.SetActive(true);

        StartCoroutine(PlayIconAnimation());

        if (UpgradePrefs.GetUpgradeValue(type) >= 6)
        {
            upgradeButton.gameObject.SetActive(false);
            completedTxt.SetActive(true);
        }
        else
        {
            var item = ItemUpgradeData.Instance.ItemList[(int)type];
            cost.text = item.upgrades[UpgradePrefs.GetUpgradeValue(item.type) + 1].cost.ToString("n0");
        }
    }

    /// <summary>
    /// Waits for the slot's fill animation to finish, then plays the icon animation from the start.
    /// </summary>
    private IEnumerator PlayIconAnimation()
    {
        yield return Yield.WaitSeconds(_upgradeSlotAnimDuration);

        var track = icon.AnimationState.SetAnimation(0, iconAnimation, false);
        track.TimeScale = 1;
        track.TrackTime = 0;
    }
}
