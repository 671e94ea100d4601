/*
 * Builds the end-of-episode result popup. On activation it shows either a static gold-map summary
 * or, once the daily ranking list loads, a normal summary that animates the score. On the normal
 * path, SetTreuaserInfo records each treasure bonus per account type in m_AnimScoreAll, and
 * InfoInit subtracts those bonuses so the counters start low. Each frame, loop counts the score,
 * level bonus and total up in turn, then chains ScoreInCludeAnim coroutines for Score, Coin and
 * Exp, which add the bonuses back slot by slot, advancing NowAnimType and raising AnimComplate
 * between them. ClearUI stops this chain on the OK button and on disable.
 */
using RennoTro;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Holds the scene references wired into the sp_ properties and the state of the count-up and
/// treasure animations; the indexable slot lists below are only filled by init, so the rest of the
/// class depends on init having run.
/// </summary>
public class StageResult : Stage
{
    #region  Unity 오브젝트 연결
    public Text sp_txt_Title { get; set; }
    #region 리더보드 미니 정보
    /// <summary>
    /// Shown by InfoInit only when the new score passes at least one higher-ranked friend; ClearUI
    /// also treats it being non-null as the sign that scene references are wired.
    /// </summary>
    public GameObject sp_obj_NewRecordBG { get; set; }
    /// <summary>
    /// Position handed to the lobby's displayed-character parent each time InfoInit runs.
    /// </summary>
    Vector3 ResultPos = new Vector3(-2.3f, 3.12f, 4.41f);
    public Text sp_txt_Grade { get; set; }
    public Text sp_txt_GradeTitle { get; set; }
    #endregion
    #region 결과창
    public Text sp_txt_ScoreTitle { get; set; }
    public Text sp_txt_Score { get; set; }
    /// <summary>
    /// First count-up row (ScoreTimerAnim index 0), counted to the base score; during the score
    /// treasure animation it shows the running total minus the level bonus.
    /// </summary>
    public Text sp_txt_ScoreDigit { get; set; }
    public Text sp_txt_LevelBonus { get; set; }
    /// <summary>
    /// Second count-up row (index 1), counted to the level bonus alone.
    /// </summary>
    public Text sp_txt_LevelBonusDigit { get; set; }
    public GameObject sp_obj_BonusIcon { get; set; }
    public Text sp_txt_BonusPersent { get; set; }
    /// <summary>
    /// Third count-up row (index 2), counted to base score plus level bonus; sp_txt_Score2 mirrors
    /// every value written here, and both share the font size handling in ScoreEffect and
    /// OnDisable.
    /// </summary>
    public Text sp_txt_Score1 { get; set; }
    public Text sp_txt_Score2 { get; set; }
    public GameObject sp_obj_CoinBonusBg { get; set; }
    public Text sp_txt_CoinBonusDigit { get; set; }
    public Text sp_txt_CoinTitle { get; set; }
    public Text sp_txt_Coincount { get; set; }
    public GameObject sp_obj_XPBonusBg { get; set; }
    public Text sp_txt_XPBonusDigit { get; set; }
    public Text sp_txt_XPTitle { get; set; }
    public Text sp_txt_XPcount { get; set; }
    public Text sp_txt_OKBtnTitle { get; set; }
    /// <summary>
    /// SetOpenUI shows the normal panel and SetGoldResult the gold one, hiding the other; InfoInit
    /// reads the normal panel's active state to decide whether the count-up runs.
    /// </summary>
    public GameObject sp_obj_NomalResult { get; set; }
    public GameObject sp_obj_GoldResult { get; set; }
    public GameObject sp_obj_GoldClear { get; set; }
    /// <summary>
    /// Mystery box slots, copied by LocalInit into m_ResultReward where they are indexed by box
    /// grade 0 to 3.
    /// </summary>
    public GameObject sp_obj_ResultReward1 { get; set; }
    public GameObject sp_obj_ResultReward2 { get; set; }
    public GameObject sp_obj_ResultReward3 { get; set; }
    public GameObject sp_obj_ResultReward4 { get; set; }
    public Image sp_img_Icon1 { get; set; }
    public Image sp_img_Icon2 { get; set; }
    public Image sp_img_Icon3 { get; set; }
    public Image sp_img_Icon4 { get; set; }
    public Text sp_txt_ItemName1 { get; set; }
    public Text sp_txt_ItemName2 { get; set; }
    public Text sp_txt_ItemName3 { get; set; }
    public Text sp_txt_ItemName4 { get; set; }
    public Text sp_txt_GoldMapResultInfo1 { get; set; }
    public Text sp_txt_GoldMapResultInfo2 { get; set; }
    public Text sp_txt_GoldMapBonusText { get; set; }
    /// <summary>
    /// Box reward slots and their count labels, both indexed by item grade; InfoInit only touches
    /// grades below the list count of four.
    /// </summary>
    List<GameObject> m_ResultReward = new List<GameObject>();
    List<Text> m_ResultBoxCount = new List<Text>();
    #endregion
    #region 보물상자 리스트 및 이팩트
    /// <summary>
    /// Panels holding the score, coin and team XP treasure slots; hidden for gold maps and shown by
    /// SetOpenUI.
    /// </summary>
    public GameObject sp_obj_TopTreasure { get; set; }
    public GameObject sp_obj_CoinTreasure { get; set; }
    public GameObject sp_obj_TeamXPTreasure { get; set; }
    /// <summary>
    /// Four score treasure slots; slot i shows the i-th score result account and is hidden once its
    /// bonus has been animated in.
    /// </summary>
    public GameObject sp_obj_ScoreTreasure01 { get; set; }
    public GameObject sp_obj_ScoreTreasure02 { get; set; }
    public GameObject sp_obj_ScoreTreasure03 { get; set; }
    public GameObject sp_obj_ScoreTreasure04 { get; set; }
    public Image sp_img_ScoreTreasure_Frame01 { get; set; }
    public Image sp_img_ScoreTreasure_Frame02 { get; set; }
    public Image sp_img_ScoreTreasure_Frame03 { get; set; }
    public Image sp_img_ScoreTreasure_Frame04 { get; set; }
    public Image sp_img_ScoreTreasure_Icon01 { get; set; }
    public Image sp_img_ScoreTreasure_Icon02 { get; set; }
    public Image sp_img_ScoreTreasure_Icon03 { get; set; }
    public Image sp_img_ScoreTreasure_Icon04 { get; set; }
    public Text sp_txt_ScoreTreasure_Level01 { get; set; }
    public Text sp_txt_ScoreTreasure_Level02 { get; set; }
    public Text sp_txt_ScoreTreasure_Level03 { get; set; }
    public Text sp_txt_ScoreTreasure_Level04 { get; set; }
    public GameObject sp_obj_ScoreTreasure_EvolveMark01 { get; set; }
    public GameObject sp_obj_ScoreTreasure_EvolveMark02 { get; set; }
    public GameObject sp_obj_ScoreTreasure_EvolveMark03 { get; set; }
    public GameObject sp_obj_ScoreTreasure_EvolveMark04 { get; set; }

