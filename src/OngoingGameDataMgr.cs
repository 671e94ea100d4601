/*
 * Tracks one running game in an OngoingGameData record: gained items, distance score, play time,
 * experience and the items brought in. It saves that record encrypted under a fixed key and
 * reports it to the server when the game ends. StartGame sends a start packet, which the tutorial
 * mode skips, and StartGame_PostProcessing then builds a fresh valid record, switches to the
 * in-game stage and starts play. During play, GainItem, AddScore and the other Add methods update
 * the record, and gained items are also buffered and later turned into quest behaviour counts by
 * Update. At the end, CalcRewardApplyAbilityByGameResult applies ability bonuses and
 * SendGameResultToServer reports the result, after which PlayGachaEffect or the stored resume
 * callback replaces and saves the record. CheckGameResultLeft_AndHandleIfExist loads a leftover
 * record and either resends it or throws it away.
 */
using System;
using ZenvoMex;
using RennoTro;
using System.Collections.Generic;
using UnityEngine;
using static CustomNetwork;
using static ZenvoMex.HttpNetwork;

/// <summary>
/// The Init override registers this object as an IListener, so pause and mode-change events cause a
/// save. As a MonoBehaviour it also receives the Update, OnApplicationPause and OnApplicationQuit
/// messages handled below.
/// </summary>
public class OngoingGameDataMgr : MonoSingleton<OngoingGameDataMgr>, IListener
{
    /// <summary>
    /// One bonus line built by AddResultAccountData: the ItemId and UID of the ability's source and
    /// the integer amount it adds. GetResultAccountValue sums every Value, while
    /// GetResultAccountList leaves out entries whose ItemId is 0.
    /// </summary>
    public struct ResultAccount
    {
        public int ItemId;
        public long UID;
        public int Value;

        public ResultAccount(int id, long uid, int v)
        {
            ItemId = id;
            UID = uid;
            Value = v;
        }
    }

    /// <summary>
    /// Score, Coin and Exp each pick the base value and the ability effect used in
    /// AddResultAccountData, and each is used as a dicResultAccount key.
    /// </summary>
    public enum ResultAccountType
    {
        Score,
        Coin,
        Exp,

        None
    }

    /// <summary>
    /// Seconds of accumulated smoothDeltaTime after which Update clears isChanged.
    /// </summary>
    private const float termOfSaving = 3f;

    /// <summary>
    /// Resume callback stored by CheckGameResultLeft_AndHandleIfExist and invoked after the
    /// leftover result is handled or at the end of PlayGachaEffect. StartGame_PostProcessing sets
    /// it to null, so a new game does not fire the callback from an earlier check.
    /// </summary>
    System.Action callback;

    /// <summary>
    /// Set by both GainItem overloads; Update clears it once more than termOfSaving seconds have
    /// accumulated.
    /// </summary>
    bool isChanged = false;

    /// <summary>
    /// Item id to amount gained since the last flush. AddGainItem adds to it and CalcGainItem turns
    /// each entry into user behaviour and empties it. Running totals for the whole game live
    /// separately in ongoingGameData.listGainingItem.
    /// </summary>
    Dictionary<int, long> gainItemList = new Dictionary<int, long>();

    /// <summary>
    /// Read once in Init. calcExp multiplies the rounded play time by it, so Init has to run before
    /// the first AddScore.
    /// </summary>
    int TeamEXPCalculationFactor;

    /// <summary>
    /// Countdown in seconds. AddGainItem arms it at 0.1 only when it is not already running, Update
    /// counts it down, and the frame it reaches zero or below the buffer is flushed.
    /// </summary>
    float adduserdatatime;

    /// <summary>
    /// Backing field for InGameLoad; StartGame resets it to false before the in-game UI builder is
    /// activated.
    /// </summary>
    bool inGameInitUI = false;
    /// <summary>
    /// Set by SendGameResultToServer when this game's experience is enough for a level-up.
    /// PlayGachaEffect reads it to choose between the level-up popup and the growth popups.
    /// </summary>
    bool LevelupPopup = false;

    /// <summary>
    /// Makes StartGame_PostProcessing instantiate InGameRoot and PlatformPoolManager only for the
    /// first game; later games only reactivate the root.
    /// </summary>
    bool isInstantiatedInGamePrefab = false;

    public bool InGameLoad
    {
        get
        {
            return inGameInitUI;
        }
        set
        {
            inGameInitUI = value;
        }
    }
    public bool LevelupPopupOpen
    {
        get
        {
            return LevelupPopup;
        }
        set
        {
            LevelupPopup = value;
        }
    }
    /// <summary>
    /// Set to true in the result callback once the server reports success.
    /// </summary>
    private bool inGameResult = false;
    public bool InGameResult
    {
        get
        {
            return inGameResult;
        }
        set
        {
            inGameResult = value;
        }
    }
    /// <summary>
    /// Accumulates frame time until it passes termOfSaving, and is then reset together with
    /// isChanged.
    /// </summary>
    private float curTimeForSave = 0f;

    /// <summary>
    /// Bonus lines per result type. The list for a type is cleared and rebuilt each time its
    /// calc*ApplyAbility runs, so it holds only the latest calculation.
    /// </summary>
    Dictionary<ResultAccountType, List<ResultAccount>> dicResultAccount = new Dictionary<ResultAccountType, List<ResultAccount>>();

    /// <summary>
    /// Storage key passed to both Utils.SaveWithEncrypt and Utils.LoadWithDecrypt.
    /// </summary>
    string strOngoingGameDataForSave = "OngoingGameData";

    /// <summary>
    /// The live record. Start, clear and end-of-game assign a new instance instead of emptying this
    /// one, so a reference taken earlier through GetOnGoingGameData keeps pointing at the old
    /// object.
    /// </summary>
    OngoingGameData ongoingGameData = new OngoingGameData();

    public OngoingGameDataMgr()
    {

    }


    /// <summary>
    /// Saves the record on the three named events. It returns true for every event, including ones
    /// it ignores.
    /// </summary>
    bool IListener.HandleEvent(string eventName, object data)
    {
        if (eventName.Equals("InGame_Pause") ||
            eventName.Equals("SetInGameMode")  || 
            eventName.Equals("SetInGameDayAndNight"))
        {
            saveData();
        }
        return true;
    }

    /// <summary>
    /// The config factor must be loaded before calcExp runs. The listener is registered with 0 as
    /// its second argument only when a ListenerManager instance exists.
    /// </summary>
    public override void Init()
    {
        TeamEXPCalculationFactor = MonoSingleton<ConfigTableMgr>.instance.GetConfigData("TeamEXPCalculationFactor");

        // 이벤트전달
        if (MonoSingleton<ListenerManager>.instance != null) MonoSingleton<ListenerManager>.instance.AddListener(this, 0);
    }

    void Update()
    {
        // With isChanged false the timer keeps growing; it is reset only on the first frame where
        // it is over three seconds and a gain has been recorded.
        curTimeForSave += Time.smoothDeltaTime;
        if (curTimeForSave > termOfSaving && isChanged)
        {
            curTimeForSave = 0f;
            isChanged = false;
        }

        // Flushes buffered gains once the countdown has run out. On frames with nothing buffered,
        // CalcGainItem only checks the count. For example, a gain arms 0.1 seconds, a few frames
        // of deltaTime take it to zero or below, and the next frame flushes.
        if (adduserdatatime <= 0)
        {
            CalcGainItem();
        }
        else if (adduserdatatime > 0)
        {
            adduserdatatime -= Time.deltaTime;
        }
    }

    /// <summary>
    /// Sends each buffered item and amount to AddUserBehavior(int, long).
    /// CalcRewardApplyAbilityByGameResult also calls it, so gains from the last moments before the
    /// end are counted even if the countdown has not expired.
    /// </summary>
    public void CalcGainItem()
    {
        if (gainItemList.Count > 0)
        {
            var it = gainItemList.GetEnumerator();
            while (it.MoveNext())
            {
                AddUserBehavior(it.Current.Key, it.Current.Value);
            }

            // Cleared only after the enumeration ends, because changing a Dictionary while
            // enumerating it throws.
            gainItemList.Clear();
        }
    }

    public override void Quit()
    {
        base.Quit();
    }

    /// <summary>
    /// Saves only when the app is being paused (pauseStatus true) and, through SaveDataIfInGame,
    /// only while the in-game stage is current.
    /// </summary>
    void OnApplicationPause(bool pauseStatus)
    {
        if (pauseStatus) SaveDataIfInGame();
    }

    void OnApplicationQuit()
    {
        SaveDataIfInGame();
    }

    /// <summary>
    /// Sets the game mode and swaps the in-game and out-game UI builders before sending the start
    /// request. A null lobby item list is replaced with an empty one, so AddUsedItemWhileRunning
    /// can iterate it later.
    /// </summary>
    public void StartGame(PlayerData.Gamemode mode, List<OngoingGameData.ItemInfo> ListUsedItemWhileLobby = null)
    {
        MonoSingleton<PlayerData>.instance.CurGamemode = mode;

        if (ListUsedItemWhileLobby == null) ListUsedItemWhileLobby = new List<OngoingGameData.ItemInfo>();

        InGameLoad = false;
        UIBuilderMgr.SetActive("UIBuilderInGame", true);
        UIBuilderMgr.SetActive("UIBuilderOutGame", false);

        SendPacketToServer_StartGame(ListUsedItemWhileLobby);
    }
    
