/*
 * Runs a scripted series of server calls as a Unity integration test and passes or fails the test
 * depending on the results. The step enum pairs each action with a waiting state. Update starts an
 * action and moves into its waiting state, and the action's callback or coroutine then moves on to
 * the next action, so the steps run strictly in order. Later steps depend on earlier ones through
 * shared fields. The first game's reported result grants the currency, skill resources and
 * experience that the level, purchase and skill checks verify, and it records the character id
 * that those checks use. A failure logs an error, fails the test and leaves the machine parked in
 * its waiting state.
 */
using UnityEngine;
using System.Collections;
using RennoTro;
using ZenvoMex;
using static ZenvoMex.HttpNetwork;
using System.Collections.Generic;
using System;

/// <summary>
/// The test runner loads the named scene for this test, and the timeout limits how long any waiting
/// step can stall, for example when a server callback never arrives.
/// </summary>
[IntegrationTest.DynamicTest("OutGameIntegrationTestingScene")]
[IntegrationTest.SucceedWithAssertions]
[IntegrationTest.Timeout(120.0f)]
public class EnsureServerCommunicationIsOkay : MonoBehaviour
{
    /// <summary>
    /// Each action is followed directly by its waiting state, because `++_step` moves to the next
    /// declared value. A new step needs both of its entries added next to each other and a case in
    /// Update for the action entry.
    /// </summary>
    enum eStep
    {
        LoadGoogleDocs,
        LoadingGoogleDocs,
        ConnectInit,
        ConnectingInit,
        DeleteOldAccount,
        DeletingOldAccount,
        CheckLogin,
        CheckingLogin,
        StartFirstInGame,
        StartingFirstInGame,
        FinishFirstInGame,
        FinishingFirstInGame,
        CheckLevelUpToMaxLevel,
        CheckingLevelUpToMaxLevel,
        BuyCharacter,
        BuyingCharacter,
        GetCharacterList,
        GettingCharacterList,
        SelectCharacter,
        SelectingCharacter,
        EnhanceCharacterSkill,
        EnhancingCharacterSkill,
        SetPushID,
        SettingPushID,
        SetNickName,
        SettingNickName,
        ExtendTreasureInven,
        ExtendingTreasureInven,
        DoGachaTreasure,
        DoingGachaTreasure,
        DoGachaCharacter,
        DoingGachaCharacter,
        GetTreasureList,
        GettingTreasureList,
        SellTreasure,
        SellingTreasure,
        Done,
        End
    }
    /// <summary>
    /// Starts at the first declared value, so the load step runs on the first Update.
    /// </summary>
    eStep _step;
    /// <summary>
    /// Zero means no character has been chosen yet. BuyCharacter sets it to the first character the
    /// player does not own, and SelectCharacter reads it.
    /// </summary>
    int _willSelectChracterId;
    /// <summary>
    /// Set in FinishFirstInGame from the character in use at that point. Later skill steps keep
    /// working on that character after SelectCharacter switches to another one.
    /// </summary>
    int _willUpgradeCharacterId;
    int _goalTeamLevelForBuyingCharacter;
    bool _isPass = true;
    /// <summary>
    /// Item id of the consumable used by the experience-item helpers below, for both the inventory
    /// lookup and the ability table lookup.
    /// </summary>
    int _characterExpPotionItemId = 9;
    int _willExtendingTreasureInvenNumber = 20;
    int _willDoGachaTreausre = 1;
    int _willDoGachaCharacter = 1;
    /// <summary>
    /// Shared by GameStart, which stores the play code and database name, FinishFirstInGame, which
    /// adds experience, and GameResult, which sends the data and then replaces it with a fresh
    /// instance.
    /// </summary>
    OngoingGameData ongoingGameData = new OngoingGameData();

    /// <summary>
    /// Unity calls Start before the first Update, so player data is set up before any step sends a
    /// request.
    /// </summary>
    void Start ()
    {
        PlayerDataMgr.instance.CreatePlayerDataSteam(true);
    }

