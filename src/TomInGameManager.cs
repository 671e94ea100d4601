/*
 * Runs one in-game session on top of InGameManager. On Awake it registers as an event listener and
 * becomes the shared InGameManager.Instance. Named events and StartGame move both its own STATE
 * and the BattleManager state. Gameplay happenings such as score, distance, items, jumps, kills
 * and portals are forwarded to OngoingGameDataMgr, to the main runner's condition buffs and to GA
 * logging. Update applies camera shake requested through ShakeCamera, a charging meter gates
 * character switching, and most remaining methods pass lookups through to table managers or the
 * ATBattleManager.
 */
using System.Collections.Generic;
using Tangent;
using Tangent.Game;
using static Tangent.Game.Buff;
using RennoTro;
using UnityEngine;

public class TomInGameManager : InGameManager, IListener
{
    #region Output Manager

    /// <summary>
    /// Text and outline colour pairs that ShowHUDText picks by ColorType. The leading zeros are
    /// plain decimal in C#, so 023 is 23 and not octal.
    /// </summary>
    private static Color32 GreenText = new Color32(154, 255, 023, 255);
    private static Color32 GreenOutline = new Color32(014, 066, 001, 255);
    private static Color32 RedText = new Color32(255, 040, 070, 255);
    private static Color32 RedOutline = new Color32(083, 000, 012, 255);
    private static Color32 YellowText = new Color32(245, 235, 000, 255);
    private static Color32 YellowOutline = new Color32(068, 014, 000, 255);
    private static Color32 PurpleText = new Color32(232, 078, 255, 255);
    private static Color32 PurpleOutline = new Color32(043, 000, 40, 255);

    #endregion

    /// <summary>
    /// Static, so one start-pattern override is shared by every instance. Null and empty both count
    /// as "no override" in IsStartPatternOverrided, and OnEnteringPortal resets it to null.
    /// </summary>
    private static string m_startPattern;

    /// <summary>
    /// Matches exact, case-sensitive event names. Any other name falls through with no effect, and
    /// true is returned whichever branch ran.
    /// </summary>
    bool IListener.HandleEvent(string eventName, object data)
    {
        if (eventName.Equals("InGameContinue_SelectContinue"))
        {
            // Only the battle state moves to revive here. OnContinueRunning, by contrast, also
            // sets this manager to INGAME_PLAYING.
            BattleManager.Instance.SetState(BattleManager.State.BattleRevive);
        }
        else if (eventName.Equals("OpenUI_StageGameResult") || eventName.Equals("InGamePause_SelectGiveUp"))
        {
            // The result screen opening and a give-up from pause both end the run the same way,
            // through EndGame setting GAME_END.
            EndGame();
        }
        else if (eventName.Equals("StartToRun"))
        {
            // StartGame only announces "ReadyToRun"; the playing state starts when the
            // "StartToRun" event arrives.
            SetState(STATE.INGAME_PLAYING);
            // Records one stamina-use behavior, passing 3 as the item id argument.
            NotifyTaskManager_OnStemina(3);
            // The enum's ToString yields its member name, so the event sent is
            // "CharacterVoice_Start".
            MonoSingleton<ListenerManager>.instance.SendDirectEvent("CharacterVoice_" + CharacterVoiceMgr.CharacterVoiceType.Start.ToString());
        }
        else if (eventName.Equals("NeedToMoveCharacterToNearestLine"))
        {
        }
        return true;
    }

    /// <summary>
    /// Queries the table manager on every access with no caching, so MaxSkillMeter rereads it each
    /// time it is evaluated.
    /// </summary>
    public static InGameSettingInfo ingameSetting
    {
        get
        {
            return MonoSingleton<InGameSettingTableMgr>.instance.GetGameSettingData();
        }
    }
    public bool IsStartPatternOverrided()
    {
        return !string.IsNullOrEmpty(m_startPattern);
    }

    public bool IsTutorial()
    {
        // The ternary only restates the comparison's own bool result.
        return MonoSingleton<PlayerData>.instance.CurGamemode == PlayerData.Gamemode.AdventureRunTutorial ? true : false;
    }

    /// <summary>
    /// Passing null or an empty string clears the override.
    /// </summary>
    public static void SetStartPattern(string patternName)
    {
        m_startPattern = patternName;
    }
    public static string GetStartPattern()
    {
        return m_startPattern;
    }

    #region UNITY

    public UnityEngine.Camera m_mainCamera = null;
    public Transform m_cameraShaker = null;
    public SkyboxCamera skyboxCamera = null;
    public AnimationCurve m_busShiftingCurve = null;

