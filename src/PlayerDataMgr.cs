/*
 * Routes every player-data request in the game through one singleton to a swappable backend
 * stream, and shows the popup for network errors. CreatePlayerDataSteam chooses a server-backed or
 * local stream from an online flag. It stores that flag in OnlineMode, whose setter keeps
 * ZenvoMex.HttpNetwork.offlineMode set to the opposite value. Init builds the online stream only
 * when it runs in the scene named "OutGameScene". The remaining request methods do not act on
 * their own: they pass their arguments, sometimes reordered or reduced to item ids, to the current
 * stream along with the caller's callback. A stream must exist before any of them is called, or
 * they throw.
 */
using System;
using System.Collections.Generic;
using RennoTro;
using ZenvoMex;
using UnityEngine;
using UnityEngine.SceneManagement;

public class PlayerDataMgr : MonoSingleton<PlayerDataMgr>
{
    /// <summary>
    /// Null until CreatePlayerDataSteam runs. Each later call to CreatePlayerDataSteam replaces the
    /// object, and every forwarding method below dereferences it without a null check.
    /// </summary>
    private AbstractPlayerDataStream playerDataStream;

    private static Action<string> anl;

    /// <summary>
    /// The initializer alone does not change HttpNetwork.offlineMode. The two flags only stay in
    /// step when the value is set through OnlineMode.
    /// </summary>
    private bool m_isOnlineMode = true;
    /// <summary>
    /// Mirrors the flag into HttpNetwork's static offlineMode, inverted: setting true stores
    /// offlineMode = false, and setting false stores offlineMode = true.
    /// </summary>
    public bool OnlineMode
    {
        get
        {
            return m_isOnlineMode;
        }
        set
        {
            m_isOnlineMode = value;
            ZenvoMex.HttpNetwork.offlineMode = !m_isOnlineMode; 
    }
    }

    /// <summary>
    /// Only the "OutGameScene" scene gets a stream here. In any other active scene the stream stays
    /// as it was, which is null on first load. The stream is created before
    /// NativeHelperContainer.Init runs.
    /// </summary>
    public override void Init()
    {
        if (SceneManager.GetActiveScene ().name == "OutGameScene") {
            // Always starts in online mode, which selects Server_PlayerDataStream and clears
            // HttpNetwork.offlineMode.
            PlayerDataMgr.instance.CreatePlayerDataSteam (true);

            NativeHelperContainer.Init ();
        }
    }

    /// <summary>
    /// The flag is set before the stream is built, so the HTTP layer's offline switch already
    /// matches the chosen backend. Example: online = false gives offlineMode = true and a new
    /// Local_PlayerDataStream. The previous stream object is dropped, not reused.
    /// </summary>
    public void CreatePlayerDataSteam(bool online)
    {
        OnlineMode = online;
        if (OnlineMode)
            playerDataStream = new Server_PlayerDataStream();
        else
            playerDataStream = new Local_PlayerDataStream();
    }

    /// <summary>
    /// Reports a failed request. It first runs the -305 check, which may clear ongoing game data,
    /// and then looks up a localized message for the same error code. It shows that message unless
    /// the tutorial check claims the error. Last, it tells the caller the request failed.
    /// </summary>
    public void NetworkErrorMsg(int errortype, AbstractPlayerDataStream.OnResult resultFunc)
    {
        var isdirectQuit = IsDirectQuit(errortype);

        //팝업 메시지
        var errorMsg = LocalizationMgr.GetMessage(errortype);
        // When CheckTutorialServerError returns true, no popup is shown here. The callback below
        // is still invoked.
        var tutorialResult = TutorialMgr.instance.CheckTutorialServerError();
        if (!tutorialResult)
        {
            // Opens a single-button "StageBasicPopup" with the localized text. The close handler
            // does nothing, so dismissing the popup triggers no further action.
            StageMgr.instance.OpenPopup("StageBasicPopup", UTIL.Hash("Type", "OneBtn", "Text", errorMsg), (msg) =>
            {
            }, false);
        }
        // The callback gets a null result and false, so callers treat this as a failure. It runs
        // whether or not the popup was shown. A null callback is skipped.
        if (resultFunc != null)
            resultFunc(null, false);
    }