    public void CheckGameResultLeft_AndHandleIfExist(Action _callback)
    {
        // Loads into the existing record object. On a load exception, only the Release server type
        // resets and saves an empty record.
        loadData();

        // -1 marks saved data with no owner, which is kept. Data saved by another account is
        // thrown away, and the callback is still called.
        if(ongoingGameData.userID != -1 && ongoingGameData.userID != MonoSingleton<PlayerData>.instance.m_UserId)
        {
            ClearData();
            if (_callback != null) _callback();
            return;
        }

        // An invalid record means no game was left unfinished, so the callback is invoked at once.
        if (ongoingGameData.IsValid == false)
        {
            _callback();
            return;
        }

        // A null argument does not overwrite a callback stored earlier.
        if( _callback != null ) callback = _callback;
        // The result is resent only when the record's PlayCode fits the current connection mode
        // and the game started less than seven days ago. The popup's handler passes true, so
        // SendGameResultToServer clears the record and calls the stored callback instead of
        // playing the box flow.
        if (IsThereGameResultLeftForChangeConnectMode() && CheckTimeWhenPassedOneWeeks() == false)
        {
            MonoSingleton<StageMgr>.instance.OpenPopup("StageResult", null, (str) =>
            {
                SendGameResultToServer(true);
            }, true);
        }
        else
        {
            // A stale or mode-mismatched result is discarded: a fresh record is saved and the
            // caller continues.
            ongoingGameData = new OngoingGameData();
            saveData();
            if (_callback != null) _callback();
        }
    }

    // 초기화
    public void ClearData()
    {
        // A new instance replaces the record, and it is saved at once so the next load finds no
        // pending game.
        ongoingGameData = new OngoingGameData();
        saveData();
    }

    /// <summary>
    /// Credits a picked-up item with buffs applied. The amount comes from GetGainItemNumber,
    /// ChangeMoney or ChangeScore buffs may convert coins and score into each other, and ChangeHp
    /// may turn score into healing. The result is added to the record totals and the behaviour
    /// buffer. It returns the amount credited, or 0 for an unknown id or when score is consumed
    /// entirely as healing.
    /// </summary>
    public int GainItem(int _id, TomRunnerController runner)
    {
        // 아이템은 GainItemMgr 에서 check 후 호출

        ItemInfo info = MonoSingleton<ItemTableMgr>.instance.GetItemData(_id);
        if (info == null) return 0;

        //캐릭터 보이스 체크
        int rnd = UnityEngine.Random.Range(0, 100);
        // Random.Range with ints returns 0 to 99, and the test is <=. With a config percent of 30,
        // values 0 to 30 pass, which is 31 outcomes out of 100. Coin and score items never trigger
        // the voice.
        if (info.ItemType != ItemTableMgr.ItemInfo_ItemType.InGameCoin &&
            info.ItemType != ItemTableMgr.ItemInfo_ItemType.InGameScore &&
            rnd <= MonoSingleton<ConfigTableMgr>.instance.GetConfigData("ItemGainCharacterVoicePlayPercent"))
        {
            //획득음성은 각아이템마다 다를수 있으니 입력없는 Master로 처리
            MonoSingleton<ListenerManager>.instance.SendDirectEvent("CharacterVoice_" + CharacterVoiceMgr.CharacterVoiceType.GainItem.ToString());
        }

        //BUFF---------------------------------
        //증가 획득
        int _number = GetGainItemNumber(info, runner);
        int abilityValue = 0;
        
        // May be swapped below: a coin becomes a score item under ChangeMoney, and a score item
        // becomes a coin under ChangeScore.
        ItemTableMgr.ItemInfo_ItemType itemType = info.ItemType;
        switch (info.ItemType)
        {
            case ItemTableMgr.ItemInfo_ItemType.InGameCoin:
                abilityValue = (int)runner.GetBuffValue(ItemTableMgr.Ability_Effect.ChangeMoney, 0);
                if (abilityValue > 0) itemType = ItemTableMgr.ItemInfo_ItemType.InGameScore;
                break;

            case ItemTableMgr.ItemInfo_ItemType.InGameScore:
                abilityValue = (int)runner.GetBuffValue(ItemTableMgr.Ability_Effect.ChangeScore, 0);
                if (abilityValue > 0) itemType = ItemTableMgr.ItemInfo_ItemType.InGameCoin;

                //스코어획득시 체력이 차게됨 체력최대치의 포인트양만큼.
                float maxHp = (int)runner.GetBuffValue(ItemTableMgr.Ability_Effect.ChangeHp, 0);
                if (maxHp > 0)
                {
                    maxHp = (float)_number / maxHp;
                    TomInGameManager.ShowHUDText(string.Format("Heal +{0}", maxHp), Tangent.Game.Buff.ColorType.Red);
                    runner.Heal(maxHp);
                    // With the heal buff active and no ChangeScore buff, the score is used only
                    // for healing: nothing is recorded and 0 is returned.
                    if (abilityValue == 0) return 0;
                }
                break;
        }

        // Conversion picks the item of the target type with the same Grade and credits that id
        // instead. For example, 10 coins under ChangeMoney 5 become 50 score. 50 score under
        // ChangeScore 5 becomes 10 coins, and 3 score under 5 becomes 0 because the division is
        // integer.
        if (abilityValue > 0)
        {
            //교체되는 아이템.
            ItemInfo countItem = MonoSingleton<ItemTableMgr>.instance.GetItemsByType(itemType).Find((item) => {return item.Grade == info.Grade;});
            _id = countItem.ItemId;
        
            //나누기
            _number = info.ItemType == ItemTableMgr.ItemInfo_ItemType.InGameCoin ? _number * abilityValue : _number / abilityValue;
        }

        // The first gain of an id creates its entry and sets its i field to the key; later gains
        // only add to n.
        if (ongoingGameData.listGainingItem.ContainsKey(_id) == false)
        {
            ongoingGameData.listGainingItem[_id] = new OngoingGameData.ItemInfo();
            ongoingGameData.listGainingItem[_id].i = _id;
        }
        ongoingGameData.listGainingItem[_id].n += _number;

        // Uses the possibly converted type, so the coin total is recomputed when a score item
        // turned into coins. Score totals are recomputed only in AddScore.
        if (itemType == ItemTableMgr.ItemInfo_ItemType.InGameCoin)
        {
            calcCoin();
        }

        // This check uses the original item's data even when the id was swapped by conversion, and
        // the handler receives the swapped id.
        if (info.InGameItemType == TomInGameObject.TYPE.MysteryBox)
        {
            if (StageInGame.SetCount_MysteryBox_Handler != null)
                StageInGame.SetCount_MysteryBox_Handler(_id);
        }

        // The same amount also goes into the behaviour buffer that Update flushes.
        AddGainItem(_id, _number);

        isChanged = true;

        return _number;
    }

    /// <summary>
    /// Credits an exact amount with no voice, buff, conversion or healing, then does the same
    /// bookkeeping as the other overload.
    /// </summary>
    public void GainItem(int _id, int number)
    {
        // 아이템은 GainItemMgr 에서 check 후 호출
        ItemInfo info = MonoSingleton<ItemTableMgr>.instance.GetItemData(_id);
        if (info == null) return;

        if (ongoingGameData.listGainingItem.ContainsKey(_id) == false)
        {
            ongoingGameData.listGainingItem[_id] = new OngoingGameData.ItemInfo();
            ongoingGameData.listGainingItem[_id].i = _id;
        }
        ongoingGameData.listGainingItem[_id].n += number;

        if (info.ItemType == ItemTableMgr.ItemInfo_ItemType.InGameCoin)
        {
            calcCoin();
        }

        if (info.InGameItemType == TomInGameObject.TYPE.MysteryBox)
        {
            if (StageInGame.SetCount_MysteryBox_Handler != null)
                StageInGame.SetCount_MysteryBox_Handler(_id);
        }

        AddGainItem(_id, number);

        isChanged = true;
    }

    /// <summary>
    /// Sums n over every gained entry whose table data is a MysteryBox. Ids with no table data are
    /// skipped.
    /// </summary>
    public int GetMysteryBoxCount()
    {
        var item = ongoingGameData.listGainingItem.GetEnumerator();
        int count = 0;
        while (item.MoveNext())
        {
            ItemInfo data = MonoSingleton<ItemTableMgr>.instance.GetItemData(item.Current.Value.i);
            if (data != null && data.InGameItemType == TomInGameObject.TYPE.MysteryBox)
                count += item.Current.Value.n;
        }

        return count;
    }

