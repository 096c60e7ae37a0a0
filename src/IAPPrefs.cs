/*
 * Tracks purchase flags and promo start times for each product in PlayerPrefs, building each key
 * from the product name plus a fixed suffix.
 */
using UnityEngine;
using System;

public static class IAPPrefs
{
    public static bool HasPurchasedIAP(string name)
    {
        return PlayerPrefsBoolean.GetBool(name + "_HAS_PURCHASED", false);
    }

    public static void SetPurchasedIAP(string name)
    {
        PlayerPrefsBoolean.SetBool(name + "_HAS_PURCHASED", true);   
    }

    /// <summary>
    /// The first read of a missing or empty key records now as the start. Dates here use the
    /// device's current culture, so the string reads back correctly only under that culture's
    /// format.
    /// </summary>
    public static DateTime PromoIAPStartTime(string name)
    {
        // key exists get key value
        if (PlayerPrefs.HasKey( name +"_START_TIME"))
        {
            string time = PlayerPrefs.GetString(name +"_START_TIME", string.Empty);

            //Return from key value if not null
            if (!string.IsNullOrEmpty(time))
                return DateTime.Parse(time);
        }

        //key doesnt exist -> create it
        PlayerPrefs.SetString(name +"_START_TIME", DateTime.Now.ToString());
        return DateTime.Now;
    }

    /// <summary>
    /// Clears the purchase and restarts the promo clock at the current time.
    /// </summary>
    public static void ResetIAPPurchaseData(string name)
    {
        PlayerPrefsBoolean.SetBool(name + "_HAS_PURCHASED", false);
        PlayerPrefs.SetString( name +"_START_TIME", DateTime.Now.ToString());
    }
}