    // Update is called once per frame
    void Update ()
    {
        // Waiting states have no case, so Update does nothing while a request is outstanding. Each
        // action case first advances into its waiting state, and the callback advances a second
        // time to reach the next action.
        switch (_step)
        {
            case eStep.LoadGoogleDocs:
                ++_step;
                LoadGoogleDocs();
                break;
            case eStep.ConnectInit:
                ++_step;
                ConnectInit();
                break;
            case eStep.DeleteOldAccount:
                ++_step;
                DeleteOldAccount();
                break;
            case eStep.CheckLogin:
                ++_step;
                CheckLogin();
                break;
            case eStep.StartFirstInGame:
                ++_step;
                StartFirstInGame();
                break;
            case eStep.FinishFirstInGame:
                ++_step;
                FinishFirstInGame();
                break;
            case eStep.CheckLevelUpToMaxLevel:
                ++_step;
                CheckLevelUpToMaxLevel();
                break;
            case eStep.BuyCharacter:
                ++_step;
                // This purchase step is a coroutine because it has to wait for several purchase
                // responses across frames instead of a single callback.
                StartCoroutine(BuyCharacter());
                break;
            case eStep.GetCharacterList:
                ++_step;
                GetCharacterList();
                break;
            case eStep.SelectCharacter:
                ++_step;
                SelectCharacter();
                break;
            case eStep.EnhanceCharacterSkill:
                ++_step;
                EnhanceCharacterSkill();
                break;
            case eStep.SetPushID:
                ++_step;
                SetPushID();
                break;
            case eStep.SetNickName:
                ++_step;
                SetNickName();
                break;
            case eStep.ExtendTreasureInven:
                ++_step;
                ExtendTreasureInven(_willExtendingTreasureInvenNumber);
                break;
            case eStep.DoGachaTreasure:
                ++_step;
                DoGacha(_willDoGachaTreausre, (int)Gacha.eGachaType.Treasure);
                break;
            case eStep.DoGachaCharacter:
                ++_step;
                DoGacha(_willDoGachaCharacter, (int)Gacha.eGachaType.Character);
                break;
            case eStep.GetTreasureList:
                ++_step;
                GetTreasureList();
                break;
            case eStep.SellTreasure:
                ++_step;
                SellTreasure();
                break;
            // The step is set to End before the verdict is reported, so Pass or Fail is called
            // only once.
            case eStep.Done:
                _step = eStep.End;
                if (_isPass)
                {
                    IntegrationTest.Pass(gameObject);
                }
                else
                {
                    IntegrationTest.Fail(gameObject);
                }

                break;
        }
    }

