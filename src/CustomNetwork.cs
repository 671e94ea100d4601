/*
 * Client-side request layer for a game's HTTP server. Each public method builds one request by
 * calling the inherited SendWithParams with four kinds of argument: an endpoint path, the caller's
 * callback, a fresh object of one of the nested packet types, and then name/value pairs in
 * alternation. Most requests add PlayerData.instance.m_UserId as userid, so they depend on login
 * having set it. ConnectInit, the login calls, SelectPlatformAccount and the offline purchase
 * branch do not send it. The nested classes are plain field bags derived from Packet or
 * CommonPacket, with small element classes for the arrays they hold. OnError turns a reported
 * failure into a popup that either resends the same packet object or sends the player to the
 * re-login scene.
 */
using UnityEngine;
using ZenvoMex;
using RennoTro;
using System;
using System.Collections.Generic;
using LitJson;


/// <summary>
/// Extends HttpNetwork and reaches the server only through the inherited SendWithParams. Each
/// method's path string and parameter names are what the server receives, so renaming a key or a
/// path changes the request itself.
/// </summary>
public class CustomNetwork : HttpNetwork
{
	#region define

	/// <summary>
	/// Packet type handed over only by ConnectInit. Unlike the request packets below, it derives
	/// from Packet directly, so it carries none of the CommonPacket fields.
	/// </summary>
	public class ConnectInitInfo : Packet
	{
		public int t; //마켓 번호
		public int l; //뉴클래스 플래그 old = 0, live = 1
		public int v; //비교하여 달라지면 클라신형  0: update, 1: reload
	}

	/// <summary>
	/// Base of most packet types here, and also passed bare by requests such as
	/// SelectPlatformAccount, SetEventPush, setMailPlatformID, SendErrorLog, DeleteQuest and the ad
	/// calls.
	/// </summary>
	public class CommonPacket : Packet
	{
		public long ci;
		public long cs;
		public int st;
		public int sts;
		public int mst;
		public int sp;
		public int su;
		public int uid;
		public int v_cnt;
		/// <summary>
		/// The only field with an initializer. It stamps the device's local clock, not UTC, at the
		/// moment the packet object is constructed, which is inside each request method's new
		/// expression.
		/// </summary>
		public DateTime sdt = DateTime.Now;
	}

	/// <summary>
	/// Packet type for both CheckLogin overloads, LoginWithKakao and
	/// DeleteOldAccountForUnitTesting. It gathers in one object the element arrays that ITEMLIST,
	/// MaterialList, ConsumableItemList, BuddyList, QUESTINFO and LobbyInfo carry separately.
	/// </summary>
	public class LoginInfo : CommonPacket
	{
		public int seqnum;
		public string mainplatformid;
		public int userid;
		public int usercode;
		public int numchangenickname;
		public string nickname;
		public int playerlevel;
		public int playerexp;
		public int ExtendNumberOfTreasureInven;
		public int treasureinvennumber;
		public int treasureslotnumber;
		public int characterid;
		public string RelayCharacterId;
		public int relay_type;
		public string facebookid;
		/// <summary>
		/// characterlist and treasurelist both use ServerItemInfo, the same element type as
		/// ITEMLIST.list and UpgradeTreasure.list.
		/// </summary>
		public ServerItemInfo[] characterlist;
		public ServerItemInfo[] treasurelist;
		public MaterialInfo[] materiallist;
		public ConsumableItemInfo[] consumableItemList;
		public Buddyinfo[] buddyList;
		public ImageNotice[] imagenotice;
		public string dailyquestids;
		public AttendanceRewawrdInfo[] attendancerewards;
		/// <summary>
		/// These three quest lists have the same names and element type as the matching fields of
		/// QUESTINFO.
		/// </summary>
		public Questinfo[] normallist;
		public Questinfo[] weeklyllist;
		public Questinfo[] dailyllist;
		public QuestEventUserInfo[] eventquestlist;
		public GameEventInfo[] gameEventInfo;
		public QuestEventInfo[] questEventInfo;
		public string pushid;
		public string iap_payload;
		public int rankingreward;
		public DateTime friendgiftrefreshtime;
		public int randombooster;
		public EpisodeBestScoreInfo[] myepisodebestscore;
		public GachaData[] freegachalist;
		public MarketOrder[] marketorder;
		public int v_cnt1;
		public float sec;
		public int v_cnt2;
		public int fb_btn, cr_btn, ad_btn;
		public string cc;
		public int totalsendcount;	//랭킹 보상 잘못된거 몇개 10개 단위로 보내줌
	}

	/// <summary>
	/// Element held singly, not as an array, in PlayerDelayQueue.userdelayqueue.
	/// </summary>
	public class PlayerDelayQueueInfo
	{
		public int wasexcuted;
		public DateTime executiondatetime;
	}
	/// <summary>
	/// Packet type handed over by UserSecession.
	/// </summary>
	public class PlayerDelayQueue : CommonPacket
	{
		public PlayerDelayQueueInfo userdelayqueue;
	}

	/// <summary>
	/// Element of the gameEventInfo arrays in LoginInfo and LobbyInfo. Value_Json nests EventValue
	/// pairs of item id and value.
	/// </summary>
	public class GameEventInfo
	{
		public int UID;
		public string Comment;
		public int DocsId;
		public string RowName;
		public string LinkURL;
		public EventValue[] Value_Json; 
	}

	public class EventValue
	{
		public int ItemId;
		public int Value;
	}

	/// <summary>
	/// Shared item element for characters and treasures. It is used by LoginInfo, ITEMLIST,
	/// GAMERESULT, CharacterDataInfo, ExtractTreasureData, UpgradeTreasure and
	/// UseCharacterExpItemInfo. Only u is a long, and sk nests ItemSkill entries.
	/// </summary>
	public class ServerItemInfo
	{
		public long u;
		public int i;
		public int x;
		public int l;
		public int e;
		public int d;
		public int sn;
		public int bl;
		public int n;
		public ItemSkill[] sk;
	}

	/// <summary>
	/// Consumable element in LoginInfo, ConsumableItemList, GAMERESULT, UseCharacterExpItemInfo and
	/// BuyShopInfo. BuyItemInfo and BuyMaterialInfo also use it, but there the field is spelled
	/// consumableitemlist.
	/// </summary>
	public class ConsumableItemInfo
	{
		public long u;
		public int i;
		public int n;
	}

	/// <summary>
	/// Element of ServerItemInfo.sk; u and t are longs, the rest ints.
	/// </summary>
	public class ItemSkill
	{
		public long u;
		public long t;
		public int a;
		public int l;
		public int e;
		public int v;
	}

	/// <summary>
	/// Packet type shared by ten requests: GetCharacterList, GetCharacterSkillList,
	/// CharacterBreakLimit, EvolveCharacter, GetTreasureList, SellTreasure, SellMaterial,
	/// PutOnTreasure, TakeOffTreasure and EvolveTreasure.
	/// </summary>
	public class ITEMLIST : CommonPacket
	{
		public string RelayCharacterId;
		public ServerItemInfo[] list;
	}

	/// <summary>
	/// Packet type for EquipBuddy, UnEquipBuddy and UnSetImPrinting. It has only bd_tf, whereas
	/// BuddyEvolveInfo repeats bd_tf and adds buddy and material arrays.
	/// </summary>
	public class BuddyBehaviorinfo : CommonPacket
	{
		public int bd_tf;
	}

	/// <summary>
	/// Buddy element in LoginInfo.buddyList, BuddyList.buddyList, BuddyEvolveInfo.buddy_info and
	/// LobbyInfo.buddyList. ud is its only DateTime; ed is a string.
	/// </summary>
	public class Buddyinfo
	{
		public long u;
		public int ui;
		public long cu;
		public int i;
		public int eq;
		public int a0;
		public int a1;
		public int a2;
		public int a3;
		public int l;
		public int s;
		public int ci;
		public DateTime ud;
		public string ed;
		public int et;
		public int e;
	}

	/// <summary>
	/// Packet type for both GetBuddyList and GetEvolveCompleteBuddy, which differ only in the type
	/// value they send.
	/// </summary>
	public class BuddyList : CommonPacket
	{
		public Buddyinfo[] buddyList;
	}

	/// <summary>
	/// Packet type for SetImPrinting, EvolveBuddy, DownEvolveBuddy, CancelEvolveBuddy and
	/// DirectEvolveBuddy.
	/// </summary>
	public class BuddyEvolveInfo : CommonPacket
	{
		public int bd_tf;
		public Buddyinfo[] buddy_info;
		public MaterialInfo[] material_info;
	}

	/// <summary>
	/// Packet type for ChoiceCharacter only.
	/// </summary>
	public class ChoiceCharacterInfo : CommonPacket
	{
		public long characteruid;
		public string relaycharacterids;
	}

	/// <summary>
	/// Element of the normal, weekly and daily quest lists in LoginInfo and QUESTINFO.
	/// </summary>
	public class Questinfo
	{
		public int q;
		public int v;
		public int r;
	}