    /// <summary>
    /// Registering here, before Start, lets HandleEvent receive events from the first frame.
    /// Setting the base singleton means code that reaches InGameManager.Instance gets this
    /// subclass.
    /// </summary>
    void Awake()
    {
        MonoSingleton<ListenerManager>.instance.AddListener(this, 0);
        InGameManager.Instance = this;
    }

    void HandleOnStartLobby()
    {
    }

    /// <summary>
    /// A state set earlier is kept: only VOID is promoted to INITIALIZED. The BattleManager is put
    /// into Initialization either way.
    /// </summary>
    void Start()
    {
        if (GetState() == STATE.VOID)
            SetState(STATE.INITIALIZED);

        BattleManager.Instance.SetState(BattleManager.State.Initialization);

    }

    /// <summary>
    /// shakingTime is the remaining shake duration, counted down in Update. shakingAmount is the
    /// maximum offset on each axis.
    /// </summary>
    float shakingTime;
    Vector3 shakingAmount;
    float m_prevRunnerZ;
    public Transform m_bumpPosition;

    /// <summary>
    /// Replaces any shake in progress instead of adding to it. Update consumes the values.
    /// </summary>
    public void ShakeCamera(float time, Vector3 amount)
    {
        shakingTime = time;
        shakingAmount = amount;
    }

    public void StopAllAnimations()
    {
    }

    void OnResumeRunning()
    {
        TimeManager.Resume(0f, null);
    }

    void OnPauseRunning()
    {
        TimeManager.Pause(0f, null);
    }

    /// <summary>
    /// A shake only runs while time is not paused, shake time remains and StageInGameTimeCount is
    /// not counting. Otherwise the shaker snaps back to zero, so a pause hides the shake but keeps
    /// its remaining time for later.
    /// </summary>
    void Update()
    {
        if (!TimeManager.IsPaused() && shakingTime > 0 && !StageInGameTimeCount.IsCounting())
        {
            // The timer is decremented before the offset is applied, so a frame that starts with a
            // little time left still shakes even if the timer goes negative. The next frame then
            // resets the position.
            shakingTime -= Time.deltaTime;
            // Each axis gets an independent random offset in [-amount, amount]. For example, x
            // amount 0.2 with a random value of 0.75 gives Lerp(-0.2, 0.2, 0.75) = 0.1.
            Vector3 shake = new Vector3(
                Mathf.Lerp(-shakingAmount.x, shakingAmount.x, UnityEngine.Random.Range(0f, 1f)),
                Mathf.Lerp(-shakingAmount.y, shakingAmount.y, UnityEngine.Random.Range(0f, 1f)),
                Mathf.Lerp(-shakingAmount.z, shakingAmount.z, UnityEngine.Random.Range(0f, 1f)));
            m_cameraShaker.localPosition = shake;
        }
        else
        {
            m_cameraShaker.localPosition = Vector3.zero;
        }
    }

    public void PauseAndResumeTime(float pausingDuration)
    {
    }

    /// <summary>
    /// The continue path sets both states: this manager to playing and the battle to revive.
    /// </summary>
    void OnContinueRunning()
    {
        SetState(STATE.INGAME_PLAYING);
        BattleManager.Instance.SetState(BattleManager.State.BattleRevive);
    }

    public string[] GetPlatformSequence()
    {
        // Map names for the player's current episode id, with true passed through as the second
        // argument.
        string[] sequence = MonoSingleton<EpisodeTableMgr>.instance.GetEpisodeMapNames(MonoSingleton<PlayerData>.instance.CurEpisodeID, true);
        return sequence;
    }

    /// <summary>
    /// Reset to zero at the start of each run by StartGame.
    /// </summary>
    float m_megaHeadStartItemStartTime;
    float m_megaHeadStartItemEndTime;
    int m_megaHeadUseCount;

    /// <summary>
    /// Order of a run start: enter START_INGAME, reset the per-run counters and the skill meter,
    /// activate the object, start the battle, then point the camera at the main character. After
    /// that, view and center are reset and "ReadyToRun" is broadcast.
    /// </summary>
    public override void StartGame()
    {
        SetState(STATE.START_INGAME);
        m_megaHeadStartItemStartTime = 0f;
        m_megaHeadStartItemEndTime = 0f;
        m_megaHeadUseCount = 0;
        m_characterChargingMeter = 0f;
        this.gameObject.SetActive(true);
        BattleManager.Instance.SetState(BattleManager.State.BattleStart);
        TomInGameCamera.Instance.Init(GetMainCharacter());

        // During a cut scene the camera view is left as it is rather than forced to NORMAL.
        if (!(BattleManager.Instance as ATBattleManager).IsCutScene())
            TomInGameCamera.Instance.SetView(TomInGameCamera.VIEW.NORMAL, 0f);

        // The ReturnNormalMode variant updates the platform's visible bounds, not the player
        // position, after putting the center at the origin with identity rotation.
        SetInGameCenterReturnNormalMode(Vector3.zero, Vector3.zero, Quaternion.identity);

        SendEvent("ReadyToRun", null);
    }

