/*
 * Bridges the player's local state and the game server: each public method sends one request
 * through ServerManager.Network, and its reply callback copies the returned packet into the
 * PlayerData singleton and related managers before handing the packet to the caller's OnResult.
 * Most requests raise the Server-layer loading indicator before sending and lower it inside the
 * callback, and most failures go to PlayerDataMgr.NetworkErrorMsg. Most successful replies end in
 * CommonPacketHandler, which uses reflection to read optional currency, stamina and time fields,
 * so any reply type that declares them refreshes those values. The private SyncTo helpers at the
 * bottom hold the per-collection copy logic shared by login and by the individual requests. Login
 * also resets per-session state, such as the QuestRenewal preference that GetQuestList checks
 * later.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using System.Linq;
using System;
using System.Reflection;

using RennoTro;
using ZenvoMex;

/// <summary>
/// Implements the AbstractPlayerDataStream request API against the live server. The class has no
/// instance fields of its own, only constants, so every result lands in shared singletons such as
/// PlayerData.instance, ServerManager.instance and the table managers.
/// </summary>
public class Server_PlayerDataStream : AbstractPlayerDataStream
{
    #region Consts
    /// <summary>
    /// Names of public packet fields that CommonPacketHandler looks up by reflection. A value is
    /// read only when the reply's concrete packet class declares a public field with exactly this
    /// case-sensitive name, so renaming a packet field silently stops that value from syncing.
    /// </summary>
    private const string STR_COIN = "ci";
    private const string STR_CASH = "cs";
    private const string STR_SOCIAL_POINT = "sp";
    private const string STR_STAMINA = "st";
    /// <summary>
    /// The field matched by this name is read as an int and drives both the rebuild of the stamina
    /// timer and the stamina push schedule in CommonPacketHandler.
    /// </summary>
    private const string STR_STAMINA_TIME_SECONDS = "sts";
    private const string STR_MEDAL_SHOP_TIME = "mst";
    /// <summary>
    /// The field matched by this name is unboxed straight into a DateTime, so the packet must
    /// declare it with exactly that type.
    /// </summary>
    private const string STR_SERVER_DATE_TIME = "sdt";
    #endregion
    #region Handler
    /// <summary>
    /// Final step for most successful replies. When ERROR is 0 it looks up each optional field
    /// named by the constants above on the packet's runtime type, writes every field that is
    /// present into PlayerData, and then invokes resultCallback with success set to whether ERROR
    /// is 0. Each value is unboxed with a direct cast, so the declared field types must match
    /// exactly: long for coin and cash, int for the next five, DateTime for server time. Any other
    /// type throws InvalidCastException before the callback is reached.
    /// </summary>
    public void CommonPacketHandler(HttpNetwork.Packet p, AbstractPlayerDataStream.OnResult resultCallback)
    {
        // On a nonzero ERROR no field is read, but the callback at the end still runs, with false.
        if (p.ERROR == 0)
        {
            {
                // The lookup runs on p.GetType(), the concrete reply class rather than
                // HttpNetwork.Packet, so any subclass that declares the field is picked up without
                // changes here. A missing field gives null and leaves the stored value untouched.
                FieldInfo item = p.GetType().GetField(STR_COIN);

                if (item != null)
                {
                    PlayerData.instance.Coin = (long)item.GetValue(p);
                }
            }
            {
                FieldInfo item = p.GetType().GetField(STR_CASH);

                if (item != null)
                {
                    PlayerData.instance.Cash = (long)item.GetValue(p);
                }
            }
            {
                FieldInfo item = p.GetType().GetField(STR_SOCIAL_POINT);

                if (item != null)
                {
                    // BuyShopInfo and FriendList replies also carry an sp member that their own
                    // handlers write into m_SocialPoint before calling here. When that member is a
                    // public field, this block writes the same value a second time.
                    PlayerData.instance.m_SocialPoint = (int)item.GetValue(p);
                }
            }
            {
                FieldInfo item = p.GetType().GetField(STR_STAMINA);
                if (item != null)
                {
                    PlayerData.instance.Stamina = (int)item.GetValue(p);
                }
            }
            {
                FieldInfo item = p.GetType().GetField(STR_STAMINA_TIME_SECONDS);
                if (item != null)
                {
                    // The server's seconds value is stored first. A value of 0 skips the timer
                    // rebuild and the push scheduling below.
                    PlayerData.instance.m_StaminaTimeSeconds = (int)item.GetValue(p);

                    if (PlayerData.instance.m_StaminaTimeSeconds != 0)
                    {
                        // The config value is multiplied by 60 to get the per-point recharge
                        // interval in seconds; for example, a config value of 5 gives an interval
                        // of 300.
                        int interval = ConfigTableMgr.instance.GetConfigData("StaminaChargingTime") * 60;
                        // Back-dates m_StaminaTime to now minus the interval plus the server
                        // seconds. With an interval of 300 and a server value of 120,
                        // m_StaminaTime becomes now minus 180 seconds.
                        PlayerData.instance.m_StaminaTime = DateTime.Now.AddSeconds(-interval + PlayerData.instance.m_StaminaTimeSeconds);

                        int nMaxStamina = ConfigTableMgr.instance.GetConfigData("RechargeableMaxStamina");
                        // A push is scheduled only while stamina is below the rechargeable cap and
                        // the local stamina push flag is on. CheckLogin forces that flag off for
                        // players under the minimum age before this handler runs, so those players
                        // skip this branch after login.
                        if (PlayerData.instance.Stamina < nMaxStamina && PlayerData.instance.LocalPushStamina)
                        {
                            // Delay until stamina is full: the server seconds plus one full
                            // interval for each further missing point beyond the one in progress.
                            // Example: cap 10, stamina 7, 120 seconds and an interval of 300 give
                            // 120 + (10 - 1 - 7) * 300 = 720 seconds.
                            int timeSec = (PlayerData.instance.m_StaminaTimeSeconds + (nMaxStamina - 1 - PlayerData.instance.Stamina) * interval);
                            // The push helper is tested before use, so scheduling is skipped when
                            // no helper is available.
                            if (NativeHelperContainer.pushHelper)
                            {
                                // The notification uses PushHelper.PushId.UseStamina, the same id
                                // that CheckLogin cancels for under-age players and that
                                // EnterLobby's cancel-all clears.
                                NativeHelperContainer.pushHelper.CreateScheduledNotifications(timeSec, GameDefine.AppName, LocalizationMgr.GetMessage(11900), PushHelper.PushId.UseStamina, null, GameDefine.UTNotificationProfile);
                            }
                        }
                    }
                }
            }
            {
                FieldInfo item = p.GetType().GetField(STR_MEDAL_SHOP_TIME);
                if (item != null)
                {
                    PlayerData.instance.m_MedalShopTime = (int)item.GetValue(p);
                }
            }
            {
                FieldInfo item = p.GetType().GetField(STR_SERVER_DATE_TIME);

                if (item != null)
                {
                    // This is the only DateTime field in the set; its type must match exactly for
                    // the unboxing cast to succeed.
                    PlayerData.instance.m_ServerDateTime = (DateTime)item.GetValue(p);
                }
            }
        }

        // Runs whether or not ERROR is 0, but most callers reach this handler only on success, so
        // they receive true. A null callback is tolerated here, unlike the direct resultFunc calls
        // elsewhere in this class.
        if (resultCallback != null)
            resultCallback.Invoke(p, (p.ERROR == 0) ? true : false);
    }
    #endregion
    #region Req Func
        #region < 공용 Func >
            #region connectinit
                /// <summary>
                /// First handshake with the server, sending the build's market code and the given
                /// hash. On success it applies the server's settings through SyncToConnectInit and
                /// reports true. This method never touches the loading indicator.
                /// </summary>
                public override void ConnectInit(string hash, OnResult resultFunc)
                {
                    ServerManager.Network.ConnectInit(getMarketType(), hash, (HttpNetwork.Packet p) =>
                    {
                        if (p.ERROR == 0)
                        {
                            // The reply must be a ConnectInitInfo. Otherwise the as-cast yields
                            // null and SyncToConnectInit throws on its first field access.
                            CustomNetwork.ConnectInitInfo info = p as CustomNetwork.ConnectInitInfo;

                            SyncToConnectInit(info);
                            // resultFunc is invoked directly rather than through
                            // CommonPacketHandler, so no currency or stamina fields are read from
                            // this reply.
                            resultFunc(p, true);
                        }
                        else
                        {
                            // Any failure ends the app. The one-button popup's callback calls
                            // Application.Quit whatever string it receives, and resultFunc is not
                            // invoked on this path.
                            StageMgr.instance.OpenPopup("StageBasicPopup", UTIL.Hash(
                                "Type", "OneBtn"
                                , "Text", GameDefine.PopupErrorTextWhenCantConnectServer),
                                (string str) => { Application.Quit(); });
                        }
                    });
                }
            #endregion
            #region CheckLogin
                /// <summary>
                /// Logs in with a platform id and sends the device push id, the device nickname,
                /// the market code and the event-push flag. On success SyncToLogin loads the whole
                /// player state from the LoginInfo reply, and CommonPacketHandler then applies the
                /// reflected fields and calls back.
                /// </summary>
                public override void CheckLogin(string platformId, OnResult resultFunc)
                {
                    StageMgr.instance.SetLoadingIndicator(true, StageMgr.LoadingIndicatorLayer.Server);

                    string pushString = NativeHelperContainer.pushHelper.GetPushId();
                    string deviceNickname = NativeHelperContainer.platformHelper.GetNickname();

                    // An unset key returns PlayerPrefs' default of 0, which is then compared with
                    // GameDefine.CheckMinAge like any stored age.
                    int iPlayerAge = PlayerPrefs.GetInt("Player_Age");

                    // Below the minimum age, all three push flags are turned off and the
                    // FreeDrawTreasure, FreeDrawCharacter and UseStamina notifications are
                    // cancelled. This happens before the login request is built.
                    if (iPlayerAge < GameDefine.CheckMinAge)
                    {
                        // 푸시를 보내지 않기 위해 강제로 Off 시켜줌
                        if (PlayerData.instance.LocalPushStamina)
                        {
                            PlayerData.instance.LocalPushStamina = false;
                        }
                        if (PlayerData.instance.LocalPushFreeDraw)
                        {
                            PlayerData.instance.LocalPushFreeDraw = false;
                        }
                        if (PlayerData.instance.EventPush)
                        {
                            PlayerData.instance.EventPush = false;
                        }

                        NativeHelperContainer.pushHelper.CancelScheduleNotification(PushHelper.PushId.FreeDrawTreasure);
                        NativeHelperContainer.pushHelper.CancelScheduleNotification(PushHelper.PushId.FreeDrawCharacter);
                        NativeHelperContainer.pushHelper.CancelScheduleNotification(PushHelper.PushId.UseStamina);
                    }

                    // The flag is read after the age check, so a flag that was just forced off
                    // reaches the server as 0.
                    int iEventPush = PlayerData.instance.EventPush ? 1 : 0;
                    ServerManager.Network.CheckLogin(platformId, getMarketType(), pushString, iEventPush, deviceNickname,
                    (HttpNetwork.Packet p) =>
                    {
                        // The indicator is lowered before the ERROR check, so it is already gone
                        // while SyncToLogin, the callback or the error message runs.
                        StageMgr.instance.SetLoadingIndicator(false, StageMgr.LoadingIndicatorLayer.Server);
                        if (p.ERROR == 0)
                        {
                            CustomNetwork.LoginInfo login = p as CustomNetwork.LoginInfo;

                            SyncToLogin(login);
                            CommonPacketHandler(p, resultFunc);
                        }
                        else
                        {
                            // resultFunc is passed to PlayerDataMgr.NetworkErrorMsg, which takes
                            // over reporting the failure to the caller.
                            PlayerDataMgr.instance.NetworkErrorMsg(p.ERROR, resultFunc);
                        }
                    });
                }
            #endregion
            #region LoginWithKakao
                /// <summary>
                /// Follows the same login flow as CheckLogin but authenticates with the given user
                /// id and access token, and skips the age-based push shutdown. After SyncToLogin, a
                /// non-empty KakaoUserId triggers two chained platform friend-list refreshes before
                /// the reply is handed on.
                /// </summary>
                public override void LoginWithKakao(string KakaoUserId, string kakaoAccessToken, OnResult resultFunc)
                {
                    StageMgr.instance.SetLoadingIndicator(true, StageMgr.LoadingIndicatorLayer.Server);

                    string pushString = NativeHelperContainer.pushHelper.GetPushId();
                    string deviceNickname = string.Empty;

                    deviceNickname = NativeHelperContainer.platformHelper.GetNickname();

                    int iEventPush = PlayerData.instance.EventPush ? 1 : 0;
                    ServerManager.Network.LoginWithKakao(KakaoUserId, kakaoAccessToken, getMarketType(), pushString, iEventPush, deviceNickname,
                    (HttpNetwork.Packet p) =>
                    {
                        StageMgr.instance.SetLoadingIndicator(false, StageMgr.LoadingIndicatorLayer.Server);
                        if (p.ERROR == 0)
                        {
                            CustomNetwork.LoginInfo login = p as CustomNetwork.LoginInfo;

                            SyncToLogin(login);

                            // A null or empty user id skips both friend-list refreshes and goes
                            // straight to CommonPacketHandler.
                            if (string.IsNullOrEmpty(KakaoUserId) == false)
                            {
                                // The Whole friend list is fetched first, and the Registered list
                                // only inside its success callback. CommonPacketHandler, and with
                                // it resultFunc, runs only after both report success.
                                PlayerData.instance.UpdatePlatformFriendList(new Action<bool>((bool success) =>
                                {
                                    if (success)
                                    {
                                        PlayerData.instance.UpdatePlatformFriendList(new Action<bool>((bool success2) =>
                                        {
                                            if (success2)
                                            {
                                                CommonPacketHandler(p, resultFunc);
                                            }
                                        }), PlatformHelper.KakaoFriendsType.Registered);
                                    }
                                }), PlatformHelper.KakaoFriendsType.Whole);
                            }
                            else
                            {
                                CommonPacketHandler(p, resultFunc);
                            }
                        }
                        else
                        {
                            PlayerDataMgr.instance.NetworkErrorMsg(p.ERROR, resultFunc);
                        }
                    });
                }
            #endregion
            #region SelectPlatformAccount
                /// <summary>
                /// Asks the server to switch the account using the current client id, the main
                /// platform id and the new client id. On success only CommonPacketHandler's
                /// reflected fields are applied; SyncToLogin is not run for this reply.
                /// </summary>
                public override void SelectPlatformAccount(string clientid, string mainPlatformId, string newclientid, OnResult resultFunc)
                {
                    StageMgr.instance.SetLoadingIndicator(true, StageMgr.LoadingIndicatorLayer.Server);

                    ServerManager.Network.SelectPlatformAccount(clientid, mainPlatformId, newclientid, (HttpNetwork.Packet p) =>
                    {
                        StageMgr.instance.SetLoadingIndicator(false, StageMgr.LoadingIndicatorLayer.Server);
                        if (p.ERROR == 0)
                        {
                            CustomNetwork.LoginInfo login = p as CustomNetwork.LoginInfo;
                            CommonPacketHandler(p, resultFunc);
                        }
                        else
                        {
                            PlayerDataMgr.instance.NetworkErrorMsg(p.ERROR, resultFunc);
                        }
                    });
                }
            #endregion
        #endregion
        #region < 게임 Func >
            #region gamestart
                /// <summary>
                /// Starts a run with the chosen mode, episode, character and consumed items. Only
                /// the reflected fields of the GAMESTART reply reach PlayerData, through
                /// CommonPacketHandler.
                /// </summary>
                public override void GameStart(int gameMode, int episodeID, int characterID, List<OngoingGameData.ItemInfo> useitems, OnResult resultFunc)
                {
                    ServerManager.Network.GameStart(gameMode, episodeID, characterID, useitems, (HttpNetwork.Packet p) =>
                    {
                        StageMgr.instance.SetLoadingIndicator(false, StageMgr.LoadingIndicatorLayer.Server);
                        if (p.ERROR == 0)
                        {
                            CustomNetwork.GAMESTART gameStart = p as CustomNetwork.GAMESTART;
                            CommonPacketHandler(gameStart, resultFunc);
                        }
                        else
                        {
                            PlayerDataMgr.instance.NetworkErrorMsg(p.ERROR, resultFunc);
                        }
                    });
                }
            #endregion
            #region gameResult
                /// <summary>
                /// Reports a finished run. The enhance levels and evolve flags of the equipped
                /// treasures are flattened into two comma-separated lists, and PlayerData converts
                /// the friend ids and the equipped treasure ids into strings. All of this goes to
                /// the server together with the current PlayerLevel and the playtime. On success,
                /// level, exp, random booster, consumables, treasures, materials, best score and
                /// friend ranks are refreshed before the callback.
                /// </summary>
                public override void GameResult(long playerCode, string dbDateName, float playtime, long score, long coin, string chooseCharacter, string relayingCharacter, string relayBuddy, List<OngoingGameData.ItemInfo> useItems, List<OngoingGameData.ItemInfo> resultItems, int userandomitem, int playerExp, int characterExp, int episodeId, List<PlayerData.UserFriend> friendusers, int distance, OnResult resultFunc)
                {
                    // Unlike most requests, the indicator is lowered separately in each branch
                    // below, so on Kakao builds it stays up across the extra friend-list fetch.
                    StageMgr.instance.SetLoadingIndicator(true, StageMgr.LoadingIndicatorLayer.Server);

                    List<PlayerData.UserTreasureItem> userTreasurelist = PlayerData.instance.GetEquipUserTreasureList();
                    string enhanceString = string.Empty;
                    string evolveString = string.Empty;
                    // Builds two parallel lists in equip-list order. Two treasures with
                    // EnhanceLevel 3 and 5 give an enhanceString of "3,5", and evolveString holds
                    // each IsEvolve value's ToString text in the same positions. An empty equip
                    // list sends two empty strings.
                    for (int i = 0; i < userTreasurelist.Count; i++)
                    {
                        enhanceString += userTreasurelist[i].EnhanceLevel.ToString();
                        evolveString += userTreasurelist[i].IsEvolve.ToString();
                        // A separator is appended after every entry except the last, so neither
                        // list ends with a comma.
                        if (i < userTreasurelist.Count - 1)
                        {
                            enhanceString += ",";
                            evolveString += ",";
                        }
                    }
         
                    string friendIdString = PlayerData.instance.ConvertFriendIdToString(friendusers);
                    string equipString = PlayerData.instance.ConvertEquipTreasureIdToString(PlayerData.instance.GetEquipUserTreasureList());
                    ServerManager.Network.GameResult(playerCode, dbDateName, score, coin, chooseCharacter, relayingCharacter, relayBuddy, useItems, resultItems, userandomitem, playerExp, characterExp, episodeId, friendIdString, distance, equipString, enhanceString, evolveString, PlayerData.instance.PlayerLevel, playtime,
                    (HttpNetwork.Packet p) =>
                    {
                        if (p.ERROR == 0)
                        {
                            // No null check follows, so the reply must be a GAMERESULT or the next
                            // line throws.
                            CustomNetwork.GAMERESULT gameResult = p as CustomNetwork.GAMERESULT;

                            // Level and exp are taken from the server's reply, replacing the
                            // values the run was reported with.
                            PlayerData.instance.PlayerLevel = gameResult.playerlevel;
                            PlayerData.instance.PlayerExp = gameResult.playerexp;
                            PlayerData.instance.m_RandomBooster = gameResult.randombooster;

                            SyncToConsumable(gameResult.consumableItemList);
                            SyncToTreasure(gameResult.treasurelist);
                            SyncToMaterial(gameResult.materiallist);
                            // Only the first best-score entry is applied. A null or empty array
                            // leaves the stored best score alone.
                            if (gameResult.myepisodebestscore != null && gameResult.myepisodebestscore.Length > 0)
                            {
                                SyncToEpisodeBestScore(gameResult.myepisodebestscore[0]);
                            }

                            // Friend ranks from the result are added only when the array has
                            // entries.
                            if (gameResult.platformfriendranklist != null && gameResult.platformfriendranklist.Length > 0)
                            {
                                PlayerData.instance.AddFriendRanks(gameResult.platformfriendranklist);
                            }

                            // Kakao builds also refresh page 1 of the friend list and finish
                            // inside that fetch's callback. The indicator is lowered and
                            // CommonPacketHandler runs only when that fetch reports success.
                            if (GameDefine.BuildType == GameDefine.eBuildType.Korea_Kakao)
                            {
                                PlayerDataMgr.instance.GetFriendList((HttpNetwork.Packet p2, bool success) =>
                                {
                                    if (success)
                                    {
                                        StageMgr.instance.SetLoadingIndicator(false, StageMgr.LoadingIndicatorLayer.Server);
                                        CommonPacketHandler(p, resultFunc);
                                    }
                                }, 1);
                            }
                            else
                            {
                                StageMgr.instance.SetLoadingIndicator(false, StageMgr.LoadingIndicatorLayer.Server);
                                CommonPacketHandler(p, resultFunc);
                            }
                        }
                        else
                        {
                            StageMgr.instance.SetLoadingIndicator(false, StageMgr.LoadingIndicatorLayer.Server);
                            PlayerDataMgr.instance.NetworkErrorMsg(p.ERROR, resultFunc);
                        }
                    });
                }
            #endregion
            #region getCharacterList
                /// <summary>
                /// Fetches the character list and replaces the local character items. The ITEMLIST
                /// overload of SyncToItem skips the sync when the cast yields null.
                /// </summary>
                public override void GetCharacterList(OnResult resultFunc)
                {
                    StageMgr.instance.SetLoadingIndicator(true, StageMgr.LoadingIndicatorLayer.Server);
                    ServerManager.Network.GetCharacterList((HttpNetwork.Packet p) =>
                    {
                        StageMgr.instance.SetLoadingIndicator(false, StageMgr.LoadingIndicatorLayer.Server);
                        if (p.ERROR == 0)
                        {
                            CustomNetwork.ITEMLIST itemList = p as CustomNetwork.ITEMLIST;

                            SyncToItem(itemList, ItemTableMgr.ItemInfo_ItemType.Character);

                            CommonPacketHandler(p, resultFunc);
                        }
                        else
                        {
                            PlayerDataMgr.instance.NetworkErrorMsg(p.ERROR, resultFunc);
                        }
                    });
                }
            #endregion
            #region getCharacterSkillList
                /// <summary>
                /// Performs the same refresh as GetCharacterList, then reapplies the current main
                /// character together with the reply's RelayCharacterId so that the relay list is
                /// rebuilt from the server.
                /// </summary>
                public override void GetCharacterSkillList(OnResult resultFunc)
                {
                    StageMgr.instance.SetLoadingIndicator(true, StageMgr.LoadingIndicatorLayer.Server);

                    ServerManager.Network.GetCharacterSkillList((HttpNetwork.Packet p) =>
                    {
                        StageMgr.instance.SetLoadingIndicator(false, StageMgr.LoadingIndicatorLayer.Server);
                        if (p.ERROR == 0)
                        {
                            CustomNetwork.ITEMLIST itemList = p as CustomNetwork.ITEMLIST;

                            SyncToItem(itemList, ItemTableMgr.ItemInfo_ItemType.Character);
                            // Passing PlayerData's own m_CurCharacterUID keeps the main character
                            // as it is. SyncToCharacterId then changes only the relay list, and
                            // leaves it alone for an empty string or "0".
                            SyncToCharacterId(PlayerData.instance.m_CurCharacterUID, itemList.RelayCharacterId);

                            CommonPacketHandler(p, resultFunc);
                        }
                        else
                        {
                            PlayerDataMgr.instance.NetworkErrorMsg(p.ERROR, resultFunc);
                        }
                    });
                }
            #endregion
            #region choiceCharacter
                /// <summary>
                /// Sets the main and relay characters on the server.
                /// </summary>
                public override void ChoiceCharacter(long characterUID, int characterID, string relayCharacterID, OnResult resultFunc)
                {
                    StageMgr.instance.SetLoadingIndicator(true, StageMgr.LoadingIndicatorLayer.Server);

                    ServerManager.Network.ChoiceCharacter(characterUID, characterID, relayCharacterID, (HttpNetwork.Packet p) =>
                    {
                        StageMgr.instance.SetLoadingIndicator(false, StageMgr.LoadingIndicatorLayer.Server);
                        if (p.ERROR == 0)
                        {
                            CustomNetwork.ChoiceCharacterInfo choiceCharacterInfo = p as CustomNetwork.ChoiceCharacterInfo;
                            // The reply's characteruid and relaycharacterids are applied locally,
                            // not the arguments. A uid of 0 in the reply is rejected by
                            // SyncToCharacterId and leaves the selection unchanged.
                            SyncToCharacterId(choiceCharacterInfo.characteruid, choiceCharacterInfo.relaycharacterids);
                            

                            CommonPacketHandler(p, resultFunc);
                        }
                        else
                        {
                            PlayerDataMgr.instance.NetworkErrorMsg(p.ERROR, resultFunc);
                        }
                    });
                }
            #endregion
            #region breakLimitCharacter
                /// <summary>
                /// Sends the break-limit request for one character and resyncs the whole character
                /// list from the returned ITEMLIST.
                /// </summary>
                public override void CharacterBreakLimit(long characterUID, int characterID, OnResult resultFunc)
                {
                    StageMgr.instance.SetLoadingIndicator(true, StageMgr.LoadingIndicatorLayer.Server);

                    ServerManager.Network.CharacterBreakLimit(characterUID, characterID, (HttpNetwork.Packet p) =>
                    {
                        StageMgr.instance.SetLoadingIndicator(false, StageMgr.LoadingIndicatorLayer.Server);
                        if (p.ERROR == 0)
                        {
                            CustomNetwork.ITEMLIST itemList = p as CustomNetwork.ITEMLIST;
                            SyncToItem(itemList, ItemTableMgr.ItemInfo_ItemType.Character);

                            CommonPacketHandler(p, resultFunc);
                        }
                        else
                        {
                            PlayerDataMgr.instance.NetworkErrorMsg(p.ERROR, resultFunc);
                        }
                    });
                }
            #endregion 
            #region buyCharacter
                /// <summary>
                /// Buys a character with the given price type. The reply's list replaces the
                /// character items, the relay ids are reapplied to the current main character, and
                /// materials are synced only when the reply carries a material list.
                /// </summary>
                public override void BuyCharacter(int characterID, int priceType, OnResult resultFunc)
                {
                    StageMgr.instance.SetLoadingIndicator(true, StageMgr.LoadingIndicatorLayer.Server);

                    ServerManager.Network.BuyCharacter(characterID, priceType, (HttpNetwork.Packet p) =>
                    {
                        StageMgr.instance.SetLoadingIndicator(false, StageMgr.LoadingIndicatorLayer.Server);
                        if (p.ERROR == 0)
                        {
                            CustomNetwork.CharacterDataInfo characterDataInfo = p as CustomNetwork.CharacterDataInfo;
                            SyncToItem(characterDataInfo.list, ItemTableMgr.ItemInfo_ItemType.Character);
                            SyncToCharacterId(PlayerData.instance.m_CurCharacterUID, characterDataInfo.RelayCharacterId);
                            // A null materiallist leaves the local materials untouched instead of
                            // being passed to SyncUserItem.
                            if (characterDataInfo.materiallist != null)
                            {
                                SyncToMaterial(characterDataInfo.materiallist);
                            }
                            CommonPacketHandler(p, resultFunc);
                        }
                        else
                        {
                            PlayerDataMgr.instance.NetworkErrorMsg(p.ERROR, resultFunc);
                        }
                    });
                }
            #endregion
            #region evolveCharacter
                /// <summary>
                /// Evolves a character with the given price type and resyncs the character list
                /// from the returned ITEMLIST.
                /// </summary>
                public override void EvolveCharacter(long characterUID, int priceType, OnResult resultFunc)
                {
                    StageMgr.instance.SetLoadingIndicator(true, StageMgr.LoadingIndicatorLayer.Server);

                    ServerManager.Network.EvolveCharacter(characterUID, priceType, (HttpNetwork.Packet p) =>
                    {
                        StageMgr.instance.SetLoadingIndicator(false, StageMgr.LoadingIndicatorLayer.Server);
                        if (p.ERROR == 0)
                        {
                            CustomNetwork.ITEMLIST itemList = p as CustomNetwork.ITEMLIST;
                            SyncToItem(itemList, ItemTableMgr.ItemInfo_ItemType.Character);
                            CommonPacketHandler(p, resultFunc);
                        }
                        else
                        {
                            PlayerDataMgr.instance.NetworkErrorMsg(p.ERROR, resultFunc);
                        }
                    });
                }
            #endregion
            #region enhanceCharacterSkill
                /// <summary>
                /// Handles the reply the same way as BuyCharacter but without the relay step: the
                /// character list is synced first, then materials when the reply includes them.
                /// </summary>
                public override void EnhanceCharacterSkill(long characterUID, int skillAbilityid, int priceType, OnResult resultFunc)
                {
                    StageMgr.instance.SetLoadingIndicator(true, StageMgr.LoadingIndicatorLayer.Server);

                    ServerManager.Network.EnhanceCharacterSkill(characterUID, skillAbilityid, priceType, (HttpNetwork.Packet p) =>
                    {
                        StageMgr.instance.SetLoadingIndicator(false, StageMgr.LoadingIndicatorLayer.Server);
                        if (p.ERROR == 0)
                        {
                            CustomNetwork.CharacterDataInfo characterDataInfo = p as CustomNetwork.CharacterDataInfo;
                            SyncToItem(characterDataInfo.list, ItemTableMgr.ItemInfo_ItemType.Character);
                            if (characterDataInfo.materiallist != null)
                            {
                                SyncToMaterial(characterDataInfo.materiallist);
                            }
                            CommonPacketHandler(p, resultFunc);
                        }
                        else
                        {
                            PlayerDataMgr.instance.NetworkErrorMsg(p.ERROR, resultFunc);
                        }
                    });
                }
            #endregion
            #region useCharacterExpItem
                /// <summary>
                /// Spends useCount of one exp item on a character. The reply carries both the
                /// character list and the consumables, and both are synced so the spent item count
                /// follows the server.
                /// </summary>
                public override void UseCharacterExpItem(long characterUID, int itemID, long expItemUID, int useCount, OnResult resultFunc)
                {
                    StageMgr.instance.SetLoadingIndicator(true, StageMgr.LoadingIndicatorLayer.Server);

                    ServerManager.Network.UseCharacterExpItem(characterUID, itemID, expItemUID, useCount, (HttpNetwork.Packet p) =>
                    {
                        StageMgr.instance.SetLoadingIndicator(false, StageMgr.LoadingIndicatorLayer.Server);
                        if (p.ERROR == 0)
                        {
                            CustomNetwork.UseCharacterExpItemInfo useCharacterExpItemInfo = p as CustomNetwork.UseCharacterExpItemInfo;
                            SyncToItem(useCharacterExpItemInfo.list, ItemTableMgr.ItemInfo_ItemType.Character);
                            SyncToConsumable(useCharacterExpItemInfo.consumableItemList);
                            CommonPacketHandler(p, resultFunc);
                        }
                        else
                        {
                            PlayerDataMgr.instance.NetworkErrorMsg(p.ERROR, resultFunc);
                        }
                    });
                }
            #endregion
        #endregion
        #region < 유물 Func >
            #region getTreasureList
                /// <summary>
                /// Reloads all treasures. SyncToTreasure updates both the item list and the equip
                /// state from the same array.
                /// </summary>
                public override void GetTreasureList(OnResult resultFunc)
                {
                    StageMgr.instance.SetLoadingIndicator(true, StageMgr.LoadingIndicatorLayer.Server);
                    ServerManager.Network.GetTreasureList((HttpNetwork.Packet p) =>
                    {
                        StageMgr.instance.SetLoadingIndicator(false, StageMgr.LoadingIndicatorLayer.Server);
                        if (p.ERROR == 0)
                        {
                            CustomNetwork.ITEMLIST itemList = p as CustomNetwork.ITEMLIST;
                            SyncToTreasure(itemList.list);

                            CommonPacketHandler(p, resultFunc);
                        }
                        else
                        {
                            PlayerDataMgr.instance.NetworkErrorMsg(p.ERROR, resultFunc);
                        }
                    });
                }
            #endregion
            #region sellTreasure
                /// <summary>
                /// Sells one treasure identified by uid and item id. The returned list is then
                /// synced as the full treasure list.
                /// </summary>
                public override void SellTreasure(long uid, int itemid, OnResult resultFunc)
                {
                    StageMgr.instance.SetLoadingIndicator(true, StageMgr.LoadingIndicatorLayer.Server);

                    ServerManager.Network.SellTreasure(uid, itemid, (HttpNetwork.Packet p) =>
                    {
                        StageMgr.instance.SetLoadingIndicator(false, StageMgr.LoadingIndicatorLayer.Server);
                        if (p.ERROR == 0)
                        {
                            CustomNetwork.ITEMLIST itemList = p as CustomNetwork.ITEMLIST;
                            SyncToTreasure(itemList.list);

                            CommonPacketHandler(p, resultFunc);
                        }
                        else
                        {
                            PlayerDataMgr.instance.NetworkErrorMsg(p.ERROR, resultFunc);
                        }
                    });
                }
            #endregion   
            #region sellMaterial
                /// <summary>
                /// Sells number units of a material and replaces the local materials with the list
                /// in the reply.
                /// </summary>
                public override void SellMaterial(int itemid, int number, OnResult resultFunc)
                {
                    StageMgr.instance.SetLoadingIndicator(true, StageMgr.LoadingIndicatorLayer.Server);

                    ServerManager.Network.SellMaterial(itemid, number, (HttpNetwork.Packet p) =>
                    {
                        StageMgr.instance.SetLoadingIndicator(false, StageMgr.LoadingIndicatorLayer.Server);
                        if (p.ERROR == 0)
                        {
                            CustomNetwork.MaterialList materialList = p as CustomNetwork.MaterialList;
                            SyncToMaterial(materialList.materiallist);

                            CommonPacketHandler(p, resultFunc);
                        }
                        else
                        {
                            PlayerDataMgr.instance.NetworkErrorMsg(p.ERROR, resultFunc);
                        }
                    });
                }
            #endregion 
            #region useCoupon
                /// <summary>
                /// Redeems a coupon. No item lists are synced here, so locally only the currency
                /// and stamina fields that CommonPacketHandler finds on the reply change.
                /// </summary>
                public override void UseCoupon(string couponcode, OnResult resultFunc)
                {
                    StageMgr.instance.SetLoadingIndicator(true, StageMgr.LoadingIndicatorLayer.Server);

                    ServerManager.Network.UseCoupon(couponcode,
                    (HttpNetwork.Packet p) =>
                    {
                        StageMgr.instance.SetLoadingIndicator(false, StageMgr.LoadingIndicatorLayer.Server);
                        if (p.ERROR == 0)
                        {
                            CommonPacketHandler(p, resultFunc);
                        }
                        else
                        {
                            PlayerDataMgr.instance.NetworkErrorMsg(p.ERROR, resultFunc);
                        }
                    });
                }
            #endregion 
            #region getConsumableItemList
                /// <summary>
                /// Reloads consumable items from the server list.
                /// </summary>
                public override void GetConsumableItemList(OnResult resultFunc)
                {
                    StageMgr.instance.SetLoadingIndicator(true, StageMgr.LoadingIndicatorLayer.Server);
                    ServerManager.Network.GetConsumableItemList((HttpNetwork.Packet p) =>
                    {
                        StageMgr.instance.SetLoadingIndicator(false, StageMgr.LoadingIndicatorLayer.Server);
                        if (p.ERROR == 0)
                        {
                            CustomNetwork.ConsumableItemList consumableItemList = p as CustomNetwork.ConsumableItemList;

                            SyncToConsumable(consumableItemList.consumableItemList);

                            CommonPacketHandler(p, resultFunc);
                        }
                        else
                        {
                            PlayerDataMgr.instance.NetworkErrorMsg(p.ERROR, resultFunc);
                        }
                    });
                }
            #endregion         
            #region PutOnTreasure
                /// <summary>
                /// Equips a treasure into slotNumber. The equip state is rebuilt from the returned
                /// treasure list rather than being set locally.
                /// </summary>
                public override void PutOnTreasure(long treasureUID, int slotNumber, OnResult resultFunc)
                {
                    StageMgr.instance.SetLoadingIndicator(true, StageMgr.LoadingIndicatorLayer.Server);
                    ServerManager.Network.PutOnTreasure(treasureUID, slotNumber, (HttpNetwork.Packet p) =>
                    {
                        StageMgr.instance.SetLoadingIndicator(false, StageMgr.LoadingIndicatorLayer.Server);
                        if (p.ERROR == 0)
                        {
                            CustomNetwork.ITEMLIST itemList = p as CustomNetwork.ITEMLIST;

                            SyncToTreasure(itemList.list);

                            CommonPacketHandler(p, resultFunc);
                        }
                        else
                        {
                            PlayerDataMgr.instance.NetworkErrorMsg(p.ERROR, resultFunc);
                        }
                    });
                }
            #endregion 
            #region TakeOffTreasure
                /// <summary>
                /// Unequips a treasure. As with PutOnTreasure, the equip state comes from the
                /// returned list.
                /// </summary>
                public override void TakeOffTreasure(long treasureUID, OnResult resultFunc)
                {
                    StageMgr.instance.SetLoadingIndicator(true, StageMgr.LoadingIndicatorLayer.Server);

                    ServerManager.Network.TakeOffTreasure(treasureUID, (HttpNetwork.Packet p) =>
                    {
                        StageMgr.instance.SetLoadingIndicator(false, StageMgr.LoadingIndicatorLayer.Server);
                        if (p.ERROR == 0)
                        {
                            CustomNetwork.ITEMLIST itemList = p as CustomNetwork.ITEMLIST;
                            SyncToTreasure(itemList.list);

                            CommonPacketHandler(p, resultFunc);
                        }
                        else
                        {
                            PlayerDataMgr.instance.NetworkErrorMsg(p.ERROR, resultFunc);
                        }
                    });
                }
            #endregion 
            #region ExtendTreasureInven
                /// <summary>
                /// Buys more treasure inventory. The reply's three counts go through
                /// SyncToTreasureInven, which keeps the current inventory or slot count when the
                /// reply sends 0 for it.
                /// </summary>
                public override void ExtendTreasureInven(int priceType, OnResult resultFunc)
                {
                    StageMgr.instance.SetLoadingIndicator(true, StageMgr.LoadingIndicatorLayer.Server);

                    ServerManager.Network.ExtendTreasureInven(priceType, (HttpNetwork.Packet p) =>
                    {
                        StageMgr.instance.SetLoadingIndicator(false, StageMgr.LoadingIndicatorLayer.Server);
                        if (p.ERROR == 0)
                        {
                            CustomNetwork.ExtendInven extendInven = p as CustomNetwork.ExtendInven;
                            SyncToTreasureInven(extendInven.InvenNumber, extendInven.TreasureSlotNumber, extendInven.ExtendInvenNumber);
                            CommonPacketHandler(p, resultFunc);
                        }
                        else
                        {
                            PlayerDataMgr.instance.NetworkErrorMsg(p.ERROR, resultFunc);
                        }
                    });
                }
            #endregion  
            #region ExtendTreasureSlot
                /// <summary>
                /// Uses the same ExtendInven reply and the same handling as ExtendTreasureInven,
                /// here for treasure slots.
                /// </summary>
                public override void ExtendTreasureSlot(int priceType, OnResult resultFunc)
                {
                    StageMgr.instance.SetLoadingIndicator(true, StageMgr.LoadingIndicatorLayer.Server);

                    ServerManager.Network.ExtendTreasureSlot(priceType, (HttpNetwork.Packet p) =>
                    {
                        StageMgr.instance.SetLoadingIndicator(false, StageMgr.LoadingIndicatorLayer.Server);
                        if (p.ERROR == 0)
                        {
                            CustomNetwork.ExtendInven extendInven = p as CustomNetwork.ExtendInven;
                            SyncToTreasureInven(extendInven.InvenNumber, extendInven.TreasureSlotNumber, extendInven.ExtendInvenNumber);
                            CommonPacketHandler(p, resultFunc);
                        }
                        else
                        {
                            PlayerDataMgr.instance.NetworkErrorMsg(p.ERROR, resultFunc);
                        }
                    });
                }
            #endregion        
            #region EnhanceTreasure
                /// <summary>
                /// Enhances one treasure with the given price type. The UpgradeTreasure reply's
                /// list is synced as the full treasure list.
                /// </summary>
                public override void EnhanceTreasure(long treasureUID, int priceType, OnResult resultFunc)
                {
                    StageMgr.instance.SetLoadingIndicator(true, StageMgr.LoadingIndicatorLayer.Server);

                    ServerManager.Network.EnhanceTreasure(treasureUID, priceType, (HttpNetwork.Packet p) =>
                    {
                        StageMgr.instance.SetLoadingIndicator(false, StageMgr.LoadingIndicatorLayer.Server);
                        if (p.ERROR == 0)
                        {
                            CustomNetwork.UpgradeTreasure upgradeTreasure = p as CustomNetwork.UpgradeTreasure;
                            SyncToTreasure(upgradeTreasure.list);

                            CommonPacketHandler(p, resultFunc);
                        }
                        else
                        {
                            PlayerDataMgr.instance.NetworkErrorMsg(p.ERROR, resultFunc);
                        }
                    });
                }
            #endregion 
            #region EvolveTreasure
                /// <summary>
                /// Evolves one treasure. priceValue is sent along with priceType, and the returned
                /// list replaces the local treasures.
                /// </summary>
                public override void EvolveTreasure(long treasureUID, int priceType, int priceValue, OnResult resultFunc)
                {
                    StageMgr.instance.SetLoadingIndicator(true, StageMgr.LoadingIndicatorLayer.Server);

                    ServerManager.Network.EvolveTreasure(treasureUID, priceType, priceValue, (HttpNetwork.Packet p) =>
                    {
                        StageMgr.instance.SetLoadingIndicator(false, StageMgr.LoadingIndicatorLayer.Server);
                        if (p.ERROR == 0)
                        {
                            CustomNetwork.ITEMLIST itemList = p as CustomNetwork.ITEMLIST;
                            SyncToTreasure(itemList.list);

                            CommonPacketHandler(p, resultFunc);
                        }
                        else
                        {
                            PlayerDataMgr.instance.NetworkErrorMsg(p.ERROR, resultFunc);
                        }
                    });
                }
            #endregion 
            #region Extract
                /// <summary>
                /// Extracts the given items. The list is converted into id strings and the first
                /// two entries are sent; the reply syncs both treasures and materials.
                /// </summary>
                public override void Extract(List<PlayerData.UserItem> items, OnResult resultFunc)
                {
                    StageMgr.instance.SetLoadingIndicator(true, StageMgr.LoadingIndicatorLayer.Server);

                    string[] itemIDs = PlayerData.instance.ConvertItemIdToStringList(items);
                    // Indexes 0 and 1 are read without a length check, so
                    // ConvertItemIdToStringList must return at least two entries.
                    ServerManager.Network.Extract(itemIDs[0], itemIDs[1], (HttpNetwork.Packet p) =>
                    {
                        StageMgr.instance.SetLoadingIndicator(false, StageMgr.LoadingIndicatorLayer.Server);
                        if (p.ERROR == 0)
                        {
                            CustomNetwork.ExtractTreasureData extractTreasureData = p as CustomNetwork.ExtractTreasureData;
                            SyncToTreasure(extractTreasureData.treasurelist);
                            SyncToMaterial(extractTreasureData.materiallist);

                            CommonPacketHandler(p, resultFunc);
                        }
                        else
                        {
                            PlayerDataMgr.instance.NetworkErrorMsg(p.ERROR, resultFunc);
                        }
                    });
                }
            #endregion 
            #region Gacha
                /// <summary>
                /// Draws from gacha gachaId with buy type butType. The treasures and materials in
                /// the reply are synced.
                /// </summary>
                public override void Gacha(int gachaId, int butType, OnResult resultFunc)
                {
                    StageMgr.instance.SetLoadingIndicator(true, StageMgr.LoadingIndicatorLayer.Server);

                    ServerManager.Network.Gacha(gachaId, butType, (HttpNetwork.Packet p) =>
                    {
                        StageMgr.instance.SetLoadingIndicator(false, StageMgr.LoadingIndicatorLayer.Server);
                        if (p.ERROR == 0)
                        {
                            CustomNetwork.ExtractTreasureData extractTreasureData = p as CustomNetwork.ExtractTreasureData;
                            SyncToTreasure(extractTreasureData.treasurelist);
                            SyncToMaterial(extractTreasureData.materiallist);
                            // The free-draw state for this gacha is set from the server's
                            // GachaCreateTime, not from the local clock.
                            PlayerData.instance.SetFreeGacha(gachaId, extractTreasureData.GachaCreateTime);

                            CommonPacketHandler(p, resultFunc);
                        }
                        else
                        {
                            PlayerDataMgr.instance.NetworkErrorMsg(p.ERROR, resultFunc);
                        }
                    });
                }
            #endregion 
        #endregion
        #region < 퀘스트, 메일 Func >
            #region getQuestList
                /// <summary>
                /// Loads quests. When the QuestRenewal preference is still 0 and the server's
                /// complaterefresh is positive, the local daily list, and for larger values also
                /// the weekly list, is reset before the server's lists are merged in. Refresh times
                /// for both periods are stored afterwards.
                /// </summary>
                public override void GetQuestList(OnResult resultFunc)
                {
                    StageMgr.instance.SetLoadingIndicator(true, StageMgr.LoadingIndicatorLayer.Server);

                    ServerManager.Network.GetQuestList((HttpNetwork.Packet p) =>
                    {
                        StageMgr.instance.SetLoadingIndicator(false, StageMgr.LoadingIndicatorLayer.Server);
                        if (p.ERROR == 0)
                        {
                            CustomNetwork.QUESTINFO questInfo = p as CustomNetwork.QUESTINFO;

                            // The preference is set to 1 at once, so later calls skip this block
                            // until SyncToLogin resets it at the next login. Example:
                            // complaterefresh 1 resets only the daily list, while 2 or more resets
                            // the weekly list and then the daily list.
                            if (PlayerPrefs.GetInt("QuestRenewal") == 0 && questInfo != null && questInfo.complaterefresh > 0)
                            {
                                PlayerPrefs.SetInt("QuestRenewal",1);
                                // The same random daily id array is passed to the weekly refresh
                                // as well. RefreshDailyWeeklyQuest reads it only for quests whose
                                // table type is RandomDaily.
                                int[] RandomQuestID = ZenvoMex.Utils.ConvertToIntList(questInfo.dailyquestids);

                                if (questInfo.complaterefresh >= 2)
                                    RefreshDailyWeeklyQuest(PlayerData.instance.GetUserQuestListByType(PlayerData.QuestType.Weekly),
                                                            questInfo.weeklyllist, RandomQuestID);

                                RefreshDailyWeeklyQuest(PlayerData.instance.GetUserQuestListByType(PlayerData.QuestType.Daily),
                                                        questInfo.dailyllist, RandomQuestID);
                            }
                            SyncToQuest(questInfo);
                            // The daily and weekly refresh times come straight from the reply.
                            PlayerData.instance.m_QuestDailyRefreshTime = questInfo.refreshtime_d;
                            PlayerData.instance.m_QuestWeeklyRefreshTime = questInfo.refreshtime_w;
                            CommonPacketHandler(p, resultFunc);
                        }
                        else
                        {
                            PlayerDataMgr.instance.NetworkErrorMsg(p.ERROR, resultFunc);
                        }
                    });
                }

                /// <summary>
                /// Resets every local quest in RefreshQuestList that the server list lacks: its
                /// reward flag and progress go to 0, and a RandomDaily quest may receive a new id
                /// from RandomDailyQuestId. Each reset quest is then handed to
                /// UserBehaviorMgr.SetUserBehaviorData. Quests that the server still lists are left
                /// untouched.
                /// </summary>
                private void RefreshDailyWeeklyQuest(List<PlayerData.UserQuest> RefreshQuestList,CustomNetwork.Questinfo[] ServerQuestList,int[] RandomDailyQuestId)
                {
                    for (int i = 0; i < RefreshQuestList.Count; i++)
                    {
                        // A null server list counts as empty, so every local quest is reset.
                        // Otherwise a quest is left alone when some server entry's q equals its
                        // QuestId, with Radical.FindIndex returning -1 when none does.
                        if (ServerQuestList == null || Radical.FindIndex(ServerQuestList, item => item.q == RefreshQuestList[i].QuestId) == -1)
                        {
                            RefreshQuestList[i].IsTakeReward = 0;
                            RefreshQuestList[i].Value = 0;
                            // Reassignment needs at least one random id; with an empty array the
                            // old QuestId is kept.
                            if (RandomDailyQuestId.Length > 0)
                            {
                                // GetQuestInfo's result is used without a null check, so the id of
                                // every reset quest must exist in QuestTableMgr.
                                QuestInfo QuestData = QuestTableMgr.instance.GetQuestInfo(RefreshQuestList[i].QuestId);
                                if (QuestData.Type == QuestTableMgr.Quest_Type.RandomDaily)
                                {
                                    // Every random id not yet present in the list is assigned, and
                                    // the loop keeps going, so the last such id is the one that
                                    // stays. Example: with ids [7, 8] and neither already in the
                                    // list, the quest takes 7 and then ends with 8.
                                    for (int j = 0; j < RandomDailyQuestId.Length; j++)
                                    {
                                        if (RefreshQuestList.Find(item => item.QuestId == RandomDailyQuestId[j]) == null)
                                        {
                                            RefreshQuestList[i].QuestId = RandomDailyQuestId[j];
                                        }
                                    }
                                }
                            }
                            // The reset quest, including any new id, is passed on after all
                            // changes are made.
                            UserBehaviorMgr.instance.SetUserBehaviorData(RefreshQuestList[i]);
                        }
                    }
                }
            #endregion
            #region UpdateQuest
                /// <summary>
                /// Sends progress for each behavior as an entry of quest type name, quest id and
                /// value. After syncing the reply, it looks for Achieve_Episode quests that are not
                /// yet rewarded and whose progress now equals the target, and passes those to
                /// AchievementTableMgr. Passing IsActiveLoading as false lets background updates
                /// run without raising or lowering the indicator.
                /// </summary>
                public override void UpdateQuest(List<UserBehavior> updatequestList, OnResult resultFunc, bool IsActiveLoading = true)
                {
                    if (IsActiveLoading)
                    {
                        StageMgr.instance.SetLoadingIndicator(true, StageMgr.LoadingIndicatorLayer.Server);
                    }

                    List<CustomNetwork.UpdateQuestinfo> updateList = new List<CustomNetwork.UpdateQuestinfo>();
                    foreach (UserBehavior behavior in updatequestList)
                    {
                        QuestInfo questData = QuestTableMgr.instance.GetQuestInfo(behavior.m_QuestId);
                        CustomNetwork.UpdateQuestinfo info = new CustomNetwork.UpdateQuestinfo();
                        // The quest type is sent as its enum name through ToString. questData is
                        // dereferenced without a check, so every m_QuestId must exist in the quest
                        // table.
                        info.t = questData.Type.ToString();
                        info.q = behavior.m_QuestId;
                        info.v = behavior.m_Number;
                        updateList.Add(info);
                    }

                    ServerManager.Network.UpdateQuest(updateList, (HttpNetwork.Packet p) =>
                    {
                        if (IsActiveLoading)
                        {
                            StageMgr.instance.SetLoadingIndicator(false, StageMgr.LoadingIndicatorLayer.Server);
                        }

                        if (p.ERROR == 0)
                        {
                            CustomNetwork.QUESTINFO questInfo = p as CustomNetwork.QUESTINFO;
                            SyncToQuest(questInfo);

                            for (int i = 0; i < updatequestList.Count; i++)
                            {
                                QuestInfo questData = QuestTableMgr.instance.GetQuestInfo(updatequestList[i].m_QuestId);
                                if (questData != null)
                                {
                                    // Only Achieve_Episode quests go on to the achievement check;
                                    // CompleteQuest handles the opposite set.
                                    if (questData.Postcondition.Type != QuestTableMgr.PostconditionType.Achieve_Episode)
                                        continue;

                                    PlayerData.UserQuest userQuest = PlayerData.instance.GetQuestData(questData.Id);
                                    // The check uses exact equality. Example: with a target of 5,
                                    // a Value of 5 and IsTakeReward 0 trigger the update, but a
                                    // Value of 6 does not.
                                    if (userQuest != null && userQuest.IsTakeReward == 0 && userQuest.Value == questData.Postcondition.Value)
                                    {
                                        AchievementTableMgr.instance.UpdateAchieveProgress(userQuest.QuestId);
                                    }
                                }
                            }

                            // The callback comes after the achievement pass, so the caller already
                            // sees the updated achievement progress.
                            CommonPacketHandler(p, resultFunc);
                        }
                        else
                        {
                            PlayerDataMgr.instance.NetworkErrorMsg(p.ERROR, resultFunc);
                        }
                    });
                }
            #endregion
            #region CompleteQuest
                /// <summary>
                /// Claims a quest reward. Quests are synced and exp and level are taken from the
                /// reply. After the callback, non-Achieve_Episode quests update achievement
                /// progress and CheckEpisodeQuest re-evaluates the current guide quest.
                /// </summary>
                public override void CompleteQuest(string questType, int questId, OnResult resultFunc)
                {
                    StageMgr.instance.SetLoadingIndicator(true, StageMgr.LoadingIndicatorLayer.Server);

                    ServerManager.Network.CompleteQuest(questType, questId, (HttpNetwork.Packet p) =>
                    {
                        StageMgr.instance.SetLoadingIndicator(false, StageMgr.LoadingIndicatorLayer.Server);
                        if (p.ERROR == 0)
                        {
                            CustomNetwork.QUESTINFO questInfo = p as CustomNetwork.QUESTINFO;
                            SyncToQuest(questInfo);
                            PlayerData.instance.PlayerExp = questInfo.playerexp;
                            PlayerData.instance.PlayerLevel = questInfo.playerlevel;

                            // resultFunc runs here, before the achievement update and the guide
                            // check below, so callers get the callback before those side effects
                            // happen.
                            CommonPacketHandler(p, resultFunc);

                            QuestInfo questData = QuestTableMgr.instance.GetQuestInfo(questId);
                            if (questData != null && questData.Postcondition.Type != QuestTableMgr.PostconditionType.Achieve_Episode)
                            {
                                AchievementTableMgr.instance.UpdateAchieveProgress(questData.Id);
                            }

                            CheckEpisodeQuest();
                        }
                        else
                        {
                            PlayerDataMgr.instance.NetworkErrorMsg(p.ERROR, resultFunc);
                        }
                    });
                }

                /// <summary>
                /// Finds the first guide quest that is open and not yet rewarded, and stops there
                /// whatever its postcondition is. If that quest requires an episode clear and the
                /// episode's clear count has reached its AchievementMaxCount, an EpisodeClear
                /// behavior with count 1 is raised for that episode.
                /// </summary>
                private void CheckEpisodeQuest()
                {
                    List<PlayerData.UserQuest> UserQuestList = PlayerData.instance.GetUserQuestListByType(PlayerData.QuestType.Guide);
                    for (int i = 0; i < UserQuestList.Count; i++)
                    {
                        bool isOpen = PlayerData.instance.CheckOpenLimit(UserQuestList[i].QuestId);
                        if (isOpen && UserQuestList[i].IsTakeReward != 1)
                        {
                            // The Find result is used without a null check, so every guide quest
                            // the user holds must also appear in the table's Guide list.
                            QuestInfo questData = QuestTableMgr.instance.GetQuestListByType(QuestTableMgr.Quest_Type.Guide).Find(item => item.Id == UserQuestList[i].QuestId);
                            if (questData.Postcondition.Type == QuestTableMgr.PostconditionType.EpisodeClear)
                            {
                                int maxCount = EpisodeTableMgr.instance.GetEpisodeInfo(questData.Postcondition.Id).AchievementMaxCount;
                                int clearCount = QuestTableMgr.instance.GetQuestClearCountByEpisode(questData.Postcondition.Id);
                                // Example: an AchievementMaxCount of 3 with 3 cleared quests
                                // raises the behavior, while 2 cleared quests do not.
                                if (maxCount <= clearCount)
                                {
                                    UserBehaviorMgr.instance.OnOutGameUserBehavior(QuestTableMgr.PostconditionType.EpisodeClear, 1, questData.Postcondition.Id, string.Empty, true);
                                }
                            }
                            // break sits outside the postcondition check, so only the first open,
                            // unrewarded guide quest is ever examined.
                            break;
                        }
                    }
                }
            #endregion
            #region UpdateEventQuest
                /// <summary>
                /// Sends event-quest progress keyed by each behavior's m_eventUID, with m_Number as
                /// the value. Nothing quest-specific is synced from the reply, only
                /// CommonPacketHandler's reflected fields.
                /// </summary>
                public override void UpdateEventQuest(List<UserBehavior> updatequestList, OnResult resultFunc)
                {
                    StageMgr.instance.SetLoadingIndicator(true, StageMgr.LoadingIndicatorLayer.Server);

                    List<CustomNetwork.UpdateQuestEventInfo> updateList = new List<CustomNetwork.UpdateQuestEventInfo>();
                    foreach (UserBehavior behavior in updatequestList)
                    {
                        CustomNetwork.UpdateQuestEventInfo info = new CustomNetwork.UpdateQuestEventInfo();
                        info.EventUID = behavior.m_eventUID;
                        info.Value = behavior.m_Number;
                        updateList.Add(info);
                    }

                    ServerManager.Network.UpdateEventQuest(updateList, (HttpNetwork.Packet p) =>
                    {
                        StageMgr.instance.SetLoadingIndicator(false, StageMgr.LoadingIndicatorLayer.Server);
                        if (p.ERROR == 0)
                        {
                            CommonPacketHandler(p, resultFunc);
                        }
                        else
                        {
                            PlayerDataMgr.instance.NetworkErrorMsg(p.ERROR, resultFunc);
                        }
                    });
                }
            #endregion
            #region CompleteEventQuest
                /// <summary>
                /// Completes one event quest by its uid. As with UpdateEventQuest, only the
                /// reflected fields are applied locally.
                /// </summary>
                public override void CompleteEventQuest(string eventUID, OnResult resultFunc)
                {
                    StageMgr.instance.SetLoadingIndicator(true, StageMgr.LoadingIndicatorLayer.Server);

                    ServerManager.Network.CompleteEventQuest(eventUID, (HttpNetwork.Packet p) =>
                    {
                        StageMgr.instance.SetLoadingIndicator(false, StageMgr.LoadingIndicatorLayer.Server);
                        if (p.ERROR == 0)
                        {
                            CommonPacketHandler(p, resultFunc);
                        }
                        else
                        {
                            PlayerDataMgr.instance.NetworkErrorMsg(p.ERROR, resultFunc);
                        }
                    });
                }
            #endregion
            #region getMailList
                /// <summary>
                /// Loads the mailbox. SyncToMail adds both the regular mail and the gacha mail from
                /// the reply, and skips both when the cast yields null.
                /// </summary>
                public override void GetMailList(OnResult resultFunc)
                {
                    StageMgr.instance.SetLoadingIndicator(true, StageMgr.LoadingIndicatorLayer.Server);

                    ServerManager.Network.GetMailList((HttpNetwork.Packet p) =>
                    {
                        StageMgr.instance.SetLoadingIndicator(false, StageMgr.LoadingIndicatorLayer.Server);
                        if (p.ERROR == 0)
                        {
                            CustomNetwork.MailList mailList = p as CustomNetwork.MailList;

                            SyncToMail(mailList);

                            CommonPacketHandler(p, resultFunc);
                        }
                        else
                        {
                            PlayerDataMgr.instance.NetworkErrorMsg(p.ERROR, resultFunc);
                        }
                    });
                }
            #endregion  
            #region ReceiveMail
                /// <summary>
                /// Claims one mail. Besides both mail lists, the reply also supplies today's
                /// received social point total, exp and level, which overwrite the stored values.
                /// </summary>
                public override void ReceiveMail(long messageUID, OnResult resultFunc)
                {
                    StageMgr.instance.SetLoadingIndicator(true, StageMgr.LoadingIndicatorLayer.Server);

                    ServerManager.Network.ReceiveMail(messageUID, (HttpNetwork.Packet p) =>
                    {
                        StageMgr.instance.SetLoadingIndicator(false, StageMgr.LoadingIndicatorLayer.Server);
                        if (p.ERROR == 0)
                        {
                            CustomNetwork.MailList mailList = p as CustomNetwork.MailList;

                            PlayerData.instance.m_TodayReceiveSocialPoint = mailList.socialofday;
                            SyncToMail(mailList);
                            PlayerData.instance.PlayerExp = mailList.playerexp;
                            PlayerData.instance.PlayerLevel = mailList.playerlevel;

                            CommonPacketHandler(p, resultFunc);
                        }
                        else
                        {
                            PlayerDataMgr.instance.NetworkErrorMsg(p.ERROR, resultFunc);
                        }
                    });
                }
            #endregion
            #region ReceiveAllMail
                /// <summary>
                /// Claims every mail at once, with the same reply handling as ReceiveMail.
                /// </summary>
                public override void ReceiveAllMail(OnResult resultFunc)
                {
                    StageMgr.instance.SetLoadingIndicator(true, StageMgr.LoadingIndicatorLayer.Server);

                    ServerManager.Network.ReceiveAllMail((HttpNetwork.Packet p) =>
                    {
                        StageMgr.instance.SetLoadingIndicator(false, StageMgr.LoadingIndicatorLayer.Server);
                        if (p.ERROR == 0)
                        {
                            CustomNetwork.MailList mailList = p as CustomNetwork.MailList;

                            PlayerData.instance.m_TodayReceiveSocialPoint = mailList.socialofday;
                            SyncToMail(mailList);
                            PlayerData.instance.PlayerExp = mailList.playerexp;
                            PlayerData.instance.PlayerLevel = mailList.playerlevel;

                            CommonPacketHandler(p, resultFunc);
                        }
                        else
                        {
                            PlayerDataMgr.instance.NetworkErrorMsg(p.ERROR, resultFunc);
                        }
                    });
                }
            #endregion
            #region getMaterialList
                /// <summary>
                /// Reloads materials from the server list.
                /// </summary>
                public override void GetMaterialList(OnResult resultFunc)
                {
                    StageMgr.instance.SetLoadingIndicator(true, StageMgr.LoadingIndicatorLayer.Server);

                    ServerManager.Network.GetMaterialList((HttpNetwork.Packet p) =>
                    {
                        StageMgr.instance.SetLoadingIndicator(false, StageMgr.LoadingIndicatorLayer.Server);
                        if (p.ERROR == 0)
                        {
                            CustomNetwork.MaterialList materialList = p as CustomNetwork.MaterialList;
                            SyncToMaterial(materialList.materiallist);

                            CommonPacketHandler(p, resultFunc);
                        }
                        else
                        {
                            PlayerDataMgr.instance.NetworkErrorMsg(p.ERROR, resultFunc);
                        }
                    });
                }    
            #endregion  
        #endregion
        #region < 친구 Func >
            #region getFriendList
            /// <summary>
            /// Fetches one page of game friends. Non-Kakao builds that use Facebook also store the
            /// reply's total Facebook friend count and its platform friend list. In both branches
            /// the indicator is lowered after CommonPacketHandler, so it is still up while
            /// resultFunc runs.
            /// </summary>
            public override void GetFriendList(int page, OnResult resultFunc)
            {
                StageMgr.instance.SetLoadingIndicator(true, StageMgr.LoadingIndicatorLayer.Server);
                ServerManager.Network.GetFriendList(page, (HttpNetwork.Packet p) =>
                {
                    if (p.ERROR == 0)
                    {
                        CustomNetwork.FriendList friendList = p as CustomNetwork.FriendList;
                        SyncToFriend(friendList);
                        if (GameDefine.BuildType == GameDefine.eBuildType.Korea_Kakao)
                        {
                            CommonPacketHandler(p, resultFunc);
                            StageMgr.instance.SetLoadingIndicator(false, StageMgr.LoadingIndicatorLayer.Server);
                        }
                        else
                        {
                            if (GameDefine.bUseFaceBook == true)
                            {
                                // This repeats the same as-cast on the same packet, so
                                // platformFriends and friendList refer to the same object.
                                CustomNetwork.FriendList platformFriends = p as CustomNetwork.FriendList;

                                PlayerData.instance.totalFacebookGameFriendCount = platformFriends.totalfbcount;
                                PlayerData.instance.UpdateFaceBooKFriendList(friendList.platformfriendlist);
                            }

                            CommonPacketHandler(p, resultFunc);
                            StageMgr.instance.SetLoadingIndicator(false, StageMgr.LoadingIndicatorLayer.Server);
                        }
                    }
                    else
                    {
                        StageMgr.instance.SetLoadingIndicator(false, StageMgr.LoadingIndicatorLayer.Server);
                        PlayerDataMgr.instance.NetworkErrorMsg(p.ERROR, resultFunc);
                    }
                });
            }
            #endregion 
            #region LogoutFaceBook
                /// <summary>
                /// Unlinks Facebook on the server. Only the reflected fields are applied locally.
                /// </summary>
                public override void LogoutFaceBook(OnResult resultFunc)
                {
                    StageMgr.instance.SetLoadingIndicator(true, StageMgr.LoadingIndicatorLayer.Server);

                    ServerManager.Network.LogoutFaceBook((HttpNetwork.Packet p) =>
                    {
                        StageMgr.instance.SetLoadingIndicator(false, StageMgr.LoadingIndicatorLayer.Server);
                        if (p.ERROR == 0)
                        {
                            CommonPacketHandler(p, resultFunc);
                        }
                        else
                        {
                            PlayerDataMgr.instance.NetworkErrorMsg(p.ERROR, resultFunc);
                        }
                    });
                }
            #endregion
            #region applyGameFriend
                /// <summary>
                /// Sends friend requests to the listed users, joined into one string by
                /// ConvertFriendIdToString. The reply refreshes the recommended-friend list.
                /// </summary>
                public override void ApplyGameFriend(List<PlayerData.UserFriend> applyFriendlist, OnResult resultFunc)
                {
                    StageMgr.instance.SetLoadingIndicator(true, StageMgr.LoadingIndicatorLayer.Server);

                    string friendIdString = PlayerData.instance.ConvertFriendIdToString(applyFriendlist);
                    ServerManager.Network.ApplyGameFriend(friendIdString,
                    (HttpNetwork.Packet p) =>
                    {
                        StageMgr.instance.SetLoadingIndicator(false, StageMgr.LoadingIndicatorLayer.Server);
                        if (p.ERROR == 0)
                        {
                            CustomNetwork.RecommendFriendRefresh recommendFriendRefresh = p as CustomNetwork.RecommendFriendRefresh;
                            SyncToRecommendFriendRefresh(recommendFriendRefresh);

                            CommonPacketHandler(p, resultFunc);
                        }
                        else
                        {
                            PlayerDataMgr.instance.NetworkErrorMsg(p.ERROR, resultFunc);
                        }
                    });
                }
            #endregion
            #region AcceptGameFriend
                /// <summary>
                /// Accepts the listed friend requests. The reply updates both the recommended and
                /// the waiting friends through SyncToRecommendFriend.
                /// </summary>
                public override void AcceptGameFriend(List<PlayerData.UserFriend> acceptFriendlist, OnResult resultFunc)
                {
                    StageMgr.instance.SetLoadingIndicator(true, StageMgr.LoadingIndicatorLayer.Server);

                    string friendIdString = PlayerData.instance.ConvertFriendIdToString(acceptFriendlist);
                    ServerManager.Network.AcceptGameFriend(friendIdString,
                    (HttpNetwork.Packet p) =>
                    {
                        StageMgr.instance.SetLoadingIndicator(false, StageMgr.LoadingIndicatorLayer.Server);
                        if (p.ERROR == 0)
                        {
                            CustomNetwork.RecommendFriendList recommendFriendList = p as CustomNetwork.RecommendFriendList;
                            SyncToRecommendFriend(recommendFriendList);

                            CommonPacketHandler(p, resultFunc);
                        }
                        else
                        {
                            PlayerDataMgr.instance.NetworkErrorMsg(p.ERROR, resultFunc);
                        }
                    });
                }
            #endregion    
            #region DeleteGameFriend
                /// <summary>
                /// Removes one friend by id. The returned friend list is resynced, together with
                /// the platform friend list when Facebook is in use.
                /// </summary>
                public override void DeleteGameFriend(long deleteFriendId, OnResult resultFunc)
                {
                    StageMgr.instance.SetLoadingIndicator(true, StageMgr.LoadingIndicatorLayer.Server);

                    ServerManager.Network.DeleteGameFriend(deleteFriendId,
                    (HttpNetwork.Packet p) =>
                    {
                        StageMgr.instance.SetLoadingIndicator(false, StageMgr.LoadingIndicatorLayer.Server);
                        if (p.ERROR == 0)
                        {
                            CustomNetwork.FriendList friendList = p as CustomNetwork.FriendList;
                            SyncToFriend(friendList);
                            if (GameDefine.bUseFaceBook == true)
                            {
                                PlayerData.instance.UpdateFaceBooKFriendList(friendList.platformfriendlist);
                            }

                            CommonPacketHandler(p, resultFunc);
                            StageMgr.instance.SetLoadingIndicator(false, StageMgr.LoadingIndicatorLayer.Server);
                        }
                        else
                        {
                            PlayerDataMgr.instance.NetworkErrorMsg(p.ERROR, resultFunc);
                        }
                    });
                }
            #endregion 
            #region getRecommendFriendListRefresh
                /// <summary>
                /// Asks for a new set of recommended friends and adds them through
                /// SyncToRecommendFriendRefresh.
                /// </summary>
                public override void GetRecommendFriendListRefresh(OnResult resultFunc)
                {
                    StageMgr.instance.SetLoadingIndicator(true, StageMgr.LoadingIndicatorLayer.Server);
                    ServerManager.Network.GetRecommendFriendRefresh((HttpNetwork.Packet p) =>
                    {
                        StageMgr.instance.SetLoadingIndicator(false, StageMgr.LoadingIndicatorLayer.Server);
                        if (p.ERROR == 0)
                        {
                            CustomNetwork.RecommendFriendRefresh recommendFriendRefresh = p as CustomNetwork.RecommendFriendRefresh;
                            SyncToRecommendFriendRefresh(recommendFriendRefresh);

                            CommonPacketHandler(p, resultFunc);
                        }
                        else
                        {
                            PlayerDataMgr.instance.NetworkErrorMsg(p.ERROR, resultFunc);
                        }
                    });
                }        
            #endregion      
            #region getRecommendFriendList
                /// <summary>
                /// Loads recommended friends and waiting friend requests together.
                /// </summary>
                public override void GetRecommendFriend(OnResult resultFunc)
                {
                    StageMgr.instance.SetLoadingIndicator(true, StageMgr.LoadingIndicatorLayer.Server);
                    ServerManager.Network.GetRecommendFriend((HttpNetwork.Packet p) =>
                    {
                        StageMgr.instance.SetLoadingIndicator(false, StageMgr.LoadingIndicatorLayer.Server);
                        if (p.ERROR == 0)
                        {
                            CustomNetwork.RecommendFriendList recommendFriendList = p as CustomNetwork.RecommendFriendList;
                            SyncToRecommendFriend(recommendFriendList);
                            CommonPacketHandler(p, resultFunc);
                        }
                        else
                        {
                            PlayerDataMgr.instance.NetworkErrorMsg(p.ERROR, resultFunc);
                        }
                    });
                }
            #endregion  
            #region SendSocialPoint
                /// <summary>
                /// Sends social points to the listed friends, together with a Y or N flag for each
                /// friend that tells the server whether that friend is in the local platform friend
                /// list. The reply brings back today's received total and the friend list.
                /// </summary>
                public override void SendSocialPoint(int page, List<PlayerData.UserFriend> sendfrienduserid, OnResult resultFunc)
                {
                    StageMgr.instance.SetLoadingIndicator(true, StageMgr.LoadingIndicatorLayer.Server);
                    string friendIdString = PlayerData.instance.ConvertFriendIdToString(sendfrienduserid);
                    List<PlayerData.UserFriend> platformFriendList = PlayerData.instance.GetPlatformFriendList();

                    string isPlayingGameString = string.Empty;
                    // Example: friends A, B and C, where only A and C appear in the platform list,
                    // give "Y,N,Y". The order follows sendfrienduserid, matching the id string
                    // built by ConvertFriendIdToString from the same list.
                    for (int i = 0; i < sendfrienduserid.Count; i++)
                    {
                        PlayerData.UserFriend temp = platformFriendList.Find(item => item.UserId == sendfrienduserid[i].UserId);
                        if (temp != null)
                            isPlayingGameString += "Y";
                        else
                            isPlayingGameString += "N";

                        if (i < sendfrienduserid.Count - 1)
                        {
                            isPlayingGameString += ",";
                        }
                    }

                    ServerManager.Network.SendSocialPoint(page, friendIdString, isPlayingGameString,
                    (HttpNetwork.Packet p) =>
                    {
                        StageMgr.instance.SetLoadingIndicator(false, StageMgr.LoadingIndicatorLayer.Server);
                        if (p.ERROR == 0)
                        {
                            CustomNetwork.FriendList friendList = p as CustomNetwork.FriendList;

                            PlayerData.instance.m_TodayReceiveSocialPoint = friendList.socialofday;
                            SyncToFriend(friendList);
                            CommonPacketHandler(p, resultFunc);
                        }
                        else
                        {
                            PlayerDataMgr.instance.NetworkErrorMsg(p.ERROR, resultFunc);
                        }
                    });
                }
            #endregion
            #region DenyGameFriend
                /// <summary>
                /// Declines the listed friend requests. The reply refreshes the recommended and
                /// waiting lists.
                /// </summary>
                public override void DenyGameFriend(List<PlayerData.UserFriend> denyfriendlist, OnResult resultFunc)
                {
                    StageMgr.instance.SetLoadingIndicator(true, StageMgr.LoadingIndicatorLayer.Server);

                    string friendIdString = PlayerData.instance.ConvertFriendIdToString(denyfriendlist);

                    ServerManager.Network.DenyGameFriend(friendIdString,
                    (HttpNetwork.Packet p) =>
                    {
                        StageMgr.instance.SetLoadingIndicator(false, StageMgr.LoadingIndicatorLayer.Server);
                        if (p.ERROR == 0)
                        {
                            CustomNetwork.RecommendFriendList recommendFriendList = p as CustomNetwork.RecommendFriendList;
                            SyncToRecommendFriend(recommendFriendList);
                            CommonPacketHandler(p, resultFunc);
                        }
                        else
                        {
                            PlayerDataMgr.instance.NetworkErrorMsg(p.ERROR, resultFunc);
                        }
                    });
                }
            #endregion 
            #region InviteFriend
                /// <summary>
                /// Sends the invite template message through the platform helper first, and reports
                /// the invite to the server only if that send succeeds. The server returns the
                /// updated list of invited friends. On success the local Kakao info is refreshed
                /// and KakaoQuestReward is applied before the callback.
                /// </summary>
                public override void InviteFriend(long frienduserplatformid, OnResult resultFunc)
                {
                    StageMgr.instance.SetLoadingIndicator(true, StageMgr.LoadingIndicatorLayer.Server);
                    // The indicator is raised before the platform send and is lowered in whichever
                    // branch ends the flow.
                    NativeHelperContainer.platformHelper.SendKakaoMessage(PlatformHelper.kakao_gamemsg_inviteTemplateId, frienduserplatformid, (success) => {
                        if (success)
                        {
                            ServerManager.Network.InviteFriend(frienduserplatformid.ToString(),
                            (HttpNetwork.Packet p) =>
                            {
                                StageMgr.instance.SetLoadingIndicator(false, StageMgr.LoadingIndicatorLayer.Server);
                                if (p.ERROR == 0)
                                {
                                    CustomNetwork.FriendList friendList = p as CustomNetwork.FriendList;

                                    PlayerData.instance.AddAllInvitePlatformFriends(friendList.allinvitefriends);

                                    NativeHelperContainer.platformHelper.RefreshMyKakaoInfo();

                                    // 초대하기 퀘스트
                                    PlayerData.instance.KakaoQuestReward();

                                    CommonPacketHandler(p, resultFunc);
                                }
                                else
                                {
                                    PlayerDataMgr.instance.NetworkErrorMsg(p.ERROR, resultFunc);
                                }
                            });
                        }
                        else
                        {
                            // When the platform send fails, the server is never contacted; the
                            // indicator is lowered and an error is logged.
                            StageMgr.instance.SetLoadingIndicator(false, StageMgr.LoadingIndicatorLayer.Server);
                            CLog.LogError("게임 종료 지점");
                        }
                    }, UTIL.Hash("sender_name", PlayerData.instance.m_NickName));
                }
            #endregion 
            #region SendPlatformFiends
                /// <summary>
                /// Joins the platform ids with commas, so ["a","b","c"] becomes "a,b,c" and an
                /// empty list becomes an empty string. The string is sent with a trailing argument
                /// of 3 when Facebook is in use, otherwise 1.
                /// </summary>
                public override void SendplatformFriends(List<string> frienduserplatformlist, OnResult resultFunc)
                {
                    StageMgr.instance.SetLoadingIndicator(true, StageMgr.LoadingIndicatorLayer.Server);

                    StringBuilder builder = new StringBuilder();
                    for (int i = 0; i < frienduserplatformlist.Count; i++)
                    {
                        builder.Append(frienduserplatformlist[i]);
                        if (i != frienduserplatformlist.Count - 1)
                            builder.Append(",");
                    }

                    ServerManager.Network.SendplatformFriends(builder.ToString(),
                    (HttpNetwork.Packet p) =>
                    {
                        StageMgr.instance.SetLoadingIndicator(false, StageMgr.LoadingIndicatorLayer.Server);
                        if (p.ERROR == 0)
                        {
                            CommonPacketHandler(p, resultFunc);
                        }
                        else
                        {
                            PlayerDataMgr.instance.NetworkErrorMsg(p.ERROR, resultFunc);
                        }
                    }, GameDefine.bUseFaceBook ? 3 : 1);
                }
            #endregion  
            #region SetPushID
                /// <summary>
                /// Registers a push id. The stored m_PushId is the value echoed back in the reply,
                /// not the argument.
                /// </summary>
                public override void SetPushID(string pushid, OnResult resultFunc)
                {
                    StageMgr.instance.SetLoadingIndicator(true, StageMgr.LoadingIndicatorLayer.Server);
                    ServerManager.Network.SetPushID(pushid,
                    (HttpNetwork.Packet p) =>
                    {
                        StageMgr.instance.SetLoadingIndicator(false, StageMgr.LoadingIndicatorLayer.Server);
                        if (p.ERROR == 0)
                        {
                            CustomNetwork.PushIdInfo pushIdInfo = p as CustomNetwork.PushIdInfo;
                            PlayerData.instance.m_PushId = pushIdInfo.pushid;

                            CommonPacketHandler(p, resultFunc);
                        }
                        else
                        {
                            PlayerDataMgr.instance.NetworkErrorMsg(p.ERROR, resultFunc);
                        }
                    });
                }
            #endregion 
            #region SetEventPush
                /// <summary>
                /// Sends onoff to the server. The local EventPush flag is not changed here.
                /// </summary>
                public override void SetEventPush(int onoff, OnResult resultFunc)
                {
                    StageMgr.instance.SetLoadingIndicator(true, StageMgr.LoadingIndicatorLayer.Server);
                    ServerManager.Network.SetEventPush(onoff,
                    (HttpNetwork.Packet p) =>
                    {
                        StageMgr.instance.SetLoadingIndicator(false, StageMgr.LoadingIndicatorLayer.Server);
                        if (p.ERROR == 0)
                        {
                            CommonPacketHandler(p, resultFunc);
                        }
                        else
                        {
                            PlayerDataMgr.instance.NetworkErrorMsg(p.ERROR, resultFunc);
                        }
                    });
                }
            #endregion    
            #region SetNickName
                /// <summary>
                /// Changes the nickname. Both the stored nickname and the change counter are taken
                /// from the reply, so local state matches what the server stored.
                /// </summary>
                public override void SetNickName(string nickname, int sendType, OnResult resultFunc)
                {
                    StageMgr.instance.SetLoadingIndicator(true, StageMgr.LoadingIndicatorLayer.Server);

                    // Emoji are stripped before sending, so the server receives the restricted
                    // text.
                    nickname = Utils.RestrictEmoji(nickname);
                    ServerManager.Network.SetNickName(nickname, sendType,
                    (HttpNetwork.Packet p) =>
                    {
                        StageMgr.instance.SetLoadingIndicator(false, StageMgr.LoadingIndicatorLayer.Server);
                        if (p.ERROR == 0)
                        {
                            CustomNetwork.ChangeNickNameData changeNickNameData = p as CustomNetwork.ChangeNickNameData;
                            PlayerData.instance.m_NickName = changeNickNameData.nickname;
                            PlayerData.instance.m_NumChangeNickName = changeNickNameData.numchangenickname;

                            CommonPacketHandler(p, resultFunc);
                        }
                        else
                        {
                            PlayerDataMgr.instance.NetworkErrorMsg(p.ERROR, resultFunc);
                        }
                    });
                }
            #endregion
            #region EnterLobby
                /// <summary>
                /// Enters the lobby. On success it cancels scheduled local notifications and
                /// applies image notices, free-gacha timers, exp, level, the pending friend and
                /// mail flags, the ranking reward, game events and evolved buddies. This method
                /// only lowers the indicator and never raises it.
                /// </summary>
                public override void EnterLobby(OnResult resultFunc)
                {
                    ServerManager.Network.EnterLobby(
                    (HttpNetwork.Packet p) =>
                    {
                        StageMgr.instance.SetLoadingIndicator(false, StageMgr.LoadingIndicatorLayer.Server);
                        if (p.ERROR == 0)
                        {
                            // All scheduled notifications are cancelled before CommonPacketHandler
                            // runs, so a stamina push is scheduled again only if this same reply
                            // carries the stamina seconds field.
                            if (NativeHelperContainer.pushHelper)
                            {
                                NativeHelperContainer.pushHelper.CancelAllNotifications();
                            }

                            CustomNetwork.LobbyInfo lobbyInfo = p as CustomNetwork.LobbyInfo;
                            SyncToImage(lobbyInfo.imagenotice);
                            SyncToFreeGacha(lobbyInfo.freegachalist);
                            PlayerData.instance.PlayerExp = lobbyInfo.playerexp;
                            PlayerData.instance.PlayerLevel = lobbyInfo.playerlevel;
                            PlayerData.instance.IsWaitFriendCheck = lobbyInfo.friendRequest;
                            PlayerData.instance.IsMailRequest = lobbyInfo.mailRequest;

                            // A rankingreward of zero or less leaves the stored value alone; only
                            // positive counts overwrite it.
                            if (lobbyInfo.rankingreward > 0)
                                PlayerData.instance.rankingReward = lobbyInfo.rankingreward;

                            // The raw packet is passed on because SyncToGameEvent finds its event
                            // arrays by reflection.
                            SyncToGameEvent(p);

                            if (lobbyInfo.buddyList != null)
                                SyncToEvolveCompleteBuddy(lobbyInfo.buddyList);


                            CommonPacketHandler(p, resultFunc);
                        }
                        else
                        {
                            PlayerDataMgr.instance.NetworkErrorMsg(p.ERROR, resultFunc);
                        }
                    });
                }
            #endregion
            #region buyShopItem
                /// <summary>
                /// Buys a shop entry. Social points come from the reply's sp, and the consumables
                /// are resynced from the returned list.
                /// </summary>
                public override void BuyShopItem(int shopId, OnResult resultFunc)
                {
                    StageMgr.instance.SetLoadingIndicator(true, StageMgr.LoadingIndicatorLayer.Server);

                    ServerManager.Network.BuyShopItem(shopId, (HttpNetwork.Packet p) =>
                    {
                        StageMgr.instance.SetLoadingIndicator(false, StageMgr.LoadingIndicatorLayer.Server);
                        if (p.ERROR == 0)
                        {
                            CustomNetwork.BuyShopInfo buyShopInfo = p as CustomNetwork.BuyShopInfo;

                            PlayerData.instance.m_SocialPoint = buyShopInfo.sp;
                            SyncToConsumable(buyShopInfo.consumableItemList);

                            CommonPacketHandler(p, resultFunc);
                        }
                        else
                        {
                            PlayerDataMgr.instance.NetworkErrorMsg(p.ERROR, resultFunc);
                        }
                    });
                }
            #endregion 
                #region getRankingList
                /// <summary>
                /// Loads one page of total rankings for an episode and ranking type. It then stores
                /// the player's own rank, score and page, the total page count, the four reward
                /// flags and both refresh times.
                /// </summary>
                public override void GetRankingList(int page, int episodeId, RankingTableMgr.RankingRewardType type, OnResult resultFunc)
                {
                    StageMgr.instance.SetLoadingIndicator(true, StageMgr.LoadingIndicatorLayer.Server);
                    ServerManager.Network.GetRankingList(page, episodeId, type,
                    (HttpNetwork.Packet p) =>
                    {
                        StageMgr.instance.SetLoadingIndicator(false, StageMgr.LoadingIndicatorLayer.Server);
                        if (p.ERROR == 0)
                        {
                            CustomNetwork.RankData rankData = p as CustomNetwork.RankData;
                            SyncToTotalRanks(rankData);

                            PlayerData.instance.m_MyTotalRank = rankData.my_rank.rank;
                            PlayerData.instance.m_MyTotalRankScore = rankData.my_rank.score;
                            PlayerData.instance.m_MyRankPage = rankData.my_rank.page;
                            PlayerData.instance.totalPageCount = rankData.totalpagecount;
                            if (rankData.rankreward != null)
                            {
                                // The loop breaks after its first pass, so only rankreward[0] is
                                // applied. An empty array leaves the four reward flags unchanged.
                                for (int i = 0; i < rankData.rankreward.Length; i++)
                                {
                                    PlayerData.instance.m_AbleWeeklyTotalRankReward = rankData.rankreward[i].tw;
                                    PlayerData.instance.m_AbleWeeklyFriendRankReward = rankData.rankreward[i].fw;
                                    PlayerData.instance.m_AbleDailyTotalRankReward = rankData.rankreward[i].td;
                                    PlayerData.instance.m_AbleDailyFriendRankReward = rankData.rankreward[i].fd;
                                    break;
                                }                            
                            }
                            PlayerData.instance.m_RankingRefreshTime_d = rankData.refreshtime_d;
                            PlayerData.instance.m_RankingRefreshTime_w = rankData.refreshtime_w;


                            CommonPacketHandler(p, resultFunc);
                        }
                        else
                        {
                            PlayerDataMgr.instance.NetworkErrorMsg(p.ERROR, resultFunc);
                        }
                    });
                }  
                #endregion   
                #region getMyRanking
                /// <summary>
                /// Queries the player's own rank for an episode, with weekly and the friend ids
                /// passed through unchanged.
                /// </summary>
                public override void GetMyRanking(int episodeId, int weekly, string frienduserIds, OnResult resultFunc)
                {
                    StageMgr.instance.SetLoadingIndicator(true, StageMgr.LoadingIndicatorLayer.Server);
                    ServerManager.Network.GetMyRanking(episodeId, weekly, frienduserIds,
                    (HttpNetwork.Packet p) =>
                    {
                        StageMgr.instance.SetLoadingIndicator(false, StageMgr.LoadingIndicatorLayer.Server);
                        if (p.ERROR == 0)
                        {
                            CustomNetwork.MyRankData myRankData = p as CustomNetwork.MyRankData;

                            // Only weekly == 0 writes the returned rank and score into
                            // m_MyTotalRank and m_MyTotalRankScore. Any other value just passes
                            // the reply on.
                            if(weekly == 0)
                            {
                                PlayerData.instance.m_MyTotalRank = myRankData.rank;
                                PlayerData.instance.m_MyTotalRankScore = myRankData.score;
                            }
                            CommonPacketHandler(p, resultFunc);
                        }
                        else
                        {
                            PlayerDataMgr.instance.NetworkErrorMsg(p.ERROR, resultFunc);
                        }
                    });
                }
            #endregion
                #region GetMyRankingRewardAll
                    /// <summary>
                    /// Sends the friend ids and stores the previous-period ranks from the reply
                    /// through AddPrevAllRank. That step is skipped when the reply is not a
                    /// RankingRewardAllData.
                    /// </summary>
                    public override void GetMyRankingRewardAll(List<PlayerData.UserFriend> friendusers, OnResult resultFunc)
                    {
                        StageMgr.instance.SetLoadingIndicator(true, StageMgr.LoadingIndicatorLayer.Server);
                        string friendIdString = PlayerData.instance.ConvertFriendIdToString(friendusers);

                        ServerManager.Network.GetMyRankingRewardAll(friendIdString,
                        (HttpNetwork.Packet p) =>
                        {
                            StageMgr.instance.SetLoadingIndicator(false, StageMgr.LoadingIndicatorLayer.Server);
                            if (p.ERROR == 0)
                            {
                                CustomNetwork.RankingRewardAllData rankingRewardAllData = p as CustomNetwork.RankingRewardAllData;
                                if (rankingRewardAllData != null)
                                {
                                    PlayerData.instance.AddPrevAllRank(rankingRewardAllData);
                                }
                                CommonPacketHandler(p, resultFunc);
                            }
                            else
                            {
                                PlayerDataMgr.instance.NetworkErrorMsg(p.ERROR, resultFunc);
                            }
                        });
                    }        
            #endregion
            #region SendRankingRewardAll
                /// <summary>
                /// Requests all ranking rewards at once. Only the reflected fields are applied
                /// locally.
                /// </summary>
                public override void SendRankingRewardAll(OnResult resultFunc)
                {
                    StageMgr.instance.SetLoadingIndicator(true, StageMgr.LoadingIndicatorLayer.Server);

                    ServerManager.Network.SendRankingRewardAll(
                    (HttpNetwork.Packet p) =>
                    {
                        StageMgr.instance.SetLoadingIndicator(false, StageMgr.LoadingIndicatorLayer.Server);
                        if (p.ERROR == 0)
                        {
                            CommonPacketHandler(p, resultFunc);
                        }
                        else
                        {
                            PlayerDataMgr.instance.NetworkErrorMsg(p.ERROR, resultFunc);
                        }
                    });
                }
            #endregion
            #region getFriendRanking
                /// <summary>
                /// Friend-ranking counterpart of GetRankingList. The same personal rank, page,
                /// reward and refresh fields are overwritten, but the list goes to friend ranks,
                /// together with the before_rankData history. Passing useLoadingdIndicator as false
                /// skips both raising and lowering the indicator.
                /// </summary>
                public override void GetFriendRanking(int page, int episodeId, RankingTableMgr.RankingRewardType type, OnResult resultFunc, bool useLoadingdIndicator = true)
                {
                    if (useLoadingdIndicator)
                    {
                        StageMgr.instance.SetLoadingIndicator(true, StageMgr.LoadingIndicatorLayer.Server);
                    }
                        
                    ServerManager.Network.GetFriendRanking(page, episodeId, type,
                    (HttpNetwork.Packet p) =>
                    {
                        if (useLoadingdIndicator)
                        {
                            StageMgr.instance.SetLoadingIndicator(false, StageMgr.LoadingIndicatorLayer.Server);
                        }

                        if (p.ERROR == 0)
                        {
                            CustomNetwork.RankData rankData = p as CustomNetwork.RankData;
                            SyncToFriendRanks(rankData);

                            PlayerData.instance.m_MyTotalRank = rankData.my_rank.rank;
                            PlayerData.instance.m_MyTotalRankScore = rankData.my_rank.score;
                            PlayerData.instance.m_MyRankPage = rankData.my_rank.page;
                            PlayerData.instance.totalPageCount = rankData.totalpagecount;
                            if (rankData.rankreward != null)
                            {
                                // As in GetRankingList, only the first rankreward entry is ever
                                // applied.
                                for (int i = 0; i < rankData.rankreward.Length; i++)
                                {
                                    PlayerData.instance.m_AbleWeeklyTotalRankReward = rankData.rankreward[i].tw;
                                    PlayerData.instance.m_AbleWeeklyFriendRankReward = rankData.rankreward[i].fw;
                                    PlayerData.instance.m_AbleDailyTotalRankReward = rankData.rankreward[i].td;
                                    PlayerData.instance.m_AbleDailyFriendRankReward = rankData.rankreward[i].fd;
                                    break;
                                }
                            }
                            PlayerData.instance.m_RankingRefreshTime_d = rankData.refreshtime_d;
                            PlayerData.instance.m_RankingRefreshTime_w = rankData.refreshtime_w;

                            CommonPacketHandler(p, resultFunc);
                        }
                        else
                        {
                            PlayerDataMgr.instance.NetworkErrorMsg(p.ERROR, resultFunc);
                        }
                    });
                }
            #endregion
            #region inGameRevival
                /// <summary>
                /// Revives the player in game only when the reply's r field is 1. Any other value
                /// reports false directly, without CommonPacketHandler, so none of the reflected
                /// currency fields are applied in that case.
                /// </summary>
                public override void InGameRevival(OnResult resultFunc)
                {
                    StageMgr.instance.SetLoadingIndicator(true, StageMgr.LoadingIndicatorLayer.Server);

                    ServerManager.Network.InGameRevival((HttpNetwork.Packet p) =>
                    {
                        StageMgr.instance.SetLoadingIndicator(false, StageMgr.LoadingIndicatorLayer.Server);
                        if (p.ERROR == 0)
                        {
                            CustomNetwork.InGameRevivalPacket revivalPacket = p as CustomNetwork.InGameRevivalPacket;
                            if (revivalPacket.r == 1)
                            {
                                CommonPacketHandler(p, resultFunc);
                            }
                            else
                            {
                                resultFunc(p, false);
                            }
                        }
                        else
                        {
                            PlayerDataMgr.instance.NetworkErrorMsg(p.ERROR, resultFunc);
                        }
                    });
                }
            #endregion     
            #region BuyConsumableItemInGame
                /// <summary>
                /// count defaults to 1 and is sent after randombuycount. The returned consumable
                /// list replaces the local consumables.
                /// </summary>
                public override void BuyConsumableItem(int itemId, int randombuycount, OnResult resultFunc, int count = 1)
                {
                    StageMgr.instance.SetLoadingIndicator(true, StageMgr.LoadingIndicatorLayer.Server);

                    ServerManager.Network.BuyConsumableItem(itemId, randombuycount, count, (HttpNetwork.Packet p) =>
                    {
                        StageMgr.instance.SetLoadingIndicator(false, StageMgr.LoadingIndicatorLayer.Server);
                        if (p.ERROR == 0)
                        {
                            CustomNetwork.BuyItemInfo buyItemInfo = p as CustomNetwork.BuyItemInfo;

                            SyncToConsumable(buyItemInfo.consumableitemlist);

                            CommonPacketHandler(p, resultFunc);
                        }
                        else
                        {
                            PlayerDataMgr.instance.NetworkErrorMsg(p.ERROR, resultFunc);
                        }
                    });
                }
            #endregion  
            #region resultReward
                /// <summary>
                /// Claims a ranking reward. The reply's rankingreward replaces the stored value,
                /// even when it is zero, unlike EnterLobby.
                /// </summary>
                public override void RankingReward(string rank, int episodeId, string rewardtype, RankingTableMgr.RankingRewardType type, OnResult resultFunc)
                {
                    StageMgr.instance.SetLoadingIndicator(true, StageMgr.LoadingIndicatorLayer.Server);

                    ServerManager.Network.RankingReward(rank, episodeId, rewardtype, type, (HttpNetwork.Packet p) =>
                    {
                        StageMgr.instance.SetLoadingIndicator(false, StageMgr.LoadingIndicatorLayer.Server);
                        if (p.ERROR == 0)
                        {
                            CustomNetwork.RankRweard rankReward = p as CustomNetwork.RankRweard;

                            PlayerData.instance.rankingReward = rankReward.rankingreward;

                            CommonPacketHandler(p, resultFunc);
                        }
                        else
                        {
                            PlayerDataMgr.instance.NetworkErrorMsg(p.ERROR, resultFunc);
                        }
                    });
                }
            #endregion 
                #region SendInvitePlatform
                /// <summary>
                /// Sends the main platform id to the server. Only the reflected fields are applied
                /// locally.
                /// </summary>
                public override void SetMailPlatformID(string mainPlatformId, OnResult resultFunc)
                {
                    StageMgr.instance.SetLoadingIndicator(true, StageMgr.LoadingIndicatorLayer.Server);

                    ServerManager.Network.setMailPlatformID(mainPlatformId, (HttpNetwork.Packet p) =>
                    {
                        StageMgr.instance.SetLoadingIndicator(false, StageMgr.LoadingIndicatorLayer.Server);
                        if (p.ERROR == 0)
                        {
                            CommonPacketHandler(p, resultFunc);
                        }
                        else
                        {
                            PlayerDataMgr.instance.NetworkErrorMsg(p.ERROR, resultFunc);
                        }
                    });
                }        
            #endregion 
            #region buyMaterial
                /// <summary>
                /// Buys buyNumber units of a material with priceType. Materials and consumables are
                /// both resynced from the reply.
                /// </summary>
                public override void BuyMaterial(int buyItemId, int buyNumber, int priceType, OnResult resultFunc)
                {
                    StageMgr.instance.SetLoadingIndicator(true, StageMgr.LoadingIndicatorLayer.Server);

                    ServerManager.Network.BuyMaterial(buyItemId, buyNumber, priceType, (HttpNetwork.Packet p) =>
                    {
                        StageMgr.instance.SetLoadingIndicator(false, StageMgr.LoadingIndicatorLayer.Server);
                        if (p.ERROR == 0)
                        {
                            CustomNetwork.BuyMaterialInfo buyMaterialInfo = p as CustomNetwork.BuyMaterialInfo;

                            SyncToMaterial(buyMaterialInfo.materiallist);
                            SyncToConsumable(buyMaterialInfo.consumableitemlist);

                            CommonPacketHandler(p, resultFunc);
                        }
                        else
                        {
                            PlayerDataMgr.instance.NetworkErrorMsg(p.ERROR, resultFunc);
                        }
                    });
                }
            #endregion
            #region MedalEvent
                /// <summary>
                /// Loads the medal shop. SyncToMedalShop skips the update when the cast yields
                /// null.
                /// </summary>
                public override void MedalStore(OnResult resultFunc)
                {
                    StageMgr.instance.SetLoadingIndicator(true, StageMgr.LoadingIndicatorLayer.Server);
                    ServerManager.Network.MedalStore((HttpNetwork.Packet p) =>
                    {
                        StageMgr.instance.SetLoadingIndicator(false, StageMgr.LoadingIndicatorLayer.Server);
                        if (p.ERROR == 0)
                        {
                            CustomNetwork.MedalShopItemData medalShopItemData = p as CustomNetwork.MedalShopItemData;

                            SyncToMedalShop(medalShopItemData);

                            CommonPacketHandler(p, resultFunc);
                        }
                        else
                        {
                            PlayerDataMgr.instance.NetworkErrorMsg(p.ERROR, resultFunc);
                        }
                    });
                }

                /// <summary>
                /// Refreshes the medal shop's item set, applying it only when the reply is a
                /// MedalShopItemData.
                /// </summary>
                public override void MedalShopItemRefresh(OnResult resultFunc)
                {
                    StageMgr.instance.SetLoadingIndicator(true, StageMgr.LoadingIndicatorLayer.Server);
                    ServerManager.Network.MedalShopItemRefresh((HttpNetwork.Packet p) =>
                    {
                        StageMgr.instance.SetLoadingIndicator(false, StageMgr.LoadingIndicatorLayer.Server);
                        if (p.ERROR == 0)
                        {
                            CustomNetwork.MedalShopItemData medalShopItemData = p as CustomNetwork.MedalShopItemData;

                            if (medalShopItemData != null)
                            {
                                SyncToMedalShop(medalShopItemData);
                            }
                            CommonPacketHandler(p, resultFunc);
                        }
                        else
                        {
                            PlayerDataMgr.instance.NetworkErrorMsg(p.ERROR, resultFunc);
                        }
                    });
                }

                /// <summary>
                /// Buys medal shop item medalShopId. The rankingReward value is overwritten from
                /// the reply and the materials are resynced.
                /// </summary>
                public override void BuyMedalShop(int medalShopId, OnResult resultFunc)
                {
                    StageMgr.instance.SetLoadingIndicator(true, StageMgr.LoadingIndicatorLayer.Server);
                    ServerManager.Network.BuyMedalShop(medalShopId, (HttpNetwork.Packet p) =>
                    {
                        StageMgr.instance.SetLoadingIndicator(false, StageMgr.LoadingIndicatorLayer.Server);
                        if (p.ERROR == 0)
                        {
                            CustomNetwork.MedalShopBuyInfo medalShopBuyInfo = p as CustomNetwork.MedalShopBuyInfo;

                            PlayerData.instance.rankingReward = medalShopBuyInfo.rankingreward;

                            SyncToMaterial(medalShopBuyInfo.materiallist);

                            CommonPacketHandler(p, resultFunc);
                        }
                        else
                        {
                            PlayerDataMgr.instance.NetworkErrorMsg(p.ERROR, resultFunc);
                        }
                    });
                }
            #endregion
        #endregion
            #region < 과금 관련 Func >
                #region BuyPurchaseItem
                /// <summary>
                /// Verifies an in-app purchase with the server. It sends the payload's order id,
                /// product id and token, plus the transaction id, signature, receipt, market type,
                /// passBuy and the current HttpNetwork.offlineMode. On success, a non-null payload
                /// replaces m_IAP_PayLoad, and every marketorder entry updates
                /// InAppPurchaseTableMgr's list.
                /// </summary>
                public override void BuyPurchaseItem(InAppPurchaseTableMgr.IAPPayLoad payload, string TransactionId, string signature, string receipt, int marketType, int passBuy, OnResult resultFunc)
                {
                    StageMgr.instance.SetLoadingIndicator(true, StageMgr.LoadingIndicatorLayer.Server);

                    ServerManager.Network.BuyPurchaseItem(payload.orderId, payload.productId, payload.purchaseToken, TransactionId, signature, receipt, marketType, passBuy, HttpNetwork.offlineMode,
                    (HttpNetwork.Packet p) =>
                    {
                        StageMgr.instance.SetLoadingIndicator(false, StageMgr.LoadingIndicatorLayer.Server);
                        if (p.ERROR == 0)
                        {
                            CustomNetwork.IAPInfo iapInfo = p as CustomNetwork.IAPInfo;

                            if (iapInfo.iappayload != null)
                                PlayerData.instance.m_IAP_PayLoad = iapInfo.iappayload;

                            // marketorder is iterated without a null check, so a successful reply
                            // must carry an array, which may be empty.
                            for (int i = 0; i < iapInfo.marketorder.Length; i++)
                            {
                                InAppPurchaseTableMgr.instance.UpdateInAppPurchaseListItem(iapInfo.marketorder[i].i, iapInfo.marketorder[i].f);
                            }

                            CommonPacketHandler(p, resultFunc);
                        }
                        else
                        {
                            // On failure the UI-layer indicator is lowered as well as the Server
                            // layer, before the error message is shown.
                            StageMgr.instance.SetLoadingIndicator(false, StageMgr.LoadingIndicatorLayer.UI);
                            PlayerDataMgr.instance.NetworkErrorMsg(p.ERROR, resultFunc);
                        }
                    });
                }
                #endregion

                /// <summary>
                /// Sends isSecession to the server; checkUserUnlink calls this with 0 once the
                /// player confirms. Only the reflected fields are applied locally.
                /// </summary>
                public override void UserSecession(int isSecession, OnResult resultFunc)
                {
                    StageMgr.instance.SetLoadingIndicator(true, StageMgr.LoadingIndicatorLayer.Server);
                    ServerManager.Network.UserSecession(isSecession, (HttpNetwork.Packet p) =>
                    {
                        StageMgr.instance.SetLoadingIndicator(false, StageMgr.LoadingIndicatorLayer.Server);
                        if (p.ERROR == 0)
                        {
                            CustomNetwork.PlayerDelayQueue playerDelayQueue = p as CustomNetwork.PlayerDelayQueue;

                            CommonPacketHandler(p, resultFunc);
                        }
                        else
                        {
                            PlayerDataMgr.instance.NetworkErrorMsg(p.ERROR, resultFunc);
                        }
                    });
                }
            #endregion
            #region < 카카오 Func >
            #region 푸쉬메세지 수신
                /// <summary>
                /// The stored flag follows the reply, not the argument: 0 becomes false and any
                /// other value becomes true.
                /// </summary>
                public override void SetReceiveKaKaoMsg(int isAllowToReceive, OnResult resultFunc)
                {
                    StageMgr.instance.SetLoadingIndicator(true, StageMgr.LoadingIndicatorLayer.Server);

                    ServerManager.Network.SetReceiveKaKaoMsg(isAllowToReceive,
                    (HttpNetwork.Packet p) =>
                    {
                        StageMgr.instance.SetLoadingIndicator(false, StageMgr.LoadingIndicatorLayer.Server);
                        if (p.ERROR == 0)
                        {
                            CustomNetwork.ToReceiveKaKaoMagInfo receiveKakaoMsgInfo = p as CustomNetwork.ToReceiveKaKaoMagInfo;

                            PlayerData.instance.m_IsAllowtoreceivekakaomsg = (receiveKakaoMsgInfo.allowtoreceivekakaomsg == 0 ? false : true);
                            CommonPacketHandler(p, resultFunc);
                        }
                        else
                        {
                            PlayerDataMgr.instance.NetworkErrorMsg(p.ERROR, resultFunc);
                        }
                    });
                }
            #endregion
            #region 보내기
                /// <summary>
                /// Registers a game message with the server, updates the remaining daily message
                /// count and the ranking reward, and calls back. After that, for the new-record
                /// template only, it sends the platform message to each friend that has a platform
                /// id. Any other template id leads to no platform messages here.
                /// </summary>
                public override void SendKaKaoGameMessage(List<PlayerData.UserFriend> sendFriends, int templateId, long value, OnResult resultFunc)
                {
                    StageMgr.instance.SetLoadingIndicator(true, StageMgr.LoadingIndicatorLayer.Server);

                    // The friend list is turned into a platform id string by
                    // ConvertStringToPlatformId, not into the game friend ids used by the other
                    // friend requests.
                    string friendIdString = PlayerData.instance.ConvertStringToPlatformId(sendFriends);

                    ServerManager.Network.SendKaKaoGameMessage(friendIdString,
                    (HttpNetwork.Packet p) =>
                    {
                        if (p.ERROR == 0)
                        {
                            StageMgr.instance.SetLoadingIndicator(false, StageMgr.LoadingIndicatorLayer.Server);

                            // The remaining count is set to the daily maximum minus the server's
                            // totalsendcount; for example, a maximum of 20 with 5 sent leaves 15.
                            CustomNetwork.KakaoMessageData kakaoMessageData = p as CustomNetwork.KakaoMessageData;

                            // 게임메시지 전송 카운트 처리
                            PlatformHelper.kakao_remaining_gamemsg_count = PlatformHelper.kakao_max_todaygamemsg_count - kakaoMessageData.totalsendcount;


                            PlayerData.instance.rankingReward = kakaoMessageData.rankingreward;

                            // The callback runs before any platform message is sent, so callers do
                            // not wait for those sends to finish.
                            CommonPacketHandler(p, resultFunc);

                            // templateArgs stays null for every template other than the new-record
                            // one, and that null skips the whole send loop below.
                            Hashtable templateArgs = null;

                            // 새로운 기록 = 귀뚜라미의 팡팡 인자 설정
                            if (templateId == PlatformHelper.kakao_gamemsg_newrecordIdTemplateId)
                            {
                                // The template receives the player's current nickname and the
                                // value argument under the keys it reads.
                                templateArgs = UTIL.Hash(
                                    "sender_name", PlayerData.instance.m_NickName
                                    , "tag1", value  // 이전 기록
                                );
                            }

                            if (templateArgs != null)
                            {
                                foreach (PlayerData.UserFriend friend in sendFriends)
                                {
                                    // A friend whose PlatformId is the empty string gets no
                                    // message.
                                    if (string.Empty == friend.PlatformId)
                                    {
                                    }
                                    else
                                    {
                                        KakaoFriendInfo friendInfo =  PlayerData.instance.GetPlatformFriendInfo(friend.PlatformId);

                                        // A successful send only calls
                                        // StagePopupBoast.m_ClearUIHandler, and only when that
                                        // handler is set. A failed send is not reported anywhere.
                                        NativeHelperContainer.platformHelper.SendKakaoMessage(templateId, friendInfo.id, (success)=> {
                                            if (success)
                                            {
                                                // 화면을 갱신하기 위한 목적
                                                if (StagePopupBoast.m_ClearUIHandler != null) StagePopupBoast.m_ClearUIHandler();
                                            }
                                        }, templateArgs);
                                    }
                                }
                            }
                        }
                        else
                        {
                            StageMgr.instance.SetLoadingIndicator(false, StageMgr.LoadingIndicatorLayer.Server);
                            PlayerDataMgr.instance.NetworkErrorMsg(p.ERROR, resultFunc);
                        }
                    });
                }
            #endregion
            #endregion
            #region < 기타 Func >
            #region myepisodebestscore
                /// <summary>
                /// Passes the whole best-score array directly to PlayerData.SyncToEpisodeBestScore,
                /// unlike GameResult, which applies only the first entry through this class's
                /// wrapper.
                /// </summary>
                public override void GetMyEpisodeBestScore(OnResult resultFunc)
                {
                    StageMgr.instance.SetLoadingIndicator(true, StageMgr.LoadingIndicatorLayer.Server);

                    ServerManager.Network.GetMyEpisodeBestScore((HttpNetwork.Packet p) =>
                    {
                        StageMgr.instance.SetLoadingIndicator(false, StageMgr.LoadingIndicatorLayer.Server);
                        if (p.ERROR == 0)
                        {
                            CustomNetwork.EpisodeBestScore episodeBestScore = p as CustomNetwork.EpisodeBestScore;

                            PlayerData.instance.SyncToEpisodeBestScore(episodeBestScore.myepisodebestscore);
                            CommonPacketHandler(p, resultFunc);
                        }
                        else
                        {
                            PlayerDataMgr.instance.NetworkErrorMsg(p.ERROR, resultFunc);
                        }
                    });
                }
            #endregion
            #region FacebookIdIsChanged
                /// <summary>
                /// Reports a changed Facebook id. On success only the reflected fields are applied
                /// before the callback.
                /// </summary>
                public override void FacebookIdIsChanged(string id, OnResult resultFunc)
                {
                    StageMgr.instance.SetLoadingIndicator(true, StageMgr.LoadingIndicatorLayer.Server);

                    ServerManager.Network.FacebookIdIsChanged(id,
                        (HttpNetwork.Packet p) =>
                        {
                            StageMgr.instance.SetLoadingIndicator(false, StageMgr.LoadingIndicatorLayer.Server);
                            if (p.ERROR == 0)
                            {
                                CommonPacketHandler(p, resultFunc);
                            }
                        });
                }
            #endregion
        #endregion
        #region < 캐릭터 펫 >
            #region GetBuddyList
                /// <summary>
                /// Replaces the local buddies with the reply's list. A reply of another type skips
                /// the sync but still goes through CommonPacketHandler.
                /// </summary>
                public override void GetBuddyList(OnResult resultFunc)
                {
                    StageMgr.instance.SetLoadingIndicator(true, StageMgr.LoadingIndicatorLayer.Server);

                    ServerManager.Network.GetBuddyList((HttpNetwork.Packet p) =>
                    {
                        StageMgr.instance.SetLoadingIndicator(false, StageMgr.LoadingIndicatorLayer.Server);
                        if (p.ERROR == 0)
                        {
                            CustomNetwork.BuddyList buddyList = p as CustomNetwork.BuddyList;
                            if (buddyList != null)
                            {
                                SyncToBuddy(buddyList.buddyList);
                            }

                            CommonPacketHandler(p, resultFunc);
                        }
                        else
                        {
                            PlayerDataMgr.instance.NetworkErrorMsg(p.ERROR, resultFunc);
                        }
                    });
                }
            #endregion
            #region GetEvolveCompleteBuddy
                /// <summary>
                /// Loads buddies whose evolution has finished, with the same handling as
                /// GetBuddyList.
                /// </summary>
                public override void GetEvolveCompleteBuddy(OnResult resultFunc)
                {
                    StageMgr.instance.SetLoadingIndicator(true, StageMgr.LoadingIndicatorLayer.Server);

                    ServerManager.Network.GetEvolveCompleteBuddy((HttpNetwork.Packet p) =>
                    {
                        StageMgr.instance.SetLoadingIndicator(false, StageMgr.LoadingIndicatorLayer.Server);
                        if (p.ERROR == 0)
                        {
                            CustomNetwork.BuddyList buddyList = p as CustomNetwork.BuddyList;
                            if (buddyList != null)
                            {
                                SyncToBuddy(buddyList.buddyList);
                            }

                            CommonPacketHandler(p, resultFunc);
                        }
                        else
                        {
                            PlayerDataMgr.instance.NetworkErrorMsg(p.ERROR, resultFunc);
                        }
                    });
                }
            #endregion
            #region EquipBuddy
                /// <summary>
                /// Equips buddyUID on charUID. Locally only IsEquiped on that buddy changes, and
                /// only when the reply's bd_tf is 1 and the buddy exists in PlayerData.
                /// </summary>
                public override void EquipBuddy(long charUID, long buddyUID, OnResult resultFunc)
                { 
                    StageMgr.instance.SetLoadingIndicator(true, StageMgr.LoadingIndicatorLayer.Server);

                    ServerManager.Network.EquipBuddy(charUID, buddyUID ,(HttpNetwork.Packet p) =>
                    {
                        StageMgr.instance.SetLoadingIndicator(false, StageMgr.LoadingIndicatorLayer.Server);
                        if (p.ERROR == 0)
                        {
                            CustomNetwork.BuddyBehaviorinfo buddyBehaviorInfo = p as CustomNetwork.BuddyBehaviorinfo;

                            if (buddyBehaviorInfo.bd_tf == 1)
                            {
                                PlayerData.UserBuddyItem data = PlayerData.instance.GetBuddyDataByUID(buddyUID);
                                if (data != null)
                                {
                                    data.IsEquiped = true;
                                }
                            }

                            CommonPacketHandler(p, resultFunc);
                        }
                        else
                        {
                            PlayerDataMgr.instance.NetworkErrorMsg(p.ERROR, resultFunc);
                        }
                    });
                }
            #endregion
            #region UnEquipBuddy
                /// <summary>
                /// Mirror of EquipBuddy that clears IsEquiped under the same conditions.
                /// </summary>
                public override void UnEquipBuddy(long charUID, long buddyUID, OnResult resultFunc)
                {
                    StageMgr.instance.SetLoadingIndicator(true, StageMgr.LoadingIndicatorLayer.Server);

                    ServerManager.Network.UnEquipBuddy(charUID, buddyUID, (HttpNetwork.Packet p) =>
                    {
                        StageMgr.instance.SetLoadingIndicator(false, StageMgr.LoadingIndicatorLayer.Server);
                        if (p.ERROR == 0)
                        {
                            CustomNetwork.BuddyBehaviorinfo buddyBehaviorInfo = p as CustomNetwork.BuddyBehaviorinfo;

                            if (buddyBehaviorInfo.bd_tf == 1)
                            {
                                PlayerData.UserBuddyItem data = PlayerData.instance.GetBuddyDataByUID(buddyUID);
                                if (data != null)
                                {
                                    data.IsEquiped = false;
                                }
                            }

                            CommonPacketHandler(p, resultFunc);
                        }
                    });
                }
            #endregion 
            #region < Soul Mate 동거 >
            #region SetImPriting
                /// <summary>
                /// When the reply's bd_tf is 1, every returned buddy and material entry is wrapped
                /// and added to PlayerData. The buddy and material arrays are each checked for null
                /// separately.
                /// </summary>
                public override void SetImPrinting(long charUID, int CharID,long buddyUID, OnResult resultFunc)
                {
                    StageMgr.instance.SetLoadingIndicator(true, StageMgr.LoadingIndicatorLayer.Server);

                    ServerManager.Network.SetImPrinting(charUID, CharID, buddyUID, (HttpNetwork.Packet p) =>
                    {
                        StageMgr.instance.SetLoadingIndicator(false, StageMgr.LoadingIndicatorLayer.Server);
                        if (p.ERROR == 0)
                        {
                            CustomNetwork.BuddyEvolveInfo buddyEvolveInfo = p as CustomNetwork.BuddyEvolveInfo;

                            if (buddyEvolveInfo.bd_tf == 1)
                            {
                                if (buddyEvolveInfo.buddy_info != null)
                                {
                                    for (int i = 0; i < buddyEvolveInfo.buddy_info.Length; i++)
                                    {
                                        // An entry with a positive cu and a ci of 0 gets its ci
                                        // from PlayerData.GetCharacterID(cu) before it is wrapped,
                                        // while an entry that already has a ci keeps it.
                                        if (buddyEvolveInfo.buddy_info[i].cu > 0 && buddyEvolveInfo.buddy_info[i].ci == 0)
                                        {
                                            buddyEvolveInfo.buddy_info[i].ci = PlayerData.instance.GetCharacterID(buddyEvolveInfo.buddy_info[i].cu);
                                        }
                                        PlayerData.instance.AddBuddy(new PlayerData.UserBuddyItem(buddyEvolveInfo.buddy_info[i]));
                                    }
                                }

                                if (buddyEvolveInfo.material_info != null)
                                {
                                    for (int i = 0; i < buddyEvolveInfo.material_info.Length; i++)
                                    {
                                        PlayerData.instance.AddMaterial(new PlayerData.UserItem(buddyEvolveInfo.material_info[i]));
                                    }
                                }
                            }

                            CommonPacketHandler(p, resultFunc);
                        }
                    });
                }
            #endregion
            #region UnSetImPriting
                /// <summary>
                /// When bd_tf is 1, the local buddy is detached from its character: uid and id go
                /// to 0, and the equip and soul-mate flags are cleared. The count of item 1001002,
                /// held in soumMatePlug, then drops by one.
                /// </summary>
                public override void UnSetImPrinting(long charUID, int CharID, long buddyUID, OnResult resultFunc)
                {
                    StageMgr.instance.SetLoadingIndicator(true, StageMgr.LoadingIndicatorLayer.Server);

                    ServerManager.Network.UnSetImPrinting(charUID, CharID, buddyUID, (HttpNetwork.Packet p) =>
                    {
                        StageMgr.instance.SetLoadingIndicator(false, StageMgr.LoadingIndicatorLayer.Server);
                        if (p.ERROR == 0)
                        {
                            CustomNetwork.BuddyBehaviorinfo buddyBehaviorInfo = p as CustomNetwork.BuddyBehaviorinfo;

                            if (buddyBehaviorInfo.bd_tf == 1)
                            {
                                PlayerData.UserBuddyItem data = PlayerData.instance.GetBuddyDataByUID(buddyUID);
                                if (data != null)
                                {
                                    data.CharacterUID = 0;
                                    data.CharacterId = 0;
                                    data.IsEquiped = false;
                                    data.IsSoulMate = false;

                                    PlayerData.UserItem soumMatePlug = PlayerData.instance.GetUserItem(1001002);
                                    // The decrement happens only when the count is positive, so it
                                    // cannot go below zero, and nothing happens when the item is
                                    // absent.
                                    if (soumMatePlug != null && soumMatePlug.Number > 0)
                                    {
                                        soumMatePlug.Number--;
                                    }
                                }
                            }

                            CommonPacketHandler(p, resultFunc);
                        }
                    });
                }
            #endregion
            #endregion
            #region < 부화 진화 >
            #region EvolveBuddy
                /// <summary>
                /// When bd_tf is 1, the returned buddies and materials are added. Either array may
                /// be null without affecting the other.
                /// </summary>
                public override void EvolveBuddy(long buddyUID, OnResult resultFunc)
                {
                    StageMgr.instance.SetLoadingIndicator(true, StageMgr.LoadingIndicatorLayer.Server);

                    ServerManager.Network.EvolveBuddy(buddyUID, (HttpNetwork.Packet p) =>
                    {
                        StageMgr.instance.SetLoadingIndicator(false, StageMgr.LoadingIndicatorLayer.Server);
                        if (p.ERROR == 0)
                        {
                            CustomNetwork.BuddyEvolveInfo buddyEvolveInfo = p as CustomNetwork.BuddyEvolveInfo;

                            if (buddyEvolveInfo.bd_tf == 1)
                            {
                                if (buddyEvolveInfo.buddy_info != null)
                                {
                                    for (int i = 0; i < buddyEvolveInfo.buddy_info.Length; i++)
                                    {
                                        PlayerData.instance.AddBuddy(new PlayerData.UserBuddyItem(buddyEvolveInfo.buddy_info[i]));
                                    }
                                }

                                if (buddyEvolveInfo.material_info != null)
                                {
                                    for (int i = 0; i < buddyEvolveInfo.material_info.Length; i++)
                                    {
                                        PlayerData.instance.AddMaterial(new PlayerData.UserItem(buddyEvolveInfo.material_info[i]));
                                    }
                                }
                            }

                            CommonPacketHandler(p, resultFunc);
                        }
                    });
                }
            #endregion
            #region DownEvolveBuddy
                /// <summary>
                /// Performs the same adds as EvolveBuddy when bd_tf is 1.
                /// </summary>
                public override void DownEvolveBuddy(long buddyUID, OnResult resultFunc)
                {
                    StageMgr.instance.SetLoadingIndicator(true, StageMgr.LoadingIndicatorLayer.Server);

                    ServerManager.Network.DownEvolveBuddy(buddyUID, (HttpNetwork.Packet p) =>
                    {
                        StageMgr.instance.SetLoadingIndicator(false, StageMgr.LoadingIndicatorLayer.Server);
                        if (p.ERROR == 0)
                        {
                            CustomNetwork.BuddyEvolveInfo buddyEvolveInfo = p as CustomNetwork.BuddyEvolveInfo;

                            if (buddyEvolveInfo.bd_tf == 1)
                            {
                                if (buddyEvolveInfo.buddy_info != null)
                                {
                                    for (int i = 0; i < buddyEvolveInfo.buddy_info.Length; i++)
                                    {
                                        PlayerData.instance.AddBuddy(new PlayerData.UserBuddyItem(buddyEvolveInfo.buddy_info[i]));
                                    }
                                }

                                if (buddyEvolveInfo.material_info != null)
                                {
                                    for (int i = 0; i < buddyEvolveInfo.material_info.Length; i++)
                                    {
                                        PlayerData.instance.AddMaterial(new PlayerData.UserItem(buddyEvolveInfo.material_info[i]));
                                    }
                                }

                                // After the adds, one unit of item 1001001, held in boluCode, is
                                // deducted locally when any is held.
                                PlayerData.UserItem boluCode = PlayerData.instance.GetUserItem(1001001);
                                if (boluCode != null && boluCode.Number > 0)
                                {
                                    boluCode.Number--;
                                }

                            }

                            CommonPacketHandler(p, resultFunc);
                        }
                    });
                }
                #endregion
            #region CancelEvolveBuddy
                /// <summary>
                /// Cancels an evolution. When bd_tf is 1, the returned buddies and materials are
                /// added just as in EvolveBuddy.
                /// </summary>
                public override void CancelEvolveBuddy(long buddyUID, OnResult resultFunc)
                {
                    StageMgr.instance.SetLoadingIndicator(true, StageMgr.LoadingIndicatorLayer.Server);

                    ServerManager.Network.CancelEvolveBuddy(buddyUID, (HttpNetwork.Packet p) =>
                    {
                        StageMgr.instance.SetLoadingIndicator(false, StageMgr.LoadingIndicatorLayer.Server);
                        if (p.ERROR == 0)
                        {
                            CustomNetwork.BuddyEvolveInfo buddyEvolveInfo = p as CustomNetwork.BuddyEvolveInfo;

                            if (buddyEvolveInfo.bd_tf == 1)
                            {
                                if (buddyEvolveInfo.buddy_info != null)
                                {
                                    for (int i = 0; i < buddyEvolveInfo.buddy_info.Length; i++)
                                    {
                                        PlayerData.instance.AddBuddy(new PlayerData.UserBuddyItem(buddyEvolveInfo.buddy_info[i]));
                                    }
                                }

                                if (buddyEvolveInfo.material_info != null)
                                {
                                    for (int i = 0; i < buddyEvolveInfo.material_info.Length; i++)
                                    {
                                        PlayerData.instance.AddMaterial(new PlayerData.UserItem(buddyEvolveInfo.material_info[i]));
                                    }
                                }
                            }

                            CommonPacketHandler(p, resultFunc);
                        }
                    });
                }
                #endregion
            #region DirectEvolveBuddy
                /// <summary>
                /// Finishes an evolution at once, with the same bd_tf check and adds as
                /// EvolveBuddy.
                /// </summary>
                public override void DirectEvolveBuddy(long buddyUID, OnResult resultFunc)
                {
                    StageMgr.instance.SetLoadingIndicator(true, StageMgr.LoadingIndicatorLayer.Server);

                    ServerManager.Network.DirectEvolveBuddy(buddyUID, (HttpNetwork.Packet p) =>
                    {
                        StageMgr.instance.SetLoadingIndicator(false, StageMgr.LoadingIndicatorLayer.Server);
                        if (p.ERROR == 0)
                        {
                            CustomNetwork.BuddyEvolveInfo buddyEvolveInfo = p as CustomNetwork.BuddyEvolveInfo;

                            if (buddyEvolveInfo.bd_tf == 1)
                            {
                                if (buddyEvolveInfo.buddy_info != null)
                                {
                                    for (int i = 0; i < buddyEvolveInfo.buddy_info.Length; i++)
                                    {
                                        PlayerData.instance.AddBuddy(new PlayerData.UserBuddyItem(buddyEvolveInfo.buddy_info[i]));
                                    }
                                }

                                if (buddyEvolveInfo.material_info != null)
                                {
                                    for (int i = 0; i < buddyEvolveInfo.material_info.Length; i++)
                                    {
                                        PlayerData.instance.AddMaterial(new PlayerData.UserItem(buddyEvolveInfo.material_info[i]));
                                    }
                                }
                            }

                            CommonPacketHandler(p, resultFunc);
                        }
                    });
                }
                #endregion
        #endregion
        #endregion
        #region < 유닛테스트 >
            #region delete old account for Unit Testing
                /// <summary>
                /// On success it reports straight to resultFunc, with no CommonPacketHandler pass
                /// and no indicator change.
                /// </summary>
                public override void DeleteOldAccountForUnitTesting(OnResult resultFunc)
                {
                    ServerManager.Network.DeleteOldAccountForUnitTesting(delegate(HttpNetwork.Packet p) {

                        if (p.ERROR == 0)
                        {
                            resultFunc(p, true);
                        }                 
                    });
                }
            #endregion
        #endregion
        #region < 유닛테스트랑 UpdateQuestTest >
            #region Update User Data for Unit Testing
                /// <summary>
                /// Sends the given coin, cash and stamina values to the server. Stamina is taken
                /// from the reply's st field, the same name that STR_STAMINA makes
                /// CommonPacketHandler look for in the next step.
                /// </summary>
                public override void UpdateUserData(long Coin, int Cash, int Stemina, OnResult resultFunc)
                {
                    StageMgr.instance.SetLoadingIndicator(true, StageMgr.LoadingIndicatorLayer.Server);

                    ServerManager.Network.UpdateUserData(Coin, Cash, Stemina,
                    (HttpNetwork.Packet p) =>
                    {
                        StageMgr.instance.SetLoadingIndicator(false, StageMgr.LoadingIndicatorLayer.Server);
                        if (p.ERROR == 0)
                        {
                            CustomNetwork.CommonPacket commonPacket = p as CustomNetwork.CommonPacket;
                            PlayerData.instance.Stamina = commonPacket.st;

                            CommonPacketHandler(p, resultFunc);
                        }
                    });
                }
            #endregion
            #region Send Mail For Unit Testing
                /// <summary>
                /// Asks the server to mail itemid with value to this user. On success it calls
                /// resultFunc directly, and no local state changes.
                /// </summary>
                public override void UserSendMail(int itemid, int value, OnResult resultFunc)
                {
                    StageMgr.instance.SetLoadingIndicator(true, StageMgr.LoadingIndicatorLayer.Server);

                    ServerManager.Network.UserSendMail(itemid, value,
                    (HttpNetwork.Packet p) =>
                    {
                        StageMgr.instance.SetLoadingIndicator(false, StageMgr.LoadingIndicatorLayer.Server);

                        if (p.ERROR == 0)
                        {
                            resultFunc(p, true);
                        }
                    });
                }
            #endregion
            #region GetAllPieceOfCharacter100
                /// <summary>
                /// Grants character pieces on the server. Only the reflected fields are applied
                /// locally.
                /// </summary>
                public override void GetAllPieceOfCharacter100(OnResult resultFunc)
                {
                    StageMgr.instance.SetLoadingIndicator(true, StageMgr.LoadingIndicatorLayer.Server);
                    ServerManager.Network.GetAllPieceOfCharacter100(
                    (HttpNetwork.Packet p) =>
                    {
                        StageMgr.instance.SetLoadingIndicator(false, StageMgr.LoadingIndicatorLayer.Server);
                        if (p.ERROR == 0)
                        {
                            CommonPacketHandler(p, resultFunc);
                        }
                    });
                }
            #endregion
            #region GetAllTreasure
                /// <summary>
                /// After the server grants the treasures, they are reloaded through
                /// PlayerDataMgr.GetTreasureList. The indicator raised here is lowered only inside
                /// that reload's success callback.
                /// </summary>
                public override void GetAllTreasure(OnResult resultFunc)
                {
                    StageMgr.instance.SetLoadingIndicator(true, StageMgr.LoadingIndicatorLayer.Server);
                    ServerManager.Network.GetAllTreasure(
                    (HttpNetwork.Packet p) =>
                    {
                        if (p.ERROR == 0)
                        {
                            PlayerDataMgr.instance.GetTreasureList((HttpNetwork.Packet p2, bool success2) =>
                            {
                                if (success2)
                                {
                                    StageMgr.instance.SetLoadingIndicator(false, StageMgr.LoadingIndicatorLayer.Server);
                                }
                            });
                        }
                    });
                }
            #endregion
            #region CheckUserCode
                /// <summary>
                /// Checks the user code on the server. Only the reflected fields are applied
                /// locally.
                /// </summary>
                public override void CheckUserCode(OnResult resultFunc)
                {
                    StageMgr.instance.SetLoadingIndicator(true, StageMgr.LoadingIndicatorLayer.Server);
                    ServerManager.Network.CheckUserCode(
                    (HttpNetwork.Packet p) =>
                    {
                        StageMgr.instance.SetLoadingIndicator(false, StageMgr.LoadingIndicatorLayer.Server);
                        if (p.ERROR == 0)
                        {
                            CommonPacketHandler(p, resultFunc);
                        }
                    });
                }        
            #endregion    
            #region AdStart
                /// <summary>
                /// Starts an ad session of the given type. The reply's uid is stored in
                /// PlayerData.AdUID as a string, the same form in which AdEnd takes its uid
                /// argument.
                /// </summary>
                public override void AdStart(int type, OnResult resultFunc)
                {
                    StageMgr.instance.SetLoadingIndicator(true, StageMgr.LoadingIndicatorLayer.Server);
                    ServerManager.Network.AdStart(type,
                    (HttpNetwork.Packet p) =>
                    {
                        if (p.ERROR == 0)
                        {
                            // The uid is found by reflection on the runtime type, and the field
                            // must be declared int for the unboxing cast to succeed.
                            FieldInfo item = p.GetType().GetField("uid");
                            if (item != null)
                            {
                                int uid = (int)item.GetValue(p);
                                PlayerData.instance.AdUID = uid.ToString();
                            }

                            CommonPacketHandler(p, resultFunc);
                        }   
                        else
                        {
                            StageMgr.instance.SetLoadingIndicator(false, StageMgr.LoadingIndicatorLayer.Server);
                        }
                    });
                }        
            #endregion    
            #region AdEnd
                /// <summary>
                /// Ends the ad session identified by uid and type. Only the reflected fields are
                /// applied locally.
                /// </summary>
                public override void AdEnd(string uid, int type, OnResult resultFunc)
                {
                    StageMgr.instance.SetLoadingIndicator(true, StageMgr.LoadingIndicatorLayer.Server);
                    ServerManager.Network.AdEnd(uid, type, 
                    (HttpNetwork.Packet p) =>
                    {
                        StageMgr.instance.SetLoadingIndicator(false, StageMgr.LoadingIndicatorLayer.Server);
                        if (p.ERROR == 0)
                        {
                            CommonPacketHandler(p, resultFunc);
                        }
                    });
                }
            #endregion    
            #region GetCashCoin
                /// <summary>
                /// Only CommonPacketHandler's reflected coin and cash fields, when present on the
                /// reply, update local state.
                /// </summary>
                public override void GetCashCoin(OnResult resultFunc)
                {
                    StageMgr.instance.SetLoadingIndicator(true, StageMgr.LoadingIndicatorLayer.Server);
                    ServerManager.Network.GetCashCoin(
                    (HttpNetwork.Packet p) =>
                    {
                        StageMgr.instance.SetLoadingIndicator(false, StageMgr.LoadingIndicatorLayer.Server);
                        if (p.ERROR == 0)
                        {
                            CommonPacketHandler(p, resultFunc);
                        }
                    });
                }
            #endregion
        #endregion
    #endregion
    #region 내부 함수
    /// <summary>
    /// Applies the handshake reply. The l field becomes availableSendErrorLog through
    /// Convert.ToBoolean, t is cast to GamePath.EnumServerType, and v is kept as passed_iOSVersion.
    /// </summary>
    private void SyncToConnectInit(CustomNetwork.ConnectInitInfo info)
    {
        PlayerData.instance.availableSendErrorLog = Convert.ToBoolean(info.l);
        PlayerData.instance.ServerType = (GamePath.EnumServerType)info.t;
        PlayerData.instance.passed_iOSVersion = info.v;

        // With error logs disabled, Log.instance's listener is removed. Nothing here adds it back
        // when the flag is true.
        if (PlayerData.instance.availableSendErrorLog == false)
            Log.instance.RemoveListener();
    }

    /// <summary>
    /// Copies the whole login reply into PlayerData and related statics. Identity and flags come
    /// first, then inventories, characters, quests, events and scores, followed by the analytics
    /// calls and a Facebook consistency check. It also resets QuestRenewal to 0, so GetQuestList
    /// may run its one-time refresh again in this session.
    /// </summary>
    private void SyncToLogin(CustomNetwork.LoginInfo login)
    {
        PlayerData.instance.m_UserId = login.userid;
        PlayerData.instance.UserCode = login.usercode;

        {
            // User codes at or above NetRepo.USER_TYPE.TESTER switch DevUserViewState on. Lower
            // codes leave it as it was, since this method never sets it to false.
            if (PlayerData.instance.UserCode >= (int)NetRepo.USER_TYPE.TESTER)
            {
                PlayerData.instance.DevUserViewState = true;
            }
        }

        PlayerData.instance.m_NickName = login.nickname;
        // A null nickname from the server is stored as an empty string, so later code always finds
        // a string here.
        if (PlayerData.instance.m_NickName == null)
        {
            PlayerData.instance.m_NickName = string.Empty;
        }
        PlayerData.instance.m_NumChangeNickName = login.numchangenickname;
        PlayerData.instance.PlayerExp = login.playerexp;
        PlayerData.instance.PlayerLevel = login.playerlevel;
        PlayerData.instance.m_relaytype = login.relay_type;
        PlayerData.instance.m_CountryCode = login.cc;

        // Each server flag counts as on only when it is exactly 1.
        GameDefine.AdLobby = (login.ad_btn == 1) ? true : false;
        GameDefine.FaceBookConnect = (login.fb_btn == 1) ? true : false;
        GameDefine.CreditOption = (login.cr_btn == 1) ? true : false;

        PlayerData.instance.m_SocialPoint = login.sp;
        // The request sequence number on ServerManager is taken from the login reply.
        ServerManager.instance.seqNum = login.seqnum;
        PlayerData.instance.m_RandomBooster = login.randombooster;
        PlayerData.instance.rankingReward = login.rankingreward;
        PlayerData.instance.m_PushId = login.pushid;
        PlayerData.instance.m_IAP_PayLoad = login.iap_payload;

        // Only the first attendance entry is used. Length is read directly, so attendancerewards
        // must not be null.
        if (login.attendancerewards.Length > 0)
        {
            PlayerData.instance.m_AttendanceId = login.attendancerewards[0].i;
            PlayerData.instance.m_AttendanceReceiveRewardCount = login.attendancerewards[0].r;
        }
        // The Kakao message flag always starts as false after login; SetReceiveKaKaoMsg is what
        // later sets it from the server.
        PlayerData.instance.m_IsAllowtoreceivekakaomsg = false;



        PlayerData.instance.AdOpenPrevSec = login.sec;
        UnityAdsManager.receivedCountPerDay = login.v_cnt1;
        UnityAdsManager.reviveCountPerDay = login.v_cnt2;
        
        // Inventory sizes are applied first, and SyncToTreasureInven keeps the current inventory
        // or slot count for any 0 it receives.
        SyncToTreasureInven(login.treasureinvennumber, login.treasureslotnumber, login.ExtendNumberOfTreasureInven);
        SyncToItem(login.characterlist, ItemTableMgr.ItemInfo_ItemType.Character);
        SyncToTreasure(login.treasurelist);
        SyncToConsumable(login.consumableItemList);
        SyncToMaterial(login.materiallist);
        SyncToBuddy(login.buddyList);
        // The main character's uid is looked up from login.characterid through
        // PlayerData.GetCharacterUID. This happens after the character list has been synced above.
        SyncToCharacterId(PlayerData.instance.GetCharacterUID(login.characterid), login.RelayCharacterId);
        SyncToDailyQuestID(login.dailyquestids);

        SyncToImage(login.imagenotice);
        SyncToFreeGacha(login.freegachalist);

        PlayerData.instance.AddQuest(login.normallist);
        PlayerData.instance.AddQuest(login.dailyllist);
        PlayerData.instance.AddQuest(login.weeklyllist);
        PlayerData.instance.AddQuestEvents(login.eventquestlist);

        PlayerData.instance.FriendGiftRefreshTime = login.friendgiftrefreshtime;

        PlayerData.instance.SyncToSendedInviteFriends();

        // Same remaining-count formula as SendKaKaoGameMessage, seeded here from the login's
        // totalsendcount.
        PlatformHelper.kakao_remaining_gamemsg_count = PlatformHelper.kakao_max_todaygamemsg_count - login.totalsendcount;

        PlayerData.instance.SyncToFirstPurchase(login.marketorder);

        // The relay ids are set again unconditionally from login.RelayCharacterId. This covers the
        // cases where SyncToCharacterId returned early, for an empty or "0" string or a uid of 0.
        PlayerData.instance.m_CurCharacterItemIDs = ZenvoMex.Utils.ConvertToIntList(login.RelayCharacterId);
        PlayerData.instance.SetRelayCharacterList();

        SyncToGameEvent(login);

        // Resetting the preference lets the next GetQuestList perform its one-time quest refresh
        // again.
        PlayerPrefs.SetInt("QuestRenewal", 0);

        PlayerData.instance.SyncToEpisodeDistance(login.myepisodebestscore);
        PlayerData.instance.SyncToEpisodeBestScore(login.myepisodebestscore);

        GAHelper.GASetUserID(PlayerData.instance.m_UserId.ToString());
        // The analytics user id is set before the connect event is logged, and the current
        // PlayerLevel is attached to that event.
        GAHelper.GALogEvent(GAHelper.GAEventCategory.Connect, "In", string.Empty, PlayerData.instance.PlayerLevel);

        // When Facebook is enabled and the device is logged in to it but the reply has no
        // facebookid, the local Facebook session is logged out.
        if(GameDefine.bUseFaceBook && NativeHelperContainer.facebookHelper.CheckFaceBookLogin())
        {
            if (string.IsNullOrEmpty(login.facebookid))
            {
                NativeHelperContainer.facebookHelper.Logout();
                Debug.Log("DB-Facebook ID null. Facebook Logout");
            }
        }
    }

    /// <summary>
    /// Array overload that passes the items straight to PlayerData.SyncUserItem with the given
    /// type.
    /// </summary>
    private void SyncToItem(CustomNetwork.ServerItemInfo[] items, ItemTableMgr.ItemInfo_ItemType type)
    {
        PlayerData.instance.SyncUserItem(items, type);
    }

    /// <summary>
    /// Overload for whole ITEMLIST replies that skips the sync when the reply is null, such as when
    /// an as-cast fails.
    /// </summary>
    private void SyncToItem(CustomNetwork.ITEMLIST item, ItemTableMgr.ItemInfo_ItemType type)
    {
        if (item != null)
        {
            PlayerData.instance.SyncUserItem(item.list, type);
        }
    }

    /// <summary>
    /// Materials and consumables reuse SyncUserItem with a fixed item type.
    /// </summary>
    private void SyncToMaterial(CustomNetwork.MaterialInfo[] items)
    {
        PlayerData.instance.SyncUserItem(items, ItemTableMgr.ItemInfo_ItemType.Material);
    }

    /// <summary>
    /// Consumable counterpart of SyncToMaterial.
    /// </summary>
    private void SyncToConsumable(CustomNetwork.ConsumableItemInfo[] items)
    {
        PlayerData.instance.SyncUserItem(items, ItemTableMgr.ItemInfo_ItemType.ConsumableItem);
    }

    /// <summary>
    /// Treasures are synced twice from one array, first as items and then for equip state, so both
    /// views stay consistent.
    /// </summary>
    private void SyncToTreasure(CustomNetwork.ServerItemInfo[] items)
    {
        SyncToItem(items, ItemTableMgr.ItemInfo_ItemType.Treasure);
        PlayerData.instance.SyncUserEquipTreasure(items);
    }

    private void SyncToEpisodeBestScore(CustomNetwork.EpisodeBestScoreInfo bestscore)
    {
        PlayerData.instance.SyncToEpisodeBestScore(bestscore);    
    }

    /// <summary>
    /// Replaces local buddies through PlayerData.SyncUserBuddy.
    /// </summary>
    private void SyncToBuddy(CustomNetwork.Buddyinfo[] buddyList)
    {
        PlayerData.instance.SyncUserBuddy(buddyList);
    }

    /// <summary>
    /// Uses the same SyncUserBuddy call for evolved buddies coming from the lobby reply.
    /// </summary>
    private void SyncToEvolveCompleteBuddy(CustomNetwork.Buddyinfo[] info)
    {
        PlayerData.instance.SyncUserBuddy(info);
    }

    /// <summary>
    /// A uid of 0 is rejected with an error log and changes nothing. Any other uid becomes the
    /// current main character. The relay list is replaced only for a non-empty string other than
    /// "0", so "0" keeps the previous relay characters.
    /// </summary>
    private void SyncToCharacterId(long characteruId, string relayCharacterIds = "")
    {
        if (characteruId == 0)
        {
            CLog.LogError("Wrong Selected MainCharacter");
            return;
        }
        PlayerData.instance.m_CurCharacterUID = characteruId;
        // An empty string and "0" both mean the relay list stays as it is.
        if (string.IsNullOrEmpty(relayCharacterIds) || relayCharacterIds.Equals("0"))
        {
            return;
        }
        PlayerData.instance.m_CurCharacterItemIDs = ZenvoMex.Utils.ConvertToIntList(relayCharacterIds);
        PlayerData.instance.SetRelayCharacterList();
    }

    /// <summary>
    /// Converts the comma-style id string from login into a List of ints for SetTodayDailyQuest.
    /// </summary>
    private void SyncToDailyQuestID(string questids)
    {
        int[] ids = ZenvoMex.Utils.ConvertToIntList(questids);
        PlayerData.instance.SetTodayDailyQuest(new System.Collections.Generic.List<int>(ids));
    }

    /// <summary>
    /// Merges normal, daily, weekly and event quests from any QUESTINFO reply, and skips everything
    /// when the reply is null.
    /// </summary>
    private void SyncToQuest(CustomNetwork.QUESTINFO quest)
    {
        if (quest != null)
        {
            PlayerData.instance.AddQuest(quest.normallist);
            PlayerData.instance.AddQuest(quest.dailyllist);
            PlayerData.instance.AddQuest(quest.weeklyllist);
            PlayerData.instance.AddQuestEvents(quest.eventquestlist);
        }
    }

    /// <summary>
    /// Adds game friends, invited platform friends and platform friends, and also overwrites social
    /// points from the reply's sp.
    /// </summary>
    private void SyncToFriend(CustomNetwork.FriendList friend)
    {
        if (friend != null)
        {
            PlayerData.instance.AddGameFriends(friend.friendlist);
            PlayerData.instance.AddAllInvitePlatformFriends(friend.allinvitefriends);
            PlayerData.instance.m_SocialPoint = friend.sp;
            PlayerData.instance.AddPlatformFriends(friend.platformfriendlist);
        }
    }

    /// <summary>
    /// Adds only the platform friends from a PlatformFriendList, skipping a null reply.
    /// </summary>
    private void SyncToPlatformFriend(CustomNetwork.PlatformFriendList friend)
    {
        if (friend != null)
        {
            PlayerData.instance.AddPlatformFriends(friend.platformfriendlist);
        }
    }

    /// <summary>
    /// A refresh reply carries only recommended friends, while SyncToRecommendFriend below also
    /// adds waiting friends.
    /// </summary>
    private void SyncToRecommendFriendRefresh(CustomNetwork.RecommendFriendRefresh recommendfriend)
    {
        if (recommendfriend != null)
        {
            PlayerData.instance.AddRecommendFriendList(recommendfriend.recommendfriends);
        }
    }

    /// <summary>
    /// Adds recommended friends and waiting requests from one reply, skipping both when it is null.
    /// </summary>
    private void SyncToRecommendFriend(CustomNetwork.RecommendFriendList recommendfriend)
    {
        if (recommendfriend != null)
        {
            PlayerData.instance.AddRecommendFriendList(recommendfriend.recommendfriends);
            PlayerData.instance.AddWaitingFriends(recommendfriend.waitingfriends);
        }
    }

    /// <summary>
    /// Adds regular mail and gacha mail together from a MailList reply.
    /// </summary>
    private void SyncToMail(CustomNetwork.MailList mail)
    {
        if (mail != null)
        {
            PlayerData.instance.AddMail(mail.maillist);
            PlayerData.instance.AddGachaMail(mail.gachamaillist);
        }
    }

    /// <summary>
    /// Array overloads that add regular mail or gacha mail alone.
    /// </summary>
    private void SyncToMail(CustomNetwork.MailInfo[] mails)
    {
        PlayerData.instance.AddMail(mails);
    }

    private void SyncToGachaMail(CustomNetwork.MailInfo[] gachaMails)
    {
        PlayerData.instance.AddGachaMail(gachaMails);
    }

    /// <summary>
    /// A 0 inventory or slot count keeps the current value, but the extend count is always written,
    /// including 0. Example: (0, 4, 2) keeps m_TreasureInvenNumber, sets the slot count to 4 and
    /// the extend count to 2.
    /// </summary>
    public void SyncToTreasureInven(int treasureInven, int treasureSlot, int extendinvennumber)
    {
        if (treasureInven != 0)
        {
            PlayerData.instance.m_TreasureInvenNumber = treasureInven;
        }

        if (treasureSlot != 0)
        {
            PlayerData.instance.m_TreasureSlotNumber = treasureSlot;
        }

        PlayerData.instance.m_ExtendTreasureInvenNumber = extendinvennumber;
    }

    /// <summary>
    /// Thin forwarders to PlayerData for free-gacha timers and image notices, used by both login
    /// and lobby entry.
    /// </summary>
    public void SyncToFreeGacha(CustomNetwork.GachaData[] freegacha)
    {
        PlayerData.instance.SyncToFreeGacha(freegacha);
    }

    public void SyncToImage(CustomNetwork.ImageNotice[] images)
    {
        PlayerData.instance.SyncToImageNotice(images);
    }

    /// <summary>
    /// Adds total-ranking entries, skipping a null reply.
    /// </summary>
    public void SyncToTotalRanks(CustomNetwork.RankData rank)
    {
        if (rank != null)
        {
            PlayerData.instance.AddTotalRanks(rank.ranklist);
        }
    }

    /// <summary>
    /// Friend rankings carry both the current list and the before_rankData history, and both are
    /// added.
    /// </summary>
    public void SyncToFriendRanks(CustomNetwork.RankData rank)
    {
        if (rank != null)
        {
            PlayerData.instance.AddFriendRanks(rank.ranklist);
            PlayerData.instance.AddPrevFriendRanks(rank.before_rankData);
        }
    }

    /// <summary>
    /// Passes the whole medal shop reply to PlayerData, skipping null.
    /// </summary>
    public void SyncToMedalShop(CustomNetwork.MedalShopItemData medal)
    {
        if (medal != null)
        {
            PlayerData.instance.AddMedalShops(medal);
        }
    }

    /// <summary>
    /// Looks for the optional public fields gameEventInfo and questEventInfo on the packet's
    /// runtime type, so it works on any reply class. Each game event's DocsId is cast to
    /// DataGID.GameDataGID and used to route the event to the matching entry of LoadDataMgr's
    /// ILoadDataList.
    /// </summary>
    public void SyncToGameEvent(HttpNetwork.Packet p)
    {
        FieldInfo item = p.GetType().GetField("gameEventInfo");
        if (item != null)
        {
            CustomNetwork.GameEventInfo[] gameEvents = (CustomNetwork.GameEventInfo[])item.GetValue(p);

            if (gameEvents != null)
            {
                foreach (CustomNetwork.GameEventInfo gameEvent in gameEvents)
                {
                    // Ids with no entry in ILoadDataList are skipped rather than raising a
                    // KeyNotFoundException.
                    if (LoadDataMgr.instance.ILoadDataList.ContainsKey((DataGID.GameDataGID)gameEvent.DocsId))
                        LoadDataMgr.instance.ILoadDataList[(DataGID.GameDataGID)gameEvent.DocsId].SetGameEvent(gameEvent);
                }
            }
        }

        // Quest events are looked up independently of game events, so a packet may carry either
        // array alone.
        FieldInfo questEvent = p.GetType().GetField("questEventInfo");
        if (questEvent != null)
        {
            CustomNetwork.QuestEventInfo[] questEvents = (CustomNetwork.QuestEventInfo[])questEvent.GetValue(p);
            PlayerData.instance.AddQuestEventInfos(questEvents);
        }
    }

    /// <summary>
    /// Handles an account that is scheduled for deletion. It stores userid, shows the time left
    /// until executiondatetime in a two-button popup, and on "Yes" sends UserSecession(0) and
    /// forwards that call's success to callback. Any other answer quits the app.
    /// </summary>
    void checkUserUnlink(int userid, CustomNetwork.PlayerDelayQueueInfo userdelayqueue, Action<bool> callback)
    {
        PlayerData.instance.m_UserId = userid;

        TimeSpan difftime = userdelayqueue.executiondatetime - DateTime.Now;

        string time = string.Empty;
        // Under a minute shows seconds, under a day shows hours and minutes, and anything longer
        // shows days and hours. Example: 2 days and 3 hours left picks message 10608 with 2 and 3.
        // A time already in the past also falls into the first branch.
        if (difftime.TotalMinutes < 1)
        {
            time = LocalizationMgr.GetMessage(10610, difftime.Seconds);
        }
        else if (difftime.TotalDays < 1)
        {
            time = LocalizationMgr.GetMessage(10609, difftime.Hours, difftime.Minutes);
        }
        else
        {
            time = LocalizationMgr.GetMessage(10608, difftime.Days, difftime.Hours);
        }

        // The chosen time text is inserted into message 50056 through string.Format.
        string aa = string.Format(LocalizationMgr.GetMessage(50056), time);

        // The popup's callback receives the pressed button's string, and only "Yes" counts as
        // consent.
        StageMgr.instance.OpenPopup("StageBasicPopup", UTIL.Hash(
                            "Type", "TwoBtn"
                            , "Text", aa),
                            (string str) =>
                            {
                                if (str == "Yes")
                                {
                                    PlayerDataMgr.instance.UserSecession(0, (HttpNetwork.Packet p2, bool success2) =>
                                    {
                                        callback(success2);
                                    });
                                }
                                else
                                {
                                    Application.Quit();
                                }
                            }, false);
    }

    /// <summary>
    /// Maps the build type to the market code sent at connect and login: Korea_CultureLand gives
    /// 22, Korea_Kakao gives 12, and any other build type gives 2.
    /// </summary>
    private int getMarketType()
    {
        int result = 3;
        switch (GameDefine.BuildType)
        {
            case GameDefine.eBuildType.Korea_CultureLand:
                result = 22;
                break;
            case GameDefine.eBuildType.Korea_Kakao:
                result = 12;
                break;
            default:
                result = 2;
                break;
        }
        return result;
    }
    #endregion
}
