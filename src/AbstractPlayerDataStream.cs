/*
 * Declares, as abstract members of one base class, the whole set of server requests the game can
 * issue, from login and account selection through characters, treasures, buddies, quests, mail,
 * friends, rankings, shops, purchases and ads. The class holds no fields and no shared logic, so a
 * concrete subclass must override every method listed here. Every method returns void and takes an
 * OnResult callback, so callers read each outcome from that callback rather than from a return
 * value. Blank lines only group requests by topic; nothing in this class enforces an order of
 * calls.
 */
using System.Collections.Generic;

using UnityEngine;

/// <summary>
/// 서버에 데이터를 업로드하는 객체.
/// </summary>
public abstract class AbstractPlayerDataStream
{
    /// <summary>
    /// The single callback type accepted by every request below; a handler receives the response
    /// packet and a success flag together in one call.
    /// </summary>
    public delegate void OnResult(ZenvoMex.HttpNetwork.Packet p, bool success);

    // 기본 함수
    public abstract void ConnectInit(string hash, OnResult resultFunc);
    /// <summary>
    /// Login-related requests each take platform or client identifiers as plain strings, so the
    /// compiler cannot catch a swapped identifier argument.
    /// </summary>
    public abstract void CheckLogin(string mainplatformId, OnResult resultFunc);
    public abstract void LoginWithKakao(string KakaoUserId, string kakaoAccessToken, OnResult resultFunc);
    /// <summary>
    /// Three string identifiers in a row: the current client id, the main platform id and the new
    /// client id; implementations receive them in exactly this positional order.
    /// </summary>
    public abstract void SelectPlatformAccount(string clientid, string mainPlatformId, string newclientid, OnResult resultFunc);
    /// <summary>
    /// Start-of-run report; the item list uses the same OngoingGameData.ItemInfo type that
    /// GameResult later takes for both used and resulting items.
    /// </summary>
    public abstract void GameStart(int gameMode, int episodeID, int characterID, List<OngoingGameData.ItemInfo> useitems, OnResult resultFunc); // 게임 스타트 정보 전송.
    /// <summary>
    /// Long positional signature with several adjacent long and int parameters (score and coin,
    /// then experience values and episode id), so arguments passed in the wrong order still
    /// compile. Keep callers and overrides aligned when adding or reordering parameters.
    /// </summary>
    public abstract void GameResult(long playerCode, string dbDateName, float playtime, long score, long coin, 
                                    string chooseCharacter, string relayingCharacter, string relayBuddy, List<OngoingGameData.ItemInfo> useItems, List<OngoingGameData.ItemInfo> resultItems, 
                                    int userandomitem, int playerExp, int characterExp, int episodeId, List<PlayerData.UserFriend> friendusers, int distance, OnResult resultFunc ); // 게임 결과 정보 전송.



    /// <summary>
    /// Parameterless list fetches from here on send only the callback; any filtering is left to the
    /// implementation.
    /// </summary>
    public abstract void GetCharacterList(OnResult resultFunc);
    public abstract void GetCharacterSkillList(OnResult resultFunc);
    /// <summary>
    /// The relay character is identified by a string, while the chosen character uses a long UID
    /// plus an int id.
    /// </summary>
    public abstract void ChoiceCharacter(long characterUID, int characterID, string relayCharacterID, OnResult resultFunc);
    public abstract void CharacterBreakLimit(long characterUID, int characterID, OnResult resultFunc);
    public abstract void BuyCharacter( int characterID, int priceType, OnResult resultFunc );
    public abstract void EvolveCharacter( long characterUID, int priceType, OnResult resultFunc );
    public abstract void EnhanceCharacterSkill(long characterUID, int skillAbilityid, int priceType, OnResult resultFunc);
    /// <summary>
    /// The callback parameter is spelled resultFUnc here, so callers that use named arguments
    /// through this abstract type must use that spelling.
    /// </summary>
    public abstract void UseCharacterExpItem(long characterUID, int itemID, long expItemUID, int useCount, OnResult resultFUnc);

    public abstract void GetTreasureList(OnResult resultFunc);