	/// <summary>
	/// Item type of the list that UpdateQuest serializes with LitJson. LitJson writes public field
	/// names as JSON keys, so each entry becomes an object keyed t, q and v, and renaming a field
	/// renames its key.
	/// </summary>
	public class UpdateQuestinfo
	{
		public string t;
		public int q;
		public long v;
	}

	/// <summary>
	/// Packet type for GetQuestList, UpdateQuest, CompleteQuest, UpdateEventQuest and
	/// CompleteEventQuest.
	/// </summary>
	public class QUESTINFO : CommonPacket
	{
		public Questinfo[] normallist;
		public Questinfo[] weeklyllist;
		public Questinfo[] dailyllist;
		public QuestEventUserInfo[] eventquestlist;
		public int playerlevel;
		public int playerexp;
		public int complaterefresh;
		public string dailyquestids;
		public int refreshtime_w;
		public int refreshtime_d;
	}

	/// <summary>
	/// Item type that UpdateEventQuest serializes to JSON. Each entry becomes an object with the
	/// keys EventUID and Value, spelled exactly as the fields are.
	/// </summary>
	public class UpdateQuestEventInfo
	{
		public long EventUID;
		public long Value;
	}

	/// <summary>
	/// Element of questEventInfo in LoginInfo and LobbyInfo. It carries two separate link strings,
	/// LinkURL and LinkURL_JP.
	/// </summary>
	public class QuestEventInfo
	{
		public long UID;
		public string Comment;
		public int QuestId;
		public string LinkURL;
		public string LinkURL_JP;
	}

	/// <summary>
	/// Element of eventquestlist in LoginInfo and QUESTINFO.
	/// </summary>
	public class QuestEventUserInfo
	{
		public long UID;
		public long EventUID;
		public int Value;
		public int IsTakeReward;
	}

	/// <summary>
	/// Element of maillist and gachamaillist in MailList. g reuses OngoingGameData.ItemInfo, the
	/// same type GameStart and GameResult serialize for their item lists.
	/// </summary>
	public class MailInfo
	{
		public long u;
		public long s;
		public int i;
		public string t;
		public string n;
		public OngoingGameData.ItemInfo[] g;
		public DateTime c;
		public int r;
	}

	/// <summary>
	/// Packet type for GetMailList, ReceiveMail and ReceiveAllMail. getitemlist is a single
	/// ExtractGetItemInfo, not an array.
	/// </summary>
	public class MailList : CommonPacket
	{
		public int socialofday;
		public MailInfo[] maillist;
		public MailInfo[] gachamaillist;
		public ExtractGetItemInfo getitemlist;
		public int playerlevel;
		public int playerexp;
	}

	/// <summary>
	/// Shared friend element for FriendList, PlatformFriendList, RecommendFriendRefresh,
	/// RecommendFriendList, GAMERESULT.platformfriendranklist and RankData's two lists.
	/// </summary>
	public class FriendInfo
	{
		public long ui;			//user id
		public long fu;			//friend user id
		public string p;		//platform id
		public string n;		//friend nickname
		public int l;			//level
		public DateTime ld;		//last login date
		public int r;			//in game ranking
		public long bs;			//best score
		public int i;			//0false 1 true
		public int fc;			//friend closing
		public DateTime st;		//service start
		public int k;			//kakao 0: false 
		public string rc;		//recommendcode
		public string ei;		//equipitem
		public string el;		//equipitem level
		public string ev;		//equipitem evolve level
		public string b;		//background
		public string cc;		//platform code 
	}

	/// <summary>
	/// Element of FriendList.allinvitefriends.
	/// </summary>
	public class InviteFriendInfo
	{
		public string pi;
		public DateTime t;
	}

	public class InviteFriendRewardInfo
	{
		public int Number;          //보낸 친구수
		public int RewardItemId;
		public int RewardItemNumber;
	}

	/// <summary>
	/// Packet type for GetFriendList, DeleteGameFriend, LogoutFaceBook, SendSocialPoint and
	/// InviteFriend. Of these, only GetFriendList and SendSocialPoint send a page number.
	/// </summary>
	public class FriendList : CommonPacket
	{
		public int socialofday;

		public FriendInfo[] friendlist;
		public FriendInfo[] platformfriendlist;
		public InviteFriendInfo[] allinvitefriends;

		public bool issuccess;					//강제종료 체크

		public int sendfriendcount;
		public int totalpagecount;
		public int totalfbcount;
		public int totaldfcount;
	}

	/// <summary>
	/// Packet type for SendplatformFriends.
	/// </summary>
	public class PlatformFriendList : CommonPacket
	{
		public FriendInfo[] platformfriendlist;
	}

	/// <summary>
	/// Packet type for ApplyGameFriend and GetRecommendFriendRefresh. It carries only the
	/// recommended list, while RecommendFriendList adds the waiting list and two counts.
	/// </summary>
	public class RecommendFriendRefresh : CommonPacket
	{
		public FriendInfo[] recommendfriends;
	}

	/// <summary>
	/// Packet type for AcceptGameFriend, GetRecommendFriend and DenyGameFriend.
	/// </summary>
	public class RecommendFriendList : CommonPacket
	{
		public FriendInfo[] waitingfriends;			//요청
		public FriendInfo[] recommendfriends;		//추천
		public int sucCnt;
		public int failCnt;
	}

	/// <summary>
	/// Id/count pair used for material lists. CouponReward.rewarditemlist reuses it for coupon
	/// rewards.
	/// </summary>
	public class MaterialInfo
	{
		public int i;
		public int n;
	}

	public class MaterialList : CommonPacket
	{
		public MaterialInfo[] materiallist;
	}

	/// <summary>
	/// Packet type for UseCoupon.
	/// </summary>
	public class CouponReward : CommonPacket
	{
		public MaterialInfo[] rewarditemlist;
	}

	/// <summary>
	/// Packet type for GetConsumableItemList.
	/// </summary>
	public class ConsumableItemList : CommonPacket
	{
		public ConsumableItemInfo[] consumableItemList;
	}

	/// <summary>
	/// Packet type for GameStart only.
	/// </summary>
	public class GAMESTART : CommonPacket
	{
		public int PlayCode;
		public string DateNameOfDB;
	}

	/// <summary>
	/// Packet type for GameResult. getrewardrandomboxs is an array of ExtractGetItemInfo, whereas
	/// MailList, ExtractTreasureData and IAPInfo hold a single one.
	/// </summary>
	public class GAMERESULT : CommonPacket
	{
		public int playerlevel;   
		public int playerexp;     
		public int randombooster;
		public ExtractGetItemInfo[] getrewardrandomboxs;
		public ConsumableItemInfo[] consumableItemList;
		public ServerItemInfo[] treasurelist;
		public MaterialInfo[] materiallist;
		public FriendInfo[] platformfriendranklist;
		public EpisodeBestScoreInfo[] myepisodebestscore;
	}

	/// <summary>
	/// Packet type for both ExtendTreasureInven and ExtendTreasureSlot, which differ only in
	/// endpoint.
	/// </summary>
	public class ExtendInven : CommonPacket
	{
		public int ExtendInvenNumber;
		public int InvenNumber;
		public int TreasureSlotNumber;
	}

	/// <summary>
	/// Reward element whose g, i and c are strings and n is an int.
	/// </summary>
	public class ExtractGetItemInfo
	{
		public string g; // Treasure
		public string i; // item
		public string c; //character
		public int n; //number
	}

	/// <summary>
	/// Packet type for BuyCharacter and EnhanceCharacterSkill. It has ITEMLIST's two fields plus
	/// materiallist.
	/// </summary>
	public class CharacterDataInfo : CommonPacket
	{
		public string RelayCharacterId;
		public ServerItemInfo[] list;
		public MaterialInfo[] materiallist;
	}

	/// <summary>
	/// Packet type shared by Extract and Gacha.
	/// </summary>
	public class ExtractTreasureData : CommonPacket
	{
		public ExtractGetItemInfo getitemlist;
		public ServerItemInfo[] treasurelist;
		public MaterialInfo[] materiallist;
		public DateTime GachaCreateTime;
	}

	/// <summary>
	/// Packet type for EnhanceTreasure only; EvolveTreasure uses ITEMLIST instead.
	/// </summary>
	public class UpgradeTreasure : CommonPacket
	{
		public int isGreatSuccess;
		public ServerItemInfo[] list;
	}

	/// <summary>
	/// Element of imagenotice in LoginInfo and LobbyInfo.
	/// </summary>
	public class ImageNotice
	{
		public long u;  // UID
		public string i; // bgImageUrl
		public string l; // contentURL
	}

