/*
 * Answers every AbstractPlayerDataStream request at once, without reading its arguments: the given
 * callback is called synchronously with a null result and false. A caller's callback therefore
 * runs before the request method returns, and never receives data to read. The only stored value
 * read here is an integer from PlayerPrefs, keyed by an enum member's name.
 */
using System.Collections.Generic;
using UnityEngine;

// The offline stream: no server is reached, so every request reports failure; the chosen mode is kept locally.
public class Local_PlayerDataStream : AbstractPlayerDataStream
{
    /// <summary>
    /// Each member's name is the PlayerPrefs key; OnOfflineModePopup is the only member.
    /// </summary>
    public enum LocalDataSteamType
    {
        OnOfflineModePopup,
    }

    /// <summary>
    /// PlayerPrefs returns defaultValue when the key is absent; the int comes back boxed as object,
    /// so callers unbox it as int. Nothing in this class writes the key.
    /// </summary>
    public static object LoadLocalData(LocalDataSteamType type, int defaultValue)
    {
        return PlayerPrefs.GetInt(type.ToString(), defaultValue);
    }

    /// <summary>
    /// With a null callback the request is dropped silently; otherwise the callback runs right away
    /// with (null, false).
    /// </summary>
    private static void Offline(OnResult resultFunc)
    {
        if (resultFunc != null)
        {
            resultFunc(null, false);
        }
    }