    /// <summary>
    /// Only code -305 has a side effect: it clears OngoingGameDataMgr's data and returns true. Any
    /// other code, for example -1, returns false and changes nothing.
    /// </summary>
    bool IsDirectQuit(int errortype)
    {
        if(errortype == -305)
        {
            OngoingGameDataMgr.instance.ClearData();
            return true;
        }
        return false;
    }

    /// <summary>
    /// From here on, each request method assumes CreatePlayerDataSteam (or Init in "OutGameScene")
    /// has already set the stream. The callback is handed to the stream unchanged.
    /// </summary>
    public void ConnectInit(string hash, AbstractPlayerDataStream.OnResult resultFunc)
    {
        playerDataStream.ConnectInit(hash, resultFunc);
    }

    public void CheckLogin(string platformId, AbstractPlayerDataStream.OnResult resultFunc)
    {
        playerDataStream.CheckLogin(platformId, resultFunc);
    }

    /// <summary>
    /// Passes the user id and access token straight through. Whether they reach a server depends on
    /// which stream type is active.
    /// </summary>
    public void LoginWithKakao(string kakaoUserId, string kakaoAccessToken, AbstractPlayerDataStream.OnResult resultFunc)
    {
        playerDataStream.LoginWithKakao(kakaoUserId, kakaoAccessToken, resultFunc);
    }

    /// <summary>
    /// The item list is passed by reference. If the caller changes it before the stream finishes,
    /// the stream sees those changes.
    /// </summary>
    public void GameStart(
        int gamemode,
        int episodeID,
        int characterID,
        List<OngoingGameData.ItemInfo> useitems,
        AbstractPlayerDataStream.OnResult resultFunc)
    {
        playerDataStream.GameStart(gamemode, episodeID, characterID, useitems, resultFunc);
    }

    public void SelectPlatformAccount(
        string clientid,
        string mainPlatformId,
        string newclientid,
        AbstractPlayerDataStream.OnResult resultFunc)
    {
        playerDataStream.SelectPlatformAccount(clientid, mainPlatformId, newclientid, resultFunc);
    }

    /// <summary>
    /// Forwards all sixteen game-result values in the same order, followed by the callback.
    /// </summary>
    public void GameResult(
        Int64 playerCode,
        string dbDateName,
        float playtime,
        Int64 score,
        Int64 coin,
        string chooseCharacter,
        string relayingCharacter,
        string relayBuddy,
        List<OngoingGameData.ItemInfo> useItems,
        List<OngoingGameData.ItemInfo> resultItems,
        int userandomitem,
        int playerExp,
        int characterExp,
        int episodeId,
        List<PlayerData.UserFriend> friendusers,
        int distance,
        AbstractPlayerDataStream.OnResult resultFunc)
    {
        playerDataStream.GameResult(playerCode, dbDateName, playtime, score, coin, chooseCharacter, relayingCharacter, relayBuddy,
        useItems, resultItems, userandomitem, playerExp, characterExp, episodeId, friendusers, distance, resultFunc);
    }

    public void GetCharacterList(AbstractPlayerDataStream.OnResult resultFunc)
    {
        playerDataStream.GetCharacterList(resultFunc);
    }

    public void GetCharacterSkillList(AbstractPlayerDataStream.OnResult resultFunc)
    {
        playerDataStream.GetCharacterSkillList(resultFunc);
    }

    public void BuyCharacter(int characterID, int priceType, AbstractPlayerDataStream.OnResult resultFunc)
    {
        playerDataStream.BuyCharacter(characterID, priceType, resultFunc);
    }

    /// <summary>
    /// Only the character's UID is sent, so the character argument must not be null.
    /// </summary>
    public void EvolveCharacter(PlayerData.UserItem character, int priceType, AbstractPlayerDataStream.OnResult resultFunc)
    {
        playerDataStream.EvolveCharacter(character.UID, priceType, resultFunc);
    }

