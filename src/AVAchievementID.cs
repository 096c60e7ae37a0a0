/*
 * Holds one achievement's configuration and its progress, and persists progress, step count and
 * completion to PlayerPrefs under keys built from Name. The Progress and Steps setters mark the
 * record dirty and call Save once the goal or step count is reached. Save writes only when dirty,
 * and Load reads the stored values back.
 */
using System;

[Serializable]
public class AVAchievementID
{
	public enum AchievementType
	{
		Distance,
		Score,
		Coins,
		Upgrade_Boost,
		Upgrade,
		Upgrade_Maxed,
		Collect_Powerup_All,
		Kill_Enemies,
		Missions,
		Revive,
		Deaths,
		Spend_On_Powerups,
		Distance_Boost,
		Coins_Magnet,
		Games_Played
	}

	public string Name;

	public string AndroidID;

	public string AmazonID;

	public string iOSID;

	public string Description;

	public bool OneRun;

	public float Goal;

	public AchievementType Type;

	public bool incremental;

	public int incrementCount;

	public float m_Progress;

	/// <summary>
	/// Set by the Progress and Steps setters so that Save skips writing when nothing has changed.
	/// </summary>
	private bool m_IsDirty;

	public bool IsComplete;

	private int m_Steps;

	/// <summary>
	/// Not written by Save or read by Load, so it is false again after every load.
	/// </summary>
	public bool Submitted;

	public int Steps
	{
		get
		{
			return m_Steps;
		}
		set
		{
			// Ignored for non-incremental or completed achievements; with incrementCount 4,
			// setting Steps to 4 marks the achievement complete and saves it.
			if (incremental && !IsComplete)
			{
				m_IsDirty = true;
				m_Steps = value;
				if (m_Steps >= incrementCount)
				{
					IsComplete = true;
					Save();
				}
			}
		}
	}

	public float Progress
	{
		get
		{
			return m_Progress;
		}
		set
		{
			if (IsComplete)
			{
				return;
			}
			m_IsDirty = true;
			m_Progress = value;
			if (m_Progress >= Goal || !OneRun)
			{
				// Progress is clamped to Goal; an incremental achievement completes only once its
				// steps are also done.
				if (m_Progress >= Goal)
				{
					m_Progress = Goal;
					if (incremental)
					{
						if (m_Steps >= incrementCount)
						{
							IsComplete = true;
						}
					}
					else
					{
						IsComplete = true;
					}
					Save();
				}
			}
		}
	}

	public void Load()
	{
		m_Progress = UnityEngine.PlayerPrefs.GetInt("Achiev" + Name, 0);
		m_Steps = UnityEngine.PlayerPrefs.GetInt("Achiev" + Name + "IncrementStep", 0);
		IsComplete = UnityEngine.PlayerPrefs.GetInt("CompletedAchieve" + Name) == 1;
	}

	public void Save()
	{
		if (m_IsDirty)
		{
			m_IsDirty = false;
			UnityEngine.PlayerPrefs.SetInt("Achiev" + Name, (int)m_Progress);
			UnityEngine.PlayerPrefs.SetInt("Achiev" + Name + "IncrementStep", m_Steps);
			UnityEngine.PlayerPrefs.SetInt("CompletedAchieve" + Name, IsComplete ? 1 : 0);
		}
	}

	/// <summary>
	/// A single key shared by every achievement.
	/// </summary>
	public bool SentToPlay
	{
		get
		{
			return UnityEngine.PlayerPrefs.GetInt("SentToPlay", 0) == 1;
		}
		set
		{
			UnityEngine.PlayerPrefs.SetInt("SentToPlay", value ? 1 : 0);
		}
	}
}
