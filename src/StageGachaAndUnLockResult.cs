/*
 * Shows the result popup after a character unlock, a gacha draw, a buddy reward or a buddy
 * purchase prompt, choosing one panel and set of effects from the ResultType given in the open
 * hashtable. init creates the four effect objects through StageLobby and fills the fixed labels.
 * OnPopupOpened copies hashtable entries into fields, settles the final result type and calls
 * SettingUI, which fills one panel directly or starts a timed reveal coroutine. Button clicks
 * close the popup, and ClearUI, which also runs from OnDisable, hides panels and effects and puts
 * the displayed character back.
 */
using RennoTro;
using System;
using System.Collections;
using System.Collections.Generic;
using ZenvoMex;
using UnityEngine;
using UnityEngine.UI;

public class StageGachaAndUnLockResult : Stage
{
    /// <summary>
    /// None marks a request that has already been handled: OnPopupOpened writes it back into the
    /// hashtable after building the UI, and SettingUI has no branch for it.
    /// </summary>
    public enum ResultType
    {
        CharacterUnLock,
        Gacha,
        Buddy,
        BuddyBuyPopup,
        None,
    }

    /// <summary>
    /// Parsed from the "ResultType" entry and switched on by SettingUI; it is forced to
    /// CharacterUnLock whenever the item's type is Character, whatever type was requested.
    /// </summary>
    private ResultType m_ResultType;
    /// <summary>
    /// Item shown by every result panel; it is read on every non-None open, so callers must pass
    /// "Type" for those.
    /// </summary>
    private ItemInfo m_ItemInfo = null;
    /// <summary>
    /// Only overwritten when "Count" is present, so it otherwise keeps the value from an earlier
    /// open; used by the mystery count text and message 12316.
    /// </summary>
    private int m_ItemCount;

    private GameObject resultEffect;
    private GameObject GacharesultEffect;
    private GameObject GetCharacterEffect;

    /// <summary>
    /// True for every non-None request except CharacterUnLock as received, before the Character
    /// override; for example "Gacha" with a Character item ends as CharacterUnLock but keeps this
    /// true, which triggers the new-character notice and the reset in ClearUI.
    /// </summary>
    private bool ChangeCharId = false;
    /// <summary>
    /// Ability item id that SettingBuddyResult looks up for the Buddy result.
    /// </summary>
    private int m_BuddyAbilityId;

    /// <summary>
    /// Purchase action from "BuyCallback", run only by Button_OK; it is reset to null on each open
    /// so an earlier popup's action is never run.
    /// </summary>
    private ListItemShop.CallBack BuyCallBack;

    PlayerData.UserBuddyItem m_buddyInfo;

    /// <summary>
    /// Set in init, so it refers to whichever instance was initialised last.
    /// </summary>
    public static StageGachaAndUnLockResult Instance;

    /// <summary>
    /// Position handed to StageLobby for the displayed character's parent in both character reveal
    /// paths.
    /// </summary>
    private Vector3 CharacterPos = new Vector3(0.02f, 0.3f, 0.17f);

    public GameObject sp_obj_Character { get; set; }
    public Text sp_txt_CharTitle { get; set; }
    public Text sp_txt_CharName { get; set; }
    public Text sp_txt_CharInfo { get; set; }
    public Text sp_txt_CharBtnTitle { get; set; }

    public GameObject sp_obj_Gacha { get; set; }
    public GameObject sp_obj_Treasure { get; set; }
    public Text sp_txt_TreTitle { get; set; }
    public Image sp_img_Frame { get; set; }
    public Image sp_img_Icon { get; set; }
    public Text sp_txt_TreName { get; set; }
    public Text sp_txt_TreInfo { get; set; }

    public GameObject sp_obj_Mystery { get; set; }
    public Text sp_txt_MysteryTiTle { get; set; }

    public Image sp_img_ItemIcon { get; set; }

    public Image sp_img_CharIcon { get; set; }
    public Text sp_txt_MysName { get; set; }
    public Text sp_txt_MysCount { get; set; }
    public Text sp_txt_BtnTitle { get; set; }