	/// <summary>
	/// Packet type for EnterLobby. Many fields repeat LoginInfo's, alongside the friendRequest and
	/// mailRequest flags and refreshtime.
	/// </summary>
	public class LobbyInfo : CommonPacket
	{
		public ImageNotice[] imagenotice;
		public GachaData[] freegachalist;
		public int playerlevel;
		public int playerexp;
		public int rankingreward;
		public GameEventInfo[] gameEventInfo;
		public QuestEventInfo[] questEventInfo;
		public bool friendRequest;
		public bool mailRequest;
		public Buddyinfo[] buddyList;
		public int refreshtime;
	}
	/// <summary>
	/// Packet type for UseCharacterExpItem.
	/// </summary>
	public class UseCharacterExpItemInfo : CommonPacket
	{
		public ServerItemInfo[] list;
		public ConsumableItemInfo[] consumableItemList;
	}

	/// <summary>
	/// Element of freegachalist in LoginInfo and LobbyInfo.
	/// </summary>
	public class GachaData
	{
		public int g;       // GachaId
		public DateTime t; // 후원 뽑기 남은 시간(Timebase)
	}

	/// <summary>
	/// Element of BuyShopInfo.buddy_info.
	/// </summary>
	public class BuyShopBuddyInfo
	{
		public int i;
		public int a0;
	}

	/// <summary>
	/// Packet type for BuyShopItem.
	/// </summary>
	public class BuyShopInfo : CommonPacket
	{
		public ConsumableItemInfo[] consumableItemList;
		public BuyShopBuddyInfo[] buddy_info;
	}

	/// <summary>
	/// Packet type for BuyConsumableItem.
	/// </summary>
	public class BuyItemInfo : CommonPacket
	{
		public bool randomItem;
		public int ranodItemId;
		public ConsumableItemInfo[] consumableitemlist;
	}

	/// <summary>
	/// Packet type for GetRankingList and GetFriendRanking. my_rank and the rankreward entries are
	/// themselves CommonPacket subclasses nested inside this packet.
	/// </summary>
	public class RankData : CommonPacket
	{
		public FriendInfo[] ranklist;
		public FriendInfo[] before_rankData;
		public MyRankData my_rank;
		public IsRankingRewardReciveData[] rankreward;
		public int totalpagecount;
		public int refreshtime_d;
		public int refreshtime_w;
	}

	/// <summary>
	/// Element of RankData.rankreward; all four fields are strings.
	/// </summary>
	public class IsRankingRewardReciveData : CommonPacket
	{
		public string fw;
		public string fd;
		public string tw;
		public string td;
	}

	/// <summary>
	/// Packet type for GetMyRankingRewardAll. Each rank entry is a RankingRewardTypeData holding
	/// three PrevRanking week/day pairs.
	/// </summary>
	public class RankingRewardAllData : CommonPacket
	{
		public RankingRewardTypeData[] rank;
	}

	/// <summary>
	/// Week/day string pair used three times by RankingRewardTypeData.
	/// </summary>
	public class PrevRanking
	{
		public string week;   
		public string day;
	}

	public class RankingRewardTypeData : CommonPacket
	{
		public PrevRanking total;
		public PrevRanking friend;
		public PrevRanking bestsc;
	}

	/// <summary>
	/// Packet type for SendRankingRewardAll; reward lists ItemId/Value pairs.
	/// </summary>
	public class PrevRankingReward : CommonPacket
	{
		public RankingRewardItemInfo[] reward;
	}

	public class RankingRewardItemInfo
	{
		public int ItemId;
		public int Value;
	}

	/// <summary>
	/// Packet type for GetMyRanking, also nested as RankData.my_rank. rank is a string while score
	/// is a long.
	/// </summary>
	public class MyRankData : CommonPacket
	{
		public string rank;
		public long score;
		public int page;
	}

	/// <summary>
	/// Packet type for RankingReward.
	/// </summary>
	public class RankRweard : CommonPacket
	{
		public int rankingreward;    // 랭킹 보상 (랭킹 보상받을 것)
		public string rankreward;     // 누구의 보상을 받았는지
	}

	/// <summary>
	/// Packet type for SetPushID.
	/// </summary>
	public class PushIdInfo : CommonPacket
	{
		public string pushid;
	}


	/// <summary>
	/// Packet type for SetNickName.
	/// </summary>
	public class ChangeNickNameData : CommonPacket
	{
		public string nickname;
		public int numchangenickname;
	}

	public class PlatformAccountInfo
	{
		public string nickName;  
		public int playerLevel;
		public string clientId;
		public int playDateTime;
	}

	/// <summary>
	/// Packet type for BuyMaterial.
	/// </summary>
	public class BuyMaterialInfo : CommonPacket
	{
		public MaterialInfo[] materiallist;
		public ConsumableItemInfo[] consumableitemlist;
	}

	/// <summary>
	/// Packet type for MedalStore and MedalShopItemRefresh; both of its fields are strings.
	/// </summary>
	public class MedalShopItemData : CommonPacket
	{
		public string shopitemid;
		public string itemAvailable;
	}

	/// <summary>
	/// Packet type for BuyMedalShop.
	/// </summary>
	public class MedalShopBuyInfo : CommonPacket
	{
		public int rankingreward;
		public MaterialInfo[] materiallist;
	}

	/// <summary>
	/// Element of LoginInfo.attendancerewards.
	/// </summary>
	public class AttendanceRewawrdInfo
	{
		public int i;
		public int r;
	}

	/// <summary>
	/// Packet type for BuyPurchaseItem in both its offline and online branches.
	/// </summary>
	public class IAPInfo : CommonPacket
	{
		public ExtractGetItemInfo getitems;
		public MarketOrder[] marketorder;
		public string iappayload;
	}

	/// <summary>
	/// Packet type for SetReceiveKaKaoMsg.
	/// </summary>
	public class ToReceiveKaKaoMagInfo : CommonPacket
	{
		public int allowtoreceivekakaomsg;
	}

	/// <summary>
	/// Packet type for SendKaKaoGameMessage.
	/// </summary>
	public class KakaoMessageData : CommonPacket
	{
		public int totalsendcount;	//한번에 10명씩
		public int rankingreward;
	}

	/// <summary>
	/// Element of marketorder in LoginInfo and IAPInfo.
	/// </summary>
	public class MarketOrder
	{
		public int i;
		public int f;
	}

	/// <summary>
	/// Best-score element shared by LoginInfo, GAMERESULT and EpisodeBestScore.
	/// </summary>
	public class EpisodeBestScoreInfo
	{
		public int i;
		public int b;
		public int m;
		public int l;
	}

	/// <summary>
	/// Packet type for GetMyEpisodeBestScore.
	/// </summary>
	public class EpisodeBestScore : CommonPacket
	{
		public EpisodeBestScoreInfo[] myepisodebestscore;
	}

	/// <summary>
	/// Packet type for InGameRevival.
	/// </summary>
	public class InGameRevivalPacket : CommonPacket
	{
		public int r;
	}

	/// <summary>
	/// Packet type for GetCashCoin; all four amounts are longs.
	/// </summary>
	public class CashCoinInfo : CommonPacket
	{
		public long coin;
		public long cash;
		public long coin_pay;
		public long cash_pay;
	}
	#endregion


	#region overrides

	/// <summary>
	/// Adds a user-facing choice on top of the base error handling, unless the tutorial manager
	/// takes the error. The popup's Yes resends the very same Packet object p through
	/// ServerManager. No abandons the session by loading ReLoginScene.
	/// </summary>
	public override void OnError (Packet p)
	{
		// The base handler runs first and unconditionally, so whatever it does with p also happens
		// on the tutorial path where no popup appears.
		base.OnError(p);
		
		// The generic connection-error text is the default, so ordinary users never see the raw
		// server error.
		string message = GameDefine.PopupErrorTextWhenTryToConnectServer;
		// Users whose UserCode is at or above the TESTER value see p.error instead, but only when
		// that string is non-empty. For example, a tester whose error is empty still gets the
		// generic text.
		if(PlayerData.instance.UserCode >= (int)NetRepo.USER_TYPE.TESTER && !string.IsNullOrEmpty(p.error))
		{
			message = p.error;
		}

		// When CheckTutorialServerError returns true, this method shows nothing and leaves the
		// Server loading indicator untouched.
		bool isUIRoot = TutorialMgr.instance.CheckTutorialServerError();
		if(isUIRoot == false)
		{
			// Hides the Server-layer indicator while the popup waits. The Yes branch turns it back
			// on before retrying.
			StageMgr.instance.SetLoadingIndicator(false, StageMgr.LoadingIndicatorLayer.Server);
			
			// The callback string is compared exactly. Any answer other than "Yes" or "No" neither
			// resends nor changes scene.
			StageMgr.instance.OpenPopup("StageBasicPopup", UTIL.Hash("Type", "TwoBtn", "Text", message), delegate(string str) 
				{
					if(str == "Yes")
					{
						StageMgr.instance.SetLoadingIndicator(true, StageMgr.LoadingIndicatorLayer.Server);
						// Retries with the original packet object rather than a new one, so the
						// resend reuses whatever p already holds.
						ServerManager.instance.SendRequest(p);
					}
					else if(str == "No")
					{
						// Loads the scene by name, so ReLoginScene must be included in the build
						// for this call to succeed.
						UnityEngine.SceneManagement.SceneManager.LoadScene("ReLoginScene");
					}
				}, false);
			
		}
	}