    /// <summary>
    /// Non-coin, non-score items always count as 1. For coins, the base is the item's table ability
    /// value (0 if it has none), plus two buff values computed from that base, doubled under double
    /// coin. For example, base 5 plus buffs of 2 and 3 gives 10, then 20 when doubled. Score items
    /// work the same way with three buffs and double score.
    /// </summary>
    int GetGainItemNumber(ItemInfo info, TomRunnerController runner)
    {
        var _number = 1;
        if (info.ItemType == ItemTableMgr.ItemInfo_ItemType.InGameCoin)
        {
            ItemAbilityInfo ability = MonoSingleton<ItemTableMgr>.instance.GetAbilityValueInGameItem(info.ItemId, ItemTableMgr.Ability_Effect.AddCoinYieldDuringIngame);
            if (ability == null) _number = 0;
            else _number = ability.GetAbilityValue();
            _number = _number
                + (int)runner.GetBuffValue(ItemTableMgr.Ability_Effect.AddCoinYieldDuringIngame, info.ItemId, _number)
                + (int)runner.GetBuffValue(ItemTableMgr.Ability_Effect.AddCoinItemYieldDuringIngame, info.ItemId, _number);
            _number *= runner.IsDoubleCoin() ? 2 : 1;
        }
        else if (info.ItemType == ItemTableMgr.ItemInfo_ItemType.InGameScore)
        {
            ItemAbilityInfo ability = MonoSingleton<ItemTableMgr>.instance.GetAbilityValueInGameItem(info.ItemId, ItemTableMgr.Ability_Effect.AddScoreYieldDuringIngame);
            if (ability == null) _number = 0;
            else _number = ability.GetAbilityValue();
            _number = _number
                + (int)runner.GetBuffValue(ItemTableMgr.Ability_Effect.AddScoreYieldDuringIngame, info.ItemId, _number)
                + (int)runner.GetBuffValue(ItemTableMgr.Ability_Effect.AddScoreItemYieldDuringIngame, info.ItemId, _number)
                + (int)runner.GetBuffValue(ItemTableMgr.Ability_Effect.ScoreMagnet, info.ItemId, _number);
            _number *= runner.IsDoubleScore() ? 2 : 1;
        }
        return _number;
    }

   
    /// <summary>
    /// Only accumulates; the experience derived from play time is recomputed on the next AddScore.
    /// </summary>
    public void AddPlayTime(float t)
    {
        ongoingGameData.PlayTime += t;
    }

    public void AddDistance(int s)
    {
        ongoingGameData.distance += s;
    }

    /// <summary>
    /// Score and playerExp are recomputed only here. Score items gained after the last AddScore do
    /// not show in Score until the next call.
    /// </summary>
    public void AddScore(int s)
    {
        ongoingGameData.scoreDistance += s;

        calcExp();
        calcScore();
    }

    /// <summary> 게임종료후 무시되는 점수(ActiveSkill 새탈출 이미 먹은게 합산되기때문)</summary>
    public void ApplyActiveSkillScore(long s)
    {
        // Overwrites rather than adds; calcScore adds this value into Score.
        ongoingGameData.ApplyActiveSkillScore = s;
    }

    public long GetScore()
    {
        return ongoingGameData.Score;
    }

    public long GetLevelBonus()
    {
        return ongoingGameData.levelBonus;
    }

    public long GetHpBunus()
    {
        return ongoingGameData.HpBonus;
    }

    public long GetMyBestScore()
    {
        return ongoingGameData.MyBestScore;
    }

    // 아이템 획득 개수에 대한 getter
    public int GetItemNumberByItemType(ItemTableMgr.ItemInfo_ItemType type)
    {

        // Looks up the table data of each entry on every call, so the cost grows with the number
        // of distinct gained ids. calcCoin and calcScore use it for the coin and score totals.
        int _number = 0;
        var it = ongoingGameData.listGainingItem.GetEnumerator();
        while (it.MoveNext())
        {
            ItemInfo info = MonoSingleton<ItemTableMgr>.instance.GetItemData(it.Current.Value.i);
            if (info.ItemType == type)
                _number += it.Current.Value.n;
        }

        return _number;
    }

    public int GetItemNumberByInGameItemType(TomInGameObject.TYPE type)
    {
        // Same summation as GetItemNumberByItemType, keyed on the in-game object type instead of
        // the item type.
        int _number = 0;
        var it = ongoingGameData.listGainingItem.GetEnumerator();
        while (it.MoveNext())
        {
            ItemInfo info = MonoSingleton<ItemTableMgr>.instance.GetItemData(it.Current.Value.i);
            if (info.InGameItemType == type)
                _number += it.Current.Value.n;
        }

        return _number;
    }

    public int GetItemNumber(int _id)
    {
        // Ids never gained return 0.
        if (ongoingGameData.listGainingItem.ContainsKey(_id))
            return ongoingGameData.listGainingItem[_id].n;
        return 0;
    }

    /// <summary>
    /// Returns the live record, not a copy.
    /// </summary>
    public OngoingGameData GetOnGoingGameData() { return ongoingGameData; }

    /// <summary>
    /// Builds a comma-separated string with one element per relay id, in order. The element is the
    /// equipped buddy's ItemId when that buddy exists and has not evolved, otherwise "0". For
    /// example, two ids where only the first has an unevolved buddy give "&lt;that buddy's
    /// ItemId&gt;,0".
    /// </summary>
    string GetRelayBuddyStr(string relaycharacters)
    {
        string buddystr = string.Empty;

        int[] aRelayCharacterId = Utils.ConvertToIntList(relaycharacters);
        for (int i = 0; i < aRelayCharacterId.Length; i++)
        {
            PlayerData.UserBuddyItem playerbuddy = MonoSingleton<PlayerData>.instance.GetEquipBuddy(aRelayCharacterId[i]);
            if (playerbuddy != null && playerbuddy.isEvolve == false)
            {
                buddystr += playerbuddy.ItemId;
            }
            else
            {
                buddystr += "0";
            }

            // A comma follows every element except the last, so n ids always give n-1 commas.
            if (i < aRelayCharacterId.Length - 1) buddystr += ",";
        }

        return buddystr;
    }

    /// <summary>
    /// Snapshot of the episode being played, taken before SetNextEpisode may advance PlayerData.
    /// GrowUpCheckforGameResult compares against this snapshot.
    /// </summary>
    int CurEpisodeID { get; set; }

    /// <summary>
    /// Advances PlayerData.CurEpisodeID by one when several conditions hold: the record says the
    /// episode was cleared, every OpenCondition quest that has table data has user data with Value
    /// 0, and the next episode exists. Episodes at or past the gold map start id never advance.
    /// </summary>
    void SetNextEpisode()
    {
        CurEpisodeID = MonoSingleton<PlayerData>.instance.CurEpisodeID;

        if (MonoSingleton<PlayerData>.instance.CurEpisodeID >= MonoSingleton<EpisodeTableMgr>.instance.GetGoldMapStartID()) return;

        EpisodeInfo info = MonoSingleton<EpisodeTableMgr>.instance.GetEpisodeInfo(MonoSingleton<PlayerData>.instance.CurEpisodeID);
        int goalCount = info.AchievementMaxCount;
        int clearCount = MonoSingleton<QuestTableMgr>.instance.GetQuestClearCountByEpisode(info.Id);
        bool isClear = GetClearEpisode();

        for (int i = 0; i < info.OpenCondition.Length; i++)
        {
            QuestInfo questInfo = MonoSingleton<QuestTableMgr>.instance.GetQuestInfo(info.OpenCondition[i]);
            if (questInfo != null)
            {
                PlayerData.UserQuest questData = MonoSingleton<PlayerData>.instance.GetQuestData(questInfo.Id);
                // A missing user record or any nonzero Value stops the check and blocks the
                // advance.
                if (questData == null || questData.Value != 0)
                {
                    isClear = false;
                    break;
                }
            }
        }

        if (isClear)
        {
            // Increments only when episode id + 1 exists in the table, so the last normal episode
            // stays current.
            EpisodeInfo nextInfo = MonoSingleton<EpisodeTableMgr>.instance.GetEpisodeInfo(MonoSingleton<PlayerData>.instance.CurEpisodeID + 1);
            if (nextInfo != null)
            {
                MonoSingleton<PlayerData>.instance.CurEpisodeID++;
            }
        }
    }