    /// <summary>
    /// Sends both the UID and ItemId of the chosen character, together with the relay character id
    /// as given.
    /// </summary>
    public void ChoiceCharacter(PlayerData.UserItem character, string relaycharacterId, AbstractPlayerDataStream.OnResult resultFunc)
    {
        playerDataStream.ChoiceCharacter(character.UID, character.ItemId, relaycharacterId, resultFunc);
    }

    /// <summary>
    /// Like ChoiceCharacter, this reads UID and ItemId from the character, which must be non-null.
    /// </summary>
    public void CharacterBreakLimit(PlayerData.UserItem character, AbstractPlayerDataStream.OnResult resultFunc)
    {
        playerDataStream.CharacterBreakLimit(character.UID, character.ItemId, resultFunc);
    }

    /// <summary>
    /// Only the UID is taken from the character. The skill id and price type pass through
    /// unchanged.
    /// </summary>
    public void EnhanceCharacterSkill(PlayerData.UserItem character, int skillAbilityid, int priceType,  AbstractPlayerDataStream.OnResult resultFunc)
    {
        playerDataStream.EnhanceCharacterSkill(character.UID, skillAbilityid, priceType, resultFunc);
    }

    /// <summary>
    /// The character's UID is combined with the exp item's id, its own UID and the use count.
    /// </summary>
    public void UseCharacterExpItem(PlayerData.UserItem character, int itemID, long expItemUID, int useCount, AbstractPlayerDataStream.OnResult resultFunc)
    {
        playerDataStream.UseCharacterExpItem(character.UID, itemID, expItemUID, useCount, resultFunc);
    }

    public void GetTreasureList(AbstractPlayerDataStream.OnResult resultFunc)
    {
        playerDataStream.GetTreasureList(resultFunc);
    }

    public void GetBuddyList(AbstractPlayerDataStream.OnResult resultFunc)
    {
        playerDataStream.GetBuddyList(resultFunc);
    }
    public void GetEvolveCompleteBuddy(AbstractPlayerDataStream.OnResult resultFunc)
    {
        playerDataStream.GetEvolveCompleteBuddy(resultFunc);
    }
    public void GetQuestList(AbstractPlayerDataStream.OnResult resultFunc)
    {
        playerDataStream.GetQuestList(resultFunc);
    }

    public void GetMailList(AbstractPlayerDataStream.OnResult resultFunc)
    {
        playerDataStream.GetMailList(resultFunc);
    }

    public void GetMaterialList(AbstractPlayerDataStream.OnResult resultFunc)
    {
        playerDataStream.GetMaterialList(resultFunc);
    }

    /// <summary>
    /// The page argument defaults to 1 and is moved to the first position for the stream call.
    /// Example: GetFriendList(cb) calls GetFriendList(1, cb).
    /// </summary>
    public void GetFriendList(AbstractPlayerDataStream.OnResult resultFunc, int page = 1)
    {
        playerDataStream.GetFriendList(page, resultFunc);
    }

    public void LogoutFaceBook(AbstractPlayerDataStream.OnResult resultFunc)
    {
        playerDataStream.LogoutFaceBook(resultFunc);
    }

    public void ApplyGameFriend(List<PlayerData.UserFriend> applyFriendlist, AbstractPlayerDataStream.OnResult resultFunc)
    {
        playerDataStream.ApplyGameFriend(applyFriendlist, resultFunc);
    }

    public void AcceptGameFriend(List<PlayerData.UserFriend> acceptFriendlist, AbstractPlayerDataStream.OnResult resultFunc)
    {
        playerDataStream.AcceptGameFriend(acceptFriendlist, resultFunc);
    }

    public void DeleteGameFriend(long deleteFriendId, AbstractPlayerDataStream.OnResult resultFunc)
    {
        playerDataStream.DeleteGameFriend(deleteFriendId, resultFunc);
    }

    /// <summary>
    /// Calls the stream's GetRecommendFriendListRefresh; this method's own name differs in
    /// spelling.
    /// </summary>
    public void GetRecommnedFriendListRefresh(AbstractPlayerDataStream.OnResult resultFunc)
    {
        playerDataStream.GetRecommendFriendListRefresh(resultFunc);
    }

