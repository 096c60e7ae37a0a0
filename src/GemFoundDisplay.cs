/*
 * Each time it is enabled, recolours the images in letterObjs against the daily letter index. RGB
 * is kept, and alpha is 1 before the index and 0.15 from the index on. This is the same fading
 * that DailyWordDisplay applies.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class GemFoundDisplay : MonoBehaviour {
    public RectTransform panelTransform;

    private const float kLetterNotFoundAlpha = 0.15f;

    private string _wordSinceLastActivate = string.Empty;
    private List<Image> letterObjs = new List<Image>();

    [Header("WebGL Specific Stuff [all for mission screen]")]
    public bool isHackedOntoMissionScreen = false;
    public GameObject[] objectsToDisable;
    private const float kDisplayYOffset = 90f;

    #region Monobehavior -----------------------------------------------------

        private void Awake() {
        }

    #endregion

   
    /// <summary>
    /// CurrentLetterIndex is read again on each pass, so the fading follows its value at enable
    /// time.
    /// </summary>
    public void OnEnable() {
        for (int i = 0; i < letterObjs.Count; ++i) {
            Color c = letterObjs[i].color;
            if (i < DailyTaskData.CurrentLetterIndex) {
                letterObjs[i].color = new Color(c.r, c.g, c.b, 1f);
            } else {
                letterObjs[i].color = new Color(c.r, c.g, c.b, kLetterNotFoundAlpha);
            }
        }
    }

}