    /// <summary>
    /// Broadcasts through ListenerManager. StartGame and the death, tag and episode-finish
    /// notifications all go out this way.
    /// </summary>
    public void SendEvent(string eventName, object arg)
    {
        MonoSingleton<ListenerManager>.instance.SendDirectEvent(eventName, arg);
    }

    public void Release(GameObject r)
    {
        // Returns the object to the pool with zero delay.
        Tangent.Game.Pool.Despawn(r, 0f);
    }

    #endregion

    #region INGAME FUNCTIONS

    /// <summary>
    /// Backing values for the vehicle ability getters. They stay at the field defaults, false and
    /// 0, unless assigned.
    /// </summary>
    bool m_vehicleCanSuperJump;
    bool m_vehicleCanDoubleJujmp;
    bool m_vehicleCanGlide;
    int m_vehicleTrailType;

    public bool CanCurrentVehicleSuperJump()
    {
        return m_vehicleCanSuperJump;
    }

    public bool CanCurrentVehicleDoubleJump()
    {
        return m_vehicleCanDoubleJujmp;
    }

    public bool CanCurrentVehicleGlide()
    {
        return m_vehicleCanGlide;
    }

    public int GetCurrentVehicleTrailType()
    {
        return m_vehicleTrailType;
    }

    public override void EndGame()
    {
        SetState(STATE.GAME_END);

    }

    /// <summary>
    /// Pausing and resuming both go through TimeManager with a zero duration.
    /// </summary>
    public override void Pause(bool pause)
    {
        if (pause)
        {
            TimeManager.Pause(0f, null);
        }
        else
            TimeManager.Resume(0f, null);
    }

    public void AddDistance(float s)
    {
        // The cast truncates, so a call with 12.9 adds 12 and the fraction is lost on every call.
        OngoingGameDataMgr.instance.AddDistance((int)s);
    }

    public override void AddScore(float s)
    {
        // Gold episodes award no score at all.
        if (!MonoSingleton<PlayerData>.instance.IsGoldEpisode)
        {
            int bonus = GetMainCharacter().IsDoubleScore() ? 2 : 1;
            // The cast applies before the multiply: s = 7.6 with double score active adds (int)7.6
            // * 2 = 14.
            OngoingGameDataMgr.instance.AddScore((int)s * bonus);
        }
    }

    public void AddPlayTime(float t)
    {
        OngoingGameDataMgr.instance.AddPlayTime(t);
    }

    public void ActiveSkillScore(long s)
    {
        OngoingGameDataMgr.instance.ApplyActiveSkillScore(s);
    }

    /// <summary>
    /// Handles entering a portal. It sets the battle mode for the portal type, logs the entry and
    /// logs every differently typed, non-random portal as abandoned. Finally it drops any
    /// start-pattern override.
    /// </summary>
    public void OnEnteringPortal(TomInGameObject t)
    {
        // Big portals are detected by the type's enum name containing "Portal_Big".
        bool isBigPortal = t.m_type.ToString().Contains("Portal_Big");
        var type = t.m_type;
        var mode = ATBattleManager.GetTargetMode(type);
        (Tangent.Game.BattleManager.Instance as ATBattleManager).SetBattleModePortalSize(mode, isBigPortal);
        (Tangent.Game.BattleManager.Instance as ATBattleManager).SetMode(mode, t, false);
        // The runner distance is logged as the portal's z position truncated to an int.
        GAHelper.GALogEvent(GAHelper.GAEventCategory.Portal, "EnteringPortal", mode.ToString(), (int)t.GetPosition().z);

        // FindAll already keeps only portals, so the IsPortal test inside the loop holds for every
        // element. Portals of the same type as the entered one, including the entered one, are
        // skipped.
        List<TomInGameItem> foundPortalList = TomInGameItem.m_items.FindAll(item => item.IsPortal());
        for (int i = 0; i < foundPortalList.Count; i++)
        {
            TomInGameItem item = foundPortalList[i];
            if (item.m_type != type)
            {
                if (item.IsPortal() && !item.IsRandomPortal())
                {
                    // The position logged is the entered portal's z, not the abandoned portal's.
                    GAHelper.GALogEvent(GAHelper.GAEventCategory.Portal, "AbandonedPortal", ATBattleManager.GetTargetMode(item.m_type).ToString(), (int)t.GetPosition().z);
                }
            }
        }
        SetStartPattern(null);
    }