    /// <summary>
    /// Four coin treasure slots, used the same way as the score slots.
    /// </summary>
    public GameObject sp_obj_CoinTreasure01 { get; set; }
    public GameObject sp_obj_CoinTreasure02 { get; set; }
    public GameObject sp_obj_CoinTreasure03 { get; set; }
    public GameObject sp_obj_CoinTreasure04 { get; set; }
    public Image sp_img_CoinTreasure_Frame01 { get; set; }
    public Image sp_img_CoinTreasure_Frame02 { get; set; }
    public Image sp_img_CoinTreasure_Frame03 { get; set; }
    public Image sp_img_CoinTreasure_Frame04 { get; set; }
    public Image sp_img_CoinTreasure_Icon01 { get; set; }
    public Image sp_img_CoinTreasure_Icon02 { get; set; }
    public Image sp_img_CoinTreasure_Icon03 { get; set; }
    public Image sp_img_CoinTreasure_Icon04 { get; set; }
    public Text sp_txt_CoinTreasure_Level01 { get; set; }
    public Text sp_txt_CoinTreasure_Level02 { get; set; }
    public Text sp_txt_CoinTreasure_Level03 { get; set; }
    public Text sp_txt_CoinTreasure_Level04 { get; set; }
    public GameObject sp_obj_CoinTreasure_EvolveMark01 { get; set; }
    public GameObject sp_obj_CoinTreasure_EvolveMark02 { get; set; }
    public GameObject sp_obj_CoinTreasure_EvolveMark03 { get; set; }
    public GameObject sp_obj_CoinTreasure_EvolveMark04 { get; set; }

    /// <summary>
    /// Five team XP slots; InitTreasure adds them in reverse, so list index 0 is slot 05.
    /// </summary>
    public GameObject sp_obj_TeamXPTreasure01 { get; set; }
    public GameObject sp_obj_TeamXPTreasure02 { get; set; }
    public GameObject sp_obj_TeamXPTreasure03 { get; set; }
    public GameObject sp_obj_TeamXPTreasure04 { get; set; }
    public GameObject sp_obj_TeamXPTreasure05 { get; set; }
    public Image sp_img_TeamXPTreasure_Frame01 { get; set; }
    public Image sp_img_TeamXPTreasure_Frame02 { get; set; }
    public Image sp_img_TeamXPTreasure_Frame03 { get; set; }
    public Image sp_img_TeamXPTreasure_Frame04 { get; set; }
    public Image sp_img_TeamXPTreasure_Frame05 { get; set; }
    public Image sp_img_TeamXPTreasure_Icon01 { get; set; }
    public Image sp_img_TeamXPTreasure_Icon02 { get; set; }
    public Image sp_img_TeamXPTreasure_Icon03 { get; set; }
    public Image sp_img_TeamXPTreasure_Icon04 { get; set; }
    public Image sp_img_TeamXPTreasure_Icon05 { get; set; }
    public Text sp_txt_TeamXPTreasure_Level01 { get; set; }
    public Text sp_txt_TeamXPTreasure_Level02 { get; set; }
    public Text sp_txt_TeamXPTreasure_Level03 { get; set; }
    public Text sp_txt_TeamXPTreasure_Level04 { get; set; }
    public Text sp_txt_TeamXPTreasure_Level05 { get; set; }
    public GameObject sp_obj_TeamXPTreasure_EvolveMark01 { get; set; }
    public GameObject sp_obj_TeamXPTreasure_EvolveMark02 { get; set; }
    public GameObject sp_obj_TeamXPTreasure_EvolveMark03 { get; set; }
    public GameObject sp_obj_TeamXPTreasure_EvolveMark04 { get; set; }
    public GameObject sp_obj_TeamXPTreasure_EvolveMark05 { get; set; }
    #endregion
    /// <summary>
    /// Templates cloned into the flying icon pools; the score template is also the first entry of
    /// its own pool.
    /// </summary>
    public GameObject sp_obj_TreasureScoreAnimIcon { get; set; }
    public GameObject sp_obj_TreasureCoinAnimIcon { get; set; }
    public GameObject sp_obj_TreasureTeamXPAnimIcon { get; set; }

    public GameObject sp_obj_ScoreAnimPos { get; set; }
    #endregion
    #region ScoreAnimation
    int rewardcount;
    /// <summary>
    /// Seconds spent on the current count-up row; once it passes scoreTimal (1 s) the row snaps to
    /// its target.
    /// </summary>
    float scoreNowTimal;
    float scoreTimal = 1.0f;
    /// <summary>
    /// Base score (game score plus HP bonus) with every score treasure bonus subtracted; when it is
    /// zero the count-up never runs.
    /// </summary>
    long Score;//점수.
    long Levelbouse;//레벨보너스

    /// <summary>
    /// Count-up rows in display order, filled once by init: score digit, level bonus digit, total.
    /// </summary>
    List<Text> ScoreTimerAnim = new List<Text>();

    List<GameObject> ScoreTreasureObj = new List<GameObject>();
    List<GameObject> CoinTreasureObj = new List<GameObject>();
    List<GameObject> TeamXPTreasureObj = new List<GameObject>();

    List<Image> ScoreTreasureFrame = new List<Image>();
    List<Image> CoinTreasureFrame = new List<Image>();
    List<Image> TeamXPTreasureFrame = new List<Image>();

    List<Image> ScoreTreasureIcon = new List<Image>();
    List<Image> CoinTreasureIcon = new List<Image>();
    List<Image> TeamXPTreasureIcon = new List<Image>();

    List<Text> ScoreTreasureLevel = new List<Text>();
    List<Text> CoinTreasureLevel = new List<Text>();
    List<Text> TeamXPTreasureLevel = new List<Text>();

    List<GameObject> ScoreTreasureEvolveMark = new List<GameObject>();
    List<GameObject> CoinTreasureEvolveMark = new List<GameObject>();
    List<GameObject> TeamXPTreasureEvolveMark = new List<GameObject>();

    /// <summary>
    /// Start X and Y for the flying icons, indexed by the numeric value of the account type;
    /// InitTreasure fills entries 0 to 2.
    /// </summary>
    float[] ScoreAnimXPos = new float[4];
    float[] ScoreAnimYPos = new float[4];

    /// <summary>
    /// Read by SetOpenUI to show the top treasure panel; SetTreuaserInfo sets it to true whenever
    /// score treasure info exists.
    /// </summary>
    bool ScoreTreasureBGOn = true;

    /// <summary>
    /// Best-score effect created in init; shown when the animated score beats the stored total rank
    /// score.
    /// </summary>
    GameObject m_ScoreEffect;