    /// <summary>
    /// Login, connection and account calls all fail, so no session or account is ever set up
    /// through this stream.
    /// </summary>
    public override void ConnectInit(string hash, OnResult resultFunc) { Offline(resultFunc); }
    public override void CheckLogin(string mainplatformId, OnResult resultFunc) { Offline(resultFunc); }
    public override void LoginWithKakao(string KakaoUserId, string kakaoAccessToken, OnResult resultFunc) { Offline(resultFunc); }
    public override void SelectPlatformAccount(string clientid, string mainPlatformId, string newclientid, OnResult resultFunc) { Offline(resultFunc); }
    /// <summary>
    /// Game start and result data are discarded: nothing is sent or stored, and the callback only
    /// learns of failure.
    /// </summary>
    public override void GameStart(int gameMode, int episodeID, int characterID, List<OngoingGameData.ItemInfo> useitems, OnResult resultFunc) { Offline(resultFunc); }
    public override void GameResult(long playerCode, string dbDateName, float playtime, long score, long coin, string chooseCharacter, string relayingCharacter, string relayBuddy, List<OngoingGameData.ItemInfo> useItems, List<OngoingGameData.ItemInfo> resultItems, int userandomitem, int playerExp, int characterExp, int episodeId, List<PlayerData.UserFriend> friendusers, int distance, OnResult resultFunc) { Offline(resultFunc); }
    public override void GetCharacterList(OnResult resultFunc) { Offline(resultFunc); }
    public override void GetCharacterSkillList(OnResult resultFunc) { Offline(resultFunc); }
    public override void ChoiceCharacter(long characterUID, int characterID, string relayCharacterID, OnResult resultFunc) { Offline(resultFunc); }
    public override void CharacterBreakLimit(long characterUID, int characterID, OnResult resultFunc) { Offline(resultFunc); }
    /// <summary>
    /// Purchases, upgrades and evolutions ignore their price type and ids, and change no currency
    /// or inventory here.
    /// </summary>
    public override void BuyCharacter(int characterID, int priceType, OnResult resultFunc) { Offline(resultFunc); }
    public override void EvolveCharacter(long characterUID, int priceType, OnResult resultFunc) { Offline(resultFunc); }
    public override void EnhanceCharacterSkill(long characterUID, int skillAbilityid, int priceType, OnResult resultFunc) { Offline(resultFunc); }
    /// <summary>
    /// The callback parameter is named resultFUnc in this override only; it is passed on like every
    /// other.
    /// </summary>
    public override void UseCharacterExpItem(long characterUID, int itemID, long expItemUID, int useCount, OnResult resultFUnc) { Offline(resultFUnc); }
    public override void GetTreasureList(OnResult resultFunc) { Offline(resultFunc); }
    public override void GetBuddyList(OnResult resultFunc) { Offline(resultFunc); }
    public override void GetEvolveCompleteBuddy(OnResult resultFunc) { Offline(resultFunc); }
    public override void GetQuestList(OnResult resultFunc) { Offline(resultFunc); }
    public override void GetMailList(OnResult resultFunc) { Offline(resultFunc); }
    public override void GetMaterialList(OnResult resultFunc) { Offline(resultFunc); }
    public override void GetFriendList(int page, OnResult resultFunc) { Offline(resultFunc); }
    public override void LogoutFaceBook(OnResult resultFunc) { Offline(resultFunc); }
    /// <summary>
    /// Friend requests, accepts, deletions, invitations and social point sends all end in failure
    /// without touching any list.
    /// </summary>
    public override void ApplyGameFriend(List<PlayerData.UserFriend> applyFriendlist, OnResult resultFunc) { Offline(resultFunc); }
    public override void AcceptGameFriend(List<PlayerData.UserFriend> acceptFriendlist, OnResult resultFunc) { Offline(resultFunc); }
    public override void DeleteGameFriend(long deleteFriendId, OnResult resultFunc) { Offline(resultFunc); }
    public override void GetRecommendFriendListRefresh(OnResult resultFunc) { Offline(resultFunc); }
    public override void GetRecommendFriend(OnResult resultFunc) { Offline(resultFunc); }
    public override void SendSocialPoint(int page, List<PlayerData.UserFriend> sendfrienduserid, OnResult resultFunc) { Offline(resultFunc); }
    public override void DenyGameFriend(List<PlayerData.UserFriend> denyfriendlist, OnResult resultFunc) { Offline(resultFunc); }
    public override void InviteFriend(long frienduserplatformid, OnResult resultFunc) { Offline(resultFunc); }
    public override void SendplatformFriends(List<string> frienduserplatformlist, OnResult resultFunc) { Offline(resultFunc); }
    public override void SetPushID(string pushid, OnResult resultFunc) { Offline(resultFunc); }
    public override void SetEventPush(int onoff, OnResult resultFunc) { Offline(resultFunc); }
    public override void SetNickName(string nickname, int sendType, OnResult resultFunc) { Offline(resultFunc); }
    public override void SellTreasure(long treasureUID, int itemid, OnResult resultFunc) { Offline(resultFunc); }
    public override void SellMaterial(int itemid, int number, OnResult resultFunc) { Offline(resultFunc); }
    public override void UseCoupon(string couponcode, OnResult resultFunc) { Offline(resultFunc); }
    public override void GetConsumableItemList(OnResult resultFunc) { Offline(resultFunc); }
    public override void PutOnTreasure(long treasureUID, int slotNumber, OnResult resultFunc) { Offline(resultFunc); }
    public override void TakeOffTreasure(long treasureUID, OnResult resultFunc) { Offline(resultFunc); }
    public override void ExtendTreasureInven(int PiceType, OnResult resultFunc) { Offline(resultFunc); }
    public override void ExtendTreasureSlot(int PriceType, OnResult resultFunc) { Offline(resultFunc); }
    public override void EnhanceTreasure(long treasureUID, int priceType, OnResult resultFunc) { Offline(resultFunc); }
    public override void EvolveTreasure(long treasureUID, int priceType, int priceValue, OnResult resultFunc) { Offline(resultFunc); }
    public override void Extract(List<PlayerData.UserItem> items, OnResult resultFunc) { Offline(resultFunc); }
    public override void Gacha(int gachaId, int butType, OnResult resultFunc) { Offline(resultFunc); }
    /// <summary>
    /// The override repeats the default of true; C# takes a default value from the type the call is
    /// made through.
    /// </summary>
    public override void UpdateQuest(List<UserBehavior> updatequestList, OnResult resultFunc, bool IsActiveLoading = true) { Offline(resultFunc); }
    public override void CompleteQuest(string questType, int questId, OnResult resultFunc) { Offline(resultFunc); }
    public override void ReceiveMail(long messageUID, OnResult resultFunc) { Offline(resultFunc); }
    public override void ReceiveAllMail(OnResult resultFunc) { Offline(resultFunc); }
    public override void UpdateEventQuest(List<UserBehavior> updatequestList, OnResult resultFunc) { Offline(resultFunc); }
    public override void CompleteEventQuest(string eventUID, OnResult resultFunc) { Offline(resultFunc); }
    public override void EnterLobby(OnResult resultFunc) { Offline(resultFunc); }
    public override void BuyShopItem(int shopId, OnResult resultFunc) { Offline(resultFunc); }
    public override void GetRankingList(int page, int episodeId, RankingTableMgr.RankingRewardType type, OnResult resultFunc) { Offline(resultFunc); }
    public override void GetMyRanking(int episodeId, int weekly, string frienduserIds, OnResult resultFunc) { Offline(resultFunc); }
    /// <summary>
    /// useLoadingIndicator is ignored; no method here shows or hides a loading indicator.
    /// </summary>
    public override void GetFriendRanking(int page, int episodeId, RankingTableMgr.RankingRewardType type, OnResult resultFunc, bool useLoadingIndicator) { Offline(resultFunc); }
    public override void InGameRevival(OnResult resultFunc) { Offline(resultFunc); }
    /// <summary>
    /// The count parameter follows the callback, so callers must pass it after resultFunc or by
    /// name.
    /// </summary>
    public override void BuyConsumableItem(int itemId, int randombuycount, OnResult resultFunc, int count) { Offline(resultFunc); }
    public override void RankingReward(string rank, int episodeId, string rewardtype, RankingTableMgr.RankingRewardType type, OnResult resultFunc) { Offline(resultFunc); }
    public override void GetMyRankingRewardAll(List<PlayerData.UserFriend> frienduserIds, OnResult resultFunc) { Offline(resultFunc); }
    public override void SendRankingRewardAll(OnResult resultFunc) { Offline(resultFunc); }
    public override void SetMailPlatformID(string mainPlatformId, OnResult resultFunc) { Offline(resultFunc); }
    public override void BuyMaterial(int buyItemId, int buyNumber, int priceType, OnResult resultFunc) { Offline(resultFunc); }
    public override void MedalStore(OnResult resultFunc) { Offline(resultFunc); }
    public override void MedalShopItemRefresh(OnResult resultFunc) { Offline(resultFunc); }
    public override void BuyMedalShop(int medalShopId, OnResult resultFunc) { Offline(resultFunc); }
    /// <summary>
    /// Receipt, signature and transaction id are dropped and failure is returned, so this stream
    /// grants nothing for a store purchase.
    /// </summary>
    public override void BuyPurchaseItem(InAppPurchaseTableMgr.IAPPayLoad payload, string TransactionId, string signature, string receipt, int marketType, int passBuy, OnResult resultFunc) { Offline(resultFunc); }
    public override void UserSecession(int isSecession, OnResult resultFunc) { Offline(resultFunc); }
    public override void SetReceiveKaKaoMsg(int isAllowToReceive, OnResult resultFunc) { Offline(resultFunc); }
    public override void SendKaKaoGameMessage(List<PlayerData.UserFriend> sendFriends,int templateId, long value, OnResult resultFunc) { Offline(resultFunc); }
    public override void GetMyEpisodeBestScore(OnResult resultFunc) { Offline(resultFunc); }
    public override void FacebookIdIsChanged(string id, OnResult resultFunc) { Offline(resultFunc); }
    public override void EquipBuddy(long charUID, long buddyUID, OnResult resultFunc) { Offline(resultFunc); }
    public override void UnEquipBuddy(long charUID, long buddyUID, OnResult resultFunc) { Offline(resultFunc); }
    public override void SetImPrinting(long charUID, int CharID, long buddyUID, OnResult resultFunc) { Offline(resultFunc); }
    public override void UnSetImPrinting(long charUID, int CharID, long buddyUID, OnResult resultFunc) { Offline(resultFunc); }
    public override void EvolveBuddy(long buddyUID, OnResult resultFunc) { Offline(resultFunc); }
    public override void DownEvolveBuddy(long buddyUID, OnResult resultFunc) { Offline(resultFunc); }
    public override void CancelEvolveBuddy(long buddyUID, OnResult resultFunc) { Offline(resultFunc); }
    public override void DirectEvolveBuddy(long buddyUID, OnResult resultFunc) { Offline(resultFunc); }
    public override void DeleteOldAccountForUnitTesting(OnResult resultFunc) { Offline(resultFunc); }
    /// <summary>
    /// Even direct writes of coin, cash and stamina fail here, so no balance changes through this
    /// stream.
    /// </summary>
    public override void UpdateUserData(long Coin, int Cash, int Stemina, OnResult resultFunc) { Offline(resultFunc); }
    public override void UserSendMail(int itemid, int value, OnResult resultFunc) { Offline(resultFunc); }
    public override void GetAllPieceOfCharacter100(OnResult resultFunc) { Offline(resultFunc); }
    public override void GetAllTreasure(OnResult resultFunc) { Offline(resultFunc); }
    public override void CheckUserCode(OnResult resultFunc) { Offline(resultFunc); }
    public override void AdStart(int type, OnResult resultFunc) { Offline(resultFunc); }
    public override void AdEnd(string uid, int type, OnResult resultFunc) { Offline(resultFunc); }
    /// <summary>
    /// Ad, coin and test-helper calls fail like the rest; the class's closing brace shares this
    /// line.
    /// </summary>
    public override void GetCashCoin(OnResult resultFunc) { Offline(resultFunc); }}