    public GameObject sp_obj_BuddyBuying { get; set; }
    public Text sp_txt_BuddyName { get; set; }
    public Text sp_txt_BuddyTitleInfo { get; set; }
    public Text sp_txt_BuddySkillInfo { get; set; }
    public Text sp_txt_GoldText { get; set; }
    public Text sp_txt_CancleTitle { get; set; }
    public Text sp_txt_ConfirmTitle { get; set; }


    /// <summary>
    /// Master gacha particle effect shared by both reveal coroutines; ClearUI does not hide it, so
    /// the confirm buttons turn it off themselves.
    /// </summary>
    GameObject GetGachaEffect;
    public GameObject sp_obj_MasterBuddy { get; set; }
    public Text sp_txt_MasterTitle { get; set; }
    public Text sp_txt_MasterBuddyName { get; set; }
    public Text sp_txt_OK { get; set; }
    public Text sp_txt_MasterBuddySkillInfo { get; set; }

    //CharacterGacha Properties
    public GameObject sp_obj_GachaCharacter { get; set; }
    public Text sp_txt_GachaCharTitle { get; set; }
    public Text sp_txt_GachaCharName { get; set; }
    public Text sp_txt_GachaCharInfo { get; set; }
    public GameObject sp_obj_characterInfo {get;set;}
    public Text sp_txt_GachaCharBtnTitle { get; set; }
    public GameObject sp_obj_buddyInfo {get;set;}

    /// <summary>
    /// When above zero, CharacterGachaEffect looks up this item and opens an extra notice naming it
    /// along with m_ItemCount.
    /// </summary>
    private int m_ChangeID;
    /// <summary>
    /// Chooses the delayed reveal in the CharacterUnLock branch; it is only overwritten when
    /// "GachaCharacter" is present.
    /// </summary>
    private bool GachaCharater=false;

    /// <summary>
    /// The effects must exist before OnPopupOpened toggles them; three take their names from the
    /// string config table, and the master gacha effect uses a fixed name.
    /// </summary>
    public override void init()
    {
        resultEffect = StageLobby.instance.GetEffect_NeedToCommonEffect_Handler(MonoSingleton<StringConfigTableMgr>.instance.GetStringConfigData("CharBuyResultEffect"),
           new Vector3(1, 3.5f, 1), Vector3.one);

        GacharesultEffect = StageLobby.instance.GetEffect_NeedToCommonEffect_Handler(MonoSingleton<StringConfigTableMgr>.instance.GetStringConfigData("GachaResultEffect"),
           new Vector3(1, 16.21f, 1), Vector3.one);
        GetCharacterEffect = StageLobby.instance.GetEffect_NeedToCommonEffect_Handler(MonoSingleton<StringConfigTableMgr>.instance.GetStringConfigData("CharGetEffect"),
          new Vector3(1, 16f, 1), Vector3.one);
        GetGachaEffect = StageLobby.instance.GetEffect_NeedToCommonEffect_Handler("FX_Master_Gacha", new Vector3(1, 16f, 1), Vector3.one);

        Instance = this;

        LocalInit();
    }
    /// <summary>
    /// Each key is read only if present, so any key that is missing keeps its value from the
    /// previous open.
    /// </summary>
    public override void OnPopupOpened(Hashtable hash, Action<string> callback)
    {
        if (hash.ContainsKey("Type"))
        {
            m_ItemInfo = (ItemInfo)hash["Type"];
        }
        if (hash.ContainsKey("BuddyInfo"))
        {
            m_buddyInfo = (PlayerData.UserBuddyItem)hash["BuddyInfo"];
        }
        if (hash.ContainsKey("Count"))
        {
            m_ItemCount = (int)hash["Count"];
        }
        if (hash.ContainsKey("BuddyAbility"))
        {
            m_BuddyAbilityId = (int)hash["BuddyAbility"];
        }
        BuyCallBack = null;
        if (hash.ContainsKey("BuyCallback"))
        {
            BuyCallBack = (ListItemShop.CallBack)hash["BuyCallback"];
        }
        if (hash.ContainsKey("GachaCharacter"))
        {
            GachaCharater = (bool)hash["GachaCharacter"];
        }
        if (hash.ContainsKey("ChangeID"))
        {
            m_ChangeID = (int)hash["ChangeID"];
        }

        // The entry's ToString is checked as a ResultType name first, so an invalid value changes
        // nothing, not even the canvas sort order.
        if (hash.ContainsKey("ResultType") && Utils.IsEnumParseName(typeof(ResultType), hash["ResultType"].ToString()))
        {
            m_ResultType = (ResultType)Enum.Parse(typeof(ResultType), hash["ResultType"].ToString());
            if (m_ResultType != ResultType.None)
            {
                ChangeCharId = (m_ResultType == ResultType.CharacterUnLock) ? false : true;

                //m_ResultType으로 받지만 재화-캐릭터의 수량을 구매한 경우에 m_ResultType과는 별도로 캐릭터 해금에 대한 출력이 필요하다.
                //해당 이슈로 ItemType.Character라는 조건을 추가하여 캐릭터인지 아닌 아이템인지 체크하여 강제로 ResultType.Character를 입력
                if(m_ItemInfo.ItemType == ItemTableMgr.ItemInfo_ItemType.Character)
                {
                    m_ResultType = ResultType.CharacterUnLock;
                }

                // Gacha shows the gacha effect, and CharacterUnLock shows both character effects;
                // the gacha-character branch of SettingUI then turns all three off again.
                GacharesultEffect.SetActive(m_ResultType == ResultType.Gacha ? true : false);
                GetCharacterEffect.SetActive(m_ResultType == ResultType.CharacterUnLock ? true : false);
                resultEffect.SetActive(m_ResultType == ResultType.CharacterUnLock ? true : false);
                    
                SettingUI();
                // Writing None back into the same hashtable means a repeated delivery of it skips
                // the UI build but still reaches the sort-order call.
                hash["ResultType"] = ResultType.None.ToString();
                MonoSingleton<PlayerData>.instance.ActiveAnimation(false);
    
            }
            BuildUI.Instance.SetCanvasSortOder(gameObject.name, false);
        }
    }

