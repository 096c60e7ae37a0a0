/*
 * Shows a HUD counter whose panel widens to fit the formatted number, with an optional "best"
 * label and a Spine icon. The icon loops one animation when enabled and plays another once when
 * disabled. Awake caches the panel's RectTransform, and both width methods need that cache.
 */
using UnityEngine;
using Spine.Unity;
using UnityEngine.UI;

public class HUDItemDisplay : MonoBehaviour {
    [SpineAnimation] public string animEnabled;
    [SpineAnimation] public string animDisabled;
    public SkeletonGraphic anim;
    public Text txt;
    public Text best;
    public Image panel;

    private int prevLength = 0;
    private RectTransform rt;

    private float _panelWidthWithBest;

    private const float kDisplayPanelBestNumWidth = 18f;
    private const float kDisplayPanelCommarWidth = 10f;
    private const float kDisplayPanelNumWidth = 33f;
    private const float kPanelBaseWidth = 92f;


    #region Monobehavior -----------------------------------------------------

        public void Awake() {
            rt = panel.rectTransform;
        }

    #endregion

    public void SetAnimationEnabled(bool enabled) {
        if (anim != null) 
        {
            if (enabled) 
            {
                anim.AnimationState.SetAnimation(0, animEnabled, true);
            } else 
            {
                anim.AnimationState.SetAnimation(0, animDisabled, false);
            }
        }
    }

    /// <summary>
    /// Setting prevLength to 0 forces SetDisplay(0) to size the panel. The best label then sets the
    /// width at 18 per character. For example, " BEST: 1,200 " has 13 characters, giving 234.
    /// </summary>
    public void ResetForNewGame(int bestAmount) {
        prevLength = 0;
        SetDisplay(0);
        if (best != null) {
            best.text = " BEST: " + bestAmount.ToString("n0") + " ";
            _panelWidthWithBest = best.text.Length * kDisplayPanelBestNumWidth;
            rt.sizeDelta = new Vector2(_panelWidthWithBest, rt.sizeDelta.y);

            RectTransform bestrt = best.GetComponent<RectTransform>();
            bestrt.sizeDelta = new Vector2(_panelWidthWithBest, bestrt.sizeDelta.y);
        }
        
    }

    /// <summary>
    /// Width is 92 plus 33 per non-comma character plus 10 per comma. For example, "12,345" has 6
    /// characters with one comma: 92 + 165 + 10 = 267.
    /// </summary>
    public void SetDisplay(int amount) {
        txt.text = amount.ToString("n0");

        int txtLength = txt.text.Length;
        // The panel only grows when the text gets longer, so a shorter number keeps the wider
        // panel.
        if (txtLength > prevLength) {
            int commarAmount = Mathf.Abs(txt.text.Split(',').Length - 1);
            float sizeDelta = kPanelBaseWidth + (kDisplayPanelNumWidth * (txtLength - commarAmount)) + (kDisplayPanelCommarWidth * commarAmount);

            if (best != null) {
                // With a best label, the panel is never set narrower than the label's width.
                if (sizeDelta > _panelWidthWithBest) {
                    rt.sizeDelta = new Vector2(sizeDelta, rt.sizeDelta.y);
                }
            } else {
                rt.sizeDelta = new Vector2(sizeDelta, rt.sizeDelta.y);
            }

            prevLength = txtLength;
        }
    }
}