    /// <summary>
    /// Set by ClearUI and cleared by SetOpenUI; while set, a finishing score animation does not
    /// show the best-score effect.
    /// </summary>
    bool ClosePopup = false;
    #endregion
    #region LibAinmation
    /// <summary>
    /// Value currently shown on the counting row; reset to 0 when each row finishes.
    /// </summary>
    long timerscore;
    /// <summary>
    /// Which ScoreTimerAnim row is counting; wraps back to 0 after the last row.
    /// </summary>
    int ScoreTextindex = 0;
    /// <summary>
    /// Keeps the increase sound from restarting every frame; cleared to replay it for the total row
    /// and when the count-up ends.
    /// </summary>
    bool soundplay = false;
    float ScoreNowTime;
    /// <summary>
    /// Serves as both the step interval in seconds and the step fraction: every 0.01 s the shown
    /// value grows by 1% of the row's target.
    /// </summary>
    float ScoreSpeed = 0.01f;
    /// <summary>
    /// True between treasure coroutines; together with NowAnimType it tells loop to start the next
    /// account type.
    /// </summary>
    bool AnimComplate;
    /// <summary>
    /// Account type whose treasure animation is pending or running; None means no chain is active.
    /// </summary>
    OngoingGameDataMgr.ResultAccountType NowAnimType = OngoingGameDataMgr.ResultAccountType.None;
    /// <summary>
    /// Per account type, the bonus value of each treasure slot in slot order, rebuilt by
    /// SetTreuaserInfo; SetInitScore subtracts these and ScoreInCludeAnim adds them back.
    /// </summary>
    Dictionary<OngoingGameDataMgr.ResultAccountType, List<float>> m_AnimScoreAll = new Dictionary<OngoingGameDataMgr.ResultAccountType, List<float>>();

    /// <summary>
    /// Pools of flying icons, grown on demand by ScoreInCludeAnim and hidden by ClearUI.
    /// </summary>
    List<GameObject> m_AnimationScoreObj = new List<GameObject>();
    List<GameObject> m_AnimationCoinObj = new List<GameObject>();
    List<GameObject> m_AnimationTeamXPObj = new List<GameObject>();

    /// <summary>
    /// True while the count-up is idle; InfoInit sets it false only for the normal result, and loop
    /// sets it true again after the last row.
    /// </summary>
    bool IsLoop = true;
    /// <summary>
    /// Handle to the running treasure coroutine so ClearUI can stop it.
    /// </summary>
    IEnumerator ScoreInCludeCoroutine;

    /// <summary>
    /// Font max size of sp_txt_Score2 captured in init and restored in OnDisable.
    /// </summary>
    int BasicSize;
    #endregion

    /// <summary>
    /// Copies the separately wired slot references into indexable lists so SetTreuaserInfo and
    /// ScoreInCludeAnim can address slot i per account type. Score and coin have four slots in
    /// numeric order, while team XP has five added from 05 down to 01. Only the score icon pool is
    /// seeded with its template; the coin and XP pools start empty and are filled by cloning.
    /// </summary>
    void InitTreasure()
    {
        ScoreAnimXPos[0] = 160;
        ScoreAnimYPos[0] = 0;
        ScoreAnimXPos[1] = 66f;
        ScoreAnimYPos[1] = -6f;
        ScoreAnimXPos[2] = -104f;
        ScoreAnimYPos[2] = -3.3f;

        ScoreTreasureObj.Add(sp_obj_ScoreTreasure01);
        ScoreTreasureObj.Add(sp_obj_ScoreTreasure02);
        ScoreTreasureObj.Add(sp_obj_ScoreTreasure03);
        ScoreTreasureObj.Add(sp_obj_ScoreTreasure04);

        CoinTreasureObj.Add(sp_obj_CoinTreasure01);
        CoinTreasureObj.Add(sp_obj_CoinTreasure02);
        CoinTreasureObj.Add(sp_obj_CoinTreasure03);
        CoinTreasureObj.Add(sp_obj_CoinTreasure04);

        TeamXPTreasureObj.Add(sp_obj_TeamXPTreasure05);
        TeamXPTreasureObj.Add(sp_obj_TeamXPTreasure04);
        TeamXPTreasureObj.Add(sp_obj_TeamXPTreasure03);
        TeamXPTreasureObj.Add(sp_obj_TeamXPTreasure02);
        TeamXPTreasureObj.Add(sp_obj_TeamXPTreasure01);

        ScoreTreasureFrame.Add(sp_img_ScoreTreasure_Frame01);
        ScoreTreasureFrame.Add(sp_img_ScoreTreasure_Frame02);
        ScoreTreasureFrame.Add(sp_img_ScoreTreasure_Frame03);
        ScoreTreasureFrame.Add(sp_img_ScoreTreasure_Frame04);

        CoinTreasureFrame.Add(sp_img_CoinTreasure_Frame01);
        CoinTreasureFrame.Add(sp_img_CoinTreasure_Frame02);
        CoinTreasureFrame.Add(sp_img_CoinTreasure_Frame03);
        CoinTreasureFrame.Add(sp_img_CoinTreasure_Frame04);

        TeamXPTreasureFrame.Add(sp_img_TeamXPTreasure_Frame05);
        TeamXPTreasureFrame.Add(sp_img_TeamXPTreasure_Frame04);
        TeamXPTreasureFrame.Add(sp_img_TeamXPTreasure_Frame03);
        TeamXPTreasureFrame.Add(sp_img_TeamXPTreasure_Frame02);
        TeamXPTreasureFrame.Add(sp_img_TeamXPTreasure_Frame01);

        ScoreTreasureIcon.Add(sp_img_ScoreTreasure_Icon01);
        ScoreTreasureIcon.Add(sp_img_ScoreTreasure_Icon02);
        ScoreTreasureIcon.Add(sp_img_ScoreTreasure_Icon03);
        ScoreTreasureIcon.Add(sp_img_ScoreTreasure_Icon04);

        CoinTreasureIcon.Add(sp_img_CoinTreasure_Icon01);
        CoinTreasureIcon.Add(sp_img_CoinTreasure_Icon02);
        CoinTreasureIcon.Add(sp_img_CoinTreasure_Icon03);
        CoinTreasureIcon.Add(sp_img_CoinTreasure_Icon04);

        TeamXPTreasureIcon.Add(sp_img_TeamXPTreasure_Icon05);
        TeamXPTreasureIcon.Add(sp_img_TeamXPTreasure_Icon04);
        TeamXPTreasureIcon.Add(sp_img_TeamXPTreasure_Icon03);
        TeamXPTreasureIcon.Add(sp_img_TeamXPTreasure_Icon02);
        TeamXPTreasureIcon.Add(sp_img_TeamXPTreasure_Icon01);

        ScoreTreasureLevel.Add(sp_txt_ScoreTreasure_Level01);
        ScoreTreasureLevel.Add(sp_txt_ScoreTreasure_Level02);
        ScoreTreasureLevel.Add(sp_txt_ScoreTreasure_Level03);
        ScoreTreasureLevel.Add(sp_txt_ScoreTreasure_Level04);

        CoinTreasureLevel.Add(sp_txt_CoinTreasure_Level01);
        CoinTreasureLevel.Add(sp_txt_CoinTreasure_Level02);
        CoinTreasureLevel.Add(sp_txt_CoinTreasure_Level03);
        CoinTreasureLevel.Add(sp_txt_CoinTreasure_Level04);

        TeamXPTreasureLevel.Add(sp_txt_TeamXPTreasure_Level05);
        TeamXPTreasureLevel.Add(sp_txt_TeamXPTreasure_Level04);
        TeamXPTreasureLevel.Add(sp_txt_TeamXPTreasure_Level03);
        TeamXPTreasureLevel.Add(sp_txt_TeamXPTreasure_Level02);
        TeamXPTreasureLevel.Add(sp_txt_TeamXPTreasure_Level01);

        ScoreTreasureEvolveMark.Add(sp_obj_ScoreTreasure_EvolveMark01);
        ScoreTreasureEvolveMark.Add(sp_obj_ScoreTreasure_EvolveMark02);
        ScoreTreasureEvolveMark.Add(sp_obj_ScoreTreasure_EvolveMark03);
        ScoreTreasureEvolveMark.Add(sp_obj_ScoreTreasure_EvolveMark04);

        CoinTreasureEvolveMark.Add(sp_obj_CoinTreasure_EvolveMark01);
        CoinTreasureEvolveMark.Add(sp_obj_CoinTreasure_EvolveMark02);
        CoinTreasureEvolveMark.Add(sp_obj_CoinTreasure_EvolveMark03);
        CoinTreasureEvolveMark.Add(sp_obj_CoinTreasure_EvolveMark04);

        TeamXPTreasureEvolveMark.Add(sp_obj_TeamXPTreasure_EvolveMark05);
        TeamXPTreasureEvolveMark.Add(sp_obj_TeamXPTreasure_EvolveMark04);
        TeamXPTreasureEvolveMark.Add(sp_obj_TeamXPTreasure_EvolveMark03);
        TeamXPTreasureEvolveMark.Add(sp_obj_TeamXPTreasure_EvolveMark02);
        TeamXPTreasureEvolveMark.Add(sp_obj_TeamXPTreasure_EvolveMark01);

        // Because the template is the first entry, the score animation reaches its six icons with
        // the template plus five clones.
        m_AnimationScoreObj.Add(sp_obj_TreasureScoreAnimIcon);
    }