    protected override void setVariable() { }
    /// <summary>
    /// Every handled button closes the current popup and reports "No"; only Button_OK runs
    /// BuyCallBack first, and only Button_CharConfirm passes false as the second close argument and
    /// clears CharacterGachaUnLock.
    /// </summary>
    public override void OnBtnClickEvent(GameObject go)
    {
        base.OnBtnClickEvent(go);
        switch (go.name)
        {
            case "Button_GachaConfirm":
                GetGachaEffect.SetActive(false);
                ClearUI();
                MonoSingleton<StageMgr>.instance.CloseCurPopup(true,true);
                if (PopupCallback != null)
                {
                    PopupCallback("No");
                }
                break;
            case "Button_CharConfirm":
                GetGachaEffect.SetActive(false);
                ClearUI();
                Active_CharacterController.CharacterGachaUnLock = false;
                MonoSingleton<StageMgr>.instance.CloseCurPopup(true, false);
                if (PopupCallback != null)
                {
                    PopupCallback("No");
                }
                break;
            case "Button_OK":
                if (BuyCallBack != null)
                {
                    BuyCallBack();
                }
                MonoSingleton<StageMgr>.instance.CloseCurPopup(true, true);
                if (PopupCallback != null)
                {
                    PopupCallback("No");
                }
                break;
            case "Button_Cancel":
                MonoSingleton<StageMgr>.instance.CloseCurPopup(true, true);
                if (PopupCallback != null)
                {
                    PopupCallback("No");
                }
                break;
        }
    }

