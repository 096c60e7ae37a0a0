/*
 * On the first play-through, the settings button and header are hidden when the menu opens; on
 * later runs both are shown.
 */
using UnityEngine.UI;

public class HowToPlayMenu : BaseMenu
{
    [UnityEngine.Header("Specific Menu Params")]
    public Button settingsBtn;

    protected override void AnimOpenCompleteEvent()
    {
        if (GamePrefs.FirstPlayThrough)
        {
            settingsBtn.gameObject.SetActive(false);
            header.gameObject.SetActive(false);
        }
        else
        {
            settingsBtn.gameObject.SetActive(true);
            header.gameObject.SetActive(true);
        }
    }
}