    /// <summary>
    /// Runs before the popup opens: builds the row and slot lists, creates the best-score effect,
    /// captures the base font size, resets the UI and fills localized labels. Every list here is
    /// appended to, so a second call would add duplicate entries.
    /// </summary>
    public override void init()
    {
        ScoreTimerAnim.Add(sp_txt_ScoreDigit);
        ScoreTimerAnim.Add(sp_txt_LevelBonusDigit);
        ScoreTimerAnim.Add(sp_txt_Score1);
        InitTreasure();        
        // The effect prefab name comes from the string config key ScoreBestEffect; it is created
        // at a fixed position and scale and stays hidden until a best score.
        m_ScoreEffect = StageLobby.instance.GetEffect_NeedToCommonEffect_Handler(MonoSingleton<StringConfigTableMgr>.instance.GetStringConfigData("ScoreBestEffect"), new Vector3(-1.81f, -2.45f, 0f), new Vector3(2f, 2f, 2f));

        BasicSize = sp_txt_Score2.resizeTextMaxSize;
        // ClearUI runs before LocalInit, and its null check on sp_obj_NewRecordBG decides whether
        // it does any work here.
        ClearUI();
        LocalInit();
    }

    //StageResult가 시작될때
    public override void OnStageActivated()
    {
        // Gold maps skip the ranking request and the count-up; other episodes wait for the daily
        // ranking list before building the UI.
        if (MonoSingleton<EpisodeTableMgr>.instance.CheckGoldMap(MonoSingleton<PlayerData>.instance.CurEpisodeID))
        {
            SetGoldResult();
        }
        else
            OpenPopupStageResult();
    }

    //팝업창이 열릴때
    public override void OnPopupOpened(Hashtable hash = null, Action<string> callback = null)
    {
        // Same branching as OnStageActivated, so the result is rebuilt each time the popup opens.
        if (MonoSingleton<EpisodeTableMgr>.instance.CheckGoldMap(MonoSingleton<PlayerData>.instance.CurEpisodeID))
        {
            SetGoldResult();
        }
        else
            OpenPopupStageResult();
    }

    void OpenPopupStageResult()
    {
        // SetOpenUI runs only from the success callback; on failure the UI is not rebuilt and no
        // animation starts.
        MonoSingleton<PlayerDataMgr>.instance.GetRankingList(MonoSingleton<PlayerData>.instance.CurEpisodeID, RankingTableMgr.RankingRewardType.Daily, (p, success) =>
        {
            if (success)
                SetOpenUI();
        }, 0);
    }

    /// <summary>
    /// Builds the gold-map summary. It computes the same rewards as the normal path but hides the
    /// treasure panels, and because the normal panel is inactive when InfoInit runs, IsLoop stays
    /// true and no count-up happens.
    /// </summary>
    void SetGoldResult()
    {
        sp_obj_NomalResult.SetActive(false);
        sp_obj_GoldResult.SetActive(true);

        sp_obj_TopTreasure.SetActive(false);
        sp_obj_CoinTreasure.SetActive(false);
        sp_obj_TeamXPTreasure.SetActive(false);

        // Reward calculation must come before InfoInit, which reads the resulting coin and
        // experience.
        MonoSingleton<OngoingGameDataMgr>.instance.calcExp();
        MonoSingleton<OngoingGameDataMgr>.instance.CalcRewardApplyAbilityByGameResult();

        InfoInit();

        sp_obj_GoldClear.SetActive(MonoSingleton<OngoingGameDataMgr>.instance.GetOnGoingGameData().isClearEpisode);

        // Score is zeroed after InfoInit, so loop's nonzero check also blocks the count-up; the
        // first rows show dashes and the total stays empty.
        Score = 0;
        for (int i = 0; i < ScoreTimerAnim.Count; i++)
        {
            // The last row is sp_txt_Score1, blanked together with its mirror sp_txt_Score2.
            if (i == ScoreTimerAnim.Count - 1)
            {
                sp_txt_Score2.text = ScoreTimerAnim[i].text = string.Empty;
            }
            else
                ScoreTimerAnim[i].text = " - ";
        }

        BuildUI.Instance.SetCanvasSortOder(gameObject.name);
        InGameLightManager.LightReset();
    }

    /// <summary>
    /// Builds the normal summary once the ranking list arrives. Order matters: rewards are
    /// calculated, SetTreuaserInfo fills m_AnimScoreAll, and only then InfoInit runs, whose
    /// SetInitScore subtractions depend on those values and which clears IsLoop so the next loop
    /// call starts counting.
    /// </summary>
    void SetOpenUI()
    {
        Debug.Log("Episode isClear : " + MonoSingleton<OngoingGameDataMgr>.instance.GetClearEpisode());

        sp_obj_TopTreasure.SetActive(ScoreTreasureBGOn);
        sp_obj_CoinTreasure.SetActive(true);
        sp_obj_TeamXPTreasure.SetActive(true);
        sp_obj_NomalResult.SetActive(true);
        sp_obj_GoldResult.SetActive(false);
        // Resetting to None keeps loop from starting a coin or XP animation left over from a
        // previous result before the new count-up finishes.
        NowAnimType = OngoingGameDataMgr.ResultAccountType.None;
        #region 얻은 아이템 계산
        MonoSingleton<OngoingGameDataMgr>.instance.calcExp();
        MonoSingleton<OngoingGameDataMgr>.instance.CalcRewardApplyAbilityByGameResult();

        SetTreuaserInfo();
        #endregion

        // Re-enables the best-score effect and restarts the count-up from the first row.
        ClosePopup = false;
        ScoreTextindex = 0;
        InfoInit();


        // The best-score check uses the full score, HP bonus and level bonus before any treasure
        // subtraction, and records one UpBestScore behavior when the stored episode best is
        // exceeded.
        long score = MonoSingleton<OngoingGameDataMgr>.instance.GetScore() + MonoSingleton<OngoingGameDataMgr>.instance.GetHpBunus();
        long bunus = MonoSingleton<OngoingGameDataMgr>.instance.GetLevelBonus();
        if ((score + bunus) > RennoTro.MonoSingleton<PlayerData>.instance.GetMyEpisode_BestScore(MonoSingleton<PlayerData>.instance.CurEpisodeID))
            MonoSingleton<OngoingGameDataMgr>.instance.AddUserBehavior(QuestTableMgr.PostconditionType.UpBestScore, 1);

        BuildUI.Instance.SetCanvasSortOder(gameObject.name);
        InGameLightManager.LightReset();
    }