    /// <summary>
    /// Fills the labels that never change between opens; the character, gacha-character and mystery
    /// buttons share message 50033.
    /// </summary>
    private void LocalInit()
    {
        sp_txt_TreTitle.text =  LocalizationMgr.GetMessage(10373);   //보물 상자

        sp_txt_MysteryTiTle.text =LocalizationMgr.GetMessage(10374); //미스터리 상자

        sp_txt_BtnTitle.text = LocalizationMgr.GetMessage(50033);

        sp_txt_CharTitle.text = LocalizationMgr.GetMessage(10234); //캐릭터 수령
        sp_txt_CharBtnTitle.text = LocalizationMgr.GetMessage(50033);

        sp_txt_BuddyTitleInfo.text = LocalizationMgr.GetMessage(50100);
        sp_txt_CancleTitle.text = LocalizationMgr.GetMessage(10001);
        sp_txt_ConfirmTitle.text = LocalizationMgr.GetMessage((int)MsgID.OKButton);

        sp_txt_OK.text = LocalizationMgr.GetMessage((int)MsgID.OKButton);

        sp_txt_GachaCharBtnTitle.text = LocalizationMgr.GetMessage(50033);
    }
    /// <summary>
    /// Each branch turns off the panels of the other branches before filling its own, because the
    /// same popup object is reused for every result type.
    /// </summary>
    private void SettingUI()
    {
        switch (m_ResultType)
        {
            case ResultType.CharacterUnLock:
                sp_obj_Gacha.SetActive(false);
                sp_obj_BuddyBuying.SetActive(false);
                sp_obj_MasterBuddy.SetActive(false);
        
              
                // The animated path hides the plain character panel and every other effect, then
                // lets the coroutine turn on sp_obj_GachaCharacter and fill it after the delay.
                if (GachaCharater)
                {
                    sp_txt_GachaCharTitle.text = LocalizationMgr.GetMessage(10234);
                    sp_obj_Character.SetActive(false);
                    GacharesultEffect.SetActive(false);
                    GetCharacterEffect.SetActive(false);
                    resultEffect.SetActive(false);
                    GetGachaEffect.SetActive(true);
                    sp_obj_characterInfo.SetActive(false);
                    StartCoroutine(CharacterGachaEffect(GetGachaEffect));
                }
                else
                {
                    sp_txt_CharTitle.text = LocalizationMgr.GetMessage(10234);
                    sp_obj_GachaCharacter.SetActive(false);
                    sp_obj_Character.SetActive(true);
                    GetGachaEffect.SetActive(false);
                    // Selects the displayed character by item id and sets CharacterGachaUnLock,
                    // which stays set until Button_CharConfirm clears it.
                    Active_CharacterController.SetCharacterIndex(m_ItemInfo.ItemId);
                    Active_CharacterController.CharacterGachaUnLock = true;
                    StageLobby.instance.setPosition_displayedCharacterParent_Handler(CharacterPos);
                    if (ChangeCharId)
                    {
                        UINotificationMgr.instance.AddNotive(UINotificationMgr.PopUpNoticeType.Character_BuyNew, m_ItemInfo.ItemId);
                    }
                    SettingCharacterResult();
                }
                break;
            case ResultType.Buddy:
                // The Buddy result reuses the character panel and its title, name and info texts
                // instead of a panel of its own.
                MonoSingleton<Active_CharacterController>.instance.ShowBuyBuddyShop(m_ItemInfo.ItemId);//착용되어있지 않는 버디라면 아이템 아이디로 보여지게..
                sp_txt_CharTitle.text =LocalizationMgr.GetMessage(10390);//버디 수령
                sp_obj_BuddyBuying.SetActive(false);
                sp_obj_GachaCharacter.SetActive(false);
                sp_obj_Character.SetActive(true);
                sp_obj_Gacha.SetActive(false);
                sp_obj_MasterBuddy.SetActive(false);
        
                SettingBuddyResult(m_BuddyAbilityId);
                break;
            // Only this panel offers a purchase, so its Button_OK is the path that runs
            // BuyCallBack.
            case ResultType.BuddyBuyPopup:                //THIS IS FOR BUDDY BOX PURCHASE RESULT..
                MonoSingleton<Active_CharacterController>.instance.ShowBuyBuddyShop(m_ItemInfo.ItemId);//착용되어있지 않는 버디라면 아이템 아이디로 보여지게..
                sp_obj_BuddyBuying.SetActive(true);
                sp_obj_Gacha.SetActive(false);
                sp_obj_Character.SetActive(false);
                sp_obj_MasterBuddy.SetActive(false);
                sp_obj_GachaCharacter.SetActive(false);
                SetBuddyBuying();
                break;
            case ResultType.Gacha:
                sp_obj_Gacha.SetActive(true);
                sp_obj_Character.SetActive(false);
                sp_obj_BuddyBuying.SetActive(false);
                sp_obj_MasterBuddy.SetActive(false);
                sp_obj_GachaCharacter.SetActive(false);
                SettingGachaResult();
                break;
        }
    }

