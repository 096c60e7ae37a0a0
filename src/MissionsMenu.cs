using UnityEngine;
using UnityEngine.UI;

public class MissionsMenu : BaseMenu
{
    [Header("Specific Menu Params")]
    public Text rankProgress;
    public Text currentRank;
    public Text rankName;
    public Text nextRank;
    public Text prevRank;
    public Text achivements;
    public Text missionCompleted;
    public GameObject rankProgressObj;
    public GameObject rankMaxedObj;
    public GameObject rankProgressBar;
    private Vector2 _barSizeDt;
    private RectTransform _transform;
    public MissionSetDisplay missionSet;
    public Transform missionSetContainer;

    public Button iOSGameCentreBtn;
    public Button androidLeaderboardsBtn;
    public Button androidAchivementsBtn;
    
    #region WebGL Platform Specific
    //----------Anything below is Platform specific, pointless on Android/iOS

    [Header("WebGL Specific Stuff")]
    public DailyWordDisplay dailyWord;
    public RectTransform missionsCompletedObject;

    private const int kTextAdjustFontSize = 16;
    private const float kMissionsCompletedYPos = -584f;

    #endregion

    protected override void Awake()
    {
        base.Awake();
        _transform = rankProgressBar.GetComponent<RectTransform>();
        _barSizeDt = this._transform.sizeDelta;
        
        iOSGameCentreBtn.gameObject.SetActive(false);
        androidLeaderboardsBtn.gameObject.SetActive(true);
        androidAchivementsBtn.gameObject.SetActive(true);
    }

    protected override void AnimOpenCompleteEvent()
    {
        // to make sure the set is running when player views this menu
        missionSet.SetEnabled(missionSetContainer, MissionSetDisplay.ParentMenu.MISSION_MENU);
        StartCoroutine(ResetMissionDisplayWhenAvaiable());
        SetRanks();
        missionSet.SkipMissionCallback = SetRanks;
    }

    void SetRanks()
    {
#if !UNITY_WEBGL
        missionCompleted.text = MissionPrefs.TotalMissionsCompleted.ToString();
        achivements.text = GamePrefs.AchivementCount.ToString();
#endif
        var rank = MissionPrefs.Rank;

        if (MissionPrefs.IsStandardMissionSet)
        {
            var completed = MissionManager.Instance.CurrentMissionSet.GetCompletedCount();
            rankProgress.text = completed.ToString() + "/3";
            float ProgressSize = _barSizeDt.x / 3f * completed;
            _transform.sizeDelta = new Vector2(ProgressSize, _barSizeDt.y);
            currentRank.text = prevRank.text = "x" + rank;
            nextRank.text = "x" + (rank + 1);
            rankName.text = MissionManager.Instance.CurrentMissionSet.rankName.ToUpper();
            rankMaxedObj.SetActive(false);
            rankProgressObj.SetActive(true);
        }
        else
        {
            // Update text
            this._transform.sizeDelta = this._barSizeDt;
            currentRank.text = "x" + rank;
            prevRank.text = "x" + rank;
            nextRank.text = "x" + rank;
            rankName.text = MissionManager.Instance.CurrentMissionSet.rankName.ToUpper();
            rankMaxedObj.SetActive(true);
            rankProgressObj.SetActive(false);
        }
    }

    private System.Collections.IEnumerator ResetMissionDisplayWhenAvaiable()
    {
        while (!missionSet.gameObject.activeInHierarchy)
        {
            yield return null;
        }

        missionSet.RunSet(true, true);
    }
}