	/// <summary>
	/// Overridden with an empty body, replacing the base class's offline handling with nothing at
	/// all.
	/// </summary>
	protected override void DefaultOfflineFunc (Packet p)
	{
	}
	#endregion

	/// <summary>
	/// The client id comes from ServerManager rather than PlayerData. The first CheckLogin overload
	/// and SendErrorLog both read it through here.
	/// </summary>
	string GetClientID()
	{
		return ServerManager.instance.clientId;
	}

	#region connect

	//최초 접속
	public void ConnectInit (int marketType, string hash, HttpNetwork.Callback cb)
	{
		// Sends the market type, the build number read from GamePath.BuildNumberFileName, the
		// caller's hash and the device model, with no user id.
		this.SendWithParams("connect/init", cb, new ConnectInitInfo()
		                    ,"MarketType", marketType
		                    ,"BuildNumber", UTIL.ReadBuildNumber(GamePath.BuildNumberFileName)
		                    ,"Hash", hash
		                    ,"device", UnityEngine.SystemInfo.deviceModel
		                    );
	}
	#endregion



	#region login login/init
	/// <summary>
	/// Identifies the device by ServerManager's client id plus the main platform id. It sends no
	/// push, nickname or ad fields, unlike the six-argument overload.
	/// </summary>
	public void CheckLogin (string mainplatformId, int marketType, HttpNetwork.Callback cb)
	{
		// Read once, before the call, so the request carries the client id as it was at this
		// moment.
		string clientId = GetClientID();
		
		this.SendWithParams("user/CheckLogin", cb, new LoginInfo()
		                    , "clientid", clientId
		                    , "ClientVersion", GameDefine.Version_Client
		                    , "MainPlatformID", mainplatformId
		                    , "MarketType", marketType
		                    , "BuildNumber", UTIL.ReadBuildNumber(GamePath.BuildNumberFileName)
		                    , "device", UnityEngine.SystemInfo.deviceModel
		                    , "os_version", UnityEngine.SystemInfo.operatingSystem
		                    );
	}

	/// <summary>
	/// Same endpoint and packet type as the shorter overload. It drops clientid but adds the push
	/// id, the push on/off value, a nickname and a fixed ad value of 1.
	/// </summary>
	public void CheckLogin (string mainplatformId, int marketType, string pushId, int pushOnOff, string nickname, HttpNetwork.Callback cb)
	{
		this.SendWithParams("user/CheckLogin", cb, new LoginInfo()
		                    , "ClientVersion", GameDefine.Version_Client
		                    , "MainPlatformID", mainplatformId
		                    , "MarketType", marketType
		                    , "BuildNumber", UTIL.ReadBuildNumber(GamePath.BuildNumberFileName)
		                    , "device", UnityEngine.SystemInfo.deviceModel
		                    , "os_version", UnityEngine.SystemInfo.operatingSystem
		                    , "pushId", pushId
		                    , "pushOnOff", pushOnOff
		                    , "nickname", nickname
		                    , "ad", 1
		                    );
	}

	/// <summary>
	/// Posts to the same user/CheckLogin endpoint. It replaces MainPlatformID with the Kakao user
	/// id and access token and leaves out the ad value.
	/// </summary>
	public void LoginWithKakao (string kakaoUserId, string kakaoAccessToken, int marketType, string pushId, int pushOnOff, string nickname, HttpNetwork.Callback cb)
	{
		this.SendWithParams("user/CheckLogin", cb, new LoginInfo()
		                    , "ClientVersion", GameDefine.Version_Client
		                    , "KakaoUserID", kakaoUserId
		                    , "KakaoAccessToken", kakaoAccessToken
		                    , "MarketType", marketType
		                    , "BuildNumber", UTIL.ReadBuildNumber(GamePath.BuildNumberFileName)
		                    , "device", UnityEngine.SystemInfo.deviceModel
		                    , "os_version", UnityEngine.SystemInfo.operatingSystem
		                    
		                    , "pushId", pushId
		                    , "pushOnOff", pushOnOff
		                    , "nickname", nickname
		                    );
	}


	/// <summary>
	/// Sends the current client id and newClientid with the main platform id; no user id is
	/// included.
	/// </summary>
	public void SelectPlatformAccount (string clientid, string mainPlatformId, string newclientid, HttpNetwork.Callback cb)
	{
		this.SendWithParams("user/SelectPlatformAccount", cb, new CommonPacket()
		                    , "clientid", clientid
		                    , "MainPlatformID", mainPlatformId
		                    , "newClientid", newclientid
		                    );
	}
	#endregion

	#region Ingame
	/// <summary>
	/// useItems is serialized by LitJson into a single JSON string, so an empty list goes out as
	/// []. characterID is sent under the key usingcharacteruid.
	/// </summary>
	public void GameStart (int gameMode, int episodeID, int characterID, List<OngoingGameData.ItemInfo> useItems, HttpNetwork.Callback cb)
	{
		this.SendWithParams("game/GameStart", cb, new GAMESTART()
		                    , "userid", PlayerData.instance.m_UserId
		                    , "gamemode", gameMode
		                    , "episodeid", episodeID
		                    , "usingcharacteruid", characterID
		                    , "useitem_json", LitJson.JsonMapper.ToJson(useItems)
		                    );
	}

	/// <summary>
	/// Reports a finished run. The result and used-item lists are each turned into one JSON string,
	/// and every other value goes as a separate parameter.
	/// </summary>
	public void GameResult (long playerCode, string dbDateName, long score, long coin, string chooseCharacter, string relayingCharacter, string relayBuddy, List<OngoingGameData.ItemInfo> useItems, List<OngoingGameData.ItemInfo> resultItems, int userandomitem, int playerExp, int characterExp, int episodeId, string frienduserIds, int distance, string equip, string treasureLevel, string treasureEvolve, int playerlevel, float playtime, HttpNetwork.Callback cb)
	{
		// The order of the name/value pairs differs from the signature. playtime is cast to int,
		// which truncates toward zero, so 95.8 is sent as 95.
		this.SendWithParams("game/GameResult", cb, new GAMERESULT()
		                    , "userid", PlayerData.instance.m_UserId
		                    , "playcode", playerCode
		                    , "datenameofdb", dbDateName
		                    , "score", score
		                    , "result_json", LitJson.JsonMapper.ToJson(resultItems)
		                    , "useitem_json", LitJson.JsonMapper.ToJson(useItems)
		                    , "userandomitem", userandomitem
		                    , "playerexp", playerExp
		                    , "characterexp", characterExp
		                    , "coin", coin
		                    , "episodeId", episodeId
		                    , "frienduserIds", frienduserIds
		                    , "relayingcharacter", relayingCharacter
		                    , "relayBuddy", relayBuddy
		                    , "distance", distance
		                    , "equip", equip
		                    , "equip_lv", treasureLevel
		                    , "equip_ev", treasureEvolve
		                    , "playerlevel", playerlevel
		                    , "choosecharacter", chooseCharacter
		                    , "playtime", (int)playtime
		                    );
	}
	#endregion

	#region character

	/// <summary>
	/// Same endpoint and packet type as GetCharacterSkillList, but without the skill parameter.
	/// </summary>
	public void GetCharacterList (HttpNetwork.Callback cb)
	{
		this.SendWithParams("character/GetCharacterList", cb, new ITEMLIST()
		                    , "userid", PlayerData.instance.m_UserId
		                    );
	}

	//스킬 정보만 얻어오기
	public void GetCharacterSkillList (HttpNetwork.Callback cb)
	{
		// Reuses character/GetCharacterList and adds only skill = 1.
		this.SendWithParams("character/GetCharacterList", cb, new ITEMLIST()
		                    , "userid", PlayerData.instance.m_UserId
		                    , "skill", 1
		                    );
	}

	/// <summary>
	/// Sends both the character's long uid and its int id, plus the relay character string under
	/// relaycharacterid.
	/// </summary>
	public void ChoiceCharacter (long characterUID, int characterID, string relayCharacter, HttpNetwork.Callback cb)
	{
		this.SendWithParams("character/ChoiceCharacter", cb, new ChoiceCharacterInfo()
		                    , "userid", PlayerData.instance.m_UserId
		                    , "uid", characterUID
		                    , "characterid", characterID
		                    , "relaycharacterid", relayCharacter
		                    );
	}
	
	/// <summary>
	/// Identifies the character by both uid and id.
	/// </summary>
	public void CharacterBreakLimit (long characterUID, int characterID, HttpNetwork.Callback cb)
	{
		this.SendWithParams("character/CharacterBreakLimit", cb, new ITEMLIST()
		                    , "userid", PlayerData.instance.m_UserId
		                    , "uid", characterUID
		                    , "characterid", characterID
		                    );
	}