    private void SettingCharacterResult()
    {
        sp_txt_CharName.text = m_ItemInfo.Name;
        sp_txt_CharInfo.text = m_ItemInfo.Description;
    }
    /// <summary>
    /// Shows the buddy's name and the first ability of the given ability item; Value2 is multiplied
    /// by 0.01, so 1250 becomes 12.5, before Utils.RoundValue with 2.
    /// </summary>
    private void SettingBuddyResult(int gainAbilityitemId)
    {
        sp_txt_CharName.text = m_ItemInfo.Name;
        ItemInfo buddyInfo = MonoSingleton<ItemTableMgr>.instance.GetItemData(gainAbilityitemId);

        if (buddyInfo != null && buddyInfo.ListItemAbility.Count > 0)
        {
            ItemAbilityValueInfo valueinfo = buddyInfo.ListItemAbility[0].GetAbilityValueInfo();//v2 기준
            string abilitystr = string.Format("{0} : {1} {2} %", LocalizationMgr.GetMessage(11340), buddyInfo.ListItemAbility[0].Ability.Name, Utils.RoundValue(valueinfo.Value2 * 0.01f, 2));
            sp_txt_CharInfo.text = abilitystr;
        }
        else
        {
            // Blanking the text keeps the previous result's ability line from staying on screen.
            sp_txt_CharInfo.text = string.Empty;
        }
    }
    /// <summary>
    /// Treasure fills the treasure panel, Buddy switches to the master buddy panel with a delayed
    /// reveal, and every other item type uses the mystery panel.
    /// </summary>
    private void SettingGachaResult()
    {
        switch (m_ItemInfo.ItemType)
        {
            case ItemTableMgr.ItemInfo_ItemType.Treasure:
                sp_obj_Mystery.SetActive(false);
                sp_obj_MasterBuddy.SetActive(false);
                StageLobby.instance.SetIcon_ItemIconColorSet_Handler(m_ItemInfo.Grade, sp_img_Frame, sp_txt_TreName);
                sp_txt_TreName.text = m_ItemInfo.Name;
                sp_img_Icon.sprite = MonoSingleton<DataMgr>.instance.GetSprite(m_ItemInfo.Icon);
                sp_txt_TreInfo.text = m_ItemInfo.Description;
                sp_obj_Treasure.SetActive(true);
                break;
            case ItemTableMgr.ItemInfo_ItemType.Buddy:
                sp_obj_Treasure.SetActive(false);
                sp_obj_Mystery.SetActive(false);
                // The whole gacha panel is hidden here even though SettingUI just turned it on,
                // because a buddy draw uses sp_obj_MasterBuddy instead.
                sp_obj_Gacha.SetActive(false);

                GacharesultEffect.SetActive(false);

                sp_obj_MasterBuddy.SetActive(true);
                sp_obj_buddyInfo.SetActive(false);
                GetGachaEffect.SetActive(true);
                StartCoroutine(MasterBuddyGachaEffect(GetGachaEffect));

                break;
            default:
                sp_obj_Treasure.SetActive(false);
                sp_obj_MasterBuddy.SetActive(false);
            // ItemIds from 150001 through 200000 use the character icon image and all others use
            // the item icon; exactly one of the two is left visible.
            if (m_ItemInfo.ItemId>=150001 && m_ItemInfo.ItemId<200001)
            {
                sp_img_CharIcon.gameObject.SetActive(true);
                sp_img_ItemIcon.gameObject.SetActive(false);
                sp_img_CharIcon.sprite = MonoSingleton<DataMgr>.instance.GetSprite(m_ItemInfo.Icon);
            }
            else
            {
                sp_img_CharIcon.gameObject.SetActive(false);
                sp_img_ItemIcon.gameObject.SetActive(true);
                sp_img_ItemIcon.sprite = MonoSingleton<DataMgr>.instance.GetSprite(m_ItemInfo.Icon);
            }

            StageLobby.instance.SetIcon_ItemIconColorSet_Handler(m_ItemInfo.Grade, sp_img_Frame, sp_txt_MysName);
            sp_txt_MysName.text = m_ItemInfo.Name;
            // Message 10216 is formatted with m_ItemCount.
            sp_txt_MysCount.text = LocalizationMgr.GetMessage(10216, m_ItemCount);
            sp_obj_Mystery.SetActive(true);
            break;
        }
    }

