/*
 * Holds one leaderboard's name, per-platform IDs and what it ranks.
 */
using System;

public class AVLeaderboardID
{
	public enum LeaderboardType
	{
		Distance,
		Score
	}

	public string Name;

	public string AndroidID;

	public string AmazonID;

	public string iOSID;

	public LeaderboardType Type;
}