    /// <summary>
    /// Maps to the stream's GetRecommendFriend method.
    /// </summary>
    public void GetRecommnedFriendList(AbstractPlayerDataStream.OnResult resultFunc)
    {
        playerDataStream.GetRecommendFriend(resultFunc);
    }

    /// <summary>
    /// Page has no default here and is moved ahead of the friend list in the stream call.
    /// </summary>
    public void SendSocialPoint(List<PlayerData.UserFriend> sendfrienduserid, AbstractPlayerDataStream.OnResult resultFunc, int page)
    {
        playerDataStream.SendSocialPoint(page, sendfrienduserid, resultFunc);
    }

    public void DenyGameFriend(List<PlayerData.UserFriend> denyfriendlist, AbstractPlayerDataStream.OnResult resultFunc)
    {
        playerDataStream.DenyGameFriend(denyfriendlist, resultFunc);
    }

    public void InviteFriend(long frienduserplatformid, AbstractPlayerDataStream.OnResult resultFunc)
    {
        playerDataStream.InviteFriend(frienduserplatformid, resultFunc);
    }

    public void SendplatformFriends(List<string> frienduserplatformlist,AbstractPlayerDataStream.OnResult resultFunc)
    {
        playerDataStream.SendplatformFriends(frienduserplatformlist, resultFunc);
    }

    public void SetPushID(string pushid, AbstractPlayerDataStream.OnResult resultFunc)
    {
        playerDataStream.SetPushID(pushid, resultFunc);
    }

    /// <summary>
    /// The on/off setting is an int and is passed without checking its range.
    /// </summary>
    public void SetEventPush(int onoff, AbstractPlayerDataStream.OnResult resultFunc)
    {
        playerDataStream.SetEventPush(onoff, resultFunc);
    }

    /// <summary>
    /// Nickname and send type are passed unchanged. Any validation happens in the stream.
    /// </summary>
    public void SetNickName(string nickname, int sendType, AbstractPlayerDataStream.OnResult resultFunc)
    {
        playerDataStream.SetNickName(nickname, sendType, resultFunc);
    }
    public void SellTreasure(long uid, int itemid, AbstractPlayerDataStream.OnResult resultFunc)
    {
        playerDataStream.SellTreasure(uid, itemid, resultFunc);
    }
    public void SellMaterial(int itemid, int number, AbstractPlayerDataStream.OnResult resultFunc)
    {
        playerDataStream.SellMaterial(itemid, number, resultFunc);
    }

    public void UseCoupon(string couponcode, AbstractPlayerDataStream.OnResult resultFunc)
    {
        playerDataStream.UseCoupon(couponcode, resultFunc);
    }
    public void GetConsumableItemList(AbstractPlayerDataStream.OnResult resultFunc)
    {
        playerDataStream.GetConsumableItemList(resultFunc);
    }
    /// <summary>
    /// Pairs a treasure UID with a target slot number. TakeOffTreasure below needs only the UID.
    /// </summary>
    public void PutOnTreasure(long treasureUID, int slotNumber,AbstractPlayerDataStream.OnResult resultFunc)
    {
        playerDataStream.PutOnTreasure(treasureUID, slotNumber, resultFunc);
    }
    public void TakeOffTreasure(long treasureUID, AbstractPlayerDataStream.OnResult resultFunc)
    {
        playerDataStream.TakeOffTreasure(treasureUID, resultFunc);
    }
    public void ExtendTreasureInven(int priceType, AbstractPlayerDataStream.OnResult resultFunc)
    {
        playerDataStream.ExtendTreasureInven(priceType, resultFunc);
    }
    public void ExtendTreasureSlot(int priceType, AbstractPlayerDataStream.OnResult resultFunc)
    {
        playerDataStream.ExtendTreasureSlot(priceType, resultFunc);
    }
    public void EnhanceTreasure(long treasureUID, int priceType, AbstractPlayerDataStream.OnResult resultFunc)
    {
        playerDataStream.EnhanceTreasure(treasureUID, priceType, resultFunc);
    }
    /// <summary>
    /// Passes the price value on as well, unlike EnhanceTreasure, and calls the stream's
    /// EvolveTreasure.
    /// </summary>
    public void EvoloveTreasure(long treasureUID, int priceType, int priceValue, AbstractPlayerDataStream.OnResult resultFunc)
    {
        playerDataStream.EvolveTreasure(treasureUID, priceType, priceValue, resultFunc);
    }