    /// <summary>
    /// Leaving any portal returns the battle to NORMAL mode.
    /// </summary>
    public void OnExitingFromPortal(TomInGameItem t)
    {
        (Tangent.Game.BattleManager.Instance as ATBattleManager).SetMode(ATBattleManager.MODE.NORMAL, t, false);
    }

    public Tangent.Game.InGameObject AddItem(Vector3 pos, int id)
    {
        // Looks up the item's prefab name by id and has the platform builder spawn it at pos.
        return DynamicPlatform.Instance.m_builder.AddItem(pos, GetItemInfo(id).PrefabName, null);
    }

    /// <summary>
    /// The runner overload returns GainItem's int result. The overload below adds a count instead
    /// and returns nothing.
    /// </summary>
    public int OnGettingItem(int itemid, TomRunnerController runner)
    {
        return OngoingGameDataMgr.instance.GainItem(itemid, runner);
    }

    public void OnGettingItem(int itemid, int number)
    {
        OngoingGameDataMgr.instance.GainItem(itemid, number);
    }

    public void OnNearMiss()
    {
    }

    public void OnGettingLetter()
    {
    }

    public bool IsDailyItemAvailable()
    {
        return false;
    }

    public string GetDailyItemLetter()
    {
        return string.Empty;
    }

    public bool IsWeeklyHuntAvailable()
    {
        return false;
    }
    public void OnExpireRunningItem(int nID)
    {
        // Delegates to the main character, which must be resolvable at the time of the call.
        GetMainCharacter().OnExpireRunningItem(nID);
    }

    public float RunningItemDuration(int nID)
    {
        return 0f;
    }

    public void TryRide()
    {
    }

    public void CancelRide()
    {
    }

    public void OnCharacterDamageEvent(TomRunnerController runner, Tangent.Game.InGameObject byWhat)
    {
        // The cast gives null for any source that is not a TomInGameObject. The implicit bool test
        // then fails and the source's own ToString text is logged instead of its m_type name.
        var objectType = (byWhat as TomInGameObject);
        var typeWhat = (objectType) ? objectType.m_type.ToString() : byWhat.ToString();
        GAHelper.GALogEvent(GAHelper.GAEventCategory.InGame, "Damaged", typeWhat, (int)runner.GetPosition().z);
    }

    public void OnCharacterDead(TomRunnerController runner)
    {
        // Logs the death with an empty label before broadcasting "characterDead" with the runner
        // as the argument.
        GAHelper.GALogEvent(GAHelper.GAEventCategory.InGame, "Death", "", (int)runner.GetPosition().z);
        SendEvent("characterDead", runner);
    }

    public void CharacterChange(TomRunnerController runner)
    {
        SendEvent("characterTag", runner);
    }

    public void OnEpisodeFinish(UnityEngine.Object runner)
    {
        SendEvent("episodeFinish", runner);
    }