    protected override void setVariable() { }

    //Btn Event
    public override void OnBtnClickEvent(GameObject go)
    {
        // Only the OK button is handled: all animation is stopped first, then the game result is
        // sent with false.
        base.OnBtnClickEvent(go);
        switch (go.name)
        {
            case "Button_OK":
                ClearUI();
                OngoingGameDataMgr.instance.SendGameResultToServer(false);
                break;
        }
    }

    /// <summary>
    /// Runs each frame and drives two phases. While IsLoop is false and Score is nonzero, it counts
    /// the three ScoreTimerAnim rows up one after another, then starts the score treasure
    /// coroutine. Whenever a treasure coroutine has finished (AnimComplate) and NowAnimType names
    /// Coin or Exp, it starts that type's coroutine; each coroutine clears AnimComplate as its
    /// first step, so only one starts per type.
    /// </summary>
    public override void loop()
    {
        base.loop();
        if (!IsLoop)
        {

            #region 점수 애니매이션
            // A base score of zero skips the count-up and therefore the whole treasure chain,
            // since nothing else moves NowAnimType off None.
            if (Score != 0)
            {
                long TargetScore = 0;
                // Row targets are the base score for index 0, the level bonus for index 1 and
                // their sum for index 2; for example, Score 9,200 and Levelbouse 800 give 9,200,
                // 800 and 10,000.
                if (ScoreTextindex == 1)
                {
                    TargetScore = Levelbouse;
                }
                else if (ScoreTextindex == 2)
                {
                    TargetScore = Levelbouse + Score;
                }
                else
                {
                    TargetScore = Score;
                }
                #region 소리.
                if (!soundplay)
                {
                    soundplay = true;
                    SoundMgr.PlaySound2D(ESOUND_TYPE.UI, "ResultScoreIncrease");
                }
                #endregion
                // A row keeps counting until 1 s has passed or the shown value reaches the target;
                // a target of 0, such as no level bonus, fails the second test at once and snaps
                // immediately.
                if (scoreNowTimal <= scoreTimal && TargetScore > timerscore)
                {
                    scoreNowTimal += Time.unscaledDeltaTime;
                    // A frame that finds ScoreNowTime below 0.01 s only adds its frame time, and
                    // the next frame resets it and steps, so at most one step lands every second
                    // frame. At 60 fps that is about 30 steps of 1% a second, so the 1 s limit
                    // ends the row near 30% and the snap shows the rest.
                    if (ScoreNowTime < ScoreSpeed)
                    {
                        ScoreNowTime += Time.unscaledDeltaTime;
                    }
                    else
                    {
                        ScoreNowTime = 0;
                        // A step that would overshoot is skipped, so the shown value never passes
                        // the target; the snap below supplies the remainder.
                        if (TargetScore > timerscore + (long)(TargetScore * ScoreSpeed))
                        {
                            timerscore += (long)(TargetScore * ScoreSpeed);
                        }
                    }
                    ScoreTimerAnim[ScoreTextindex].text = string.Format("{0:#,##0}", timerscore);
                    if (ScoreTimerAnim[ScoreTextindex] == sp_txt_Score1)
                    {
                        sp_txt_Score2.text = string.Format("{0:#,##0}", timerscore);
                    }
                }
                else
                {
                    // The row is finished: the timer and shown value are reset for the next row
                    // and the exact target is written.
                    scoreNowTimal = 0.0f;
                    timerscore = 0;
                    ScoreTimerAnim[ScoreTextindex].text = string.Format("{0:#,##0}", TargetScore);
                    if (ScoreTimerAnim[ScoreTextindex] == sp_txt_Score1)
                    {
                        sp_txt_Score2.text = string.Format("{0:#,##0}", TargetScore);
                    }

                    ScoreTextindex += 1;
                    // Leaving the level bonus row with a positive bonus re-arms the increase sound
                    // so it plays again for the total.
                    if (ScoreTextindex == 2 && TargetScore > 0)
                    {
                        soundplay = false;
                    }
                    // After the total row the count-up stops and the score treasure animation
                    // starts from the total (base plus level bonus), adding each score treasure
                    // value to it.
                    if (ScoreTextindex >= ScoreTimerAnim.Count)
                    {
                        ScoreTextindex = 0;
                        IsLoop = true;
                        soundplay = false;
                        SoundMgr.StopSoundsByName(ESOUND_TYPE.UI, "ResultScoreIncrease");
                        NowAnimType = OngoingGameDataMgr.ResultAccountType.Score;
                        ScoreInCludeCoroutine = ScoreInCludeAnim(TargetScore, NowAnimType, ScoreTimerAnim[0], m_AnimationScoreObj, sp_obj_TreasureScoreAnimIcon, ScoreTreasureObj);
                        StartCoroutine(ScoreInCludeCoroutine);
                    }
                }
            }
            #endregion
        }
        // Coin and Exp animations start from their base values recomputed with SetInitScore,
        // matching what InfoInit put in the labels.
        if (AnimComplate)
        {
            if (NowAnimType != OngoingGameDataMgr.ResultAccountType.None)
            {
                long TargetScore = 0;
                if (NowAnimType == OngoingGameDataMgr.ResultAccountType.Coin)
                {
                    TargetScore = SetInitScore(OngoingGameDataMgr.ResultAccountType.Coin, MonoSingleton<OngoingGameDataMgr>.instance.GetOnGoingGameData().Coin);
                    ScoreInCludeCoroutine = ScoreInCludeAnim(TargetScore, NowAnimType, sp_txt_Coincount, m_AnimationCoinObj, sp_obj_TreasureCoinAnimIcon, CoinTreasureObj);
                    StartCoroutine(ScoreInCludeCoroutine);
                }
                else if (NowAnimType == OngoingGameDataMgr.ResultAccountType.Exp)
                {
                    TargetScore = SetInitScore(OngoingGameDataMgr.ResultAccountType.Exp, MonoSingleton<OngoingGameDataMgr>.instance.GetOnGoingGameData().playerExp);
                    ScoreInCludeCoroutine = ScoreInCludeAnim(TargetScore, NowAnimType, sp_txt_XPcount, m_AnimationTeamXPObj, sp_obj_TreasureTeamXPAnimIcon, TeamXPTreasureObj);
                    StartCoroutine(ScoreInCludeCoroutine);
                }
            }
        }
    }