    /// <summary>
    /// Starts the data load and subscribes to its completion event. The handler advances the step
    /// each time the event is raised, and nothing here removes it.
    /// </summary>
    void LoadGoogleDocs()
    {
        UTIL.downloadGoogleDocsDirectly = 1;
        LoadDataMgr.instance.Load_GoogleDocs = LoadDataMgr.enumLoadData.LoadData_Start;
        LoadDataMgr.instance.notifyLoaded += new LoadDataMgr.Handler(()=> { ++_step;});
    }
    void ConnectInit()
    {
        string Token = string.Empty;

        // The token is empty. Only the success flag decides whether the test continues.
        PlayerDataMgr.instance.ConnectInit(Token, new AbstractPlayerDataStream.OnResult((Packet p, bool success) =>
        {
            CustomNetwork.ConnectInitInfo paket = p as CustomNetwork.ConnectInitInfo;

            if (success)
            {
                ++_step;
            }
            else
            {
                Fail("ConnectInit", "Server ret is fail");
            }
        }));
    }
    void DeleteOldAccount()
    {
        PlayerDataMgr.instance.DeleteOldAccountForUnitTesting(new AbstractPlayerDataStream.OnResult((Packet p, bool success) =>
        {
            if (success)
            {
                ++_step;
            }
            else
            {
                Fail("DeleteOldAccount", "Server ret is fail");
            }
        }));
    }
    /// <summary>
    /// The client id from ServerManager is used as the login id.
    /// </summary>
    void CheckLogin()
    {
        string googleId = string.Empty;
        googleId = ServerManager.instance.clientId;

        PlayerDataMgr.instance.CheckLogin(googleId, new AbstractPlayerDataStream.OnResult((Packet p, bool success) =>
        {
            // This runs before the success check, so the first-run behaviour is completed whether
            // or not login succeeded.
            UserBehaviorMgr.instance.ImmediatelyCompleteUserBehavior((int)UserBehaviorMgr.ProgressType.FirstRunGame);

            if (success)
            {
                ++_step;
            }
            else
            {
                Fail("CheckLogin", "Server ret is fail");
            }
        }));
    }
    /// <summary>
    /// Sets adventure mode and episode 1 on PlayerData, because GameStart reads the mode, episode
    /// and current character from there. The buff list is empty.
    /// </summary>
    void StartFirstInGame()
    {
        PlayerData.instance.CurGamemode = PlayerData.Gamemode.AdventureRun;
        PlayerData.instance.CurEpisodeID = 1;

        List<OngoingGameData.ItemInfo> buffItem = new List<OngoingGameData.ItemInfo>();

        GameStart(buffItem, "StartFirstGame");
    }
    /// <summary>
    /// Reports a game result that grants enough to drive the later checks. The result includes
    /// every character's price in its price item, every skill-level resource for the current
    /// character's first skill, and the experience for every player level up to the maximum.
    /// </summary>
    void FinishFirstInGame()
    {
        int score = 333;
        string chooseCharacter = string.Empty;

        List<OngoingGameData.ItemInfo> usedItem = new List<OngoingGameData.ItemInfo>();
        List<OngoingGameData.ItemInfo> gottenItem = new List<OngoingGameData.ItemInfo>();

        PlayerData.instance.m_RandomBooster = 0;

        // Captured before BuyCharacter and SelectCharacter change the current character.
        _willUpgradeCharacterId = PlayerData.instance.GetCurCharacterID();

		// Prices are merged by PriceItemId into one entry per item. For example, two characters
		// priced 100 and 150 in the same item give a single entry with n = 250.
		List<ItemInfo> characterList = ItemTableMgr.instance.GetItemsByType(ItemTableMgr.ItemInfo_ItemType.Character);
		foreach (ItemInfo info in characterList)
        {
            bool isAlreadyExist = false;
            // Because entries are merged, at most one existing entry matches a given item id.
            foreach (OngoingGameData.ItemInfo itemInfo in gottenItem)
            {
                if (itemInfo.i == info.PriceItemId)
                {
                    isAlreadyExist = true;
                    itemInfo.n += info.Price;
                }
            }
            if (isAlreadyExist == false)
            {
                OngoingGameData.ItemInfo addItem = new OngoingGameData.ItemInfo();
                addItem.i = info.PriceItemId;
                addItem.n = info.Price;
                gottenItem.Add(addItem);
            }
        }

        // Only the first skill in the list is used. EnhanceCharacterSkill later upgrades that same
        // skill.
        List<InGameAbilityValueInfo> initialItemSkill = ItemTableMgr.instance.GetCharacterSkill(_willUpgradeCharacterId).SkillList;
        ItemAbilityInfo itemInfo1 = initialItemSkill[0].ItemAbilityData;
        // Covers every level above the default. For example, DefaultLevel 1 and MaxLevel 5 add the
        // costs for levels 2, 3, 4 and 5.
        for (int i = itemInfo1.DefaultLevel + 1; i <= itemInfo1.MaxLevel; ++i)
        {
            WhatNeedToSkillEnhanceInfo skillEnhanceInfo = WhatNeedToSkillEnhanceTableMgr.instance.GetSkillLevelUpInfo(itemInfo1.ItemAbilityId, i);

            bool isAlreadyExist = false;
            foreach (OngoingGameData.ItemInfo itemInfo in gottenItem)
            {
                if (itemInfo.i == skillEnhanceInfo.ResourceItemId)
                {
                    isAlreadyExist = true;
                    itemInfo.n += skillEnhanceInfo.ResourceItemNumber;
                }
            }
            if (isAlreadyExist == false)
            {
                OngoingGameData.ItemInfo addItem = new OngoingGameData.ItemInfo();
                addItem.i = skillEnhanceInfo.ResourceItemId;
                addItem.n = skillEnhanceInfo.ResourceItemNumber;
                gottenItem.Add(addItem);
            }
        }

        // Level 1 needs no experience, so the loop starts at level 2. The exp values are added to
        // whatever playerExp already holds, which is zero on the fresh instance created after the
        // last GameResult.
        int maxPlayerLevel = ConfigTableMgr.instance.GetConfigData("MaxPlayerLevel");
        for (int i = 2; i <= maxPlayerLevel; ++i)
        {
            PlayerLevelUpInfo levelUpInfo = PlayerLevelUpInfoTableMgr.instance.GetPlayerLevelInfoFromLevel(i);
            ongoingGameData.playerExp += levelUpInfo.NeedExp;
        }
        ongoingGameData.characterExp = 0;

        // Arguments map by position. The chosen-characters string goes to chooseCharacter, the
        // empty local goes to relayingCharacter, and relayBuddy is empty.
        GameResult(usedItem, gottenItem, score, PlayerData.instance.GetChooseCharacters(), chooseCharacter, string.Empty, "FirstFinishInGame");
    }
    /// <summary>
    /// Runs synchronously with no request. It advances only if both checks pass, and each failed
    /// check logs and fails the test separately.
    /// </summary>
    void CheckLevelUpToMaxLevel()
    {
        int totalRewardCash = 0;
        // For each level, only the first reward entry with ItemId 2 is counted. For example, 10 at
        // each of levels 2 to 4 sums to 30.
        for (int i = 2; i <= ConfigTableMgr.instance.GetConfigData("MaxPlayerLevel"); ++i)
        {
            List<PlayerLevelUpRewardInfo> rewardList = PlayerLevelUpInfoTableMgr.instance.GetPlayerLevelUpRewardList(i);

            foreach (PlayerLevelUpRewardInfo item in rewardList)
            {
                if (item.ItemId == 2)
                {
                    totalRewardCash += item.Number;
                    break;
                }
            }
        }
        bool isSuccess = true;

        if (PlayerData.instance.PlayerLevel != ConfigTableMgr.instance.GetConfigData("MaxPlayerLevel"))
        {
            Fail("CheckLevelUpTo2", "team level is not " + ConfigTableMgr.instance.GetConfigData("MaxPlayerLevel"));
            isSuccess = false;
        }
        // The check uses "less than" instead of equality because Cash can already hold more than
        // the summed rewards.
        if (PlayerData.instance.Cash < totalRewardCash)
        {
            Fail("CheckLevelUpTo2", "user did't receive level up reward");
            isSuccess = false;
        }
        if (isSuccess)
        {
            ++_step;
        }
    }
    /// <summary>
    /// Sends a purchase for every character the player does not own. All purchases are in flight at
    /// once, and the coroutine waits until a response has come back for each one.
    /// </summary>
    IEnumerator BuyCharacter()
    {
		List<ItemInfo> characterList = ItemTableMgr.instance.GetItemsByType(ItemTableMgr.ItemInfo_ItemType.Character);
        int totalNum = 0;
        int buyingCharacter = 0;
		foreach (ItemInfo info in characterList)
        {
            if (PlayerData.instance.GetUserCharacterInfo(info.ItemId) != null)
            {
                continue;
            }

            // Only the first unowned character is remembered. If every character is already owned,
            // the id stays 0.
            if (_willSelectChracterId == 0)
            {
                _willSelectChracterId = info.ItemId;
            }

            ++totalNum;

            PlayerDataMgr.instance.BuyCharacter(info.ItemId, 0, new AbstractPlayerDataStream.OnResult((Packet p, bool success) =>
            {
                // Counts responses whether they succeeded or not. SelectCharacter checks the
                // outcome afterwards.
                ++buyingCharacter;
            }));
        }

        // Yields one frame at a time. With nothing to buy, totalNum is 0 and the step advances at
        // once.
        while (totalNum != buyingCharacter)
        {
            yield return null;
        }
        ++_step;
    }
    /// <summary>
    /// Advances whether or not the request succeeds.
    /// </summary>
    void GetCharacterList()
    {
        PlayerDataMgr.instance.GetCharacterList(new AbstractPlayerDataStream.OnResult((Packet p, bool success) =>
        {
            ++_step;
        }));
    }
    /// <summary>
    /// Only the resulting current character id is checked. The callback's success flag is not read.
    /// </summary>
    void SelectCharacter()
    {
        PlayerData.UserCharacterItem willBuyCharacter = PlayerData.instance.GetUserCharacterInfo(_willSelectChracterId);
        
        PlayerDataMgr.instance.ChoiceCharacter(willBuyCharacter, string.Empty, new AbstractPlayerDataStream.OnResult((Packet p, bool success) =>
        {
            if (PlayerData.instance.GetCurCharacterID() == _willSelectChracterId)
            {
                ++_step;
            }
            else
            {
                Fail("SelectCharacter", "PlayerData.instance.GetCurCharacterID() is not same to willBuyCharacter");
            }
        }));
    }
    /// <summary>
    /// The repeat count is the number of levels from the default level to the maximum. For example,
    /// MaxLevel 5 and DefaultLevel 1 give 4 enhance requests.
    /// </summary>
    void EnhanceCharacterSkill()
    {
        List<InGameAbilityValueInfo> initialItemSkill = ItemTableMgr.instance.GetCharacterSkill(_willUpgradeCharacterId).SkillList;
        ItemAbilityInfo itemInfo1 = initialItemSkill[0].ItemAbilityData;

        ExcuteEnhanceCharacterSkill(itemInfo1.MaxLevel - itemInfo1.DefaultLevel, itemInfo1.MaxLevel);
    }