    /// <summary>
    /// Plays the particle on the effect's root ParticleSystem, waits 2 seconds, plays the box-open
    /// sound, waits 0.5 more, then shows the character and its texts, 2.5 seconds after the start.
    /// </summary>
    IEnumerator CharacterGachaEffect(GameObject effect)
    {
        sp_obj_GachaCharacter.SetActive(true);
        effect.SetActive(true);
        ParticleSystem particleEffect = effect.GetComponent<ParticleSystem>();
        particleEffect.Play();
        yield return new WaitForSeconds(2f);
        SoundMgr.PlaySound2D(ESOUND_TYPE.UI, "GachaBoxOpen");
        yield return new WaitForSeconds(.5f);
        sp_obj_characterInfo.SetActive(true);
        Active_CharacterController.SetCharacterIndex(m_ItemInfo.ItemId);
        Active_CharacterController.CharacterGachaUnLock = true;
        StageLobby.instance.setPosition_displayedCharacterParent_Handler(CharacterPos);
        if (ChangeCharId)
        {
            UINotificationMgr.instance.AddNotive(UINotificationMgr.PopUpNoticeType.Character_BuyNew, m_ItemInfo.ItemId);
        }
        sp_txt_GachaCharName.text = m_ItemInfo.Name;
        sp_txt_GachaCharInfo.text = m_ItemInfo.Description;
        // The extra one-button popup appears only when the id is positive and found in the item
        // table; its callback ignores the reply.
        if (m_ChangeID > 0)
        {
            ItemInfo changeItemInfo = MonoSingleton<ItemTableMgr>.instance.GetItemData(m_ChangeID);
            if (changeItemInfo != null)
            {
                string text = LocalizationMgr.GetMessage(12316, changeItemInfo.Name, m_ItemCount);
                MonoSingleton<StageMgr>.instance.OpenPopup("StageBasicPopup", UTIL.Hash("Type", "OneBtn", "Text", text), delegate (string _) { }, false);
            }
        }

    }

    /// <summary>
    /// Uses the same 2 plus 0.5 second timing as the character reveal, then shows the buddy model,
    /// name, title and one ability line for each of levels 0 to 3.
    /// </summary>
    IEnumerator MasterBuddyGachaEffect(GameObject effect)
    {
        effect.SetActive(true);
        ParticleSystem particleEffect = effect.GetComponent<ParticleSystem>();
        particleEffect.Play();
        yield return new WaitForSeconds(2f);
        SoundMgr.PlaySound2D(ESOUND_TYPE.UI, "GachaBoxOpen");
        yield return new WaitForSeconds(.5f);
        MonoSingleton<Active_CharacterController>.instance.ShowBuyBuddyShop(m_ItemInfo.ItemId);
        sp_obj_buddyInfo.SetActive(true);
        sp_txt_MasterBuddyName.text = m_ItemInfo.Name;
        sp_txt_MasterTitle.text = LocalizationMgr.GetMessage(12313);
        sp_obj_MasterBuddy.SetActive(true);
        if(m_buddyInfo != null)
        {
            sp_txt_MasterBuddySkillInfo.text = string.Empty;
            // Each call returns one line ending in a newline, so the four calls stack into a list
            // in level order.
            sp_txt_MasterBuddySkillInfo.text += SetAbilityData(m_buddyInfo, m_buddyInfo.Level0_AbilityID, 0);
            sp_txt_MasterBuddySkillInfo.text += SetAbilityData(m_buddyInfo, m_buddyInfo.Level1_AbilityID, 1);
            sp_txt_MasterBuddySkillInfo.text += SetAbilityData(m_buddyInfo, m_buddyInfo.Level2_AbilityID, 2);
            sp_txt_MasterBuddySkillInfo.text += SetAbilityData(m_buddyInfo, m_buddyInfo.Level3_AbilityID, 3);
        }
        else
        {
            sp_txt_MasterBuddySkillInfo.text = "Null Reference Exception : Buddy Info";
        }
    }