    public abstract void GetBuddyList(OnResult resultFunc);
    public abstract void GetEvolveCompleteBuddy(OnResult resultFunc);
    public abstract void GetQuestList(OnResult resultFunc);
    public abstract void GetMailList(OnResult resultFunc);
    public abstract void GetMaterialList(OnResult resultFunc);


    /// <summary>
    /// Friend list and social point requests take a page number; how pages are counted is decided
    /// by the implementation.
    /// </summary>
    public abstract void GetFriendList(int page, OnResult resultFunc);
    public abstract void LogoutFaceBook(OnResult resultFunc);
    public abstract void ApplyGameFriend(List<PlayerData.UserFriend> applyFriendlist, OnResult resultFunc);
    public abstract void AcceptGameFriend(List<PlayerData.UserFriend> acceptFriendlist, OnResult resultFunc);
    public abstract void DeleteGameFriend(long deleteFriendId, OnResult resultFunc);
    public abstract void GetRecommendFriendListRefresh(OnResult resultFunc);
    public abstract void GetRecommendFriend(OnResult resultFunc);
    public abstract void SendSocialPoint(int page, List<PlayerData.UserFriend> sendfrienduserid, OnResult resultFunc);
    public abstract void DenyGameFriend(List<PlayerData.UserFriend> denyfriendlist, OnResult resultFunc);
    public abstract void InviteFriend(long frienduserplatformid, OnResult resultFunc);
    /// <summary>
    /// Platform friends are passed as raw string ids, unlike the other friend requests, which pass
    /// PlayerData.UserFriend objects or a numeric id.
    /// </summary>
    public abstract void SendplatformFriends(List<string> frienduserplatformlist, OnResult resultFunc);

    public abstract void SetPushID(string pushid, OnResult resultFunc);
    public abstract void SetEventPush(int onoff, OnResult resultFunc);
    /// <summary>
    /// The nickname request carries an extra int sendType next to the name; its meaning is left to
    /// the implementation.
    /// </summary>
    public abstract void SetNickName(string nickname, int sendType, OnResult resultFunc);

    public abstract void SellTreasure(long treasureUID, int itemid, OnResult resultFunc);
    public abstract void SellMaterial(int itemid, int number, OnResult resultFunc);

    public abstract void UseCoupon(string couponcode, OnResult resultFunc);

    public abstract void GetConsumableItemList(OnResult resultFunc);

    public abstract void PutOnTreasure(long treasureUID, int slotNumber, OnResult resultFunc);
    public abstract void TakeOffTreasure(long treasureUID, OnResult resultFunc);
    public abstract void ExtendTreasureInven(int PiceType, OnResult resultFunc);
    public abstract void ExtendTreasureSlot(int PriceType, OnResult resultFunc);


    public abstract void EnhanceTreasure(long treasureUID, int priceType, OnResult resultFunc);
    public abstract void EvolveTreasure(long treasureUID, int priceType, int priceValue, OnResult resultFunc);
    public abstract void Extract(List<PlayerData.UserItem> items, OnResult resultFunc);
    public abstract void Gacha(int gachaId, int butType, OnResult resultFunc);

    /// <summary>
    /// The only member with a default parameter value: callers that omit IsActiveLoading get true,
    /// and it follows the callback.
    /// </summary>
    public abstract void UpdateQuest(List<UserBehavior> updatequestList, OnResult resultFunc, bool IsActiveLoading = true);
    public abstract void CompleteQuest(string questType, int questId, OnResult resultFunc);

    public abstract void ReceiveMail(long messageUID, OnResult resultFunc);
    public abstract void ReceiveAllMail(OnResult resultFunc);


    public abstract void UpdateEventQuest( List<UserBehavior> updatequestList, OnResult resultFunc );
    public abstract void CompleteEventQuest( string eventUID, OnResult resultFunc );


    public abstract void EnterLobby(OnResult resultFunc);
    public abstract void BuyShopItem(int shopId, OnResult resultFunc);