	/// <summary>
	/// Takes a character id rather than a uid, together with the price type chosen by the caller.
	/// </summary>
	public void BuyCharacter (int characterID, int priceType, HttpNetwork.Callback cb)
	{
		this.SendWithParams("character/BuyCharacter", cb, new CharacterDataInfo()
		                    , "userid", PlayerData.instance.m_UserId
		                    , "characterid", characterID
		                    , "pricetype", priceType
		                    );
	}

	/// <summary>
	/// Identifies the character by uid only, unlike CharacterBreakLimit, which also sends the id.
	/// </summary>
	public void EvolveCharacter (long characterUID, int priceType, HttpNetwork.Callback cb)
	{
		this.SendWithParams("character/EvolveCharacter", cb, new ITEMLIST()
		                    , "userid", PlayerData.instance.m_UserId
		                    , "uid", characterUID
		                    , "pricetype", priceType
		                    );
	}

	/// <summary>
	/// Sends the ability id under abilityid together with the character uid and price type.
	/// </summary>
	public void EnhanceCharacterSkill (long characterUID, int skillAbilityid, int priceType, HttpNetwork.Callback cb)
	{
		this.SendWithParams("character/EnhanceCharacterSkill", cb, new CharacterDataInfo()
		                    , "userid", PlayerData.instance.m_UserId
		                    , "uid", characterUID
		                    , "abilityid", skillAbilityid
		                    , "pricetype", priceType
		                    );
	}
	

	/// <summary>
	/// Sends the character uid, the item id, the experience item's own uid under ExpItemUID and the
	/// number to use.
	/// </summary>
	public void UseCharacterExpItem (long characterUID, int itemID, long expItemUID, int useCount, HttpNetwork.Callback cb)
	{		
		this.SendWithParams("character/UseCharacterExpItem", cb, new UseCharacterExpItemInfo()
		                    , "userid", PlayerData.instance.m_UserId
		                    , "uid", characterUID
		                    , "itemid", itemID
		                    , "ExpItemUID", expItemUID
		                    , "usecount", useCount
		                    );
	}
	#endregion

	#region inven
	/// <summary>
	/// Treasures use the same ITEMLIST packet type as the character list.
	/// </summary>
	public void GetTreasureList (HttpNetwork.Callback cb)
	{
		this.SendWithParams("item/GetTreasureList", cb, new ITEMLIST()
		                    , "userid", PlayerData.instance.m_UserId
		                    );
	}
	#endregion

	#region buddy
	/// <summary>
	/// type 1 on buddy/GetBuddyList; GetEvolveCompleteBuddy below calls the same endpoint with type
	/// 2.
	/// </summary>
	public void GetBuddyList (HttpNetwork.Callback cb)
	{
		this.SendWithParams("buddy/GetBuddyList", cb, new BuddyList()
		                    , "userid", PlayerData.instance.m_UserId
		                    , "type", 1								
		                    );
	}
	public void GetEvolveCompleteBuddy (HttpNetwork.Callback cb)
	{
		this.SendWithParams("buddy/GetBuddyList", cb, new BuddyList()
		                    , "userid", PlayerData.instance.m_UserId
		                    , "type", 2								
		                    );
	}
	#endregion


	#region quest
	/// <summary>
	/// Sends only the user id. The update and complete calls further down share the QUESTINFO
	/// packet type.
	/// </summary>
	public void GetQuestList (HttpNetwork.Callback cb)
	{
		this.SendWithParams("quest/GetQuestList", cb, new QUESTINFO()
		                    , "userid", PlayerData.instance.m_UserId
		                    );
	}
	#endregion

	#region mail
	public void GetMailList (HttpNetwork.Callback cb)
	{
		this.SendWithParams("mail/GetMailList", cb, new MailList()
		                    , "userid", PlayerData.instance.m_UserId
		                    );
	}
	#endregion

	#region material
	public void GetMaterialList (HttpNetwork.Callback cb)
	{
		this.SendWithParams("material/GetMaterialList", cb, new MaterialList()
		                    , "userid", PlayerData.instance.m_UserId
		                    );
	}
	#endregion

	#region friend
	/// <summary>
	/// The page goes under the short key p, as in SendSocialPoint and the two ranking list
	/// requests.
	/// </summary>
	public void GetFriendList (int page, HttpNetwork.Callback cb)
	{
		this.SendWithParams("friend/GetFriendList", cb, new FriendList()
		                    , "userid", PlayerData.instance.m_UserId
		                    , "p", page
		                    );
	}
	
	/// <summary>
	/// applyFriendId is a string here, while DeleteGameFriend takes a long id.
	/// </summary>
	public void ApplyGameFriend (string applyFriendId, HttpNetwork.Callback cb)
	{
		this.SendWithParams("friend/ApplyGameFriend", cb, new RecommendFriendRefresh()
		                    , "userid", PlayerData.instance.m_UserId
		                    , "applyid", applyFriendId
		                    );
	}
	
	/// <summary>
	/// The endpoint name differs from the method name: this posts to friend/AcceptFriend, with the
	/// id under acceptfriends.
	/// </summary>
	public void AcceptGameFriend (string acceptFriendId, HttpNetwork.Callback cb)
	{
		this.SendWithParams("friend/AcceptFriend", cb, new RecommendFriendList()
		                    , "userid", PlayerData.instance.m_UserId
		                    , "acceptfriends", acceptFriendId
		                    );
	}
	
	/// <summary>
	/// The friend id is a long, sent as deleteuserid.
	/// </summary>
	public void DeleteGameFriend (long deleteFriendId, HttpNetwork.Callback cb)
	{
		this.SendWithParams("friend/DeleteGameFriend", cb, new FriendList()
		                    , "userid", PlayerData.instance.m_UserId
		                    , "deleteuserid", deleteFriendId
		                    );
	}
	
	/// <summary>
	/// Fetches through RecommendFriendList. The Refresh variant below uses the narrower
	/// RecommendFriendRefresh packet type.
	/// </summary>
	public void GetRecommendFriend (HttpNetwork.Callback cb)
	{
		this.SendWithParams("friend/GetRecommendFriendList", cb, new RecommendFriendList()
		                    , "userid", PlayerData.instance.m_UserId
		                    );
	}
	
	public void GetRecommendFriendRefresh (HttpNetwork.Callback cb)
	{
		this.SendWithParams("friend/GetRecommendFriendListRefresh", cb, new RecommendFriendRefresh()
		                    , "userid", PlayerData.instance.m_UserId
		                    );
	}
	
	public void LogoutFaceBook (HttpNetwork.Callback cb)
	{
		this.SendWithParams("friend/LogoutFaceBook", cb, new FriendList()
		                    , "userid", PlayerData.instance.m_UserId
		                    );
	}
	
	/// <summary>
	/// m_IsPlatformFriends is passed through unchanged as the string IsPlatform, along with the
	/// friend id and page.
	/// </summary>
	public void SendSocialPoint (int page, string sendfrienduserid, string m_IsPlatformFriends, HttpNetwork.Callback cb)
	{
		this.SendWithParams("friend/SendSocialPoint", cb, new FriendList()
		                    , "userid", PlayerData.instance.m_UserId
		                    , "frienduserid", sendfrienduserid
		                    , "IsPlatform", m_IsPlatformFriends
		                    , "p", page
		                    );
	}
	
	/// <summary>
	/// The id is a string, sent as denyfriendid.
	/// </summary>
	public void DenyGameFriend (string denyfrienduserid, HttpNetwork.Callback cb)
	{
		this.SendWithParams("friend/DenyGameFriend", cb, new RecommendFriendList()
		                    , "userid", PlayerData.instance.m_UserId
		                    , "denyfriendid", denyfrienduserid
		                    );
	}
	
	public void InviteFriend (string frienduserplatformid, HttpNetwork.Callback cb)
	{
		this.SendWithParams("friend/InviteFriend", cb, new FriendList()
		                    , "userid", PlayerData.instance.m_UserId
		                    , "friendplatformID", frienduserplatformid
		                    );
	}
	
	/// <summary>
	/// type defaults to 1 when omitted. The id string goes under the plural key friendplatformIds.
	/// </summary>
	public void SendplatformFriends (string frienduserplatformid, HttpNetwork.Callback cb, int type = 1)
	{
		this.SendWithParams("friend/SendplatformFriends", cb, new PlatformFriendList()
		                    , "userid", PlayerData.instance.m_UserId
		                    , "friendplatformIds", frienduserplatformid
		                    , "type", type
		                    );
	}
	#endregion

	#region user
	public void SetPushID (string pushid, HttpNetwork.Callback cb)
	{
		this.SendWithParams("user/SetPushID", cb, new PushIdInfo()
		                    , "userid", PlayerData.instance.m_UserId
		                    , "pushid", pushid
		                    );
	}