    /// <summary>
    /// Reports the finished game. It first flags a pending level-up, then aborts to the lobby if no
    /// relay list is stored, and otherwise sends the totals, used and gained items, experience and
    /// milestone. On success the callback resets relay state and UI and updates the episode
    /// distances. It then either starts the box flow or, for a resent leftover (isFeedbackOfPopup
    /// true), clears the record and invokes the stored callback.
    /// </summary>
    public void SendGameResultToServer(bool isFeedbackOfPopup = false)
    {
        //팀레벨업할지 체크하고 인게임종료하자 팀레벨업체크에서 서버로넘겨줌
        if (MonoSingleton<PlayerData>.instance.PlayerLevel < MonoSingleton<ConfigTableMgr>.instance.GetConfigData("MaxPlayerLevel") &&
            MonoSingleton<PlayerData>.instance.PlayerLevel < MonoSingleton<PlayerLevelUpInfoTableMgr>.instance.GetPlayerLevelInfoFromExp(MonoSingleton<PlayerData>.instance.PlayerExp + ongoingGameData.playerExp).Level)
        {
            LevelupPopup = true;
        }

        // A missing relay list returns to the lobby without sending. The record is left as it is
        // in that case.
        string strRelayItemIdList = PlayerPrefs.GetString("Relay_PlayedItemId");
        string strCharacterChooseList = MonoSingleton<PlayerData>.instance.GetChooseCharacters();
        //릴레이캐릭터정보
        string strBuddyChooseList = !string.IsNullOrEmpty(strRelayItemIdList) ? GetRelayBuddyStr(strRelayItemIdList) : string.Empty;

        //게임중 릴레이 룰이 잘못되어있는 것.
        if (strRelayItemIdList == string.Empty)
        {
            MonoSingleton<StageMgr>.instance.SetCurStage("StageLobby");
            return;
        }

        // The item dictionaries are copied into new lists before sending. A failed request leaves
        // every state untouched, because the callback acts only on success.
        MonoSingleton<PlayerDataMgr>.instance.GameResult(
            ongoingGameData.PlayCode,
            ongoingGameData.DateNameOfDB,

            ongoingGameData.PlayTime,
            ongoingGameData.TotalScore,
            ongoingGameData.Coin,

            strCharacterChooseList,
            strRelayItemIdList,
            strBuddyChooseList,

            GetUseItemList(ongoingGameData.listUsedItemWhileRunning),
            GetResultItemList(ongoingGameData.listGainingItem),
            MonoSingleton<PlayerData>.instance.m_RandomBooster,

            ongoingGameData.playerExp,
            ongoingGameData.characterExp,

            MonoSingleton<PlayerData>.instance.CurEpisodeID,
            MonoSingleton<PlayerData>.instance.GetPlatformFriendList(),
            ongoingGameData.MileStone,

            (packet, success) =>
            {
                if (success)
                {
                    inGameResult = true;

                    GAHelper.GALogEvent(GAHelper.GAEventCategory.InGame, "AdvOver", string.Empty, ongoingGameData.TotalScore);

                    //인게임 릴레이캐릭터캐쉬 리셋 캐릭터(아이템선택이없는경우무시)
                    PlayerPrefs.SetString("Relay_PlayedItemId", string.Empty);

                    //디폴트캐릭으로표시해준다
                    UIBuilderMgr.SetActive("UIBuilderOutGame", true);
                    // The out-game builder is enabled before the in-game one is disabled, and the
                    // lobby is told the game ended.
                    UIBuilderMgr.SetActive("UIBuilderInGame", false);
                    MonoSingleton<ListenerManager>.instance.SendDirectEvent("OpenUI_StageLobby_AfterInGameEnd");
                    MonoSingleton<PlayerData>.instance.m_RelayCharacterId = 0;

                    StageLobby.instance.GetEffect_NeedToCommonEffect_Handler(MonoSingleton<StringConfigTableMgr>.instance.GetStringConfigData("ScoreBestEffect"), Vector3.zero, Vector3.one).SetActive(false);


                    // Stores the last and longest milestone for the current episode. With no
                    // stored record, both are set to this game's MileStone.
                    PlayerData.EpisodeBestScore episodeDistanceData = MonoSingleton<PlayerData>.instance.GetMyEpisodeDistance(MonoSingleton<PlayerData>.instance.CurEpisodeID);

                    if (episodeDistanceData != null)
                    {
                        if (episodeDistanceData.LastDistance < ongoingGameData.MileStone)
                        {
                            MonoSingleton<PlayerData>.instance.SetMyEpisodeDistance(MonoSingleton<PlayerData>.instance.CurEpisodeID, episodeDistanceData.LongestDistance, ongoingGameData.MileStone);
                        }

                        if (episodeDistanceData.LongestDistance < ongoingGameData.MileStone)
                        {
                            MonoSingleton<PlayerData>.instance.SetMyEpisodeDistance(MonoSingleton<PlayerData>.instance.CurEpisodeID, ongoingGameData.MileStone, episodeDistanceData.LastDistance);
                        }
                    }
                    else
                    {
                        MonoSingleton<PlayerData>.instance.SetMyEpisodeDistance(MonoSingleton<PlayerData>.instance.CurEpisodeID, ongoingGameData.MileStone, ongoingGameData.MileStone);
                    }

                    // 가챠상자 가챠팝업과 연출. 하격의 기능이 팝업에서 연출로 옮겨짐.
                    if( isFeedbackOfPopup == false)
                    {
                        // Normal game end: the coroutine handles rewards, the episode advance, the
                        // record reset and the popups.
                        GAMERESULT rinfo = packet as GAMERESULT;
                        StartCoroutine(PlayGachaEffect(rinfo));
                    }
                    else
                    {
                        // Resent leftover result: the record is cleared and saved here, and the
                        // resume callback runs directly.
                        ongoingGameData = new OngoingGameData();
                        saveData();
                        if (callback != null) callback();
                    }

                    
                }
            });
        
    }

    /// <summary>
    /// The order matters here. End-of-game behaviours are recorded and handed to UserBehaviorMgr,
    /// the gained ids are copied, and the episode may advance, all while the old record still
    /// exists. Only then is the record replaced and saved. After that it waits for the box popup if
    /// boxes were awarded, returns to the lobby, shows the level-up or growth popup, and invokes
    /// the stored callback.
    /// </summary>
    System.Collections.IEnumerator PlayGachaEffect(GAMERESULT resultinfo)
    {
        Debug.Log("PlayGachaEffect couroutine start");
        // Enum arguments bind to the PostconditionType overload, so these entries are keyed with
        // itemid 0.
        AddUserBehavior(QuestTableMgr.PostconditionType.ReachScore_PlayInGame, ongoingGameData.TotalScore);
        AddUserBehavior(QuestTableMgr.PostconditionType.ReachCount_PlayInGame, 1);
        AddUserBehavior(QuestTableMgr.PostconditionType.ReachTime_PlayInGame, (long)ongoingGameData.PlayTime);

        //	8	플레이 도중 상자 획득	igb	개	20180312	1	획득한 상자의 수
        if (resultinfo.getrewardrandomboxs != null && resultinfo.getrewardrandomboxs.Length > 0)
        {
            AddUserBehavior(QuestTableMgr.PostconditionType.InGameGetGachaBox, resultinfo.getrewardrandomboxs.Length);
        }
        MonoSingleton<UserBehaviorMgr>.instance.OnInGameUserBehavior(ongoingGameData.listUserBehaviorOfGainingItem);

        List<int> gainItemId = new List<int>();
        // Copied before the record is replaced, because the popup needs the ids afterward.
        gainItemId.AddRange(ongoingGameData.listGainingItem.Keys);

        // Must run before the reset below, because it reads isClearEpisode from the current
        // record.
        SetNextEpisode();

        ongoingGameData = new OngoingGameData();
        saveData();

        if (resultinfo.getrewardrandomboxs != null && resultinfo.getrewardrandomboxs.Length > 0)
        {
            // 팝업 열 때, 활성화 될 상자의 수를 한번에 넘겨주자
            MonoSingleton<StageMgr>.instance.OpenPopup("StagePopupResultBoxOpen",
                UTIL.Hash("CustomNetworkResultInfo", resultinfo,
                    "GainItemIdList", gainItemId),
                (str) => {
                }, false);

            // Polls once per frame until the popup sets IsEndGachaEffect. If the flag is never
            // set, the coroutine never reaches the lobby step.
            while (MonoSingleton<PlayerData>.instance.IsEndGachaEffect == false)
                yield return null;
        }

        MonoSingleton<StageMgr>.instance.SetCurStage("StageLobby");
        // Reset so the next game's box popup waits again.
        MonoSingleton<PlayerData>.instance.IsEndGachaEffect = false;

        // 팀레벨업 팝업창 출력부분 옮김.
        // 이유는 난투극 팝업창이 출력되기전 레벨업 팝업창이 먼저 출력될 경우
        // 인트로 팝업창이 먼저 열리지 못해 난투극 팝업창을 먼저 확인할 수 없는 버그.
        if (LevelupPopup == true)
        {
            // The growth popups from GrowUpCheckforLevelup follow only when the level-up popup
            // answers "No".
            MonoSingleton<StageMgr>.instance.OpenPopup("StagePlayerLevelUp", null, (str) =>
            {
                if (str == "No")
                {
                    //팀레벨 체크
                    GrowUpCheckforLevelup();
                }
            }, false);
        }
        else
        {
            //팀레벨 체크
            GrowUpCheckforGameResult();
        }
        
        // Runs at the end of the coroutine, after the lobby stage has been requested and the
        // popups opened.
        if (callback != null) callback();
    }

    /// <summary>
    /// Records a StageOpen behaviour with this component's name, then opens the character setup
    /// popup for the given id.
    /// </summary>
    void OpenCharacterInfo(int id)
    {
        int charid = id;
        MonoSingleton<UserBehaviorMgr>.instance.OnOutGameUserBehavior(QuestTableMgr.PostconditionType.StageOpen, 1, 0, name, true);
        MonoSingleton<StageMgr>.instance.OpenPopup("StageSetCharacter", UTIL.Hash(
            "Id", charid),
            (t) =>
            {
            });
    }

