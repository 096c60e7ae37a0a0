/*
 * Holds the ad placement names and the store listing prefix that an app id is appended to.
 */
using UnityEngine;

public static class AdConstants
{
	public static string END_OF_LEVEL_SLOT = "endoflevel";
	public static string INTERSTITIAL_SLOT = "InterstitialAd";
	public static string MARKETPLACE_PREFIX = "https://play.google.com/store/apps/details?id=";
}