    public void Extract(List<PlayerData.UserItem> items,AbstractPlayerDataStream.OnResult resultFunc)
    {
        playerDataStream.Extract(items, resultFunc);
    }

    public void Gacha(int gachaId, int butType, AbstractPlayerDataStream.OnResult resultFunc)
    {
        playerDataStream.Gacha(gachaId, butType, resultFunc);
    }


    /// <summary>
    /// IsActiveLoading defaults to true and is passed last, so the stream decides whether to show
    /// its loading display.
    /// </summary>
    public void UpdateQuest(List<UserBehavior> updatequestList, AbstractPlayerDataStream.OnResult resultFunc, bool IsActiveLoading = true)
    {
        playerDataStream.UpdateQuest(updatequestList, resultFunc, IsActiveLoading);
    }
    public void CompleteQuest(string questType, int questId, AbstractPlayerDataStream.OnResult resultFunc)
    {
        playerDataStream.CompleteQuest(questType, questId, resultFunc);
    }

    public void ReceiveMail(Int64 messageUID, AbstractPlayerDataStream.OnResult resultFunc)
    {
        playerDataStream.ReceiveMail(messageUID, resultFunc);
    }
    public void ReceiveAllMail(AbstractPlayerDataStream.OnResult resultFunc)
    {
        playerDataStream.ReceiveAllMail(resultFunc);
    }

    /// <summary>
    /// Unlike UpdateQuest, this sends no loading flag.
    /// </summary>
    public void UpdateEventQuest(List<UserBehavior> updatequestList, AbstractPlayerDataStream.OnResult resultFunc)
    {
        playerDataStream.UpdateEventQuest(updatequestList, resultFunc);
    }
    public void CompleteEventQuest(string eventUID, AbstractPlayerDataStream.OnResult resultFunc)
    {
        playerDataStream.CompleteEventQuest(eventUID, resultFunc);
    }
    public void EnterLobby(AbstractPlayerDataStream.OnResult resultFunc)
    {
        playerDataStream.EnterLobby(resultFunc);
    }

    public void BuyShopItem(int shopId, AbstractPlayerDataStream.OnResult resultFunc)
    {
        playerDataStream.BuyShopItem(shopId, resultFunc);
    }
    /// <summary>
    /// Page defaults to 0 here, not 1 as in GetFriendList, and is moved first. Example:
    /// GetRankingList(3, type, cb) calls GetRankingList(0, 3, type, cb).
    /// </summary>
    public void GetRankingList(
        int episodeId,
        RankingTableMgr.RankingRewardType type,
        AbstractPlayerDataStream.OnResult resultFunc,
        int page = 0)
    {
        playerDataStream.GetRankingList(page, episodeId, type, resultFunc);
    }
    public void GetMyRankingRewardAll( List<PlayerData.UserFriend> friendlist, AbstractPlayerDataStream.OnResult resultFunc)
    {
        playerDataStream.GetMyRankingRewardAll(friendlist, resultFunc);
    }
    public void SendRankingRewardAll(PlayerData.SendPrevReankRewardType type, string rank, AbstractPlayerDataStream.OnResult resultFunc)
    {
        playerDataStream.SendRankingRewardAll(resultFunc);
    }
    /// <summary>
    /// The friend ids arrive as one string and are passed on as is.
    /// </summary>
    public void GetMyRanking(int episodeId,int weekly,string frienduserIds, AbstractPlayerDataStream.OnResult resultFunc)
    {
            playerDataStream.GetMyRanking(episodeId, weekly, frienduserIds, resultFunc);
    }
    /// <summary>
    /// Page defaults to 0 and goes first. The loading-indicator flag defaults to true and goes
    /// last. Example: GetFriendRanking(2, type, cb) calls GetFriendRanking(0, 2, type, cb, true).
    /// </summary>
    public void GetFriendRanking(
    int episodeId,
    RankingTableMgr.RankingRewardType type,
    AbstractPlayerDataStream.OnResult resultFunc,
    bool useLoadingdIndicator = true,
    int page = 0)
    {
        playerDataStream.GetFriendRanking(page, episodeId, type, resultFunc, useLoadingdIndicator);
    }