    /// <summary>
    /// For each bonus recorded for Type, it shows the flying icons one every 0.1 s at the type's
    /// start position, waits 0.2 s, adds the bonus to the running value, updates the label, then
    /// hides the icons and that treasure slot. Afterwards it moves NowAnimType to the next type and
    /// sets AnimComplate so loop starts it. A zero start value or a type with no recorded bonuses
    /// goes straight to that step, so the chain still advances.
    /// </summary>
    IEnumerator ScoreInCludeAnim(long _score, OngoingGameDataMgr.ResultAccountType Type, Text txt, List<GameObject> IconList, GameObject Icon, List<GameObject> TreasureListObject)
    {
        AnimComplate = false;
        if (m_AnimScoreAll.ContainsKey(Type) && _score != 0)
        {
            for (int i = 0; i < m_AnimScoreAll[Type].Count; i++)
            {
                float StartPos = ScoreAnimXPos[(int)Type];
                // The pool is grown by cloning Icon until it holds 6 icons for the score and 12
                // for coin and XP; clones persist and are reused by later results.
                int IconCount = Type == OngoingGameDataMgr.ResultAccountType.Score ? 6 : 12;
                while (IconList.Count < IconCount)
                {
                    IconList.Add(GameObject.Instantiate(Icon, new Vector3(StartPos, ScoreAnimYPos[(int)Type]), Quaternion.identity));
                    // Each clone is given the template's parent and hidden until its turn.
                    Radical.SetParent(IconList[IconList.Count - 1], Icon.transform.parent.gameObject);
                    IconList[IconList.Count - 1].SetActive(false);
                }
                for (int j = 0; j < IconList.Count; j++)
                {
                    Vector3 TargetPos = sp_obj_ScoreAnimPos.gameObject.transform.position;
                    Vector3 pos = TargetPos.normalized;
                    Vector3 MyPos = new Vector3(StartPos, 0f, 0f);
                    // Every icon is placed at (StartPos, 0, 0) in local space, replacing the Y it
                    // was cloned with.
                    IconList[j].transform.localPosition = MyPos;
                    IconList[j].SetActive(true);
                    yield return new WaitForSeconds(0.1f);
                }
                yield return new WaitForSeconds(0.2f);
                // The values were subtracted with the same int cast in SetInitScore, so after the
                // last slot the label is back at the full value; for example, base 9,200 with
                // bonuses 500 and 300 shows 9,700 and then 10,000.
                _score = _score + (int)m_AnimScoreAll[Type][i];
                if (Type == OngoingGameDataMgr.ResultAccountType.Score)
                {
                    // For the score, the digit row shows the running value without the level bonus
                    // and both total labels show it with the bonus; for example, _score 10,500
                    // with Levelbouse 800 shows 9,700 and 10,500.
                    txt.text = string.Format("{0:#,##0}", _score - Levelbouse);
                    sp_txt_Score2.text = sp_txt_Score1.text = string.Format("{0:#,##0}", _score);
                }
                else
                {
                    txt.text = string.Format("{0:#,##0}", _score);
                }
                for (int j = 0; j < IconList.Count; j++)
                {
                    IconList[j].SetActive(false);
                }
                // Slot i exists because SetTreuaserInfo only records bonuses for indices below the
                // slot count.
                TreasureListObject[i].SetActive(false);
            }
        }
        // The best-score sound plays whenever the final score beats m_MyTotalRankScore, but the
        // effect is suppressed once ClearUI has set ClosePopup.
        if (Type == OngoingGameDataMgr.ResultAccountType.Score)
        {
            if (_score > RennoTro.MonoSingleton<PlayerData>.instance.m_MyTotalRankScore)
            {
                SoundMgr.PlaySound2D(ESOUND_TYPE.UI, "BestScore");
                if (!ClosePopup)
                {
                    m_ScoreEffect.SetActive(true);
                }
            }
        }
        // Moves to the next account type for loop to pick up; after Exp neither of loop's branches
        // matches, so the chain ends.
        NowAnimType += 1;
        AnimComplate = true;
    }

    /// <summary>
    /// For Score, Coin and Exp in turn, it reads the game's result accounts, hides all slots of
    /// that type, then fills one slot per account in order with frame color, icon and evolve mark,
    /// and records the account's value in m_AnimScoreAll. Accounts beyond the slot count are
    /// neither shown nor recorded, so their values are not subtracted or animated.
    /// </summary>
    void SetTreuaserInfo()
    {
        List<GameObject> ListTreasureObj = new List<GameObject>();
        List<Image> ListTreasureFrame = new List<Image>();
        List<Image> ListTreasureIcon = new List<Image>();
        List<Text> ListTreasureLevel = new List<Text>();
        List<GameObject> ListTreasureEvolveMark = new List<GameObject>();


        for (OngoingGameDataMgr.ResultAccountType ac = OngoingGameDataMgr.ResultAccountType.Score; ac <= OngoingGameDataMgr.ResultAccountType.Exp; ac++)
        {
            List<OngoingGameDataMgr.ResultAccount> TreasrueInfo = MonoSingleton<OngoingGameDataMgr>.instance.GetResultAccountList(ac);
            // The list is cleared even when the new info is null, so a type without info keeps no
            // bonuses from a previous result.
            if (m_AnimScoreAll.ContainsKey(ac))
            {
                m_AnimScoreAll[ac].Clear();
            }

            if (TreasrueInfo != null)
            {
                switch (ac)
                {
                    case OngoingGameDataMgr.ResultAccountType.Score:
                        ListTreasureObj = ScoreTreasureObj;
                        ListTreasureFrame = ScoreTreasureFrame;
                        ListTreasureIcon = ScoreTreasureIcon;
                        ListTreasureEvolveMark = ScoreTreasureEvolveMark;
                        ScoreTreasureBGOn = true;
                        break;
                    case OngoingGameDataMgr.ResultAccountType.Coin:
                        ListTreasureObj = CoinTreasureObj;
                        ListTreasureFrame = CoinTreasureFrame;
                        ListTreasureIcon = CoinTreasureIcon;
                        ListTreasureEvolveMark = CoinTreasureEvolveMark;
                        break;
                    case OngoingGameDataMgr.ResultAccountType.Exp:
                        ListTreasureObj = TeamXPTreasureObj;
                        ListTreasureFrame = TeamXPTreasureFrame;
                        ListTreasureIcon = TeamXPTreasureIcon;
                        ListTreasureEvolveMark = TeamXPTreasureEvolveMark;
                        break;
                }

                if (!m_AnimScoreAll.ContainsKey(ac))
                {
                    m_AnimScoreAll[ac] = new List<float>();
                }

                // All slots are hidden first so slots beyond this result's account count stay
                // hidden.
                for (int i = 0; i < ListTreasureObj.Count; i++)
                {
                    ListTreasureObj[i].SetActive(false);
                }
                for (int i = 0; i < TreasrueInfo.Count; i++)
                {
                    ItemInfo Item = MonoSingleton<ItemTableMgr>.instance.GetItemData(TreasrueInfo[i].ItemId);
                    if (ListTreasureObj.Count > i)
                    {
                        ListTreasureObj[i].SetActive(true);
                        // Treasure items take their evolve state from the player's treasure entry
                        // with the same UID, using the evolved icon and mark when IsEvolve is 1;
                        // other items get the grade 0 frame and plain icon.
                        if (Item.ItemType == ItemTableMgr.ItemInfo_ItemType.Treasure)
                        {
                            PlayerData.UserTreasureItem UserTreasrueItem = MonoSingleton<PlayerData>.instance.GetUserTreasureList().Find(item => item.UID == TreasrueInfo[i].UID);

                            StageLobby.instance.SetIcon_ItemIconColorSet_Handler(Item.Grade, ListTreasureFrame[i], null);
                            ListTreasureIcon[i].sprite = MonoSingleton<DataMgr>.instance.GetSprite(UserTreasrueItem.IsEvolve == 1 ? Item.EvloveIcon : Item.Icon);
                            ListTreasureEvolveMark[i].SetActive(UserTreasrueItem.IsEvolve == 1 ? true : false);
                        }
                        else
                        {
                            StageLobby.instance.SetIcon_ItemIconColorSet_Handler(0, ListTreasureFrame[i], null);
                            ListTreasureIcon[i].sprite = MonoSingleton<DataMgr>.instance.GetSprite(Item.Icon);
                            ListTreasureEvolveMark[i].SetActive(false);
                        }
                        m_AnimScoreAll[ac].Add(TreasrueInfo[i].Value);
                    }
                }
            }
        }
    }

