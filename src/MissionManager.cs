using System;
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json;
using UnityEngine;
using Object = UnityEngine.Object;

/// <summary>
/// One mission of a set. completed mirrors MissionPrefs for the current set's slot.
/// </summary>
[Serializable]
public class Mission
{
    public MissionTypePrimary type;
    public int goal1;
    public bool oneRun;
    public bool canWatchVid;
    public string desc;

    [NonSerialized] public bool completed;
}

/// <summary>
/// Three missions and the rank name shown while the set is current.
/// </summary>
[Serializable]
public class MissionSet
{
    public string rankName;
    public Mission[] missions;

    public bool IsCompleted()
    {
        return GetCompletedCount() == missions.Length;
    }

    public int GetCompletedCount()
    {
        int count = 0;
        foreach (Mission m in missions)
        {
            if (m.completed)
            {
                count++;
            }
        }
        return count;
    }
}

/// <summary>
/// Mission sets from MissionData.json: the standard sets in order, then the looped sets over and
/// over. Which set is current, and each slot's progress and completion, live in MissionPrefs.
/// While tracking, each frame completes the current set's missions that have reached their goal.
/// </summary>
public class MissionManager : MonoBehaviour
{
    [Serializable]
    private class MissionDataFile
    {
        public List<MissionSet> standardSets;
        public List<MissionSet> loopedSets;
    }

    private static MissionManager _instance;

    private const int kSkipCostPerRank = 250;

    public List<MissionSetCompleted> completedList = new List<MissionSetCompleted>();

    private MissionDataFile _data;
    private bool _tracking;
    private bool _runSaved;

    public static MissionManager Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = new GameObject("MissionManager").AddComponent<MissionManager>();
                _instance.LoadMissions();
                Object.DontDestroyOnLoad(_instance.gameObject);
            }
            return _instance;
        }
    }

    /// <summary>
    /// The slots' completion is re-read from MissionPrefs on every call.
    /// </summary>
    public MissionSet CurrentMissionSet
    {
        get
        {
            MissionSet set = GetMissionSet(MissionPrefs.CurrentMissionSetID, MissionPrefs.IsStandardMissionSet);
            for (int i = 0; i < set.missions.Length; i++)
            {
                set.missions[i].completed = MissionPrefs.GetMissionCompleted(i);
            }
            return set;
        }
    }

    private void LoadMissions()
    {
        string path = FileDataPaths.GetDataFilePath(FileDataPaths.DataPath.StreamingAssetsPath, FileDataPaths.MissionData);
        _data = JsonConvert.DeserializeObject<MissionDataFile>(File.ReadAllText(path));
    }

    public MissionSet GetMissionSet(int id, bool standard)
    {
        return standard ? _data.standardSets[id] : _data.loopedSets[id];
    }

    /// <summary>
    /// newRun: a run begins, whose counters are not in the saved progress until SaveMissionProgress.
    /// </summary>
    public void StartTrackingMissions(bool newRun = false)
    {
        if (newRun)
        {
            _runSaved = false;
        }
        _tracking = true;
        CheckMissions();
    }

    public void StopTrackingMissions()
    {
        _tracking = false;
    }

    private void Update()
    {
        if (_tracking)
        {
            CheckMissions();
        }
    }

    /// <summary>
    /// One-run missions compare this run's counter, cumulative ones the saved progress plus this
    /// run's counter until SaveMissionProgress has added it, and the others their current value.
    /// </summary>
    private void CheckMissions()
    {
        MissionSet set = CurrentMissionSet;

        for (int i = 0; i < set.missions.Length; i++)
        {
            Mission m = set.missions[i];
            if (m.completed)
            {
                continue;
            }

            bool success;
            int value = MissionTrackingVars.GetTrackingVar(m, out success);
            if (success && !m.oneRun)
            {
                value = MissionPrefs.GetMissionProgress(i) + (_runSaved ? 0 : value);
            }

            if (value >= m.goal1)
            {
                CompleteMission(i, false);

                // A completed set moves on, so the rest are checked on the next set next frame.
                if (set != CurrentMissionSet)
                {
                    return;
                }
            }
        }
    }

    /// <summary>
    /// Adds this run's counters to the saved progress of the current set's cumulative missions.
    /// Called once at game over.
    /// </summary>
    public void SaveMissionProgress()
    {
        MissionSet set = CurrentMissionSet;

        for (int i = 0; i < set.missions.Length; i++)
        {
            Mission m = set.missions[i];
            if (m.completed || m.oneRun)
            {
                continue;
            }

            bool success;
            int value = MissionTrackingVars.GetTrackingVar(m, out success);
            if (success)
            {
                MissionPrefs.SetMissionProgress(i, MissionPrefs.GetMissionProgress(i) + value);
            }
        }
        _runSaved = true;
    }

    public int GetSkipCost()
    {
        return kSkipCostPerRank * MissionPrefs.Rank;
    }

    /// <summary>
    /// A skipped mission leaves the set's completion to the caller.
    /// </summary>
    public void CompleteMission(int slot, bool skipped)
    {
        MissionSet set = CurrentMissionSet;
        Mission m = set.missions[slot];

        m.completed = true;
        MissionPrefs.SetMissionCompleted(slot, true);
        MissionPrefs.TotalMissionsCompleted++;
        AVAchievementManager achievements = AVAchievementManager.Instance;
        achievements.AddProgressToAchievements(AVAchievementID.AchievementType.Missions, 1f);
        achievements.SaveAll();
        GamePrefs.AchivementCount = achievements.AchievementList.FindAll(a => a.IsComplete).Count;
        PingNotification(Notification.NotificationType.MISSION_COMPLETED, m.desc);

        if (!skipped && set.IsCompleted())
        {
            CompleteMissionSet(true, false);
        }
    }

    /// <summary>
    /// Ranks up (standard sets only: the looped sets keep the top rank), then moves on to the next
    /// set with cleared slots. After the last standard set come the looped sets, cycling. A set
    /// completed by a skip is moved on by its display, so it is not queued in completedList.
    /// </summary>
    public void CompleteMissionSet(bool notify, bool fromSkip)
    {
        int id = MissionPrefs.CurrentMissionSetID;
        bool standard = MissionPrefs.IsStandardMissionSet;
        bool wasStandard = standard;

        if (!fromSkip)
        {
            completedList.Add(new MissionSetCompleted { id = id, standard = standard });
        }

        if (standard)
        {
            MissionPrefs.Rank++;
        }
        MissionPrefs.MissionSetsCompleted++;

        id++;
        if (standard && id >= _data.standardSets.Count)
        {
            standard = false;
            id = 0;
        }
        else if (!standard && id >= _data.loopedSets.Count)
        {
            id = 0;
        }

        MissionPrefs.IsStandardMissionSet = standard;
        MissionPrefs.CurrentMissionSetID = id;

        for (int i = 0; i < 3; i++)
        {
            MissionPrefs.SetMissionProgress(i, 0);
            MissionPrefs.SetMissionCompleted(i, false);
        }

        if (notify)
        {
            PingNotification(wasStandard
                ? Notification.NotificationType.MISSION_SET_STARDARD_COMPLETED
                : Notification.NotificationType.MISSION_SET_LOOPED_COMPLETED, string.Empty);
        }
    }

    private void PingNotification(Notification.NotificationType type, string text)
    {
        Notification notification = Object.FindObjectOfType<Notification>();
        if (notification != null)
        {
            notification.PingNotification(type, text);
        }
    }
}