    /// <summary>
    /// Sends one enhance request per call and makes the next call only from a successful callback,
    /// so the requests run one after another. At zero it checks that the first skill reached
    /// maxLevel.
    /// </summary>
    void ExcuteEnhanceCharacterSkill(int repeatCount, int maxLevel)
    {
        if (repeatCount == 0)
        {
            if (ItemTableMgr.instance.GetCharacterSkill(_willUpgradeCharacterId).SkillList[0].EnhanceLevel == maxLevel)
            {
                ++_step;
            }
            else
            {
                Fail("EnhanceCharacterSkill", "character skill level is " + ItemTableMgr.instance.GetCharacterSkill(_willUpgradeCharacterId).SkillList[0].EnhanceLevel);
            }
            return;
        }
        PlayerDataMgr.instance.EnhanceCharacterSkill(PlayerData.instance.GetUserCharacterInfo(_willUpgradeCharacterId), ItemTableMgr.instance.GetCharacterSkill(_willUpgradeCharacterId).SkillList[0].ItemAbilityData.ItemAbilityId, 0, new AbstractPlayerDataStream.OnResult((Packet p, bool success) =>
        {
            if (success)
            {
                ExcuteEnhanceCharacterSkill(repeatCount - 1, maxLevel);
            }
            else
            {
                Fail("EnhanceCharacterSkill", "server ret is error");
            }
        }));
    }