    public void InGameRevival(AbstractPlayerDataStream.OnResult resultFunc)
    {
        playerDataStream.InGameRevival(resultFunc);
    }

    /// <summary>
    /// Both counts are forwarded in the same positions, with the callback kept between them.
    /// </summary>
    public void BuyConsumableItem(int itemId,int randombuycount,AbstractPlayerDataStream.OnResult resultFunc, int count)
    {
        playerDataStream.BuyConsumableItem(itemId, randombuycount, resultFunc, count);
    }
    /// <summary>
    /// Passes the rank and reward type as strings, next to the enum type, in their original order.
    /// </summary>
    public void RankingReward(string rank,int episodeId, string rewardtype, RankingTableMgr.RankingRewardType type,AbstractPlayerDataStream.OnResult resultFunc)
    {
        playerDataStream.RankingReward(rank,episodeId, rewardtype, type,resultFunc);
    }
    public void SetMailPlatformID(string mainPlatformId, AbstractPlayerDataStream.OnResult resultFunc)
    {
        playerDataStream.SetMailPlatformID(mainPlatformId, resultFunc);
    }
    public void BuyMaterial(int buyItemId, int buyNumber, int priceId, AbstractPlayerDataStream.OnResult resultFunc)
    {
        playerDataStream.BuyMaterial(buyItemId, buyNumber, priceId, resultFunc);
    }
    public void MedalStore(AbstractPlayerDataStream.OnResult resultFunc)
    {
        playerDataStream.MedalStore(resultFunc);
    }
    public void MedalShopItemRefresh(AbstractPlayerDataStream.OnResult resultFunc)
    {
        playerDataStream.MedalShopItemRefresh(resultFunc);
    }
    public void BuyMedalShop(int medalShopId, AbstractPlayerDataStream.OnResult resultFunc)
    {
        playerDataStream.BuyMedalShop(medalShopId, resultFunc);
    }

    /// <summary>
    /// The purchase payload, transaction id, signature, receipt, market type and pass flag all go
    /// to the stream unchanged.
    /// </summary>
    public void BuyPurchaseItem(InAppPurchaseTableMgr.IAPPayLoad payload, string TransactionId, string signature, string receipt, int marketType ,int passBuy, AbstractPlayerDataStream.OnResult resultFunc)
    {
        playerDataStream.BuyPurchaseItem(payload, TransactionId, signature, receipt, marketType , passBuy,resultFunc);
    }
    /// <summary>
    /// The secession choice is an int flag, forwarded without checking.
    /// </summary>
    public void UserSecession(int isSecession, AbstractPlayerDataStream.OnResult resultFunc)
    {
        playerDataStream.UserSecession(isSecession, resultFunc);
    }
    public void SetReceiveKaKaoMsg(int isAllowToReceive, AbstractPlayerDataStream.OnResult resultFunc)
    {
        playerDataStream.SetReceiveKaKaoMsg(isAllowToReceive, resultFunc);
    }
    /// <summary>
    /// Sends the friend list, template id and a long value in the same order as received.
    /// </summary>
    public void SendKaKaoGameMessage(List<PlayerData.UserFriend> userFriends, int templateId,long value, AbstractPlayerDataStream.OnResult resultFunc)
    {
        playerDataStream.SendKaKaoGameMessage(userFriends, templateId, value, resultFunc);
    }
    public void GetMyEpisodeBestScore(AbstractPlayerDataStream.OnResult resultFunc)
    {
        playerDataStream.GetMyEpisodeBestScore(resultFunc);
    }
    
    public void FacebookIdIsChanged(string id, AbstractPlayerDataStream.OnResult resultFunc)
    {
        playerDataStream.FacebookIdIsChanged(id, resultFunc);
    }