    /// <summary>
    /// Levels 0 to 2 use format message 11318 and level 3 uses 11339, though level 0 with a found
    /// ability uses the fixed 11340 layout instead; a missing item, no abilities or the level being
    /// evolved into gives the placeholder message 11348.
    /// </summary>
    private string SetAbilityData(PlayerData.UserBuddyItem BuddyData, int abilityItemid, int curlevel, bool basebuddyAbility = false)
    {
        string str = string.Empty;
        ItemInfo itemInfo = MonoSingleton<ItemTableMgr>.instance.GetItemData(abilityItemid);
        int Messagecode = 0;
        if(curlevel<3)
        {
            Messagecode = 11318;
        }
        else
        {
            Messagecode = 11339;
        }

        if (itemInfo != null && itemInfo.ListItemAbility.Count > 0 && !checkEvolve(BuddyData, curlevel))
        {
            ItemAbilityValueInfo valueinfo = itemInfo.ListItemAbility[0].GetAbilityValueInfo();
            // When UseAblePercent is 1, Value2 is multiplied by 0.01 before rounding, so 500
            // becomes 5; otherwise the raw Value2 is shown.
            var valueResult = valueinfo.UseAblePercent == 1 ? Utils.RoundValue(valueinfo.Value2 * 0.01f, 2) : valueinfo.Value2;
            // This path always scales Value2 and then adds the soulmate and master config
            // increases times 0.0001; for example a base of 10 with 500 in total gives 10 + 10 *
            // 0.05 = 10.5.
            if (basebuddyAbility)
            {
                bool master = MonoSingleton<PlayerData>.instance.IsBuddyMaster(BuddyData.UID);
                bool souldMate = BuddyData.IsSoulMate;
                valueResult = Utils.RoundValue(valueinfo.Value2 * 0.01f, 2);
                if (master || souldMate)
                {
                    int increaseValue = 0;
                    if (souldMate)
                    {
                        increaseValue += MonoSingleton<ConfigTableMgr>.instance.GetConfigData("SoulMateIncreaseValue");
                    }
                    if (master)
                    {
                        increaseValue += MonoSingleton<ConfigTableMgr>.instance.GetConfigData("MasterIncreaseValue");
                    }
                    if (increaseValue > 0)
                    {
                        valueResult += valueResult * Utils.RoundValue(increaseValue * 0.0001f, 2);
                    }
                }
            }

            string valueStr = $"{valueResult} %";
            if (curlevel == 0)
            {
                str = string.Format("{0} : {1} +{2}", LocalizationMgr.GetMessage(11340), itemInfo.ListItemAbility[0].Ability.Name, valueStr);
            }
            else
            {
                // The level format receives the level and the ability name, and the value is
                // appended, giving "<formatted text> +12.5 %".
                string abilitystr = string.Format(LocalizationMgr.GetMessage(Messagecode), curlevel, itemInfo.ListItemAbility[0].Ability.Name);
                str = string.Format("{0} +{1}", abilitystr, valueStr);
            }
        }
        else
        {
            str = string.Format(LocalizationMgr.GetMessage(Messagecode), curlevel, LocalizationMgr.GetMessage(11348));
        }
        return CheckAbilityData( str);
    }

    /// <summary>
    /// Non-empty lines get a trailing newline and an empty string is returned unchanged, so it adds
    /// nothing to the concatenated list.
    /// </summary>
    private string CheckAbilityData(string str)
    {
        if (string.IsNullOrEmpty(str))
        {
            return str;
        }
        return str += "\n";
    }