    public abstract void GetRankingList(int page, int episodeId, RankingTableMgr.RankingRewardType type, OnResult resultFunc);
    /// <summary>
    /// Friend ids arrive here as one string, whereas GetMyRankingRewardAll takes them as a list of
    /// PlayerData.UserFriend.
    /// </summary>
    public abstract void GetMyRanking(int episodeId, int weekly, string frienduserIds, OnResult resultFunc);
    /// <summary>
    /// Same inputs as GetRankingList plus a required bool after the callback, so every caller must
    /// pass the loading indicator choice explicitly.
    /// </summary>
    public abstract void GetFriendRanking(int page, int episodeId, RankingTableMgr.RankingRewardType type, OnResult resultFunc, bool useLoadingIndicator);
    public abstract void InGameRevival( OnResult resultFunc );

    /// <summary>
    /// The count parameter comes after the callback and has no default, so every call must supply
    /// it last.
    /// </summary>
    public abstract void BuyConsumableItem(int itemId, int randombuycount, OnResult resultFunc, int count);
    public abstract void RankingReward(string rank, int episodeId, string rewardtype, RankingTableMgr.RankingRewardType type, OnResult resultFunc);

    public abstract void GetMyRankingRewardAll(List<PlayerData.UserFriend> frienduserIds, OnResult resultFunc);
    public abstract void SendRankingRewardAll(OnResult resultFunc);

    public abstract void SetMailPlatformID(string mainPlatformId, OnResult resultFunc);

    public abstract void BuyMaterial(int buyItemId, int buyNumber, int priceType, OnResult resultFunc);

    public abstract void MedalStore(OnResult resultFunc);
    public abstract void MedalShopItemRefresh(OnResult resultFunc);
    public abstract void BuyMedalShop(int medalShopId, OnResult resultFunc);

    /// <summary>
    /// Purchase verification forwards the payload together with the transaction id, signature,
    /// receipt, market type and a passBuy flag in a single call.
    /// </summary>
    public abstract void BuyPurchaseItem(InAppPurchaseTableMgr.IAPPayLoad payload, string TransactionId, string signature, string receipt, int marketType, int passBuy, OnResult resultFunc);


    public abstract void UserSecession(int isSecession, OnResult resultFunc);
    public abstract void SetReceiveKaKaoMsg(int isAllowToReceive, OnResult resultFunc);

    public abstract void SendKaKaoGameMessage(List<PlayerData.UserFriend> sendFriends,int templateId, long value, OnResult resultFunc);

    public abstract void GetMyEpisodeBestScore( OnResult resultFunc );
    public abstract void FacebookIdIsChanged(string id, OnResult resultFunc);

    public abstract void EquipBuddy(long charUID, long buddyUID, OnResult resultFunc);
    public abstract void UnEquipBuddy(long charUID, long buddyUID, OnResult resultFunc);
    public abstract void SetImPrinting(long charUID, int CharID, long buddyUID, OnResult resultFunc);
    public abstract void UnSetImPrinting(long charUID, int CharID, long buddyUID, OnResult resultFunc);
    public abstract void EvolveBuddy(long buddyUID, OnResult resultFunc);
    public abstract void DownEvolveBuddy(long buddyUID, OnResult resultFunc);
    public abstract void CancelEvolveBuddy(long buddyUID, OnResult resultFunc);
    public abstract void DirectEvolveBuddy(long buddyUID, OnResult resultFunc);

    // 유니티 테스팅
    public abstract void DeleteOldAccountForUnitTesting(OnResult resultFunc);

    /// <summary>
    /// Listed after the unit-testing marker; coin is a long while cash and stamina are ints.
    /// </summary>
    public abstract void UpdateUserData(long Coin, int Cash, int Stemina, OnResult resultFunc);
    public abstract void UserSendMail(int itemid, int value, OnResult resultFunc);

    public abstract void GetAllPieceOfCharacter100(OnResult resultFunc);
    public abstract void GetAllTreasure(OnResult resultFunc);

    public abstract void CheckUserCode(OnResult resultFunc);

    public abstract void AdStart(int type, OnResult resultFunc);
    /// <summary>
    /// AdEnd takes the string uid with the same int type used by AdStart, so both calls of one ad
    /// view share a type value.
    /// </summary>
    public abstract void AdEnd(string uid, int type, OnResult resultFunc);

    /// <summary>
    /// Last request in the contract; like the other parameterless fetches, it sends only the
    /// callback.
    /// </summary>
    public abstract void GetCashCoin(OnResult resultFunc);
}