    void SetPushID()
    {
        PlayerDataMgr.instance.SetPushID(string.Empty, new AbstractPlayerDataStream.OnResult((Packet p1, bool success) =>
        {
            if (success)
            {
                ++_step;
            }
            else
            {
                Fail("SetPushID", "server ret is error");
            }
        }));
    }

    void SetNickName()
    {
        // Sends a fixed nickname together with the value 1.
        PlayerDataMgr.instance.SetNickName("unittest", 1, new AbstractPlayerDataStream.OnResult((Packet p, bool success) =>
        {
            if (success)
            {
                ++_step;
            }
            else
            {
                Fail("SetNickName", "server ret is error");
            }
        }));
    }

    /// <summary>
    /// Extends the inventory one slot-step per round, for repeatCount rounds in sequence. Each
    /// round first sends updated user data carrying that round's cost, then the extend request.
    /// </summary>
    void ExtendTreasureInven(int repeatCount)
    {
        if (repeatCount == 0)
        {
            // The expected size is the default plus rounds times FactorB. For example, a default
            // of 30, 20 rounds and FactorB 5 give 130.
            if (PlayerData.instance.m_TreasureInvenNumber == ConfigTableMgr.instance.GetConfigData("DefaultNumberOfTreasureInven") + _willExtendingTreasureInvenNumber * ConfigTableMgr.instance.GetConfigData("ExtendTreasureInvenCostFactorB"))
            {
                ++_step;
            }
            else
            {
                Fail("ExtendTreasureInven", "treasure inven number is " + PlayerData.instance.m_ExtendTreasureInvenNumber);
            }
            return;
        }

        // The cost grows with the number of extensions so far and is capped below. For example,
        // FactorA 10, FactorB 5 and 3 extensions give 25, which a cap of 20 reduces to 20.
        int needStoneNumber = ConfigTableMgr.instance.GetConfigData("ExtendTreasureInvenCostFactorA") + PlayerData.instance.m_ExtendTreasureInvenNumber * ConfigTableMgr.instance.GetConfigData("ExtendTreasureInvenCostFactorB");

        needStoneNumber = (needStoneNumber < ConfigTableMgr.instance.GetConfigData("MaxExtendTreasureInvenCost")) ? needStoneNumber : ConfigTableMgr.instance.GetConfigData("MaxExtendTreasureInvenCost");
        PlayerDataMgr.instance.UpdateUserData((int)PlayerData.instance.Coin, needStoneNumber, (int)PlayerData.instance.Stamina, new AbstractPlayerDataStream.OnResult((Packet p, bool success) =>
        {
            // The extend request is sent from the update callback without checking that callback's
            // success flag.
            PlayerDataMgr.instance.ExtendTreasureInven(1, new AbstractPlayerDataStream.OnResult((Packet p2, bool success2) =>
            {
                if (success2)
                {
                    ExtendTreasureInven(repeatCount - 1);
                }
                else
                {
                    Fail("ExtendTreasureInven", "server ret is error");
                }
            }));
        }));
    }