    /// <summary>
    /// True only when the buddy is flagged as evolving and curlevel equals EvolveLevel + 1; for
    /// example EvolveLevel 1 replaces level 2's value with the placeholder.
    /// </summary>
    private bool checkEvolve(PlayerData.UserBuddyItem BuddyData,int curlevel)
    {
        if (BuddyData != null && (BuddyData.EvolveLevel+1)== curlevel && BuddyData.isEvolve)
        {
            return true;
        }
        return false;
    }
    /// <summary>
    /// The early return covers a call before the UI references are bound; because it runs from the
    /// confirm buttons and again from OnDisable, each step must stay harmless when repeated.
    /// </summary>
    private void ClearUI()
    {
        if (sp_obj_Character == null)
        {
            return;
        }

        sp_obj_Character.SetActive(false);
        sp_obj_Gacha.SetActive(false);
        sp_obj_Mystery.SetActive(false);
        sp_obj_Treasure.SetActive(false);
        if (resultEffect != null)
        {
            resultEffect.SetActive(false);
        }
        if (GacharesultEffect != null)
        {
            GacharesultEffect.SetActive(false);
        }

        if (GetCharacterEffect != null)
        {
            GetCharacterEffect.SetActive(false);
        }

        if (MonoSingleton<Active_CharacterController>.instance != null && m_ItemInfo != null)
        {
            MonoSingleton<Active_CharacterController>.instance.OffBuddy(m_ItemInfo.ItemId);
        }
        // This restores the player's current character after any non-CharacterUnLock request
        // showed another one.
        if (ChangeCharId)
        {
            Active_CharacterController.SetCharacterIndex(MonoSingleton<PlayerData>.instance.GetCurCharacterID());
        }
    }

    void OnDisable()
    {
        ClearUI();
    }

    /// <summary>
    /// Scans the evolve-step-0 entries for this buddy's ItemId; if several match, the last match's
    /// first ability wins, and the name stays empty if none do.
    /// </summary>
    void SetBuddyBuying()
    {
        BuddyEvolveInfo buddyEvolveInfo = MonoSingleton<BuddyEvolveTableMgr>.instance.GetEvolveInfobyEvolveStep(0);
                string abilityitemname =string.Empty;
        for (int i = 0; i < buddyEvolveInfo.ItemInfoList.Count; i++)
        {
            if(buddyEvolveInfo.ItemInfoList[i].BuddyId == m_ItemInfo.ItemId)
            {
                ItemInfo item =  MonoSingleton<ItemTableMgr>.instance.GetItemData(buddyEvolveInfo.ItemInfoList[i].ItemId);
                if (item != null && item.ListItemAbility.Count>0)
                {
                   ItemAbilityValueInfo valueinfo = item.ListItemAbility[0].GetAbilityValueInfo();//v2 기준
                   abilityitemname = item.ListItemAbility[0].Ability.Name+" "+((valueinfo.UseAblePercent == 1) ? Utils.RoundValue(valueinfo.Value2 * 0.01f, 2) : valueinfo.Value2);
                }
            }
        }
        sp_txt_BuddyTitleInfo.text = LocalizationMgr.GetMessage(11347, abilityitemname);
        sp_txt_BuddySkillInfo.text = LocalizationMgr.GetMessage(11346);

        // The price comes from the Buddy shop list entry with the same ItemId; with no entry the
        // gold text keeps its previous value.
        ShopInfo buddy = MonoSingleton<ShopTableMgr>.instance.GetShopListByType(ShopTableMgr.ShopType.Buddy).Find(item => item.ItemId == m_ItemInfo.ItemId);

        sp_txt_BuddyName.text = m_ItemInfo.Name;
        if (buddy != null)
        {
            // A PriceType of 0 or Cash is shifted up by one before being used as an item id for
            // the currency name, so PriceType 0 looks up item 1; other types are used directly.
            int priceTyep = ((int)buddy.PriceType == 0 || buddy.PriceType == ItemTableMgr.ItemInfo_ItemType.Cash) ? (int)buddy.PriceType + 1 : (int)buddy.PriceType;
            ItemInfo getItem = MonoSingleton<ItemTableMgr>.instance.GetItemData(priceTyep);
            sp_txt_GoldText.text =LocalizationMgr.GetMessage(50099, buddy.Price + " " + getItem.Name);
        }

    }
}