	/// <summary>
	/// onoff is sent under the one-letter key m.
	/// </summary>
	public void SetEventPush (int onoff, HttpNetwork.Callback cb)
	{
		this.SendWithParams("user/SetEventPush", cb, new CommonPacket()
		                    , "userid", PlayerData.instance.m_UserId
		                    , "m", onoff
		                    );
	}

	/// <summary>
	/// sendType is sent under the key from.
	/// </summary>
	public void SetNickName (string nickname, int sendType, HttpNetwork.Callback cb)
	{
		this.SendWithParams("user/SetNickName", cb, new ChangeNickNameData()
		                    , "userid", PlayerData.instance.m_UserId
		                    , "nickname", nickname
		                    , "from", sendType
		                    );
	}

	#endregion
	#region treasure
	/// <summary>
	/// Sends both the treasure's uid and its item id.
	/// </summary>
	public void SellTreasure (long treasureUID, int itemid, HttpNetwork.Callback cb)
	{
		this.SendWithParams("item/SellTreasure", cb, new ITEMLIST()
		                    , "userid", PlayerData.instance.m_UserId
		                    , "uid", treasureUID
		                    , "itemid", itemid
		                    );
	}

	/// <summary>
	/// Sells materials by item id and count through the ITEMLIST packet type, despite the material/
	/// path.
	/// </summary>
	public void SellMaterial (int itemid, int number, HttpNetwork.Callback cb)
	{
		this.SendWithParams("material/SellMaterial", cb, new ITEMLIST()
		                    , "userid", PlayerData.instance.m_UserId
		                    , "itemid", itemid
		                    , "number", number
		                    );
	}
	#endregion
	/// <summary>
	/// Posted under mail/ and answered through CouponReward.
	/// </summary>
	public void UseCoupon (string couponcode, HttpNetwork.Callback cb)
	{
		this.SendWithParams("mail/UseCoupon", cb, new CouponReward()
		                    , "userid", PlayerData.instance.m_UserId
		                    , "couponcode", couponcode
		                    );
	}

	public void GetConsumableItemList (HttpNetwork.Callback cb)
	{
		this.SendWithParams("item/GetConsumableItemList", cb, new ConsumableItemList()
		                    , "userid", PlayerData.instance.m_UserId
		                    );
	}

	/// <summary>
	/// slotNumber picks the slot; TakeOffTreasure sends no slot at all.
	/// </summary>
	public void PutOnTreasure (long treasureUID, int slotNumber, HttpNetwork.Callback cb)
	{
		this.SendWithParams("item/PutOnTreasure", cb, new ITEMLIST()
		                    , "userid", PlayerData.instance.m_UserId
		                    , "treasureuid", treasureUID
		                    , "slotnumber", slotNumber
		                    );
	}

	public void TakeOffTreasure (long treasureUID, HttpNetwork.Callback cb)
	{
		this.SendWithParams("item/TakeOffTreasure", cb, new ITEMLIST()
		                    , "userid", PlayerData.instance.m_UserId
		                    , "treasureuid", treasureUID
		                    );
	}
	
	/// <summary>
	/// Shares ExtendInven and the pricetype-only parameter set with ExtendTreasureSlot; only the
	/// endpoint differs.
	/// </summary>
	public void ExtendTreasureInven (int priceType, HttpNetwork.Callback cb)
	{
		this.SendWithParams("item/ExtendTreasureInven", cb, new ExtendInven()
		                    , "userid", PlayerData.instance.m_UserId
		                    , "pricetype", priceType
		                    );

	}

	public void ExtendTreasureSlot (int priceType, HttpNetwork.Callback cb)
	{
		this.SendWithParams("item/ExtendTreasureSlot", cb, new ExtendInven()
		                    , "userid", PlayerData.instance.m_UserId
		                    , "pricetype", priceType
		                    );

	}

	/// <summary>
	/// Uses the UpgradeTreasure packet type, whose isGreatSuccess sits beside the item list.
	/// </summary>
	public void EnhanceTreasure (long treasureUID, int priceType, HttpNetwork.Callback cb)
	{
		this.SendWithParams("item/EnhanceTreasure", cb, new UpgradeTreasure()
		                    , "userid", PlayerData.instance.m_UserId
		                    , "treasureuid", treasureUID
		                    , "pricetype", priceType
		                    );

	}

	/// <summary>
	/// Adds pricevalue next to pricetype, which EnhanceTreasure does not send.
	/// </summary>
	public void EvolveTreasure (long treasureUID, int priceType, int priceValue, HttpNetwork.Callback cb)
	{
		this.SendWithParams("item/EvolveTreasure", cb, new ITEMLIST()
		                    , "userid", PlayerData.instance.m_UserId
		                    , "treasureuid", treasureUID
		                    , "pricetype", priceType
		                    , "pricevalue", priceValue
		                    );

	}


	#region extract
	/// <summary>
	/// Both the item id and the item uid are passed as strings here.
	/// </summary>
	public void Extract (string itemId, string itemUID, HttpNetwork.Callback cb)
	{
		this.SendWithParams("item/Extract", cb, new ExtractTreasureData()
		                    , "userid", PlayerData.instance.m_UserId
		                    , "itemid", itemId
		                    , "itemuid", itemUID
		                    );
	}

	/// <summary>
	/// Sends, with the gacha request, the ids of every character the player owns as one
	/// comma-separated string.
	/// </summary>
	public void Gacha (int gachaId, int butType, HttpNetwork.Callback cb)
	{
		// Starts empty, so a player with no characters sends an empty gachaList.
		string gachaList = string.Empty;

		// The list is read from PlayerData at call time.
		List<PlayerData.UserCharacterItem> characterList = PlayerData.instance.GetUserCharacterList();
		
		for ( int i = 0; i < characterList.Count; i++)
		{
			gachaList += characterList[i].ItemId;
			
			// Adds a comma after each id except the last one. For example, ids 3, 7 and 12 give
			// "3,7,12", and a single id 5 gives "5".
			if ( i != characterList.Count - 1 )
			{
				gachaList += ",";
			}
		}
		
		// butType is sent under the key buytype.
		this.SendWithParams("item/Gacha", cb, new ExtractTreasureData()
		                    , "userid", PlayerData.instance.m_UserId
		                    , "gachaid", gachaId
		                    , "buytype", butType
		                    , "gachaList", gachaList
		                    );
	}

	#endregion
	#region quest


	/// <summary>
	/// The whole update list becomes one JSON array string under questinfo, with one object per
	/// UpdateQuestinfo.
	/// </summary>
	public void UpdateQuest (List< CustomNetwork.UpdateQuestinfo> _updateQuestList,  HttpNetwork.Callback cb)
	{
		this.SendWithParams("quest/UpdateQuest", cb, new QUESTINFO()
		                    , "userid", PlayerData.instance.m_UserId
		                    , "questinfo", LitJson.JsonMapper.ToJson(_updateQuestList)
		                    );
	}

	/// <summary>
	/// Completes one quest, identified by a type string and an int id.
	/// </summary>
	public void CompleteQuest (string questType, int questId, HttpNetwork.Callback cb)
	{
		this.SendWithParams("quest/CompleteQuest", cb, new QUESTINFO()
		                    , "userid", PlayerData.instance.m_UserId
		                    , "questtype", questType
		                    , "questid", questId
		                    );
	}
	#endregion

	#region mail
	
	/// <summary>
	/// Claims a single mail by its long message uid.
	/// </summary>
	public void ReceiveMail (long messageUID, HttpNetwork.Callback cb)
	{
		this.SendWithParams("mail/ReceiveMail", cb, new MailList()
		                    , "userid", PlayerData.instance.m_UserId
		                    , "messageuid", messageUID
		                    );
	}
	/// <summary>
	/// Sends only the user id, with no message uids.
	/// </summary>
	public void ReceiveAllMail (HttpNetwork.Callback cb)
	{
		this.SendWithParams("mail/ReceiveAllMail", cb, new MailList()
		                    , "userid", PlayerData.instance.m_UserId
		                    );
	}
	
	
	#endregion
	
	#region eventquest
	/// <summary>
	/// Serialized like UpdateQuest, but under eventquestinfo and with EventUID/Value objects.
	/// </summary>
	public void UpdateEventQuest (List<CustomNetwork.UpdateQuestEventInfo> _updateQuestEventList, HttpNetwork.Callback cb)
	{
		this.SendWithParams("quest/UpdateEventQuest", cb, new QUESTINFO()
		                    , "userid", PlayerData.instance.m_UserId
		                    , "eventquestinfo", LitJson.JsonMapper.ToJson(_updateQuestEventList)
		                    );
	}

	/// <summary>
	/// The event uid is passed as a string under UID, although UpdateQuestEventInfo.EventUID is a
	/// long.
	/// </summary>
	public void CompleteEventQuest (string eventUID, HttpNetwork.Callback cb)
	{
		this.SendWithParams("quest/CompleteEventQuest", cb, new QUESTINFO()
		                    , "userid", PlayerData.instance.m_UserId
		                    , "UID", eventUID
		                    );
	}

