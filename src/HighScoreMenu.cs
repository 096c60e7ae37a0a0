/*
 * On open, this menu skins the character with the current character's menu skin, shows the score
 * and plays the revive sound. It hides the shadow slot by setting its colour to fully transparent.
 * It then starts two endless coroutines, one replaying the character animation and one closing the
 * menu on a new touch. Both end through StopAllCoroutines on exit or close.
 */
using System;
using System.Collections;
using Spine.Unity;
using UnityEngine;
using UnityEngine.UI;
using Spine;

public class HighScoreMenu : BaseMenu
{
    [Header("Specific Menu Params")] 
    public SkeletonGraphic charSkel;
    [SpineAnimation]
    public string characterAnim;
    [SpineSlot] 
    public string characterShadow;

    public Text highScoreText;
    public Action menuCloseCallback;
    
    protected override void AnimOpenCompleteEvent()
    {
        var chara = CharacterData.Instance.Characters[GamePrefs.CurrentCharacterID];
        charSkel.Skeleton.SetSkin(chara.menuSpineSkin);
        highScoreText.text = ScoreManager.Score.ToString("n0");
        StartCoroutine(DetectTouch());
        AudioController.instance.PlayGameplaySFX(AudioController.GameplayAudioType.REVIVE);
        charSkel.Skeleton.FindSlot(characterShadow).SetColor(new Color(0f, 0f, 0f, 0f));
        StartCoroutine(RandomiseAnim());
    }

    IEnumerator RandomiseAnim()
    {
        while (true)
        {
            charSkel.AnimationState.SetAnimation(0, characterAnim, false);
            
            // Integer Range excludes its maximum, so the wait is either 1 or 2 seconds.
            yield return Yield.WaitSeconds(UnityEngine.Random.Range(1, 3));
        }
    }
    
    protected override void AnimExitCompleteEvent()
    {
        StopAllCoroutines();
    }
    
    IEnumerator DetectTouch()
    {
        while (true)
        {
            if (Input.touchCount > 0)
            {
                // Only a touch that has just begun counts, so a finger held down from gameplay
                // does not close the menu.
                if (Input.GetTouch(0).phase == TouchPhase.Began)
                {
                    CloseMenu();
                }
            }

            yield return null;
        }
    }

    void CloseMenu()
    {
        // Coroutines are stopped before the callback, so the touch loop cannot trigger another
        // close.
        StopAllCoroutines();
        
        if (menuCloseCallback != null)
        {
            menuCloseCallback();
        }
        else
        {
            Debug.LogError("menuCloseCallback not set in the HighScore Menu, will do nothing!");
        }
    }
}
