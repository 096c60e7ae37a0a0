/*
 * Creates a persistent singleton that, on first access, loads the leaderboard definitions from the
 * plugin's configuration array into LeaderboardList.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json.Linq;
using UnityEngine;

public class AVLeaderboardManager : MonoBehaviour
{
	public static AVLeaderboardManager m_Instance;

	public List<AVLeaderboardID> LeaderboardList = new List<AVLeaderboardID>();

	public static AVLeaderboardManager Instance
	{
		get
		{
			if (m_Instance == null)
			{
				// m_Instance is assigned before LoadLeaderboards runs, because that method adds
				// its entries to m_Instance's list.
				m_Instance = new GameObject().AddComponent<AVLeaderboardManager>();
				m_Instance.LoadLeaderboards();
				m_Instance.gameObject.name = "AVGameServices_Leaderboards";
				UnityEngine.Object.DontDestroyOnLoad(m_Instance.gameObject);
			}
			return m_Instance;
		}
	}

	public void Create()
	{
	}

	public void LoadLeaderboards()
	{
		JArray array = PluginInterface.GetArray("GameServices/Leaderboards");
		foreach (JToken item in array.Children())
		{
			string name = (string)item["Name"];
			string androidId = (string)item["AndroidID"];
			string amazonId = (string)item["AmazonID"];
			string iosId = (string)item["iOSID"];
			string type = (string)item["Type"];
			// Enum.Parse is case-sensitive, so it throws unless Type exactly matches Distance or
			// Score.
			AVLeaderboardID leaderboard = new AVLeaderboardID
			{
				Name = name,
				AndroidID = androidId,
				AmazonID = amazonId,
				iOSID = iosId,
				Type = (AVLeaderboardID.LeaderboardType)Enum.Parse(typeof(AVLeaderboardID.LeaderboardType), type)
			};
			m_Instance.LeaderboardList.Add(leaderboard);
		}
	}
}
