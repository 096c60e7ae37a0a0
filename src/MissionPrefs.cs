/*
 * Saves the mission system's state in PlayerPrefs: which mission set is active and whether it is a
 * standard set, progress and completion for three slots, running totals and a rank. Every setter
 * and every mission write flushes to disk at once, so a change is saved as soon as it is made.
 * Missions are addressed by slot id 0, 1 or 2, and each slot has its own progress key and
 * completion key.
 */
using UnityEngine;

public static class MissionPrefs
{
    private static string kCurrentMissionSetID      = "CURRENT_MISSION_SET_ID";
    private static string kIsStandardMissionSet     = "IS_STANDARD_MISSION_SET";
    private static string kMission1Progress         = "MISSION_1_PROGRESS";
    private static string kMission2Progress         = "MISSION_2_PROGRESS";
    private static string kMission3Progress         = "MISSION_3_PROGRESS";
    private static string kTotalMissionComp        = "MISSIONS_COMPLETED";
    private static string kMissionRank              = "MISSIONS_RANK";
    private static string kMissionSetsCompleted     = "MISSION_SETS_COMPLETED";
    private static string kMission1Completed         = "MISSION_1_COMPLETED";
    private static string kMission2Completed         = "MISSION_2_COMPLETED";
    private static string kMission3Completed         = "MISSION_3_COMPLETED";

    public static bool IsStandardMissionSet
    {
        get
        {
            return PlayerPrefsBoolean.GetBool(kIsStandardMissionSet, true);
        }
        set
        {
            PlayerPrefsBoolean.SetBool(kIsStandardMissionSet, value);
            PlayerPrefs.Save();
        }
    }

    public static int TotalMissionsCompleted
    {
        get
        {
            return PlayerPrefs.GetInt(kTotalMissionComp, 0);
        }

        set
        {
            PlayerPrefs.SetInt(kTotalMissionComp, value);
            PlayerPrefs.Save();
        }
    }

    public static int CurrentMissionSetID
    {
        get
        {
            return PlayerPrefs.GetInt(kCurrentMissionSetID, 0);
        }

        set
        {
            PlayerPrefs.SetInt(kCurrentMissionSetID, value);
            PlayerPrefs.Save();
        }
    }

    /// <summary>
    /// The rank starts at 1, not 0, both when unset and after Reset.
    /// </summary>
    public static int Rank
    {
        get
        {
            return PlayerPrefs.GetInt(kMissionRank, 1);
        }

        set
        {
            PlayerPrefs.SetInt(kMissionRank, value);
            PlayerPrefs.Save();
        }
    }

    public static int MissionSetsCompleted
    {
        get
        {
            return PlayerPrefs.GetInt(kMissionSetsCompleted, 0);
        }

        set
        {
            PlayerPrefs.SetInt(kMissionSetsCompleted, value);
            PlayerPrefs.Save();
        }
    }

    /// <summary>
    /// Ids outside 0 to 2 have no key and read as 0; GetMissionProgress(3) returns 0 without
    /// touching PlayerPrefs.
    /// </summary>
    public static int GetMissionProgress(int id)
    {
        switch(id)
        {
            case 0:
                return PlayerPrefs.GetInt(kMission1Progress, 0);
            case 1:
                return PlayerPrefs.GetInt(kMission2Progress, 0);
            case 2:
                return PlayerPrefs.GetInt(kMission3Progress, 0);
        }
        return 0;
    }

    /// <summary>
    /// An id outside 0 to 2 matches no case, so nothing is stored, yet Save still runs.
    /// </summary>
    public static void SetMissionProgress(int id, int progress)
    {
        switch(id)
        {
        case 0:
            PlayerPrefs.SetInt(kMission1Progress, progress);
            break;
        case 1:
            PlayerPrefs.SetInt(kMission2Progress, progress);
            break;
        case 2:
            PlayerPrefs.SetInt(kMission3Progress, progress);
            break;
        }

        PlayerPrefs.Save();
    }

    /// <summary>
    /// Completion is kept apart from progress, so a slot can be marked done or not done whatever
    /// its progress value.
    /// </summary>
    public static bool GetMissionCompleted(int id)
    {
        switch(id)
        {
        case 0:
            return PlayerPrefsBoolean.GetBool(kMission1Completed, false);
        case 1:
            return PlayerPrefsBoolean.GetBool(kMission2Completed, false);
        case 2:
            return PlayerPrefsBoolean.GetBool(kMission3Completed, false);
        }
        return false;
    }

    /// <summary>
    /// Like SetMissionProgress, an unknown id stores nothing but still flushes.
    /// </summary>
    public static void SetMissionCompleted(int id, bool completed)
    {
        switch(id)
        {
        case 0:
            PlayerPrefsBoolean.SetBool(kMission1Completed, completed);
            break;
        case 1:
            PlayerPrefsBoolean.SetBool(kMission2Completed, completed);
            break;
        case 2:
            PlayerPrefsBoolean.SetBool(kMission3Completed, completed);
            break;
        }
        
        PlayerPrefs.Save();
    }

    /// <summary>
    /// Restores a fresh mission state; each property and mission call here flushes on its own, so
    /// this writes to disk eleven times.
    /// </summary>
    public static void Reset()
    {

        IsStandardMissionSet    = true; 
        TotalMissionsCompleted = 0;
        CurrentMissionSetID     = 0;
        MissionSetsCompleted    = 0;
        Rank                    = 1;

        // Clearing each slot's progress and completion separately leaves no values behind from the
        // previous set.
        SetMissionProgress(0, 0);
        SetMissionProgress(1, 0);
        SetMissionProgress(2, 0);

        SetMissionCompleted(0, false);
        SetMissionCompleted(1, false);
        SetMissionCompleted(2, false);
    }
}