    /// <summary>
    /// Opens at most one popup: the first of types A, B and C whose conditions hold, otherwise the
    /// adventure lobby popup. The same type A check appears in GrowUpCheckforGameResult.
    /// </summary>
    void GrowUpCheckforLevelup()
    {
        string year = PlayerPrefs.GetString("FirstGameOverCondition1");
        string level = PlayerPrefs.GetString("FirstGameOverCondition2");
        string ageLimit = PlayerPrefs.GetString("FirstGameOverCondition3");

        //레벨별
        if (MonoSingleton<PlayerData>.instance.PlayerLevel >= MonoSingleton<ConfigTableMgr>.instance.GetConfigData("GrowthPopUpTypeA_TeamLv") &&
            MonoSingleton<PlayerData>.instance.m_TreasureSlotNumber <= MonoSingleton<ConfigTableMgr>.instance.GetConfigData("GrowthPopUpTypeA_Slot") &&
            MonoSingleton<PlayerData>.instance.Coin >= MonoSingleton<ConfigTableMgr>.instance.GetConfigData("GrowthPopUpTypeA_Coin") &&
            MonoSingleton<PlayerData>.instance.GetUserCharacterList().Count <= MonoSingleton<ConfigTableMgr>.instance.GetConfigData("GrowthPopUpTypeA_HaveCharacter"))
        {
            //띄우기전에 보유캐릭터 검사
            MonoSingleton<StageMgr>.instance.OpenPopup("StagePopupGrowUp",
            UTIL.Hash(
            "Text", MonoSingleton<ItemLocalizationTableMgr>.instance.GetTranslateString(ItemLocalizationTableMgr.TableName.GrowthPopUp, 10000, 0)),//게임을 3번하셔서 비원을 얻을 수 있어요.
            (s) =>
            {
                if (s == "Yes")
                {
                    // On "Yes", opens the first of the three listed character types the player
                    // does not own. If all three are owned, charId stays 0 and the first one
                    // opens.
                    ItemTableMgr.CharacterType[] charList = new ItemTableMgr.CharacterType[3];
                    charList[0] = ItemTableMgr.CharacterType.Finn;
                    charList[1] = ItemTableMgr.CharacterType.Jake;
                    charList[2] = ItemTableMgr.CharacterType.Bublegum;
                    int charId = 0;
                    for (int i = 0; i < charList.Length; i++)
                    {
                        PlayerData.UserCharacterItem usercharInfo = MonoSingleton<PlayerData>.instance.GetUserCharacterList().Find((u) => { return u.ItemId == (int)charList[i]; });
                        if (usercharInfo == null)
                        {
                            charId = i;
                            break;
                        }
                    }
                    OpenCharacterInfo((int)charList[charId]);
                }
            });
        }
        else if (MonoSingleton<PlayerData>.instance.PlayerLevel == MonoSingleton<ConfigTableMgr>.instance.GetConfigData("GrowthPopUpTypeB_TeamLv1") && MonoSingleton<PlayerData>.instance.m_TreasureSlotNumber <= 2 && MonoSingleton<PlayerData>.instance.GetUserTreasureList().Count >= 2 ||
            MonoSingleton<PlayerData>.instance.PlayerLevel == MonoSingleton<ConfigTableMgr>.instance.GetConfigData("GrowthPopUpTypeB_TeamLv2") && MonoSingleton<PlayerData>.instance.m_TreasureSlotNumber <= 3 && MonoSingleton<PlayerData>.instance.GetUserTreasureList().Count >= 3)
        {
            // Type B: since && binds tighter than ||, each configured level has its own limits.
            // The first level needs slot number 2 or less and at least 2 treasures; the second
            // needs 3 or less and at least 3.
            MonoSingleton<StageMgr>.instance.OpenPopup("StagePopupGrowUp",
           UTIL.Hash(
           "Text", MonoSingleton<ItemLocalizationTableMgr>.instance.GetTranslateString(ItemLocalizationTableMgr.TableName.GrowthPopUp, 10001, 0)),
           (s) =>
           {
               if (s == "Yes")
               {
                   MonoSingleton<UserBehaviorMgr>.instance.OnOutGameUserBehavior(QuestTableMgr.PostconditionType.StageOpen, 1, 0, name, true);
                   // Avoids opening StageSetTreasure again when it is already the current popup.
                   if (MonoSingleton<StageMgr>.instance.CurPopupName != "StageSetTreasure")
                   {
                       MonoSingleton<StageMgr>.instance.OpenPopup("StageSetTreasure", null, (t) =>
                       {
                       });
                   }
               }
           });
        }
        else if (MonoSingleton<PlayerData>.instance.PlayerLevel == MonoSingleton<ConfigTableMgr>.instance.GetConfigData("GrowthPopUpTypeC_TeamLv1") && MonoSingleton<PlayerData>.instance.GetUserCharacterInfo(110) == null)
        {
            // Type C: the level equals the configured level and the player has no character for id
            // 110.
            MonoSingleton<StageMgr>.instance.OpenPopup("StagePopupGrowUp",
           UTIL.Hash(
           "Text", MonoSingleton<ItemLocalizationTableMgr>.instance.GetTranslateString(ItemLocalizationTableMgr.TableName.GrowthPopUp, 10002, 0)),
           (s) =>
           {
               if (s == "Yes")
               {
                   OpenCharacterInfo(110);
               }
           });
        }
        else
        {
            // No growth condition matched, so the adventure lobby popup opens.
            MonoSingleton<StageMgr>.instance.OpenPopup("StageAdventureRunLobby", null, (_str) =>
            {
            });
        }


    }

    /// <summary>
    /// Type A is checked first, then the two type D checks, each tied to a configured episode. A
    /// type D popup appears at most once per device for each of those episodes, because a
    /// PlayerPrefs flag is set before it opens. Otherwise the adventure lobby popup opens.
    /// </summary>
    void GrowUpCheckforGameResult()
    {
        string year = PlayerPrefs.GetString("FirstGameOverCondition1");
        string level = PlayerPrefs.GetString("FirstGameOverCondition2");
        string ageLimit = PlayerPrefs.GetString("FirstGameOverCondition3");

        //레벨별
        if (MonoSingleton<PlayerData>.instance.PlayerLevel >= MonoSingleton<ConfigTableMgr>.instance.GetConfigData("GrowthPopUpTypeA_TeamLv") &&
            MonoSingleton<PlayerData>.instance.m_TreasureSlotNumber <= MonoSingleton<ConfigTableMgr>.instance.GetConfigData("GrowthPopUpTypeA_Slot") &&
            MonoSingleton<PlayerData>.instance.Coin >= MonoSingleton<ConfigTableMgr>.instance.GetConfigData("GrowthPopUpTypeA_Coin") &&
            MonoSingleton<PlayerData>.instance.GetUserCharacterList().Count <= MonoSingleton<ConfigTableMgr>.instance.GetConfigData("GrowthPopUpTypeA_HaveCharacter"))
        {
            //띄우기전에 보유캐릭터 검사
            MonoSingleton<StageMgr>.instance.OpenPopup("StagePopupGrowUp",
                UTIL.Hash(
                "Text", MonoSingleton<ItemLocalizationTableMgr>.instance.GetTranslateString(ItemLocalizationTableMgr.TableName.GrowthPopUp, 10000, 0)),//게임을 3번하셔서 비원을 얻을 수 있어요.
                (s) =>
                {
                    if (s == "Yes")
                    {
                        ItemTableMgr.CharacterType[] charList = new ItemTableMgr.CharacterType[3];
                        charList[0] = ItemTableMgr.CharacterType.Finn;
                        charList[1] = ItemTableMgr.CharacterType.Jake;
                        charList[2] = ItemTableMgr.CharacterType.Bublegum;
                        int charId = 0;
                        for (int i = 0; i < charList.Length; i++)
                        {
                            PlayerData.UserCharacterItem usercharInfo = MonoSingleton<PlayerData>.instance.GetUserCharacterList().Find((u) => { return u.ItemId == (int)charList[i]; });
                            if (usercharInfo == null)
                            {
                                charId = i;
                                break;
                            }
                        }
                        OpenCharacterInfo((int)charList[charId]);
                    }
                });
        }
        else if (CurEpisodeID == MonoSingleton<ConfigTableMgr>.instance.GetConfigData("GrowthPopUpTypeD_Episode1")
            && string.IsNullOrEmpty(year)
            && MonoSingleton<PlayerData>.instance.PlayerLevel <= MonoSingleton<ConfigTableMgr>.instance.GetConfigData("GrowthPopUpTypeD_UserLevel"))
        {
            // The flag is written before the popup opens, so the popup is not shown again even if
            // it is dismissed with another answer.
            PlayerPrefs.SetString("FirstGameOverCondition1", "1");
            MonoSingleton<StageMgr>.instance.OpenPopup("StagePopupGrowUp",
            UTIL.Hash(
            "Text", MonoSingleton<ItemLocalizationTableMgr>.instance.GetTranslateString(ItemLocalizationTableMgr.TableName.GrowthPopUp, 10003, 0)),
            (s) =>
            {
                if (s == "Yes")
                {
                    // On "Yes", opens the current or relay character with the most enhancement
                    // levels still left.
                    List<PlayerData.UserCharacterItem> charList = GetRunnerPlayers();
                    int charId = BiggestSkillLevelSum(charList);
                    OpenCharacterInfo(charId);
                }
            });
        }
        else if (CurEpisodeID == MonoSingleton<ConfigTableMgr>.instance.GetConfigData("GrowthPopUpTypeD_Episode2")
            && string.IsNullOrEmpty(level)
            && MonoSingleton<PlayerData>.instance.PlayerLevel <= MonoSingleton<ConfigTableMgr>.instance.GetConfigData("GrowthPopUpTypeD_UserLevel"))
        {
            PlayerPrefs.SetString("FirstGameOverCondition2", "1");
            MonoSingleton<StageMgr>.instance.OpenPopup("StagePopupGrowUp",
            UTIL.Hash(
            "Text", MonoSingleton<ItemLocalizationTableMgr>.instance.GetTranslateString(ItemLocalizationTableMgr.TableName.GrowthPopUp, 10003, 0)),
            (s) =>
            {
                if (s == "Yes")
                {
                    List<PlayerData.UserCharacterItem> charList = GetRunnerPlayers();
                    int charId = BiggestSkillLevelSum(charList);
                    OpenCharacterInfo(charId);
                }
            });
        }
        else
        {
            MonoSingleton<StageMgr>.instance.OpenPopup("StageAdventureRunLobby", null, (_str) =>
            {
            });
        }
    }

