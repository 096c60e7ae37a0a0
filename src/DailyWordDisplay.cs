/*
 * Builds a row of letter images that spells the current daily word and resizes a panel to fit the
 * row. Letter images are kept in a pool: clones of exampleLetter are added as needed and extra
 * ones are destroyed from the end. Letters before the current letter index are fully opaque and
 * the rest are faded. OnEnable may start a coroutine that shows the remaining time once per second
 * and rebuilds the row when the manager's word differs from the last word built. On each enable,
 * the row is also rebuilt if needed and its fading refreshed.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;

public class DailyWordDisplay : MonoBehaviour {
    public GameObject exampleLetter;
    public GameObject wordContainer;
    public Text wordDuration;
    public RectTransform panelTransform;

    private const float kLetterNotFoundAlpha = 0.15f;

    /// <summary>
    /// Holds the word the pool last spelled, so a rebuild happens only when the word changes.
    /// </summary>
    private string _wordSinceLastActivate = string.Empty;
    /// <summary>
    /// Index i shows word[i].
    /// </summary>
    private List<Image> letterObjs = new List<Image>();

    [Header("WebGL Specific Stuff [all for mission screen]")]
    public bool isHackedOntoMissionScreen = false;
    public GameObject[] objectsToDisable;
    private const float kDisplayYOffset = 90f;

    #region Monobehavior -----------------------------------------------------

        private void Awake() {
            SetupWord();
        }
    
    #endregion

    private void SetupWord() {
        string word = DailyTaskData.CurrentWord;
        int letterIndex = DailyTaskData.CurrentLetterIndex;

        //Remove any extra letters
        while(letterObjs.Count > word.Length) {
            int index = letterObjs.Count - 1;
            GameObject go = letterObjs[index].gameObject;
            letterObjs.RemoveAt(index);
            Destroy(go);
        }

        for (int i = 0; i < word.Length; ++i) {
            Image img = null;

            if(i < letterObjs.Count) {
                img = letterObjs[i];
            } else {
                img = ((GameObject)Instantiate(exampleLetter, exampleLetter.transform.position, new Quaternion())).GetComponent<Image>();
                letterObjs.Add(img);
            }

            Transform t = img.transform;
            // SetParent keeps the world transform by default, so the local scale is reset to 1
            // after reparenting.
            t.gameObject.SetActive(true);
            t.SetParent(wordContainer.transform);
            t.localScale = new Vector3(1f, 1f, 1f);

            img.sprite = SpritesMapObject.Instance.GetLetterSprite(word[i]);

            Color c = img.color;
            // Only alpha changes and RGB is kept. With letterIndex 3 and a 6-letter word, letters
            // 0 to 2 are opaque and letters 3 to 5 are at 0.15.
            if (i < letterIndex) {
                img.color = new Color(c.r, c.g, c.b, 1f);
            } else {
                img.color = new Color(c.r, c.g, c.b, kLetterNotFoundAlpha);
            }
        }

        _wordSinceLastActivate = word;
        // Adjust the panel size based on the word size
        if (panelTransform != null) {
            HorizontalLayoutGroup layoutGroup = wordContainer.GetComponent<HorizontalLayoutGroup>();
            // Assumes every letter is as wide as the first. With width 40, spacing 5, 6 letters
            // and left padding 10, the panel is 45 * 6 + 10 = 280 wide. An empty word leaves the
            // padding alone.
            float wordSpace = (letterObjs.Count == 0 ? 0f : (letterObjs[0].rectTransform.rect.width + layoutGroup.spacing) * letterObjs.Count) + layoutGroup.padding.left;
            // Only the width changes; the panel height is kept.
            panelTransform.sizeDelta = new Vector2(wordSpace, panelTransform.sizeDelta.y);
        }
    }

    /// <summary>
    /// Unity stops this loop when the object is disabled. OnEnable starts a new one on each enable.
    /// </summary>
    private IEnumerator SetTimeRemaining() {
        while(true) {
            System.TimeSpan span = Dailys.DailyTaskManager.Manager.TimeRemaining;
            // Show remaining time
            wordDuration.text = "Time Remaining: " + 
                string.Format("{0:D2}", span.Hours) + ":" +
                string.Format("{0:D2}", span.Minutes) + ":" +
                string.Format("{0:D2}", span.Seconds);

            // This compares against the manager's word, while OnEnable compares against
            // DailyTaskData.CurrentWord.
            if (_wordSinceLastActivate != Dailys.DailyTaskManager.Manager.CurrentWord) {
                SetupWord();
            }

            yield return Yield.WaitSeconds(1.0f);
        }
    }

    public void OnEnable() {
        if (wordDuration != null && !isHackedOntoMissionScreen) {
            StartCoroutine(SetTimeRemaining());
        }

        // If the word has changed since this object was disabled
        // reconfigure
        if(_wordSinceLastActivate != DailyTaskData.CurrentWord) {
            SetupWord();
        }

        // This runs even without a rebuild, because the letter index can advance while the word
        // stays the same.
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