    /// <summary>
    /// Draws once per call and recurses from the success callback until repeatCount reaches zero.
    /// With a count of 0 it advances immediately.
    /// </summary>
    void DoGacha(int repeatCount, int gachaId)
    {
        if (repeatCount == 0)
        {
            ++_step;
            return;
        }
        PlayerDataMgr.instance.Gacha(gachaId, 1, new AbstractPlayerDataStream.OnResult((Packet p, bool success) =>
        {
            if (success)
            {
                DoGacha(repeatCount - 1, gachaId);
            }
            else
            {
                Fail("DoGachaTreasure", "server ret is error");
            }
        }));
    }

    /// <summary>
    /// Advances whether or not the request succeeds.
    /// </summary>
    void GetTreasureList()
    {
        PlayerDataMgr.instance.GetTreasureList(new AbstractPlayerDataStream.OnResult((Packet p, bool success) =>
        {
            ++_step;
        }));
    }

    /// <summary>
    /// Sends no request and moves straight from the waiting state to Done.
    /// </summary>
    void SellTreasure()
    {
        ++_step;
    }
    /// <summary>
    /// Logs the two parts and fails the test. _step is left unchanged, so Update stays in the
    /// waiting state and no later steps run.
    /// </summary>
    void Fail(string msg1, string msg2="")
    {
        string str1 = System.String.Format("Unit Test MakePatchIntegrationTestingScene EnsureGoogleABIsWellMade::{0} / {1}", msg1, msg2);
        Debug.LogError(str1);

        IntegrationTest.Fail(gameObject);
    }
    /// <summary>
    /// On success, stores the play code, database name, start time and the player's best score in
    /// ongoingGameData for GameResult to send. If the packet is missing or of another type, the
    /// step still advances and those fields stay unset.
    /// </summary>
    void GameStart(List<OngoingGameData.ItemInfo> buffItem, string failMsg1)
    {
        PlayerDataMgr.instance.GameStart((int)PlayerData.instance.CurGamemode, PlayerData.instance.CurEpisodeID, PlayerData.instance.GetCurCharacterID(), buffItem, new AbstractPlayerDataStream.OnResult((Packet p, bool success) =>
        {
            if (success)
            {
                CustomNetwork.GAMESTART paket = null;

                if (p != null)
                {
                    paket = p as CustomNetwork.GAMESTART;
                }

                if (paket != null)
                {
                    ongoingGameData.PlayCode = paket.PlayCode;
                    ongoingGameData.DateNameOfDB = paket.DateNameOfDB;
                    ongoingGameData.StartSaveTime = System.DateTime.Now;

                    PlayerData.UserFriend myItem = PlayerData.instance.GetFriendMyRank();
                    if (myItem != null)
                    {
                        ongoingGameData.MyBestScore = myItem.BestScroe;
                    }
                }
               ++_step;
            }
            else
            {
                Fail(failMsg1, "server ret is error");
            }
        }));
    }

