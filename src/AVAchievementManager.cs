/*
 * Builds the list of achievements from the plugin's configuration array, loads their saved state,
 * and routes in-game progress to them by type, reporting increments and unlocks through the
 * plugin's game services. The Instance getter creates a persistent GameObject and must call
 * LoadAchievements before LoadAll so that the records exist before their PlayerPrefs values are
 * read.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json.Linq;
using UnityEngine;

public class AVAchievementManager : MonoBehaviour
{
	public static AVAchievementManager m_Instance;

	public List<AVAchievementID> AchievementList = new List<AVAchievementID>();

	public static AVAchievementManager Instance
	{
		get
		{
			if (m_Instance == null)
			{
				m_Instance = new GameObject().AddComponent<AVAchievementManager>();
				m_Instance.LoadAchievements();
				m_Instance.gameObject.name = "AVGameServices_Achivements";
				UnityEngine.Object.DontDestroyOnLoad(m_Instance.gameObject);
				m_Instance.LoadAll();
			}
			return m_Instance;
		}
	}

	public void Create()
	{
	}

	public void LoadAchievements()
	{
		// Each entry's fields are read as strings and then parsed; a missing or malformed value
		// makes the parse throw.
		JArray array = PluginInterface.GetArray("GameServices/Achievements");
		foreach (JToken item in array.Children())
		{
			string name = (string)item["Name"];
			string description = (string)item["Description"];
			string goal = (string)item["Goal"];
			string androidId = (string)item["AndroidID"];
			string amazonId = (string)item["AmazonID"];
			string iosId = (string)item["iOSID"];
			string oneRun = (string)item["OneRun"];
			string type = (string)item["Type"];
			string incremental = (string)item["incremental"];
			string incrementCount = (string)item["incrementCount"];
			AVAchievementID achievement = new AVAchievementID
			{
				Name = name,
				Description = description,
				Goal = int.Parse(goal),
				AndroidID = androidId,
				AmazonID = amazonId,
				iOSID = iosId,
				OneRun = bool.Parse(oneRun),
				Type = (AVAchievementID.AchievementType)Enum.Parse(typeof(AVAchievementID.AchievementType), type),
				incremental = bool.Parse(incremental),
				incrementCount = int.Parse(incrementCount)
			};
			if (achievement.incremental && achievement.incrementCount == 0)
			{
				Debug.LogError("Achivement [" + achievement.Name + "] is setup to be incremental with a incrementation step of 0 - check the setup of the this achivement in the json file as this will break.");
			}
			m_Instance.AchievementList.Add(achievement);
		}
	}

	/// <summary>
	/// Returns true when at least one matching achievement was unlocked or reached its final step
	/// during this call.
	/// </summary>
	public bool AddProgressToAchievements(AVAchievementID.AchievementType type, float progress)
	{
		bool completed = false;
		foreach (AVAchievementID achievement in AchievementList)
		{
			if (achievement.Type != type)
			{
				continue;
			}
			achievement.Progress += progress;
			if (achievement.incremental)
			{
				// Worked example: Goal 100 and incrementCount 4 give stepSize 25; with Steps 1 and
				// Progress 60, pending is 35, so one step is reported and Steps becomes 2.
				int stepSize = (int)((float)achievement.Goal / (float)achievement.incrementCount);
				int pending = (int)(achievement.Progress - (float)(achievement.Steps * stepSize));
				if (pending < stepSize)
				{
					continue;
				}
				if (!achievement.Submitted)
				{
					// Only whole steps are reported; the remainder stays in Progress for later
					// calls.
					int steps = pending / stepSize;
					PluginInterface.GameServicesInstance.IncrementAchievement(achievement, steps);
					achievement.Steps += steps;
					if (achievement.Steps >= achievement.incrementCount && !achievement.Submitted)
					{
						achievement.Submitted = true;
						completed = true;
					}
				}
			}
			else if (achievement.Progress >= achievement.Goal && !achievement.Submitted)
			{
				// completed is set even when the unlock call returns false, while Submitted keeps
				// that result, so a later call tries the unlock again.
				achievement.Submitted = PluginInterface.GameServicesInstance.UnlockAchievement(achievement);
				completed = true;
			}
		}
		return completed;
	}

	public void ResetOneRunAchievements()
	{
		foreach (AVAchievementID achievement in AchievementList)
		{
			// Only unfinished one-run achievements are reset, and they go through the setter so
			// the change is marked dirty.
			if (achievement.OneRun && achievement.m_Progress < (float)achievement.Goal)
			{
				achievement.Progress = 0f;
			}
		}
	}

	public void SaveAll()
	{
		foreach (AVAchievementID achievement in AchievementList)
		{
			achievement.Save();
		}
	}

	public void LoadAll()
	{
		foreach (AVAchievementID achievement in AchievementList)
		{
			achievement.Load();
		}
	}
}