    // 캐릭터와 릴레이캐릭터의 리스트를 가져온다.
    List<PlayerData.UserCharacterItem> GetRunnerPlayers()
    {
        // The current character comes first, followed by the relay characters in list order. A
        // null from GetCharacter stays in the list and is skipped by BiggestSkillLevelSum.
        List<PlayerData.UserCharacterItem> charList = new List<PlayerData.UserCharacterItem>();
        charList.Add(MonoSingleton<PlayerData>.instance.GetCharacter(MonoSingleton<PlayerData>.instance.m_CurCharacterUID));

        for (int i = 0; i < MonoSingleton<PlayerData>.instance.m_RelayCharacterList.Count; i++)
        {
            charList.Add(MonoSingleton<PlayerData>.instance.m_RelayCharacterList[i]);
        }
        return charList;
    }

    /// <summary>
    /// For each character, sums MaxLevel minus EnhanceLevel over the skills whose table MaxLevel is
    /// nonzero. It returns the ItemId with the largest positive sum, or 101 when no sum is above 0.
    /// For example, two skills with max 5 at levels 2 and 5 give a margin of 3.
    /// </summary>
    int BiggestSkillLevelSum(List<PlayerData.UserCharacterItem> relayList)
    {
        int maxMargin = 0;
        int maxItemId = 0;
        for (int i = 0; i < relayList.Count; i++)
        {
            if (relayList[i] == null)
                continue;
            
            int _levelSum = 0;
            for (int j = 0; j < relayList[i].CharacterSkillList.Count; j++)
            {
                int itemId = relayList[i].ItemId;
                int abilityLv = relayList[i].CharacterSkillList[j].EnhanceLevel;

                // relayCheck - 강화수치가 몇인지 가져옴
                var abilityList = MonoSingleton<ItemTableMgr>.instance.GetItemAbilityTable();
                int maxLv = 0;
                if (abilityList.ContainsKey(itemId))
                {
                    var list = abilityList[itemId];
                    ItemAbilityInfo ability = list.Find(u => u.ItemAbilityId == relayList[i].CharacterSkillList[j].ItemAbilityId);
                    if (ability != null)
                    {
                        maxLv = ability.MaxLevel;
                    }
                }

                if (maxLv != 0)
                {
                    _levelSum += maxLv - abilityLv;
                }
            }

            // The strict comparison keeps the earlier character on ties, so the current character
            // wins a tie with a relay one.
            if (maxMargin < _levelSum)
            {
                maxMargin = _levelSum;
                maxItemId = relayList[i].ItemId;
            }
        }

        return maxItemId == 0 ? 101 : maxItemId;
    }

    /// <summary>게임 소지 아이템</summary>
    public OngoingGameData.ItemInfo GetUseItemInfo(int id)
    {
        // Returns null for items not brought into this game; otherwise the stored object itself.
        if (ongoingGameData.listUsedItemWhileRunning.ContainsKey(id) == false) return null;
        return ongoingGameData.listUsedItemWhileRunning[id];
    }

    /// <summary>게임 소지 아이템 Raw</summary>
    public Dictionary<int, OngoingGameData.ItemInfo> GetUseItemList() { return ongoingGameData.listUsedItemWhileRunning; }

    /// <summary>
    /// Starts the in-game manager, then saves. The record built by StartGame_PostProcessing is
    /// valid and owned by the user, so it is on disk once play begins.
    /// </summary>
    public void ExcuteToStartGame()
    {
        TomInGameManager inGameMgr = InGameManager.Instance as TomInGameManager;
        inGameMgr.StartGame();

        saveData();
    }

    public void saveData()
    {
        // Overwrites whatever was stored under the key with the current record.
        Utils.SaveWithEncrypt<OngoingGameData>(ongoingGameData, strOngoingGameDataForSave);
    }
    /// <summary>
    /// Fills the existing object instead of assigning a new one. On any exception, Release servers
    /// reset and save an empty record, and other server types keep the object as it stands.
    /// </summary>
    private void loadData()
    {
        try
        {
            Utils.LoadWithDecrypt<OngoingGameData>(strOngoingGameDataForSave, ongoingGameData);
        }
        catch
        {
            if (GamePath.EnumServerType.Release == MonoSingleton<PlayerData>.instance.ServerType)
            {
                ongoingGameData = new OngoingGameData();
                saveData();
            }
        }

    }

    /// <summary>
    /// Builds new ItemInfo objects copying i and n, so the sent list does not share objects with
    /// the record.
    /// </summary>
    private List<OngoingGameData.ItemInfo> GetUseItemList(Dictionary<int, OngoingGameData.ItemInfo> dicitemlist)
    {
        List<OngoingGameData.ItemInfo> itemList = new List<OngoingGameData.ItemInfo>();

        var it = dicitemlist.GetEnumerator();
        while (it.MoveNext())
        {
            OngoingGameData.ItemInfo item = new OngoingGameData.ItemInfo();
            item.i = it.Current.Value.i;
            item.n = it.Current.Value.n;
            itemList.Add(item);
        }
        return itemList;
    }
    /// <summary>
    /// Same copy as GetUseItemList, applied to the gained-item dictionary for the result packet.
    /// </summary>
    private List<OngoingGameData.ItemInfo> GetResultItemList(Dictionary<int, OngoingGameData.ItemInfo> dicitemlist)
    {
        List<OngoingGameData.ItemInfo> itemList = new List<OngoingGameData.ItemInfo>();

        var it = dicitemlist.GetEnumerator();
        while (it.MoveNext())
        {
            OngoingGameData.ItemInfo item = new OngoingGameData.ItemInfo();
            item.i = it.Current.Value.i;
            item.n = it.Current.Value.n;
            itemList.Add(item);
        }
        return itemList;
    }

    void SaveDataIfInGame()
    {
        // The StageMgr instance is tested for truth before use, so the check also works while the
        // app is quitting.
        if (MonoSingleton<StageMgr>.instance && MonoSingleton<StageMgr>.instance.CurStageName.Equals("StageInGame"))
        {
            saveData();
        }
    }

    private void SendPacketToServer_StartGame(List<OngoingGameData.ItemInfo> listUsedItemWhileLobby)
    {
        // The tutorial sends no start packet: post-processing runs at once with a null packet and
        // success true, so the record gets no PlayCode or start time from the server.
        if (MonoSingleton<PlayerData>.instance.CurGamemode == PlayerData.Gamemode.AdventureRunTutorial)
        {
            StartCoroutine(StartGame_PostProcessing(listUsedItemWhileLobby, null, true));
        }
        else
        {
            MonoSingleton<PlayerDataMgr>.instance.GameStart((int)MonoSingleton<PlayerData>.instance.CurGamemode, MonoSingleton<PlayerData>.instance.CurEpisodeID, MonoSingleton<PlayerData>.instance.GetCurCharacterID(),
                listUsedItemWhileLobby, (packet, success) =>
                {
                    StartCoroutine(StartGame_PostProcessing(listUsedItemWhileLobby, packet, success));
                    GAHelper.GALogEvent(GAHelper.GAEventCategory.InGame, "AdvStart", string.Empty, MonoSingleton<PlayerData>.instance.CurEpisodeID);
                });
        }
    }