    /// <summary>
    /// Must run after GameStart, because it sends the play code and database name that GameStart
    /// stored.
    /// </summary>
    void GameResult(List<OngoingGameData.ItemInfo> usedItem, List<OngoingGameData.ItemInfo> gottenItem, int score, string chooseCharacter, string relayingCharacter, string relayBuddy, string failMsg1)
    {
        PlayerDataMgr.instance.GameResult(ongoingGameData.PlayCode, ongoingGameData.DateNameOfDB, ongoingGameData.PlayTime, score, ongoingGameData.Coin, chooseCharacter, relayingCharacter, relayBuddy, usedItem, gottenItem, PlayerData.instance.m_RandomBooster, ongoingGameData.playerExp, ongoingGameData.characterExp, PlayerData.instance.CurEpisodeID, PlayerData.instance.GetPlatformFriendList(), ongoingGameData.distance, new AbstractPlayerDataStream.OnResult((Packet p, bool success) =>
        {
            if (success)
            {
                ++_step;

                // The data is replaced after a successful send, so values from this game are not
                // carried into a later one.
                ongoingGameData = new OngoingGameData();
            }
            else
            {
                Fail(failMsg1, "server ret is error");
            }
        }));
    }

    /// <summary>
    /// Sums the experience needed for levels startLevel through goalLevel and uses as many potions
    /// as that requires. The potion's value comes from the first enhance value of its first
    /// ability.
    /// </summary>
    void ExcuteToUseCharacterExpItem(int characterId, int startLevel, int goalLevel, string methodName, AbstractPlayerDataStream.OnResult resultFunc)
    {
        PlayerData.UserItem userItem = PlayerData.instance.GetUserConsumableInfo_Id(_characterExpPotionItemId);
        int equipValue = ItemTableMgr.instance.GetItemAbilityData(_characterExpPotionItemId)[0].ListItemAbilityEnhanceValue[0].Value2;
        int totalExp = 0;
        for (int i = startLevel; i <= goalLevel; ++i)
        {
            CharacterNeedExpForLevelUpInfo levelInfo = CharacterNeedExpForLevelUpTableMgr.instance.GetCharacterLevelInfoFromLevel(i);
            totalExp += levelInfo.Exp;
        }
        // Division truncates and one is always added. For example, 1050 exp at 100 per potion
        // gives 11, and 1000 exp also gives 11. A value of 0 would throw.
        int requiredNumber = (totalExp / equipValue) + 1;
        PlayerData.UserCharacterItem userCharacterItem = PlayerData.instance.GetUserCharacterInfo(characterId);
        PlayerDataMgr.instance.UseCharacterExpItem(userCharacterItem, _characterExpPotionItemId, userItem.UID, requiredNumber, resultFunc);
    }