    /// <summary>
    /// Pulses both total labels. Each step sets both font max sizes to sp_txt_Score1's plus one,
    /// until sp_txt_Score2 is at least double its size on entry; after 0.1 s it steps down to half
    /// of that. It then shows the best-score effect only if this popup is still current. Each
    /// resize loop completes within one frame; only the wait spans time.
    /// </summary>
    IEnumerator ScoreEffect()
    {
        int size = sp_txt_Score2.resizeTextMaxSize * 2;
        while (size > sp_txt_Score2.resizeTextMaxSize)
        {
            int i;
            sp_txt_Score2.resizeTextMaxSize = i = sp_txt_Score1.resizeTextMaxSize + 1;
            sp_txt_Score1.resizeTextMaxSize = i;
        }
        yield return new WaitForSeconds(0.1f);
        int size2 = sp_txt_Score2.resizeTextMaxSize / 2;
        while (size2 < sp_txt_Score2.resizeTextMaxSize)
        {
            int i;
            sp_txt_Score2.resizeTextMaxSize = i = sp_txt_Score1.resizeTextMaxSize - 1;
            sp_txt_Score1.resizeTextMaxSize = i;
        }
        if (MonoSingleton<StageMgr>.instance.CurPopupName == gameObject.name)
        {
            m_ScoreEffect.SetActive(true);
        }
    }

    /// <summary>
    /// Refreshes values and labels shared by both result paths: the base Score and Levelbouse,
    /// IsLoop, the coin and XP counters, the friend new-rank banner, mystery box counts and the
    /// lobby music. When the normal panel is active, the counters start from values with treasure
    /// bonuses removed, for the animation to add back; otherwise they show the full values.
    /// </summary>
    public void InfoInit()
    {
        if (StageLobby.instance != null)
            StageLobby.instance.setPosition_displayedCharacterParent_Handler(ResultPos);

        Score = MonoSingleton<OngoingGameDataMgr>.instance.GetScore() + MonoSingleton<OngoingGameDataMgr>.instance.GetHpBunus();
        Score = SetInitScore(OngoingGameDataMgr.ResultAccountType.Score, Score);
        Levelbouse = MonoSingleton<OngoingGameDataMgr>.instance.GetLevelBonus();
        // This is the switch that starts or skips the count-up.
        IsLoop = sp_obj_NomalResult.activeSelf ? false : true;
        sp_txt_Score1.text = sp_txt_Score2.text = sp_txt_ScoreDigit.text = sp_txt_LevelBonusDigit.text = "0";
        if (!IsLoop)
        {
            long temp = MonoSingleton<OngoingGameDataMgr>.instance.GetOnGoingGameData().playerExp;
            sp_txt_XPcount.text = string.Format("{0:#,##0}", SetInitScore(OngoingGameDataMgr.ResultAccountType.Exp, MonoSingleton<OngoingGameDataMgr>.instance.GetOnGoingGameData().playerExp));
            sp_txt_Coincount.text = string.Format("{0:#,##0}", SetInitScore(OngoingGameDataMgr.ResultAccountType.Coin, MonoSingleton<OngoingGameDataMgr>.instance.GetOnGoingGameData().Coin));
            Debug.Log(string.Format("StageResult InfoInit : sp_txt_XPcount.text - {0} , IsLoop - {1}, playerExp - {2}", sp_txt_XPcount.text, IsLoop, temp));
        }
        else
        {
            sp_txt_XPcount.text = string.Format("{0:#,##0}", MonoSingleton<OngoingGameDataMgr>.instance.GetOnGoingGameData().playerExp);
            sp_txt_Coincount.text = string.Format("{0:#,##0}", MonoSingleton<OngoingGameDataMgr>.instance.GetOnGoingGameData().Coin);
            Debug.Log(string.Format("StageResult InfoInit : sp_txt_XPcount.text - {0} , IsLoop - {1}", sp_txt_XPcount.text, IsLoop));
        }


        #region 친구 베스트 랭킹 정보
        // With no friend rank, or rank 0, the previous rank is taken as one past the end of the
        // friend list.
        PlayerData.UserFriend myrank = MonoSingleton<PlayerData>.instance.GetFriendMyRank();
        if (myrank == null || myrank.Rank == 0)
        {
            MonoSingleton<PlayerData>.instance.m_PrevMyTotalRank = MonoSingleton<PlayerData>.instance.GetFriendRankList().Count + 1;
        }
        else
        {
            MonoSingleton<PlayerData>.instance.m_PrevMyTotalRank = myrank.Rank;
        }
        long mypoint = 0;
        if (myrank == null)
        {
            mypoint = 0;
        }
        else
        {
            mypoint = MonoSingleton<PlayerData>.instance.GetFriendMyRank().BestScroe;
        }
        // Only for the build type checked here, and only when the base score beats the player's
        // own friend best, does it look for overtaken friends: ranked friends above the previous
        // rank whose best is below the new score, excluding the player's entry. The banner shows
        // the lowest such rank; for example, previous rank 5 and friends at ranks 3 and 4 below
        // the new score give rank 3.
        if (GameDefine.BuildType == GameDefine.eBuildType.Korea_Kakao &&
        Score > mypoint)
        {
            List<PlayerData.UserFriend> list = MonoSingleton<PlayerData>.instance.GetFriendRankList().FindAll(item => item.Rank != 0 && item.BestScroe < Score && item.Rank < MonoSingleton<PlayerData>.instance.m_PrevMyTotalRank);
            int index = list.FindIndex(item => item == myrank);
            if (index >= 0)
                list.RemoveAt(index);

            if (list != null)
            {
                long FindedRanking = MonoSingleton<PlayerData>.instance.m_PrevMyTotalRank;
                for (int i = 0; i < list.Count; i++)
                {
                    if (FindedRanking > list[i].Rank)
                    {
                        FindedRanking = list[i].Rank;
                    }
                }
                if (list.Count == 0)
                {
                    sp_obj_NewRecordBG.SetActive(false);
                }
                else
                {
                    sp_obj_NewRecordBG.SetActive(true);
                    sp_txt_Grade.text = LocalizationMgr.GetMessage(11105, FindedRanking);
                }

            }
            else
            {
                sp_obj_NewRecordBG.SetActive(false);
            }
        }
        else
        {
            sp_obj_NewRecordBG.SetActive(false);
        }
        #endregion
        #region 상자정보.
        // Counts collected mystery boxes per grade 0 to 3 by adding the in-game count of every box
        // item of that grade; items with higher grades are not counted.
        List<int> boxcount = new List<int>();
        boxcount.Add(0);
        boxcount.Add(0);
        boxcount.Add(0);
        boxcount.Add(0);
        List<ItemInfo> list2 = MonoSingleton<ItemTableMgr>.instance.GetItemInfoListByInGameItemType(TomInGameObject.TYPE.MysteryBox);
        for (int i = 0; i < list2.Count; i++)
        {
            int count = MonoSingleton<OngoingGameDataMgr>.instance.GetItemNumber(list2[i].ItemId);
            int index = 0;
            index = list2[i].Grade;
            if (list2[i].Grade < boxcount.Count)
            {
                boxcount[list2[i].Grade] += count;
            }
            // A grade's slot is shown and relabeled with the running total as each item of that
            // grade is processed, even when its count is 0.
            if (index < m_ResultBoxCount.Count)
            {
                m_ResultBoxCount[index].text = LocalizationMgr.GetMessage(10216, boxcount[index]);
                m_ResultReward[index].SetActive(true);
            }
        }

        #endregion 
        Debug.Log(string.Format("StageResult InfoInit : CurStageName - {0}", MonoSingleton<StageMgr>.instance.CurStageName));
        // Outside the lobby stage it cancels any pending BGM change, switches to the lobby music
        // and deactivates the in-game root; a missing manager is logged instead of called.
        if (!RennoTro.MonoSingleton<StageMgr>.instance.CurStageName.Equals("StageLobby"))
        {
            if (ATEffectAnimator.Instance == null)
            {
                Debug.LogError("ATEffectAnimator instance is null");
            }
            else
            {
                ATEffectAnimator.CancelChangeBGM();
            }
            if (MonoSingleton<SoundMgr>.instance == null)
            {
                Debug.LogError("SoundMgr instance is null");
            }
            else
            {
                SoundMgr.PlayBGM("Lobby");
            }
            InGameRootController.SetActiveRoot(false);
        }
    }