	/// <summary>
	/// Sends only the user id; the packet type is LobbyInfo.
	/// </summary>
	public void EnterLobby (HttpNetwork.Callback cb)
	{
		this.SendWithParams("game/EnterLobby", cb, new LobbyInfo()
		                    , "userid", PlayerData.instance.m_UserId
		                    );
	}
	#endregion

	#region shop
	public void BuyShopItem (int shopId, HttpNetwork.Callback cb)
	{
		this.SendWithParams("shop/BuyShopItem", cb, new BuyShopInfo()
		                    , "userid", PlayerData.instance.m_UserId
		                    , "shopid", shopId
		                    );
	}

	/// <summary>
	/// rankmode is "d" only when type converts to 0, and every other value becomes "w".
	/// GetFriendRanking and RankingReward repeat this mapping, so any added RankingRewardType value
	/// would also be sent as "w".
	/// </summary>
	public void GetRankingList (int page, int episodeId, RankingTableMgr.RankingRewardType type, HttpNetwork.Callback cb)
	{
		this.SendWithParams("game/GetRankingList", cb, new RankData()
		                    , "userid", PlayerData.instance.m_UserId
		                    , "rankmode", (int)type == 0 ? "d" : "w"
		                    , "episodeId", episodeId
		                    , "p", page
		                    );
	}
	
	/// <summary>
	/// The period goes as the int weekly rather than a d/w rankmode. The friend ids arrive as one
	/// string built by the caller.
	/// </summary>
	public void GetMyRanking (int episodeId, int weekly, string frienduserIds, HttpNetwork.Callback cb)
	{
		this.SendWithParams("game/GetMyRanking", cb, new MyRankData()
		                    , "userid", PlayerData.instance.m_UserId
		                    , "episodeId", episodeId
		                    , "weekly", weekly
		                    , "frienduserIds", frienduserIds
		                    );
	}
	
	/// <summary>
	/// Same parameters and d/w mapping as GetRankingList, on the game/GetFriendRanking endpoint.
	/// </summary>
	public void GetFriendRanking (int page, int episodeId, RankingTableMgr.RankingRewardType type, HttpNetwork.Callback cb)
	{
		this.SendWithParams("game/GetFriendRanking", cb, new RankData()
		                    , "userid", PlayerData.instance.m_UserId
		                    , "rankmode", (int)type == 0 ? "d" : "w"
		                    , "episodeId", episodeId
		                    , "p", page
		                    );
	}

	/// <summary>
	/// Posts to game/GetMyRankingAll, not a path containing "Reward".
	/// </summary>
	public void GetMyRankingRewardAll (string frienduserIds, HttpNetwork.Callback cb)
	{
		this.SendWithParams("game/GetMyRankingAll", cb, new RankingRewardAllData()
		                    , "userid", PlayerData.instance.m_UserId
		                    , "frienduserIds", frienduserIds
		                    );
	}
	
	/// <summary>
	/// Posts to game/RankingRewardAll with only the user id.
	/// </summary>
	public void SendRankingRewardAll (HttpNetwork.Callback cb)
	{
		this.SendWithParams("game/RankingRewardAll", cb, new PrevRankingReward()
		                    , "userid", PlayerData.instance.m_UserId
		                    );
	}
	
	public void InGameRevival (HttpNetwork.Callback cb)
	{
		this.SendWithParams("game/InGameRevival", cb, new InGameRevivalPacket()
		                    , "userid", PlayerData.instance.m_UserId
		                    );
	}
	
	/// <summary>
	/// Sends the item id, randombuycount and count.
	/// </summary>
	public void BuyConsumableItem (int itemId, int randombuycount, int count, HttpNetwork.Callback cb)
	{
		this.SendWithParams("shop/BuyConsumableItem", cb, new BuyItemInfo()
		                    , "userid", PlayerData.instance.m_UserId
		                    , "itemid", itemId
		                    , "randombuycount", randombuycount
		                    , "count", count
		                    );
	}
	
	/// <summary>
	/// rank and rewardtype are strings. rankmode follows the same rule: 0 becomes "d", anything
	/// else becomes "w".
	/// </summary>
	public void RankingReward (string rank, int episodeId, string rewardtype, RankingTableMgr.RankingRewardType type, HttpNetwork.Callback cb)
	{
		this.SendWithParams("game/RankingReward", cb, new RankRweard()
		                    , "userid", PlayerData.instance.m_UserId
		                    , "rank", rank
		                    , "rankmode", (int)type == 0 ? "d" : "w"
		                    , "episodeId", episodeId
		                    , "rewardType", rewardtype
		                    );
	}
	#endregion
	
	
	/// <summary>
	/// The main platform id is sent under mainplatformId.
	/// </summary>
	public void setMailPlatformID (string mainPlatformId, HttpNetwork.Callback cb)
	{
		this.SendWithParams("user/setMailPlatformID", cb, new CommonPacket()
		                    , "userid", PlayerData.instance.m_UserId
		                    , "mainplatformId", mainPlatformId
		                    );
	}

	/// <summary>
	/// buyNumber is sent under the key number, the same key SellMaterial uses.
	/// </summary>
	public void BuyMaterial (int buyItemId, int buyNumber, int priceType, HttpNetwork.Callback cb)
	{
		this.SendWithParams("shop/BuyMaterial", cb, new BuyMaterialInfo()
		                    , "userid", PlayerData.instance.m_UserId
		                    , "buyitemid", buyItemId
		                    , "number", buyNumber
		                    , "pricetype", priceType
		                    );
	}
	
	#region medal shop

	public void MedalStore (HttpNetwork.Callback cb)
	{
		this.SendWithParams("shop/MedalStore", cb, new MedalShopItemData()
		                    , "userid", PlayerData.instance.m_UserId
		                    );
	}

	/// <summary>
	/// Refresh posts to shop/MedalShopRefresh, with the same packet type as MedalStore.
	/// </summary>
	public void MedalShopItemRefresh (HttpNetwork.Callback cb)
	{
		this.SendWithParams("shop/MedalShopRefresh", cb, new MedalShopItemData()
		                    , "userid", PlayerData.instance.m_UserId
		                    );
	}

	public void BuyMedalShop (int medalShopId, HttpNetwork.Callback cb)
	{
		this.SendWithParams("shop/BuyMedalShop", cb, new MedalShopBuyInfo()
		                    , "userid", PlayerData.instance.m_UserId
		                    , "medalshopid", medalShopId
		                    );
	}

	#endregion
	
	#region iap

	// in-app purchase
	public void BuyPurchaseItem (string orderId, string productId, string purchasetoken, string transactionId, string signature, string receipt, int marketType, int passBuy, bool offlineMode, HttpNetwork.Callback cb)
	{
		// A null signature, productId or purchasetoken is replaced with an empty string, so these
		// three are never passed as null. orderId, transactionId and receipt are passed through
		// unchanged, null included.
		if(signature == null)
			signature = string.Empty;
		if(productId == null)
			productId = string.Empty;
		if(purchasetoken == null)
			purchasetoken = string.Empty;

		// The offline branch omits userid entirely. The online branch is identical except that it
		// adds PlayerData's user id first. Both send isofflinemode, so the server also receives
		// the flag itself.
		if(offlineMode)
		{
			this.SendWithParams("shop/BuyPurchaseItem", cb, new IAPInfo()
			                    , "orderid", orderId
			                    , "productid", productId
			                    , "purchasetoken", purchasetoken
			                    , "transactionid", transactionId
			                    , "signature", signature
			                    , "receiptdata", receipt
			                    , "isofflinemode", offlineMode
			                    , "markettype", marketType
			                    , "passBuy", passBuy
			                    );
		}
		else
		{
			this.SendWithParams("shop/BuyPurchaseItem", cb, new IAPInfo()
			                    , "userid", PlayerData.instance.m_UserId
			                    , "orderid", orderId
			                    , "productid", productId
			                    , "purchasetoken", purchasetoken
			                    , "transactionid", transactionId
			                    , "signature", signature
			                    , "receiptdata", receipt
			                    , "isofflinemode", offlineMode
			                    , "markettype", marketType
			                    , "passBuy", passBuy
			                    );
		}
	}
	
	#endregion
	
	public void UserSecession (int isSecession, HttpNetwork.Callback cb)
	{
		// Sends the Kakao user id converted with ToString, the KA header held by the native
		// platform helper, and the isSecession value.
		this.SendWithParams("user/UserSecession", cb, new PlayerDelayQueue ()
		                    , "userid", PlayerData.instance.m_UserId
		                    , "platformid", PlatformHelper.kakaoUserId.ToString()
		                    , "kakaokaheader", NativeHelperContainer.platformHelper._kakaoKAHeader
		                    , "isSecession", isSecession
		                    );
	}