    void ExcuteCharacterBreakLimit(int characterId, AbstractPlayerDataStream.OnResult resultFunc)
    {
        PlayerData.UserCharacterItem userCharacterItem = PlayerData.instance.GetUserCharacterInfo(characterId);
        PlayerDataMgr.instance.CharacterBreakLimit(userCharacterItem, resultFunc);
    }

    /// <summary>
    /// Raises the upgrade character from level 2 to the configured default maximum with potions,
    /// then checks the resulting level on success.
    /// </summary>
    void UseCharacterExpItem()
    {
        ExcuteToUseCharacterExpItem(_willUpgradeCharacterId, 2, ConfigTableMgr.instance.GetConfigData("DefaultCharacterMaxLevel"), "UseCharacterExpItem", new AbstractPlayerDataStream.OnResult((Packet p, bool success) =>
        {
            if (success)
            {
                if (PlayerData.instance.GetUserCharacterInfo(_willUpgradeCharacterId).EnhanceLevel == ConfigTableMgr.instance.GetConfigData("DefaultCharacterMaxLevel"))
                {
                    ++_step;
                }
                else
                {
                    Fail("UseCharacterExpItem", "character level is " + PlayerData.instance.GetUserCharacterInfo(_willUpgradeCharacterId).EnhanceLevel);
                }
            }
            else
            {
                Fail("UseCharacterExpItem", "server ret is error");
            }
        }));
    }

    /// <summary>
    /// Each round breaks the limit and then, on success, uses potions to fill the newly opened
    /// levels before recursing. At zero it checks the level against the configured evolve level.
    /// </summary>
    void BreakCharacterLimit(int repeatCount)
    {
        if (repeatCount == 0)
        {
            if (PlayerData.instance.GetUserCharacterInfo(_willUpgradeCharacterId).EnhanceLevel == ConfigTableMgr.instance.GetConfigData("LevelAbleToCharacterEvolve"))
            {
                ++_step;
            }else
            {
                Fail("BreakCharacterLimit", "character level is " + PlayerData.instance.GetUserCharacterInfo(_willUpgradeCharacterId).EnhanceLevel);
            }
            return;
        }
        int plusCharacterMaxLevelPerBreakLimit = ConfigTableMgr.instance.GetConfigData("PlusCharacterMaxLevelPerBreakLimit");
        ExcuteCharacterBreakLimit(_willUpgradeCharacterId, new AbstractPlayerDataStream.OnResult((Packet p, bool success) =>
        {
            if (success)
            {
                // The range starts one above the current level and spans the added levels. For
                // example, level 20 with 10 added levels uses exp for levels 21 through 30.
                ExcuteToUseCharacterExpItem(_willUpgradeCharacterId, PlayerData.instance.GetUserCharacterInfo(_willUpgradeCharacterId).EnhanceLevel + 1, PlayerData.instance.GetUserCharacterInfo(_willUpgradeCharacterId).EnhanceLevel + plusCharacterMaxLevelPerBreakLimit, "BreakCharacterLimit", new AbstractPlayerDataStream.OnResult((Packet p2, bool success2) =>
                {
                    if (success2)
                    {
                        BreakCharacterLimit(repeatCount - 1);
                    }
                    else
                    {
                        Fail("BreakCharacterLimit", "server ret is error");
                    }
                }));
            }
            else
            {
                Fail("BreakCharacterLimit", "server ret is error");
            }
        }));
    }
}