    /// <summary>
    /// Waits for the loading tip unless a tutorial is running, then builds the in-game objects and
    /// a fresh record. The record is marked valid and owned by the current user, and it is filled
    /// from the start packet when one exists. The brought items are added, then the coroutine
    /// switches to the in-game stage and starts play. On failure it does nothing, so the game never
    /// starts.
    /// </summary>
    private System.Collections.IEnumerator StartGame_PostProcessing(List<OngoingGameData.ItemInfo> ListUsedItemWhileLobby, Packet p, bool success)
    {
        if (success)
        {
            if (MonoSingleton<TutorialMgr>.instance.GetCurTutorialInfo() == null)
            {
                // Waits until the loading stage signals that its tip text was set, then clears
                // that signal for the next load.
                while (StageInGameLoading.Get_SetTipTextTime == false)
                {
                    yield return null;
                }

                StageInGameLoading.Get_SetTipTextTime = false;
            }

            // Yields one more frame before the in-game objects are created.
            yield return null;

            // 가비지 최대한 줄이기 그래서 InGameRoot에서 sobooster, ranking, competition , platform 다 넣는다
            if (isInstantiatedInGamePrefab == false && GameDefine.WhetherUseResourceScene == false)
            {
                // First game only: the root and platform pool are instantiated. Later games only
                // reactivate the existing root, as does any game when resource scenes are in use.
                isInstantiatedInGamePrefab = true;
                Instantiate(MonoSingleton<ObjectMgr>.instance.GetObject("InGameRoot"));
                Instantiate(MonoSingleton<ObjectMgr>.instance.GetObject("PlatformPoolManager"));
            }
            else
            {
                InGameRootController.SetActiveRoot(true);
            }

            GAMESTART gamestart = null;
            if (p != null) gamestart = p as GAMESTART;

            // Drops any resume callback, so an end of this game does not invoke a callback from an
            // earlier leftover check.
            callback = null;

            // Marked valid with the owner's id, so a later CheckGameResultLeft_AndHandleIfExist
            // treats it as an unfinished game of this user.
            ongoingGameData = new OngoingGameData();
            ongoingGameData.IsValid = true;
            ongoingGameData.userID = MonoSingleton<PlayerData>.instance.m_UserId;

            if (gamestart != null)
            {
                ongoingGameData.PlayCode = gamestart.PlayCode;
                ongoingGameData.DateNameOfDB = gamestart.DateNameOfDB;
                ongoingGameData.StartSaveTime = DateTime.Now;
                ongoingGameData.MileStone = 0;
                ongoingGameData.isClearEpisode = false;

                PlayerData.UserFriend myrank = MonoSingleton<PlayerData>.instance.GetFriendMyRank();
                if (myrank != null)
                {
                    ongoingGameData.MyBestScore = myrank.BestScroe;
                }

                // The behaviour buffer is emptied only when a start packet arrived; the tutorial
                // keeps whatever was buffered.
                gainItemList.Clear();
            }

            //소지 아이템 초기화 - 소지 아이템에 대한 정보는 자동 갱신 작업 하지 않는다.
            AddUsedItemWhileRunning(ListUsedItemWhileLobby);

            //next
            MonoSingleton<StageMgr>.instance.SetCurStage("StageInGame");
            // Goes through the singleton accessor, which saves the record right after the in-game
            // manager starts.
            MonoSingleton<OngoingGameDataMgr>.instance.ExcuteToStartGame();

        }
    }

    bool IsThereGameResultLeftForChangeConnectMode()
    {
        // Offline mode needs PlayCode 0, and online mode needs a positive PlayCode. A negative
        // code, or a code from the other mode, gives false and the leftover is discarded.
        if (ongoingGameData.PlayCode == 0 && MonoSingleton<PlayerDataMgr>.instance.OnlineMode == false || // OFFLINE : PlayCode 가 0
            ongoingGameData.PlayCode > 0 && MonoSingleton<PlayerDataMgr>.instance.OnlineMode == true) // ONLINE : PlayCode 가 0 이상
            return true;
        return false;
    }

    bool CheckTimeWhenPassedOneWeeks()
    {
        if (ongoingGameData == null) return false;

        // Uses local time. For example, a start saved eight days ago gives 8 or more, so it
        // returns true and the leftover is discarded.
        if ((DateTime.Now - ongoingGameData.StartSaveTime).TotalDays >= 7D)
        {
            return true;
        }

        return false;
    }

    // -------------------------------- 아이템 관련 추가

    public void AddGainItem(int itemid, long number)
    {
        // The first gain of an id creates its entry; later gains add to it until CalcGainItem
        // empties the buffer.
        if (gainItemList.ContainsKey(itemid) == false)
        {
            gainItemList[itemid] = number;
        }
        else
        {
            gainItemList[itemid] += number;
        }

        // The countdown is armed only when it is not running, so steady pickups still flush about
        // every 0.1 seconds instead of pushing the flush back.
        if (adduserdatatime <= 0)
        {
            adduserdatatime = 0.1f;
        }
    }

    /// <summary>
    /// Adds the amount to every quest postcondition type tied to this item, keyed by item and type,
    /// and refreshes the in-game quest UI for each. Items with no postcondition list are ignored.
    /// </summary>
    public void AddUserBehavior(int itemid, long number)
    {
        List<QuestTableMgr.PostconditionType> listpostcondition = MonoSingleton<QuestTableMgr>.instance.GetPostConditionTypeList(itemid);
        if (listpostcondition == null) return;

        ItemInfo info = MonoSingleton<ItemTableMgr>.instance.GetItemData(itemid);

        for (int i = 0; i < listpostcondition.Count; i++)
        {
            QuestTableMgr.PostconditionType type = listpostcondition[i];

            //스프링코인
            if (info.ItemType == ItemTableMgr.ItemInfo_ItemType.InGameCoin)
            {
                TomInGameManager inGameManager = InGameManager.Instance as TomInGameManager;
                if (inGameManager.GetMainCharacter() != null && inGameManager.GetMainCharacter().GetPrevJumpType() == TomRunnerController.JUMPTYPE.POGO)
                {
                    // Inside the loop, so a coin tied to several postcondition types adds this
                    // once per type. For example, 3 coins with 2 types while the previous jump was
                    // POGO add 6 to CollectCount_SpringCoin.
                    AddUserBehavior(QuestTableMgr.PostconditionType.CollectCount_SpringCoin, number, itemid);
                }
            }

            // AllItemId counts one per flush no matter the amount. A flush of 5 adds 1 to it and 5
            // to the other types.
            long val = (type == QuestTableMgr.PostconditionType.AllItemId ? 1 : number);

            //아이템별 유저행동
            int dataIndex = ongoingGameData.listUserBehaviorOfGainingItem.FindIndex(item => item.m_ItemId == itemid && item.m_BehaviorType == type);
            if (dataIndex == -1)
            {
                ongoingGameData.listUserBehaviorOfGainingItem.Add(new UserBehavior(type, itemid, val));
                dataIndex = ongoingGameData.listUserBehaviorOfGainingItem.Count - 1;
            }
            else
            {
                ongoingGameData.listUserBehaviorOfGainingItem[dataIndex].m_Number += val;
            }

            GetUpdateUserBehaviorUIinfo(ongoingGameData.listUserBehaviorOfGainingItem[dataIndex]);
        }
    }

    //아이템획득에 따른 유저행동의 결과가 도출이 가능함.
    public void AddUserBehavior(QuestTableMgr.PostconditionType type, long number = 1, int itemid = 0)
    {
        // Same find-or-add as the item overload, keyed by type and itemid (0 by default), but with
        // no postcondition lookup and no spring coin check.
        int dataIndex = ongoingGameData.listUserBehaviorOfGainingItem.FindIndex(item => item.m_ItemId == itemid && item.m_BehaviorType == type);
        if (dataIndex == -1)
        {
            ongoingGameData.listUserBehaviorOfGainingItem.Add(new UserBehavior(type, itemid, number));
            dataIndex = ongoingGameData.listUserBehaviorOfGainingItem.Count - 1;
        }
        else
        {
            ongoingGameData.listUserBehaviorOfGainingItem[dataIndex].m_Number += number;
        }

        GetUpdateUserBehaviorUIinfo(ongoingGameData.listUserBehaviorOfGainingItem[dataIndex]);
    }