    public void EquipBuddy(long charUID, long buddyUID, AbstractPlayerDataStream.OnResult resultFunc)
    {
        playerDataStream.EquipBuddy(charUID, buddyUID, resultFunc);
    }
    public void UnEquipBuddy(long charUID, long buddyUID, AbstractPlayerDataStream.OnResult resultFunc)
    {
        playerDataStream.UnEquipBuddy(charUID, buddyUID, resultFunc);
    }
    /// <summary>
    /// Needs the character's UID, its character id and the buddy UID. UnSetImPrinting below uses
    /// the same three ids.
    /// </summary>
    public void SetImPrinting(long charUID,int CharID, long buddyUID, AbstractPlayerDataStream.OnResult resultFunc)
    {
        playerDataStream.SetImPrinting(charUID, CharID, buddyUID, resultFunc);
    }
    public void UnSetImPrinting(long charUID, int CharID, long buddyUID, AbstractPlayerDataStream.OnResult resultFunc)
    {
        playerDataStream.UnSetImPrinting(charUID, CharID, buddyUID, resultFunc);
    }
    /// <summary>
    /// The four buddy evolution calls each take only the buddy UID.
    /// </summary>
    public void EvolveBuddy(long buddyUID, AbstractPlayerDataStream.OnResult resultFunc)
    {
        playerDataStream.EvolveBuddy(buddyUID, resultFunc);
    }
    public void DownEvolveBuddy(long buddyUID, AbstractPlayerDataStream.OnResult resultFunc)
    {
        playerDataStream.DownEvolveBuddy(buddyUID, resultFunc);
    }
    public void CancelEvolveBuddy(long buddyUID, AbstractPlayerDataStream.OnResult resultFunc)
    {
        playerDataStream.CancelEvolveBuddy(buddyUID, resultFunc);
    }
    public void DirectEvolveBuddy(long buddyUID, AbstractPlayerDataStream.OnResult resultFunc)
    {
        playerDataStream.DirectEvolveBuddy(buddyUID, resultFunc);
    }
    public void DeleteOldAccountForUnitTesting(AbstractPlayerDataStream.OnResult resultFunc)
    {
        playerDataStream.DeleteOldAccountForUnitTesting(resultFunc);
    }

    /// <summary>
    /// Sends coin as a long, but cash and stamina as ints.
    /// </summary>
    public void UpdateUserData(long Coin, int Cash, int Stemina, AbstractPlayerDataStream.OnResult resultFunc)
    {
        playerDataStream.UpdateUserData(Coin,Cash, Stemina,resultFunc);
    }

    public void UserSendMail(int itemid, int value, AbstractPlayerDataStream.OnResult resultFunc)
    {
        playerDataStream.UserSendMail(itemid, value, resultFunc);
    }

    public void GetAllPieceOfCharacter1000(AbstractPlayerDataStream.OnResult resultFunc)
    {
        playerDataStream.GetAllPieceOfCharacter100(resultFunc);
    }

    public void GetAllTreasure(AbstractPlayerDataStream.OnResult resultFunc)
    {
        playerDataStream.GetAllTreasure(resultFunc);
    }

    /// <summary>
    /// Like the other calls, this returns at once. Any result comes back only through the callback.
    /// </summary>
    public void CheckUserCode(AbstractPlayerDataStream.OnResult resultFunc)
    {
        playerDataStream.CheckUserCode(resultFunc);
    }

    /// <summary>
    /// The ad type goes to the stream. AdEnd below also takes the uid string from the caller.
    /// </summary>
    public void AdStart(int type, AbstractPlayerDataStream.OnResult resultFunc)
    {
        playerDataStream.AdStart(type, resultFunc);
    }

    public void AdEnd(string uid, int type, AbstractPlayerDataStream.OnResult resultFunc)
    {
        playerDataStream.AdEnd(uid, type, resultFunc);
    }

    /// <summary>
    /// Forwards only the callback. The result reaches the caller through resultFunc.
    /// </summary>
    public void GetCashCoin(AbstractPlayerDataStream.OnResult resultFunc)
    {
        playerDataStream.GetCashCoin(resultFunc);
    }

}
