		/*
		 * Stores the player's ad consent choice in GamePrefs, marks the consent question as
		 * answered, and then destroys this GameObject.
		 */
		using UnityEngine;

public class EUPolicyYesNo : MonoBehaviour
{
    public void SetEUConsent(bool yesAllow)
    {
        GamePrefs.EUPolicySet = true;

        if (yesAllow)
        {
            GamePrefs.EUAllowAds = true;
        }
        else
        {
            GamePrefs.EUAllowAds = false;
        }

        Destroy(gameObject);
    }

}