    /// <summary>유저행동의 조건비교해서 인게임UI에 필요한 정보 알려주기 (편의성 높이기 위한 함수분리시도)</summary>
    public void GetUpdateUserBehaviorUIinfo(UserBehavior behavior)
    {
        // The quest UI is updated only while the in-game stage is current; counting itself is
        // unaffected.
        if (MonoSingleton<StageMgr>.instance.CurStageName != "StageInGame") return;

        List<UserBehavior> list = MonoSingleton<UserBehaviorMgr>.instance.GetListUserBehaviorByType(behavior.m_BehaviorType, behavior.m_ItemId);
        if (list == null) return;

        for (int i = 0; i < list.Count; i++)
        {
            //전달된 아이템획득이 유저행동의 참값이 이미 체크된게 아니면 무시
            UserBehavior v = list[i];
            if (v.m_BehaviorType == behavior.m_BehaviorType)
            {
                QuestInfo info = MonoSingleton<QuestTableMgr>.instance.GetQuestInfo(v.m_QuestId);
                // Each candidate quest of the same type is tested with its table postcondition id
                // and its own number, passing true as the last argument.
                bool isPossible = MonoSingleton<PlayerData>.instance.CheckUpdateQuest(
                    v,
                    info.Postcondition.Id,
                    v.m_Number,
                    true);

                // A passing quest stays a candidate only if its postcondition id is 0 or equals
                // the behaviour's item.
                if (isPossible && info.Postcondition.Id == 0)
                {
                    isPossible = true;
                }
                else if (isPossible && info.Postcondition.Id == behavior.m_ItemId)
                {
                    isPossible = true;
                }
                else
                {
                    isPossible = false;
                }

                if (isPossible)
                {
                    PlayerData.UserQuest questInfo = MonoSingleton<PlayerData>.instance.GetQuestData(v.m_QuestId);
                    long prevvalue = 0;
                    if (questInfo != null) prevvalue = questInfo.Value;
                    long currentvalue = behavior.m_Number;

                    // Monster kills are summed across every item entry of that type, not just the
                    // one that changed.
                    if (v.m_BehaviorType == QuestTableMgr.PostconditionType.KillCount_Monsters)
                    {
                        List<UserBehavior> userBehavior = ongoingGameData.listUserBehaviorOfGainingItem.FindAll(item => item.m_BehaviorType == v.m_BehaviorType);
                        currentvalue = 0;
                        if (userBehavior != null)
                        {
                            for (int j = 0; j < userBehavior.Count; j++)
                            {
                                currentvalue += userBehavior[j].m_Number;
                            }
                        }
                    }

                    // The quest UI shows only when this update crosses the target: the stored
                    // value is below it and stored plus current reaches it. With target 100 and
                    // stored 80, current 25 shows it and current 15 does not. A stored value of
                    // 100 never shows it again.
                    if (info.Postcondition.Value > prevvalue && info.Postcondition.Value <= currentvalue + prevvalue)
                    {
                        if (StageInGame.m_SetActive_QuestUI_Handler != null)
                            StageInGame.m_SetActive_QuestUI_Handler(info);
                    }
                }
            }
        }
    }

    public void SetClearEpisode(bool clear)
    {
        // Read back through GetClearEpisode by SetNextEpisode and by calcGoldMap.
        ongoingGameData.isClearEpisode = clear;
    }

    public bool GetClearEpisode()
    {
        return ongoingGameData.isClearEpisode;
    }

    void AddUsedItemWhileRunning(List<OngoingGameData.ItemInfo> itemlist)
    {

        // Uses Dictionary.Add, so the ids in the list must be distinct or Add throws.
        for (int i = 0; i < itemlist.Count; i++)
        {
            ongoingGameData.listUsedItemWhileRunning.Add(itemlist[i].i, itemlist[i]);
        }
    }

    void calcCoin()
    {
        // Recomputes the coin total from all gained entries rather than adding to it, so it always
        // matches listGainingItem.
        ongoingGameData.Coin = GetItemNumberByItemType(ItemTableMgr.ItemInfo_ItemType.InGameCoin);
    }

    public void calcExp()
    {
        // The rounded play time times the config factor, truncated toward zero by the int cast.
        ongoingGameData.playerExp = (int)((Utils.RoundValue(ongoingGameData.PlayTime, 1)) * TeamEXPCalculationFactor);
    }

    void calcScore()
    {
        //중복처리로 사용한 아이템 스코어는 이미 합산이 되어 있음.
        ongoingGameData.Score = ongoingGameData.scoreDistance + GetItemNumberByItemType(ItemTableMgr.ItemInfo_ItemType.InGameScore) + ongoingGameData.ApplyActiveSkillScore;
    }

    public void CalcRewardApplyAbilityByGameResult()
    {
        // Flushes the buffer first, so the last gains are counted as behaviour. Each calc step
        // adds its bonus to the current value, so every call stacks the bonuses again.
        CalcGainItem();
        if (MonoSingleton<PlayerData>.instance.IsGoldEpisode)
            calcGoldMap();
        else
        {
            calcCoinApplyAbility();
            calcScoreApplyAbility();
            calcTeamExpApplyAbility();
        }
    }

    public void IncreaseScoreMileStone()
    {
        // Counts milestones reached in this game; the result callback compares it with the stored
        // episode distances.
        ongoingGameData.MileStone++;
    }

    void calcGoldMap()
    {
        // A cleared gold episode adds the value from PatternsTableMgr for the collected coins;
        // otherwise exactly 1 coin is added, so 40 coins become 41. Score and experience are
        // always zeroed.
        ongoingGameData.Coin += ongoingGameData.isClearEpisode ? CalcClearGoldMapCoin(ongoingGameData.Coin) : 1;
        ongoingGameData.Score = 0;
        ongoingGameData.playerExp = 0;
    }


    int CalcClearGoldMapCoin(int coin)
    {
        int finalCoin = MonoSingleton<PatternsTableMgr>.instance.CalcClearGoldMapCoin(coin);

        return finalCoin;
    }

    void calcCoinApplyAbility()
    {
        AddResultAccountData(ResultAccountType.Coin);
        // The coin bonus is computed from the coin total before this addition.
        ongoingGameData.Coin += GetResultAccountValue(ResultAccountType.Coin);
    }

    void calcScoreApplyAbility()
    {
        AddResultAccountData(ResultAccountType.Score);
        // Runs after the coin bonus, but the score bonus is based only on Score.
        ongoingGameData.Score += GetResultAccountValue(ResultAccountType.Score);
    }

    void calcTeamExpApplyAbility()
    {
        AddResultAccountData(ResultAccountType.Exp);
        // Experience bonus from the current playerExp, which calcExp last set from play time.
        ongoingGameData.playerExp += GetResultAccountValue(ResultAccountType.Exp);
    }

    int GetResultAccountValue(ResultAccountType type)
    {
        // Returns 0 when the type has never been calculated or produced no lines.
        int val = 0;
        if (dicResultAccount.ContainsKey(type))
        {
            for(int i=0;i<dicResultAccount[type].Count;i++)
            {
                val += dicResultAccount[type][i].Value;
            }
        }
        return val;
    }

    public List<ResultAccount> GetResultAccountList(ResultAccountType type)
    {
        // Returns null for a type never calculated. Lines with ItemId 0 are left out here but
        // still counted by GetResultAccountValue.
        if (dicResultAccount.ContainsKey(type))
            return dicResultAccount[type].FindAll((item) => { return item.ItemId != 0; });

        return null;
    }

    void AddResultAccountData(ResultAccountType type)
    {
        // The list for this type is emptied or created, so repeated calls replace the lines
        // instead of appending.
        if (dicResultAccount.ContainsKey(type))
        {
            dicResultAccount[type].Clear();
        }
            
        if (!dicResultAccount.ContainsKey(type))
        {
            dicResultAccount[type] = new List<ResultAccount>();
        }
            

        List<ItemAbilityValueInfo> listAbilityInfo = new List<ItemAbilityValueInfo>();

        // Only Score, Coin and Exp fill the list. None leaves it empty and adds no lines.
        long basevalue = 0;
        switch (type)
        {
            case ResultAccountType.Score: basevalue = ongoingGameData.Score;
                listAbilityInfo = MonoSingleton<ItemTableMgr>.instance.GetAdditiveAbilityList(
                MonoSingleton<PlayerData>.instance.GetCurCharacterID(),
                0,
                ItemTableMgr.Ability_Effect.AddScoreYield,
                ongoingGameData.Score,
                ItemTableMgr.Ability_TriggerCondition.None);
                break;
            case ResultAccountType.Coin:
                basevalue = ongoingGameData.Coin;
                listAbilityInfo = MonoSingleton<ItemTableMgr>.instance.GetAdditiveAbilityList(
                    MonoSingleton<PlayerData>.instance.GetCurCharacterID(),
                    0,
                    ItemTableMgr.Ability_Effect.AddCoinYield,
                    ongoingGameData.Coin,
                    ItemTableMgr.Ability_TriggerCondition.None);
                break;
            case ResultAccountType.Exp:
                basevalue = ongoingGameData.playerExp;
                listAbilityInfo = MonoSingleton<ItemTableMgr>.instance.GetAdditiveAbilityList(
                    MonoSingleton<PlayerData>.instance.GetCurCharacterID(),
                    0,
                    ItemTableMgr.Ability_Effect.AddTeamExp,
                    ongoingGameData.playerExp,
                    ItemTableMgr.Ability_TriggerCondition.None);
                break;
        }

        // With UseAblePercent 1, Value2 times 0.0001 is rounded and multiplied by the base. A base
        // of 2000 and Value2 of 1500 give 0.15, so the line is worth 300. Otherwise Value2 is
        // added as a flat amount.
        for (int k = 0; k < listAbilityInfo.Count; k++)
        {
            int val = 0;
            if (listAbilityInfo[k].UseAblePercent == 1)
            {
                val = (int)(basevalue * Utils.RoundValue(listAbilityInfo[k].Value2 * 0.0001f, 2));
            }
            else
            {
                val = listAbilityInfo[k].Value2;
            }

            dicResultAccount[type].Add(new ResultAccount(listAbilityInfo[k].itemid, listAbilityInfo[k].UID, val));
        }

    }
}