    /// <summary>
    /// Returns the total minus every bonus recorded for Type, each truncated to int; with no entry
    /// for Type the total comes back unchanged. For example, 10,000 with recorded bonuses 500 and
    /// 300 returns 9,200.
    /// </summary>
    long SetInitScore(OngoingGameDataMgr.ResultAccountType Type, long Score)
    {
        if (m_AnimScoreAll.ContainsKey(Type))
        {
            for (int i = 0; i < m_AnimScoreAll[Type].Count; i++)
            {
                Score -= (int)m_AnimScoreAll[Type][i];
            }
        }
        return Score;
    }

    /// <summary>
    /// Stops the result animation and hides its visuals. Setting ClosePopup blocks the best-score
    /// effect, stopping the stored coroutine halts the current type, and resetting NowAnimType to
    /// None keeps loop from starting the next type. The whole body is skipped while
    /// sp_obj_NewRecordBG is null.
    /// </summary>
    void ClearUI()
    {
        if (sp_obj_NewRecordBG != null)
        {
            ClosePopup = true;
            sp_obj_NewRecordBG.SetActive(false);
            if (m_ScoreEffect != null)
            {
                m_ScoreEffect.SetActive(false);
            }
            if (ScoreInCludeCoroutine != null)
            {
                StopCoroutine(ScoreInCludeCoroutine);
            }
            ScoreInCludeCoroutine = null;
            for (int i = 0; i < m_AnimationScoreObj.Count; i++)
            {
                m_AnimationScoreObj[i].SetActive(false);
            }
            for (int i = 0; i < m_AnimationCoinObj.Count; i++)
            {
                m_AnimationCoinObj[i].SetActive(false);
            }
            for (int i = 0; i < m_AnimationTeamXPObj.Count; i++)
            {
                m_AnimationTeamXPObj[i].SetActive(false);
            }
            NowAnimType = OngoingGameDataMgr.ResultAccountType.None;
            SoundMgr.StopSoundsByName(ESOUND_TYPE.UI, "ResultScoreIncrease");
        }
    }

    /// <summary>
    /// Builds the per-grade box lists and fills fixed localized labels; the gold-map texts are set
    /// only when GameDefine.Version_Client is at least 4.
    /// </summary>
    void LocalInit()
    {
        m_ResultReward.Add(sp_obj_ResultReward1);
        m_ResultReward.Add(sp_obj_ResultReward2);
        m_ResultReward.Add(sp_obj_ResultReward3);
        m_ResultReward.Add(sp_obj_ResultReward4);
        m_ResultBoxCount.Add(sp_txt_ItemName1);
        m_ResultBoxCount.Add(sp_txt_ItemName2);
        m_ResultBoxCount.Add(sp_txt_ItemName3);
        m_ResultBoxCount.Add(sp_txt_ItemName4);

        sp_txt_LevelBonus.text = LocalizationMgr.GetMessage(11102);
        sp_txt_CoinTitle.text = LocalizationMgr.GetMessage(11103);
        sp_txt_XPTitle.text = LocalizationMgr.GetMessage(11104);
        sp_txt_GradeTitle.text = LocalizationMgr.GetMessage(11106);

        sp_txt_Score.text = LocalizationMgr.GetMessage(11107);
        sp_txt_ScoreTitle.text = LocalizationMgr.GetMessage(11107);
        sp_txt_OKBtnTitle.text = LocalizationMgr.GetMessage((int)MsgID.OKButton);

        if (GameDefine.Version_Client >= 4)
        {
            sp_txt_GoldMapResultInfo1.text = LocalizationMgr.GetMessage(11120);
            sp_txt_GoldMapResultInfo2.text = LocalizationMgr.GetMessage(11121);
            sp_txt_GoldMapBonusText.text = MonoSingleton<StringConfigTableMgr>.instance.GetStringConfigData("GoldMapResultBonusText");
        }
    }

    /// <summary>
    /// Besides stopping animations, it restores the font max size captured in init and zeroes every
    /// score label, undoing any resize and leaving the counters ready for the next open.
    /// </summary>
    void OnDisable()
    {
        ClearUI();
        if (sp_txt_Score2 != null)
        {
            sp_txt_Score2.resizeTextMaxSize = sp_txt_Score1.resizeTextMaxSize = BasicSize;
            sp_txt_Score1.text = sp_txt_Score2.text = sp_txt_ScoreDigit.text = sp_txt_LevelBonusDigit.text = "0";
        }
    }
}