	public void SetReceiveKaKaoMsg (int isAllowToReceive, HttpNetwork.Callback cb)
	{
		// Forwards the caller's int under allowtoreceive.
		this.SendWithParams("game/SetReceiveKaKaoMsg", cb, new ToReceiveKaKaoMagInfo()
		                    , "userid", PlayerData.instance.m_UserId
		                    , "allowtoreceive", isAllowToReceive
		                    );
	}
	
	/// <summary>
	/// The friend ids arrive as one string already joined by the caller.
	/// </summary>
	public void SendKaKaoGameMessage (string sendFriendUserIds, HttpNetwork.Callback cb)
	{
		this.SendWithParams("friend/SendKaKaoGameMessage", cb, new KakaoMessageData()
		                    , "userid", PlayerData.instance.m_UserId
		                    , "frienduserids", sendFriendUserIds
		                    );
	}

	/// <summary>
	/// Posts to game/GetTotalEpisodeBestScore, not an endpoint named like the method.
	/// </summary>
	public void GetMyEpisodeBestScore (HttpNetwork.Callback cb)
	{
		this.SendWithParams("game/GetTotalEpisodeBestScore", cb, new EpisodeBestScore()
		                    , "userid", PlayerData.instance.m_UserId
		                    );
	}

	public void FacebookIdIsChanged (string id, HttpNetwork.Callback cb)
	{
		this.SendWithParams("user/FacebookIdIsChanged", cb, new CommonPacket()
		                    , "userid", PlayerData.instance.m_UserId
		                    , "facebookid", id
		                    );
	}
	/// <summary>
	/// Equip and UnEquip send the same pair of character uid and buddy uid.
	/// </summary>
	public void EquipBuddy (long charUID, long buddyUID, HttpNetwork.Callback cb)
	{
		this.SendWithParams("buddy/EquipBuddy", cb, new BuddyBehaviorinfo()
		                    , "userid", PlayerData.instance.m_UserId
		                    , "CharUID", charUID
		                    , "BuddyUID", buddyUID
		                    );
	}

	public void UnEquipBuddy (long charUID, long buddyUID, HttpNetwork.Callback cb)
	{
		this.SendWithParams("buddy/UnEquipBuddy", cb, new BuddyBehaviorinfo()
		                    , "userid", PlayerData.instance.m_UserId
		                    , "CharUID", charUID
		                    , "BuddyUID", buddyUID
		                    );
	}


	/// <summary>
	/// Sends the character uid, the character id and the buddy uid with the BuddyEvolveInfo packet
	/// type. UnSetImPrinting sends the same three values but uses BuddyBehaviorinfo.
	/// </summary>
	public void SetImPrinting (long charUID, int CharID, long buddyUID, HttpNetwork.Callback cb)
	{
		this.SendWithParams("buddy/SetImPrinting", cb, new BuddyEvolveInfo()
		                    , "userid", PlayerData.instance.m_UserId
		                    , "CharUID", charUID
		                    , "CharID", CharID
		                    , "BuddyUID", buddyUID
		                    );
	}

	public void UnSetImPrinting (long charUID, int CharID, long buddyUID, HttpNetwork.Callback cb)
	{
		this.SendWithParams("buddy/UnSetImPrinting", cb, new BuddyBehaviorinfo()
		                    , "userid", PlayerData.instance.m_UserId
		                    , "CharUID", charUID
		                    , "CharID", CharID
		                    , "BuddyUID", buddyUID
		                    );
	}

	/// <summary>
	/// EvolveBuddy, DownEvolveBuddy, CancelEvolveBuddy and DirectEvolveBuddy share this shape: only
	/// the buddy uid, with BuddyEvolveInfo.
	/// </summary>
	public void EvolveBuddy (long buddyUID, HttpNetwork.Callback cb)
	{
		this.SendWithParams("buddy/EvolveBuddy", cb, new BuddyEvolveInfo()
		                    , "userid", PlayerData.instance.m_UserId
		                    , "BuddyUID", buddyUID
		                    );
	}


	public void DownEvolveBuddy (long buddyUID, HttpNetwork.Callback cb)
	{
		this.SendWithParams("buddy/DownEvolveBuddy", cb, new BuddyEvolveInfo()
		                    , "userid", PlayerData.instance.m_UserId
		                    , "BuddyUID", buddyUID
		                    );
	}

	public void CancelEvolveBuddy (long buddyUID, HttpNetwork.Callback cb)
	{
		this.SendWithParams("buddy/CancelEvolveBuddy", cb, new BuddyEvolveInfo()
		                    , "userid", PlayerData.instance.m_UserId
		                    , "BuddyUID", buddyUID
		                    );
	}

	public void DirectEvolveBuddy (long buddyUID, HttpNetwork.Callback cb)
	{
		this.SendWithParams("buddy/DirectEvolveBuddy", cb, new BuddyEvolveInfo()
		                    , "userid", PlayerData.instance.m_UserId
		                    , "BuddyUID", buddyUID
		                    );
	}
	public void GetCashCoin (HttpNetwork.Callback cb)
	{
		this.SendWithParams("user/GetCashCoin", cb, new CashCoinInfo()
		                    , "userid", PlayerData.instance.m_UserId
		                    );
	}

	/// <summary>
	/// Can be sent before login. clientid comes from ServerManager, and userid falls back to 0.
	/// </summary>
	public void SendErrorLog (string pastlogString, string logString, string stackTrace, int type, string stage, HttpNetwork.Callback cb)
	{
		int userId = 0;
		string clientId = GetClientID();
		// Only a positive id is copied. Zero or a negative m_UserId such as -1 is reported as 0.
		if(PlayerData.instance.m_UserId > 0)
			userId = PlayerData.instance.m_UserId;

		this.SendWithParams("user/insertNewErrorLog", cb, new CommonPacket()
		                    , "clientid", clientId
		                    , "pastlogString", pastlogString
		                    , "logstring", logString
		                    , "stacktrace", stackTrace
		                    , "type", type
		                    , "userid", userId
		                    , "stage", stage
		                    );
	}

	public void DeleteQuest (int questId, HttpNetwork.Callback cb)
	{
		this.SendWithParams("quest/DeleteQuest", cb, new CommonPacket()
		                    , "userid", PlayerData.instance.m_UserId
		                    , "questid", questId
		                    );
	}

	public void UpdateUserData (long Coin, int Cash, int Stemina, HttpNetwork.Callback cb)
	{
		// Coin is a long while Cash is an int, and Stemina goes under the correctly spelled key
		// stamina.
		this.SendWithParams("user/UpdateUserData_ForAdminHelper", cb, new CommonPacket()
		                    , "userid", PlayerData.instance.m_UserId
		                    , "coin", Coin
		                    , "cash", Cash
		                    , "stamina", Stemina
		                    );
	}

	public void UserSendMail (int itemid, int value, HttpNetwork.Callback cb)
	{
		// Sends an item id and a value under the mail/userSendMail endpoint.
		this.SendWithParams("mail/userSendMail", cb, new CommonPacket()
		                    , "userid", PlayerData.instance.m_UserId
		                    , "itemid", itemid
		                    , "value", value
		                    );
	}

	public void GetAllPieceOfCharacter100 (HttpNetwork.Callback cb)
	{
		this.SendWithParams("item/GetAllPieceOfCharacter100", cb, new CommonPacket()
						    , "userid", PlayerData.instance.m_UserId
		                    );
	}

	public void GetAllTreasure (HttpNetwork.Callback cb)
	{
		this.SendWithParams("item/GetAllTreasure", cb, new CommonPacket()
						    , "userid", PlayerData.instance.m_UserId
						    );
	}

	public void CheckUserCode (HttpNetwork.Callback cb)
	{
		this.SendWithParams("user/CheckUserCode", cb, new CommonPacket()
						    , "userid", PlayerData.instance.m_UserId
						    );
	}

	// 광고 시작 체크
	public void AdStart (int type, HttpNetwork.Callback cb)
	{
		// Sends the caller's type; AdEnd also takes a type.
		this.SendWithParams("ad/StartAD", cb, new CommonPacket()
						    , "userid", PlayerData.instance.m_UserId
							, "type", type
						    );
	}

	// 광고 리턴
	public void AdEnd (string uid, int type, HttpNetwork.Callback cb)
	{
		// Sends PlayerData.instance.m_ServerAdStartTime under time, read at the moment of this
		// call. uid is passed as a string.
		this.SendWithParams("ad/EndAd", cb, new CommonPacket()
						    , "userid", PlayerData.instance.m_UserId
							, "uid", uid
							, "type", type
							, "time", PlayerData.instance.m_ServerAdStartTime
						    );
	}

	#region UnitTesting
	public void DeleteOldAccountForUnitTesting (HttpNetwork.Callback cb)
	{
		// Uses the LoginInfo packet type and sends only the user id.
		this.SendWithParams("user/deleteOldAccountForUnitTesting", cb, new LoginInfo()
						    , "userid", PlayerData.instance.m_UserId
						    );
	}
	#endregion
}