    public static void ShowHUDText(string hudtext, ColorType color)
    {
        // Only the four listed colours show text. Any other ColorType displays nothing.
        switch (color)
        {
            case ColorType.Green:
                ATEffectAnimator.Instance.ShowInGameHUDText(hudtext, GreenText, GreenOutline);
                break;

            case ColorType.Red:
                ATEffectAnimator.Instance.ShowInGameHUDText(hudtext, RedText, RedOutline);
                break;

            case ColorType.Yellow:
                ATEffectAnimator.Instance.ShowInGameHUDText(hudtext, YellowText, YellowOutline);
                break;
            case ColorType.Purple:
                ATEffectAnimator.Instance.ShowInGameHUDText(hudtext, PurpleText, PurpleOutline);
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// Only GAME_END has an effect here: it moves the battle to BattleFinish. Every other state is
    /// ignored.
    /// </summary>
    void OnStateChanged(STATE state)
    {
        switch (state)
        {
            case STATE.GAME_END:
                {
                    BattleManager.Instance.SetState(BattleManager.State.BattleFinish);
                }
                break;
        }
    }

    #endregion

    #region TM
    /// <summary>
    /// Named item ids, for code that compares or passes item ids as ints after a cast.
    /// </summary>
    public enum ItemID : int
    {
        Coin = 200001,
        MysteryBox = 200014,
    };

    /// <summary>
    /// Counts one jump toward quests with item id 0, then fires both the counting and the
    /// single-event jump triggers on the main character.
    /// </summary>
    public void NotifyTaskManager_OnJump(float x)
    {
        OngoingGameDataMgr.instance.AddUserBehavior(QuestTableMgr.PostconditionType.BehaviorCount_Jumping, 1L, 0);
        GetMainCharacter().NotifyConditionBuff(ItemTableMgr.Ability_TriggerCondition.BehaviorCount_Jump);
        GetMainCharacter().NotifyConditionBuff(ItemTableMgr.Ability_TriggerCondition.Behavior_Jump);
    }

    public void NotifyTaskManager_OnJumpOver(TomInGameObject jumpOverObject)
    {
        // The obstacle-use count is keyed by the jumped-over object's id.
        OngoingGameDataMgr.instance.AddUserBehavior(QuestTableMgr.PostconditionType.UseCount_Obtacle, 1, jumpOverObject.GetID());
        GetMainCharacter().NotifyConditionBuff(ItemTableMgr.Ability_TriggerCondition.Behavior_JumpOver);
    }

    /// <summary>
    /// The avoid trigger fires only for non-attack bullets from a group different from the last one
    /// remembered. The group is stored in both cases. Groups 5, 5, 6 therefore trigger on the first
    /// 5 (if the previous group differed), not on the second 5, and again on 6.
    /// </summary>
    public void NotifyTaskManager_OnAvoid(int groupId, bool attack)
    {
        if (!attack && GetMainCharacter().GetAvoidBulletGroupId() != groupId) GetMainCharacter().NotifyConditionBuff(ItemTableMgr.Ability_TriggerCondition.Behavior_ChaseMode_Avoid);
        GetMainCharacter().SetAvoidBulletGroupId(groupId);
    }

    public void NotifyTaskManager_OnRoll(float x)
    {
        OngoingGameDataMgr.instance.AddUserBehavior(QuestTableMgr.PostconditionType.BehaviorCount_Rolling, 1L, 0);
        GetMainCharacter().NotifyConditionBuff(ItemTableMgr.Ability_TriggerCondition.BehaviorCount_Roll);
        GetMainCharacter().NotifyConditionBuff(ItemTableMgr.Ability_TriggerCondition.Behavior_Rolling);
    }

    public void NotifyTaskManager_OnBump(TomInGameObject.TYPE type, int itemid)
    {
        // Crash counts are keyed by item id; the type argument does not affect what is recorded.
        OngoingGameDataMgr.instance.AddUserBehavior(QuestTableMgr.PostconditionType.BehaviorCount_Crash, 1L, itemid);
    }

    public void NotifyTaskManager_OnSlide()
    {
        GetMainCharacter().NotifyConditionBuff(ItemTableMgr.Ability_TriggerCondition.Behavior_SlideAvoid);
    }

    public void NotifyTaskManager_OnDestoryMonster(int itemid)
    {
        OngoingGameDataMgr.instance.AddUserBehavior(QuestTableMgr.PostconditionType.KillCount_Monsters, 1L, itemid);
        GetMainCharacter().NotifyConditionBuff(ItemTableMgr.Ability_TriggerCondition.KillCount_Monsters);
    }

    /// <summary>
    /// Starts from zero and adds the value returned by a single buff notification for a battle-mode
    /// monster kill.
    /// </summary>
    public int NotifyTaskManager_OnDestoryMonsterAndGetValue(int itemid)
    {
        int totalScore = 0;
        totalScore += GetMainCharacter().NotifyConditionBuffAndGetValue(ItemTableMgr.Ability_TriggerCondition.Behavior_BattleMode_KillMonster);
        return totalScore;
    }

    public void NotifyTaskManager_OnDestroyObject(int itemid)
    {
        OngoingGameDataMgr.instance.AddUserBehavior(QuestTableMgr.PostconditionType.DestroyCount_Objects, 1, itemid);
    }

    public void NotifyTaskManager_OnBlowObject(int itemid)
    {
    }

    public void NotifyTaskManager_OnBlowCrash(int itemid)
    {
        GetMainCharacter().NotifyConditionBuff(ItemTableMgr.Ability_TriggerCondition.Behavior_SpeedUpCrash);
    }

    /// <summary>
    /// Stamina use is counted per item id. The StartToRun event reaches this with 3.
    /// </summary>
    public void NotifyTaskManager_OnStemina(int itemid)
    {
        OngoingGameDataMgr.instance.AddUserBehavior(QuestTableMgr.PostconditionType.UseCount_Stamina, 1L, itemid);
    }

    public void NotifyTaskManager_OnGainItem(int itemid)
    {
        GetMainCharacter().NotifyConditionBuff(ItemTableMgr.Ability_TriggerCondition.Behavior_GainItem, itemid);
    }

    public void NotifyTaskManager_OnGainBigScore(int itemid)
    {
        // The acquired item is stored before NotifyConditionBuff so the trigger reads this item
        // and not an earlier one.
        var runnerController = GetMainCharacter();
        runnerController.SetAcquireItem(itemid); // 현재 획득 아이템 정보 기억(아이템 단별 버프 Trigger에서 사용)
        GetMainCharacter().NotifyConditionBuff(ItemTableMgr.Ability_TriggerCondition.Behavior_BigScoreGet);
    }

    public void NotifyTaskManager_OnGainFood(int itemid)
    {
        var runnerController = GetMainCharacter();
        runnerController.SetAcquireItem(itemid); // 현재 획득 아이템 정보 기억(아이템 단별 버프 Trigger에서 사용)    
        GetMainCharacter().NotifyConditionBuff(ItemTableMgr.Ability_TriggerCondition.Behavior_FoodGet);
    }

    #endregion

    #region IInGameManager

    /// <summary>
    /// m_platformCenter keeps only its z component, because both center setters zero x and y.
    /// m_ingameCenter and m_ingameRot are stored as given.
    /// </summary>
    Vector3 m_ingameCenter;
    Vector3 m_platformCenter;
    Quaternion m_ingameRot;

    /// <summary>
    /// Estimated seconds until the player reaches pos: (pos.z - platform z) / speed at pos.z. With
    /// pos.z 120, center z 100 and speed 10, the result is 2. A point behind the center gives a
    /// negative time, and zero speed gives an infinite or NaN float.
    /// </summary>
    public float GetEstimatedArrivalTimeFromPlayer(Vector3 pos)
    {
        float dist = pos.z - m_platformCenter.z;
        TomRunnerController runnerController = GetMainCharacter();
        float playerSpeed = runnerController.GetSpeedAt(pos.z);
        return dist / playerSpeed;
    }

    /// <summary>
    /// Same bookkeeping as SetInGameCenterReturnNormalMode, but it moves the platform's player
    /// position instead of only its visible bounds.
    /// </summary>
    public void SetInGameCenter(Vector3 platformPos, Vector3 c, Quaternion rot)
    {
        m_platformCenter = platformPos;
        m_platformCenter.x = 0;
        m_platformCenter.y = 0;
        m_ingameRot = rot;
        m_ingameCenter = c;
        DynamicPlatform.Instance.UpdatePlayerPosition(platformPos);
    }


    public void SetInGameCenterReturnNormalMode(Vector3 platformPos, Vector3 c, Quaternion rot)
    {
        m_platformCenter = platformPos;
        m_platformCenter.x = 0;
        m_platformCenter.y = 0;
        m_ingameRot = rot;
        m_ingameCenter = c;
        DynamicPlatform.Instance.UpdateVisibleBounds(platformPos);
    }

    public Vector3 GetPlatformCenter()
    {
        return m_platformCenter;
    }

    public Vector3 GetInGameCenter()
    {
        return m_ingameCenter;
    }

    public Quaternion GetInGameRotation()
    {
        return m_ingameRot;
    }

    public Vector3 GetInGameForward()
    {
        // The forward, up and right axes rotate the world basis by the stored rotation. After
        // StartGame's identity rotation they equal the world axes.
        return m_ingameRot * Vector3.forward;
    }

    public Vector3 GetInGameUp()
    {
        return m_ingameRot * Vector3.up;
    }

    public Vector3 GetInGameRight()
    {
        return m_ingameRot * Vector3.right;
    }

    public float GetCurrentSpeed()
    {
        // Returns 0 when no main character resolves.
        TomRunnerController controller = GetMainCharacter() as TomRunnerController;
        if (controller)
            return controller.GetCurrentSpeed();
        return 0;
    }

    public TomRunnerController GetMainCharacter()
    {
        // Returns null when the battle manager's main is not a TomRunnerController. Most callers
        // in this class use the result without checking.
        return (Tangent.Game.BattleManager.Instance as ATBattleManager).GetMain() as TomRunnerController;
    }

    public string GetPrefabName(int id)
    {
        return MonoSingleton<ItemTableMgr>.instance.GetItemPrefabName(id);
    }

    public string GetRelayCharacterPrefabName()
    {
        return GetPrefabName(GetRelayCharacterID());
    }

    public string GetMainCharacterPrefabName()
    {
        return GetPrefabName(GetMainCharacterID());
    }


    public int GetMainCharacterID()
    {
        return RennoTro.MonoSingleton<PlayerData>.instance.GetCurCharacterID();
    }

    public int GetRelayCharacterID()
    {
        return RennoTro.MonoSingleton<PlayerData>.instance.GetRelayCharacterID();
    }

    public void Skill(int characterID = -1)
    {
        // A skill fires only when the runner says it is launchable and the battle is in NORMAL
        // mode.
        if (GetMainCharacter().CheckSkillLaunchable() && (Tangent.Game.BattleManager.Instance as ATBattleManager).GetMode() == ATBattleManager.MODE.NORMAL)
            GetMainCharacter().DoSkill();
    }

    public float MaxSkillMeter
    {
        get
        {
            // The table maximum plus the bonus stored by SetCharacterSkillCharging. A maximum of
            // 100 with a bonus of 20 gives 120.
            return ingameSetting.maxSkillValue + addMaxSkillValue;
        }
    }

    float m_characterChargingMeter;
    float addMaxSkillValue;
    /// <summary>
    /// Stores the bonus before clamping, so the clamp uses the new maximum. The meter is capped
    /// from above only.
    /// </summary>
    public void SetCharacterSkillCharging(float c, int addmax)
    {
        m_characterChargingMeter = c;
        addMaxSkillValue = addmax;
        if (m_characterChargingMeter > MaxSkillMeter)
            m_characterChargingMeter = MaxSkillMeter;
    }

    public void OnGettingCharacterChangingItem(float c)
    {
        // Charge accumulates and is capped at MaxSkillMeter. With a max of 3 and a meter of 2.5,
        // adding 1 leaves 3.
        m_characterChargingMeter += c;
        if (m_characterChargingMeter > MaxSkillMeter)
            m_characterChargingMeter = MaxSkillMeter;
    }

    public float GetCharacterChargingMeter()
    {
        return m_characterChargingMeter;
    }

    public bool GetSwitchinCharacter()
    {
        // One switch costs 1 meter unit, so a switch is available from 1 upward.
        return m_characterChargingMeter >= 1;
    }

    int characterIndex = 0;
    /// <summary>
    /// Requires at least 1 unit of meter. After switching, the new main character's skill fires in
    /// NORMAL mode without the CheckSkillLaunchable test that Skill applies.
    /// </summary>
    public void ChangeCharacter(int characterID = -1)
    {
        if (m_characterChargingMeter >= 1)
        {
            SwitchCharacter(characterID);

            if ((Tangent.Game.BattleManager.Instance as ATBattleManager).GetMode() == ATBattleManager.MODE.NORMAL)
                GetMainCharacter().DoSkill();
        }
    }

    public void SwitchCharacter(int itemID)
    {
        // A negative id picks the next owned character round-robin. characterIndex is
        // post-incremented and taken modulo the list size, so with 3 characters and an index of 4
        // it picks entry 1 and the next call uses 5.
        if (itemID < 0)
        {
            List<PlayerData.UserCharacterItem> inven = MonoSingleton<PlayerData>.instance.GetUserCharacterList();
            itemID = inven[(characterIndex++) % inven.Count].ItemId;
        }
        (Tangent.Game.BattleManager.Instance as ATBattleManager).ChangeCharacter(itemID, false);
        // SwitchCharacter itself does not check the meter. Only ChangeCharacter tests for 1 unit
        // before calling it.
        m_characterChargingMeter -= 1;
    }

    public bool IsDead()
    {
        TomRunnerController controller = GetMainCharacter();
        return controller.IsDead();
    }

    public float GetNormalizedPortalDistance(out TomInGameObject.TYPE type)
    {
        // The portal type comes back through the out parameter from ATBattleManager.
        return (Tangent.Game.BattleManager.Instance as ATBattleManager).GetNormalizedPortalDistance(out type);
    }

    public float CheckDayAndNightDistance()
    {
        return (Tangent.Game.BattleManager.Instance as ATBattleManager).CheckDayAndNightDistance();
    }

    public float GetNormalizedGoalDistance()
    {
        return (Tangent.Game.BattleManager.Instance as ATBattleManager).GetNormalizedGoalDistance();
    }

    public List<float> GetPotalPosition()
    {
        return (Tangent.Game.BattleManager.Instance as ATBattleManager).GetPotalPosition();
    }

    public PlatformBuilder.MapChangeInfo GetChangeMapData()
    {
        return (Tangent.Game.BattleManager.Instance as ATBattleManager).GetMapChangeData();
    }

    public float GetRemainingTimeForCurrentMode()
    {
        return (Tangent.Game.BattleManager.Instance as ATBattleManager).GetRemainingTimeForCurrentMode();
    }

    public ItemInfo GetItemInfo(string prefabName)
    {
        return MonoSingleton<ItemTableMgr>.instance.GetItemInfoByPrefabName(prefabName);
    }

    public StatInfo GetCharacterStat(int characterid)
    {
        return MonoSingleton<ItemTableMgr>.instance.GetCharacterStat(characterid);
    }

    public StatInfo GetItemStat(int itemid, int level, ItemTableMgr.ItemAbility_EnhanceType type)
    {
        return MonoSingleton<ItemTableMgr>.instance.GetItemStat(itemid, level, type);
    }


    public string GetItemPrefabName(TomInGameObject.TYPE t)
    {
        // The type-based lookup uses the returned info directly, while the id-based overload below
        // returns an empty string when no item is found.
        return MonoSingleton<ItemTableMgr>.instance.GetItemInfoByInGameItemType(t).PrefabName;
    }

    public string GetItemPrefabName(int itemid)
    {
        ItemInfo gift = MonoSingleton<ItemTableMgr>.instance.GetItemData(itemid);
        if (gift == null) return string.Empty;
        return gift.PrefabName;
    }

    public ItemInfo GetItemInfo(int itemID)
    {
        return MonoSingleton<ItemTableMgr>.instance.GetItemData(itemID);
    }

    public float GetItemValue(int itemID)
    {
        // Uses the None effect and yields 0 when no ability info exists for the item.
        ItemAbilityInfo info = MonoSingleton<ItemTableMgr>.instance.GetAbilityValueInGameItem(itemID, ItemTableMgr.Ability_Effect.None);
        return info != null ? info.GetAbilityValue() : 0;
    }

    public ItemAbilityInfo GetItemAbilityInfo(int itemID, ItemTableMgr.Ability_Effect effecttype = ItemTableMgr.Ability_Effect.None)
    {
        return MonoSingleton<ItemTableMgr>.instance.GetAbilityValueInGameItem(itemID, effecttype);
    }
    public float GetItemValue(int itemID, ItemTableMgr.Ability_Effect effecttype)
    {
        ItemAbilityInfo info = MonoSingleton<ItemTableMgr>.instance.GetAbilityValueInGameItem(itemID, effecttype);
        return info != null ? info.GetAbilityValue() : 0;
    }

    public float GetItemEffectiveTimeValue(int itemID)
    {
        ItemAbilityInfo info = MonoSingleton<ItemTableMgr>.instance.GetAbilityValueInGameItem(itemID, ItemTableMgr.Ability_Effect.None);
        // Reads EffectiveTime from the ability's value info, or 0 when the item has no ability
        // info.
        return info != null ? info.GetAbilityValueInfo().EffectiveTime : 0;
    }

    public float GetItemEffectiveTimeValue(int itemID, ItemTableMgr.Ability_Effect effecttype)
    {
        ItemAbilityInfo info = MonoSingleton<ItemTableMgr>.instance.GetAbilityValueInGameItem(itemID, effecttype);
        return info != null ? info.GetAbilityValueInfo().EffectiveTime : 0;
    }

    public float GetAdditiveAbilityValue(int itemid, ItemTableMgr.Ability_Effect effectType, int value = 0, ItemTableMgr.Ability_TriggerCondition condition = ItemTableMgr.Ability_TriggerCondition.None)
    {
        // Passes 0 as the table manager's second argument; the remaining arguments go through
        // unchanged.
        return MonoSingleton<ItemTableMgr>.instance.GetAdditiveAbilityValue(itemid, 0, effectType, value, condition);
    }

    public float GetAddtiveRandomItemAbilityValue(ItemTableMgr.Ability_Effect effectType)
    {
        return MonoSingleton<ItemTableMgr>.instance.GetAdditiveRandomItemAbilityValue(effectType, ItemTableMgr.Ability_TriggerCondition.None);
    }

    public List<ItemAbilityValueInfo> GetAdditiveAbilityList(int characterId, int targetItemId, ItemTableMgr.Ability_Effect effectType, long value, ItemTableMgr.Ability_TriggerCondition condition = ItemTableMgr.Ability_TriggerCondition.None)
    {
        return MonoSingleton<ItemTableMgr>.instance.GetAdditiveAbilityList(characterId, targetItemId, effectType, value, condition);
    }

    public EpisodeStageInfo GetEpisodeStageInfo(int stageid)
    {
        return MonoSingleton<EpisodeTableMgr>.instance.GetEpisodeStageInfo(stageid);
    }

    public string GetEpisodeStageBgmName(int stageId)
    {
        EpisodeStageInfo info = MonoSingleton<EpisodeTableMgr>.instance.GetEpisodeStageInfo(stageId);
        // An unknown stage yields an empty BGM name instead of null.
        return info == null ? string.Empty : info.StageSound;
    }

    public CharacterEquipmentInfo GetCharacterEquipData(int itemid)
    {
        return MonoSingleton<CharacterEquipmentInfoTableMgr>.instance.GetCharacterEquipData(itemid);
    }

    public int GetConfigData(string key)
    {
        return MonoSingleton<ConfigTableMgr>.instance.GetConfigData(key);
    }

    public string GetCurEpisodeLastMapName()
    {
        return MonoSingleton<EpisodeTableMgr>.instance.GetCurEpisodeLastMapName();
    }
    #endregion


}
