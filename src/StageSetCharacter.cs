/*
 * Drives a lobby popup that shows one character at a time, with a horizontal character strip and a
 * skill list. It also lets the player buy the shown character, assign it to a relay slot and equip
 * a buddy. The shared state is the integer characterIndex. init sets it to the main character,
 * OnPopupOpened may replace it from the "Id" hash entry, and swipes change it. OpenPopupChracter
 * is the central refresh: it calls the button, info, list and scroll updaters in a fixed order.
 * init must run before OnPopupOpened because it fills the runner-slot lists and creates the strip
 * items.
 */
using RennoTro;
using LitJson;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using UnityEngine.EventSystems;

//*=========================================
//   Class: StageSetCharacter 
//* 한 줄 요약 설명: 캐릭터 정보 세팅 페이지
//*=========================================
//*  상세 설명 
//**유니티 엔진에서 초기화된 함수를 등록 시켜 주면서
//**동일한 페이지에서 서로 다른 설정을 위해서 
//**필요한 설정을 조율해주는 클래스 
//*=========================================

public class StageSetCharacter : Stage, IDragHandler, IEndDragHandler, IBeginDragHandler, IListener// Complex Made
{
    /// <summary>
    /// Assigned in init, so it stays null until the page has been initialised; whichever instance
    /// ran init last is the one referenced.
    /// </summary>
    public static StageSetCharacter Instance = null;

    public GameObject sp_obj_CharSelect { get; set; }//캐릭터 선택 GamebObject
    public GameObject sp_obj_BuddyList { get; set; }//버디 리스트에 대한 GameObject
    public GameObject sp_obj_ItemHolder { get; set; }//Item Holder에 대한 GameObject
    public GameObject sp_obj_CharHolder { get; set; }//캐릭터 Holder에 대한 GameObject
    public GameObject sp_obj_BuddyHolder { get; set; }//버디 Holder에 대한 GameObject

    /// <summary>
    /// Strip items are created once in AddScrollItem, one per character-type item. After
    /// RefreshScrollItem_Char, slot i shows the character whose Sort equals i. CharacterChange
    /// relies on this when it clears an alarm by sorted position.
    /// </summary>
    public List<ListItemSetMyCharacter> characterList = new List<ListItemSetMyCharacter>();//리스트에 보관할 CharacterInfo 형식의 세팅
    /// <summary>
    /// Pooled skill rows. RefreshScrollItem_CharSkill reuses existing rows, instantiates new ones
    /// only when the shown character has more skills than rows, and hides any surplus rows.
    /// </summary>
    public List<ListItemSetCharacterSkill> skillList = new List<ListItemSetCharacterSkill>();//리스트에 보관할 CharacterSkill 형식의 세팅
    public List<ListItemSetMyBuddy> buddyList = new List<ListItemSetMyBuddy>();


    public Text sp_txt_Title { get; set; }//캐릭터 선택에 대한 타이틀 
    public Image sp_img_BreakLimit { get; set; }//레벨 업 제한에 대한 Image

    public Text sp_txt_charname { get; set; }//캐릭터 이름에 대한 텍스트
    public GameObject sp_obj_PriceBtn { get; set; }
    public GameObject sp_obj_BuyNowBtn { get; set; }
    public Text sp_txt_StageShop { get; set; }
    public GameObject sp_obj_GachaBtn { get; set; }
    public GameObject sp_obj_BuyCoin { get; set; }
    public Image sp_img_CharacterPiece { get; set; }
    public Text sp_txt_BuyNowText { get; set; }
    public Text sp_txt_BuyNowPriceText { get; set; }
    public Text sp_txt_PriceText { get; set; }
    public Image sp_img_GradeIcon { get; set; }//레어도에 대한 아이콘 정보
    public Text sp_txt_RunNumber { get; set; }//현재 내가 Runner 몇번 째 인지 알려준다.
    public GameObject sp_obj_RunNumberObj { get; set; } //몇번째 Runner
    public GameObject sp_obj_RunSelectBtns { get; set; } //Relay 버튼
    public GameObject sp_obj_1stSelected { get; set; }
    public GameObject sp_obj_2stSelected { get; set; }
    public GameObject sp_obj_3stSelected { get; set; }
    public GameObject sp_obj_1stSelect { get; set; }
    public GameObject sp_obj_2stSelect { get; set; }
    public GameObject sp_obj_3stSelect { get; set; }
    public GameObject sp_obj_1stSelect_empty { get; set; }
    public GameObject sp_obj_2stSelect_empty { get; set; }
    public GameObject sp_obj_3stSelect_empty { get; set; }

    public GameObject sp_obj_BuddyEquip { get; set; }
    public GameObject sp_obj_BuddyChange { get; set; }
    public Text sp_txt_chooseBuddy { get; set; }

    public Text sp_txt_1sttext { get; set; }
    public Text sp_txt_2ndtext { get; set; }
    public Text sp_txt_3rdtext { get; set; }
    public Button sp_btn_CashPlusBtn { get; set; }

    public GameObject sp_obj_LockRealy2 { get; set; }
    public GameObject sp_obj_LockRealy3 { get; set; }
    public Text sp_txt_LockRealyText2 { get; set; }
    public Text sp_txt_LockRealyText3 { get; set; }
    public GameObject sp_obj_SeletBtnSecond { get; set; }
    public GameObject sp_obj_SeletBtnThird { get; set; }

    public int characterLevel = 0; //캐릭터 레벨 
    /// <summary>
    /// Indexed by ItemInfo.Grade in SetCharacterInfo, so grades must lie in 0..3; init fills all
    /// four entries in that order.
    /// </summary>
    public string[] IconGradeSpriteName = new string[4];//아이콘에 대한 리스트
    private List<GameObject> HeartImgList = new List<GameObject>();
    /// <summary>
    /// Item ID of the character being shown, not a list position. It is -1 until init copies the
    /// main character ID into it, and OnDisable resets it to the main character.
    /// </summary>
    public int characterIndex = -1;//캐릭터의 ID 세팅/
    private Vector3 CharacterLobbyPos = new Vector3(0.02f, 1.91f, 3.45f);//CharacterLobby 창 Position 값

    /// <summary>
    /// init fills the three runner-slot lists in first, second, third order. Index 0 is the main
    /// runner, and indexes 1 and 2 correspond to relay list slots 0 and 1.
    /// </summary>
    private List<GameObject> RunnerSelected = new List<GameObject>();//몇 번째 Runner 선택 하는 버튼
    private List<GameObject> RunnerSelectImg = new List<GameObject>();

    private List<GameObject> RunnerSelectEmpty = new List<GameObject>();
    /// <summary>
    /// Overlay borrowed from StageLobby on the first OnPopupOpened; SetCharacterBuyingLimit shows
    /// it only while the displayed character is not owned.
    /// </summary>
    private GameObject BuyingLimit;//Ongoing Limit Object
    private Text BuyingLimitText;//Ongoing Limit Text

    /// <summary>
    /// Pool of buddy rows used by SetBuddyEquip; rows are added when there are more candidates than
    /// rows, and surplus rows are deactivated rather than destroyed.
    /// </summary>
    private ListItemManager<ListItemSetMyBuddy> m_BuddyItemList = new ListItemManager<ListItemSetMyBuddy>();
    public static ListItemSetMyBuddy SelectBuddyItem;
    /// <summary>
    /// Set by SetScrollSetting so the strip is positioned once per opening. Button_Close and
    /// CharacterChange clear it so the next refresh recentres on the shown character.
    /// </summary>
    private bool RefreshScroll = false;
    /// <summary>
    /// Set in OnApplicationQuit. Unity calls that before disabling objects at quit, so OnDisable
    /// can skip its work during shutdown.
    /// </summary>
    bool isShuttingDown;

    public float minSwipeInch = .5f;
    /// <summary>
    /// Minimum pointer travel in screen pixels between drag start and the current position before a
    /// swipe counts; a 30-pixel move is not enough, 31 is.
    /// </summary>
    private float minSwipeDistancePixels = 30.0f;
    public Image sp_img_TouchScreen { get; set; }
    private Vector2 touchStartPos;
    private Vector2 prevTouchPos;
    /// <summary>
    /// Latches after the first swipe of a drag so one drag changes the character at most once;
    /// OnBeginDrag clears it.
    /// </summary>
    private bool IsChangeing = false;
    public enum InputType
    {
        Left, Right
    };

    /// <summary>
    /// One entry per quest found for an item's QuestLimit array, pairing the quest with whether the
    /// player currently meets its requirement.
    /// </summary>
    private struct QuestLimit
    {
        public bool IsClear;
        public QuestInfo QuestInfo;
    }

    /// <summary>
    /// Accepts every event and reports it as handled without looking at the name or data.
    /// </summary>
    bool IListener.HandleEvent(string eventName, object data)
    {
        return true;
    }

    //기본 초기화 이외에 portable한 초기화 코드를 제작하여 넣습니다.
    public override void init()
    {
        // Registers this page with the listener manager. The cash-plus button is made usable only
        // when payment is enabled and the build type differs from the one named here.
        MonoSingleton<RennoTro.ListenerManager>.instance.AddListener(this);
        sp_btn_CashPlusBtn.interactable = GameDefine.isAbleToPay && GameDefine.BuildType != GameDefine.eBuildType.Korea_CultureLand;
        // The loading indicator stays up until OpenPopupChracter turns it off at the end of its
        // refresh.
        MonoSingleton<StageMgr>.instance.SetLoadingIndicator(true, StageMgr.LoadingIndicatorLayer.UI);//로딩 표시 여부를 넣어서 출력시켜줍니다.
        StageLobby.instance.SetTitleFont(sp_txt_Title);
        Instance = this;//생성자를 만들어서 싱글톤 초기화 로직을 실행합니다.
        IconGradeSpriteName[0] = "icon_Char_common";
        IconGradeSpriteName[1] = "icon_Char_rare";
        IconGradeSpriteName[2] = "icon_Char_epic";
        IconGradeSpriteName[3] = "icon_Char_unique";
        // RunnerBtnController and RunnerCharacterIcon index all three lists with the same slot
        // number, so the lists must keep the same length and order.
        RunnerSelected.Add(sp_obj_1stSelected);
        RunnerSelected.Add(sp_obj_2stSelected);
        RunnerSelected.Add(sp_obj_3stSelected);

        RunnerSelectImg.Add(sp_obj_1stSelect);
        RunnerSelectImg.Add(sp_obj_2stSelect);
        RunnerSelectImg.Add(sp_obj_3stSelect);

        RunnerSelectEmpty.Add(sp_obj_1stSelect_empty);
        RunnerSelectEmpty.Add(sp_obj_2stSelect_empty);
        RunnerSelectEmpty.Add(sp_obj_3stSelect_empty);

        // AddScrollItem must come before any RefreshScrollItem_Char call, because that method
        // indexes characterList by sort position without creating items.
        LocalInit();
        AddScrollItem();
        characterIndex = MonoSingleton<PlayerData>.instance.GetCurCharacterID();
        // Called with no button only to hide all three purchase buttons and refresh the runner UI;
        // SetCharacterBuyingLimit later picks the button that applies.
        SetButtonState(null, true, false);
        UINotificationMgr.instance.AddNotive(UINotificationMgr.PopUpNoticeType.Character_Lobby_Event, System.DateTime.Now.Day);
    }

    //언어 변경시 변경되게 로직을 짠 번역될 text들의 모음 
    private void LocalInit()
    {
        // Runs once from init, so these texts use the language active at that moment. The relay
        // lock texts insert the configured level limits for the second and third runner.
        sp_txt_Title.text = LocalizationMgr.GetMessage(10219);
        sp_txt_BuyNowText.text = LocalizationMgr.GetMessage(10217);
        sp_txt_1sttext.text = LocalizationMgr.GetMessage(10258);
        sp_txt_2ndtext.text = LocalizationMgr.GetMessage(10259);
        sp_txt_3rdtext.text = LocalizationMgr.GetMessage(10260);
        sp_txt_LockRealyText2.text = LocalizationMgr.GetMessage(10265, MonoSingleton<ConfigTableMgr>.instance.GetConfigData("SecondRelayCharacterLevelLimit"));
        sp_txt_LockRealyText3.text = LocalizationMgr.GetMessage(10265, MonoSingleton<ConfigTableMgr>.instance.GetConfigData("ThirdRelayCharacterLevelLimit"));
    }

    //캐릭터 창 OPEN시 초기화가 필요한 로직 들의 모음
    public override void OnPopupOpened(System.Collections.Hashtable hash, System.Action<string> callback)
    {
        BuildUI.Instance.SetCanvasSortOder(this.gameObject.name, false);
        MonoSingleton<StageMgr>.instance.SetLoadingIndicator(true, StageMgr.LoadingIndicatorLayer.UI);

        // StageLobby decides which lock overlays are active. Each relay select button is then
        // shown only while its lock is hidden, and OnBtnClickEvent checks the same lock again.
        StageLobby.instance.SetLockRelay(sp_obj_LockRealy2, sp_obj_LockRealy3);
        sp_obj_SeletBtnSecond.SetActive(!sp_obj_LockRealy2.activeSelf);
        sp_obj_SeletBtnThird.SetActive(!sp_obj_LockRealy3.activeSelf);

        sp_obj_CharSelect.SetActive(true);//캐릭터 선택 GamebObject를 보여줍니다.
        sp_obj_BuddyList.SetActive(false);
        // BuyingLimit and its text are looked up once and cached. The text sits at
        // Image_ReachTeamBg/Text_Description under the lobby's forward UI.
        if (this.BuyingLimit == null)
        {
            this.BuyingLimit = StageLobby.instance.m_FowardUI;
            this.BuyingLimitText = BuyingLimit.transform.FindChild("Image_ReachTeamBg").transform.FindChild("Text_Description").GetComponent<Text>();
        }

        StageLobby.instance.setPosition_displayedCharacterParent_Handler(this.CharacterLobbyPos);//StageLobby instance의 방에 배치할 character result의 pos.

        // An "Id" entry chooses which character to show; with no hash or no such key, the previous
        // characterIndex is reused. If the value does not parse as an integer, no branch calls
        // OpenPopupChracter, and the loading indicator set above stays on.
        if (hash != null && hash.ContainsKey("Id"))
        {
            int resultValue = 0;
            if (int.TryParse(hash["Id"].ToString(), out resultValue))
            {
                this.characterIndex = resultValue;
                Active_CharacterController.SetCharacterIndex(this.characterIndex);
                OpenPopupChracter();
            }
        }
        else
        {
            Active_CharacterController.SetCharacterIndex(this.characterIndex);
            OpenPopupChracter();
        }

        // Raised for as long as the page is open; Button_Close clears it again.
        MonoSingleton<Active_CharacterController>.instance.ClickCharacterListItem = true;
    }

    //캐릭터 선택 코드 
    private void OpenPopupChracter()
    {

        // Order matters here. Every purchase button is hidden first, then SetCharacterBuyingLimit
        // shows the single button that applies. The loading indicator is only switched off once
        // all lists, the scroll position and the saved count are updated.
        SetButtonState(null, true, false);
        SetCharacterBuyingLimit();
        SetCharacterInfo();
        RefreshScrollItem_Char();
        RefreshScrollItem_CharSkill();
        SetScrollSetting();

        SaveOldCharacterItemNum();

        MonoSingleton<StageMgr>.instance.SetLoadingIndicator(false, StageMgr.LoadingIndicatorLayer.UI);

        SetBuddyBtnState(characterIndex);

        // While a tutorial step is active, sends the tutorial click event after the refresh so the
        // tutorial can advance.
        if (MonoSingleton<TutorialMgr>.instance.GetCurTutorialInfo() != null)
        {
            MonoSingleton<ListenerManager>.instance.SendDirectEvent("TutorialBtnClick");
        }
    }

    /// <summary>
    /// Shows the equip button when the owned character has no buddy and the change button when it
    /// has one. Both are hidden for unowned characters and on client version 3 or lower.
    /// </summary>
    private void SetBuddyBtnState(int id)
    {
        if (GameDefine.Version_Client > 3)
        {
            var controlcharacterinfo = MonoSingleton<PlayerData>.instance.GetUserCharacterInfo(id);
            if (sp_txt_chooseBuddy != null)
            {
                sp_txt_chooseBuddy.text = LocalizationMgr.GetMessage(12323);
            }
            if (controlcharacterinfo != null)
            {
                var selectBuddy = MonoSingleton<PlayerData>.instance.GetEquipBuddy(id);
                sp_obj_BuddyEquip.SetActive(selectBuddy == null);
                sp_obj_BuddyChange.SetActive(selectBuddy != null);
            }
            else
            {
                sp_obj_BuddyEquip.SetActive(false);
                sp_obj_BuddyChange.SetActive(false);
            }
        }
        else
        {
            sp_obj_BuddyEquip.SetActive(false);
            sp_obj_BuddyChange.SetActive(false);
        }
    }


    protected override void setVariable()
    {
    }

    //caractercList 클래스 추가
    public void AddScrollItem()
    {
        // Creates one strip item per character-type row in the item table; each starts with index
        // -1 until RefreshScrollItem_Char fills it. The table is queried again on every loop
        // check.
        for (int i = 0; i < MonoSingleton<ItemTableMgr>.instance.GetItemsByType(ItemTableMgr.ItemInfo_ItemType.Character).Count; i++)
        {
            GameObject prefabScrollitem = BuildUI.Instance.LoadPrefabFromListOrAB("ListItemSetMyCharacter", "ListItemSetMyCharacter", false);
            GameObject result = GameObject.Instantiate(prefabScrollitem);
            Radical.SetParent(result, sp_obj_CharHolder);
            result.transform.localPosition = Vector3.zero;
            result.transform.localScale = new Vector3(1f, 1f, 1f);
            ListItemSetMyCharacter scrollitem = result.GetComponent<ListItemSetMyCharacter>();
            scrollitem.SetCharIndex(-1);
            scrollitem.PreSetProperty();
            characterList.Add(scrollitem);
        }
    }

    //캐릭터 아이템 업데이트
    public void RefreshScrollItem_Char()
    {
        //캐릭터 스크롤 리스트 업데이트
        for (int i = 0; i < MonoSingleton<ItemTableMgr>.instance.GetItemsByType(ItemTableMgr.ItemInfo_ItemType.Character).Count; i++)
        {
            // Slot i takes the character whose Sort equals i, so sort values must run 0..count-1
            // without gaps. A missing value logs and returns, leaving later slots as they were:
            // with sorts 0, 1 and 3 among three characters, slots 0 and 1 are filled and the loop
            // stops at 2.
            ItemInfo Info = MonoSingleton<ItemTableMgr>.instance.GetItemsByType(ItemTableMgr.ItemInfo_ItemType.Character).Find(item => item.Sort == i);
            if (Info == null)
            {
                CLog.Log("Item Docs " + i + " Character Info Null ! ");
                return;
            }

            PlayerData.UserCharacterItem userItem =
                MonoSingleton<PlayerData>.instance.GetUserCharacterList().Find(item => item.ItemId == Info.ItemId);
            // Owned and unowned characters get the same item ID; only the ownership flag differs.
            if (userItem != null)
            {
                this.characterList[i].SetCharIndex(userItem.ItemId);
                this.characterList[i].SetHasCharacter(true);
            }
            else
            {
                this.characterList[i].SetCharIndex(Info.ItemId);
                this.characterList[i].SetHasCharacter(false);
            }

            // Items that have an icon image are set to the table ID again and run SelectCharacter.
            if (this.characterList[i].sp_img_CharIcon != null)
            {
                this.characterList[i].SetCharIndex(Info.ItemId);
                this.characterList[i].SelectCharacter();
            }
        }
    }

    /// <summary>
    /// index is the strip slot, which after RefreshScrollItem_Char equals the character's Sort
    /// value.
    /// </summary>
    public void RefreshSetCharacterItemAlarm(int index, bool state)
    {
        characterList[index].sp_obj_ItemAlarm.SetActive(state);
    }

    //캐릭터 스크롤 세팅
    private void SetScrollSetting()
    {
        // Positions the strip only once per opening, until Button_Close or CharacterChange clears
        // RefreshScroll.
        if (RefreshScroll) { return; }

        RefreshScroll = true;

        int padding = sp_obj_CharHolder.GetComponent<GridLayoutGroup>().padding.left;
        // The step is cell width plus horizontal spacing. With a 200-wide cell and 20 spacing the
        // step is 220, so the character in slot 3 moves the holder to x = -660. Padding is only
        // logged.
        float cellSize = sp_obj_CharHolder.GetComponent<GridLayoutGroup>().cellSize.x + sp_obj_CharHolder.GetComponent<GridLayoutGroup>().spacing.x;

        int CharIndex = this.characterList.FindIndex(item => item.m_MyCharIndex == this.characterIndex);

        Debug.Log(string.Format("size - {0}, padding - {1}", cellSize, padding));
        float change = (cellSize) * CharIndex;
        Vector2 pos = new Vector2(0, sp_obj_CharHolder.transform.localPosition.y);

        pos.x = -(change);

        // The last five slots do not offset the holder; instead they set the ScrollRect two
        // parents up fully to its right end. With 12 characters, slots 7 to 11 take this path.
        if (this.characterList.Count - 5 <= CharIndex)
        {
            var scroll = sp_obj_CharHolder.transform.parent.parent.GetComponent<ScrollRect>();
            scroll.horizontalNormalizedPosition = 1;
        }
        else
        {
            sp_obj_CharHolder.transform.localPosition = pos;
        }
    }

    //캐릭터 스킬 리스트 업데이트
    public void RefreshScrollItem_CharSkill()
    {
        // Fetches the shown character's skill info; SortSkillList reorders its SkillList in place
        // before rows are filled.
        SkillInfo SkillInfo = MonoSingleton<ItemTableMgr>.instance.GetCharacterSkill(characterIndex);
        SkillInfo = this.SortSkillList(SkillInfo);
        //캐릭터 스킬 리스트 업데이트
        if (skillList.Count < SkillInfo.SkillList.Count)
        {
            //SkillList 갯수가 SkillInfo.SkillList(캐릭터스킬)보다 적다면

            int listcount = skillList.Count;//SkillList 갯수
            // Existing rows are refreshed first, then new rows are appended from listcount. With 3
            // rows and 5 skills, rows 0 to 2 are refreshed and two rows are created. With no rows
            // yet, every row is created here.
            if (listcount != 0)
            {
                RefreshScrollItem_SkillList(listcount);
            }
            for (int i = listcount; i < SkillInfo.SkillList.Count; i++)
            {
                GameObject prefabScrollitem = BuildUI.Instance.LoadPrefabFromListOrAB("ListItemSetCharacterSkill", "ListItemSetCharacterSkill", false);
                GameObject result = GameObject.Instantiate(prefabScrollitem, new Vector3(0f, 0f, 0f), Quaternion.identity);
                Radical.SetParent(result.transform, sp_obj_ItemHolder);
                result.transform.localScale = new Vector3(1f, 1f, 1f);
                ListItemSetCharacterSkill scrollitem = result.GetComponent<ListItemSetCharacterSkill>();
                scrollitem.PreSetProperty();

                // A skill with no Ability still gets a row, but an error is logged and the row is
                // never given a skill ID.
                if (SkillInfo.SkillList[i].ItemAbilityData.Ability != null)
                {
                    scrollitem.SetSkillItemID(characterIndex, SkillInfo.SkillList[i].ItemAbilityData.Ability);
                }
                else
                {
                    CLog.LogError("CharSkill Ability is Null");
                }
                skillList.Add(scrollitem);
                skillList[i].SetSkillIndex(i);
            }
        }
        else if (skillList.Count >= SkillInfo.SkillList.Count)
        {
            //SkillList 갯수가 SkillInfo.SkillList(캐릭터스킬)보다 많다면
            RefreshScrollItem_SkillList(SkillInfo.SkillList.Count);
            // Rows beyond the skill count are hidden, not destroyed: with 5 rows and 3 skills,
            // rows 3 and 4 are hidden until a character with more skills is shown.
            for (int j = SkillInfo.SkillList.Count; j < skillList.Count; j++)
            {
                skillList[j].SetInActive(false);
            }
        }
    }

    private SkillInfo SortSkillList(SkillInfo skillinfo)
    {
        // The comparer returns 1 when the first ID is smaller, which puts larger ability IDs
        // first: IDs 3, 10 and 7 become 10, 7, 3.
        skillinfo.SkillList.Sort(delegate (InGameAbilityValueInfo info1, InGameAbilityValueInfo info2)
        {
            int info1value = info1.ItemAbilityData.ItemAbilityId;
            int info2value = info2.ItemAbilityData.ItemAbilityId;
            int result = 0;

            if (info1value == info2value)
            {
                result = 0;
            }
            else
            {
                result = (info1value < info2value) ? 1 : -1;
            }
            return result;
        });
        return skillinfo;
    }

    //기존에 갯수가 더 많으면 아예 돌리지 않는다. SkillList 개수는 항상 일정하지 않게 때문에 문제가 생길경우 참고 할 것
    private void RefreshScrollItem_SkillList(int count)
    {
        // Fetches and sorts the skill info itself, the same way as the caller, so row j matches
        // skill j. count must not exceed the skill count or skillList.Count.
        SkillInfo SkillInfo = MonoSingleton<ItemTableMgr>.instance.GetCharacterSkill(characterIndex);
        SkillInfo = this.SortSkillList(SkillInfo);//String Sort 할 경우 자리수값을 고려하지 않는 문제가 있기때문에 수치로 해서 정렬.

        for (int j = 0; j < count; j++)
        {
            if (SkillInfo.SkillList[j].ItemAbilityData.Ability != null)
            {
                skillList[j].SetSkillItemID(characterIndex, SkillInfo.SkillList[j].ItemAbilityData.Ability);
                // Re-enables rows that an earlier, shorter skill list hid.
                skillList[j].SetInActive(true);
                skillList[j].SetSkillIndex(j);
                skillList[j].ListInfoInit();
            }
            else
            {
                CLog.Log("CharSkill Ability Null");
            }
        }
    }

    //캐릭터의 능력치 간 정보 표시
    public void SetCharacterInfo()
    {
        // characterIndex must name an existing item, and its Grade indexes IconGradeSpriteName.
        ItemInfo itemInfo = MonoSingleton<ItemTableMgr>.instance.GetItemData(characterIndex);




        sp_txt_charname.text = itemInfo.Name;
        sp_img_GradeIcon.sprite = MonoSingleton<DataMgr>.instance.GetSprite(IconGradeSpriteName[itemInfo.Grade]);

        // The bar is reset and then filled by 0.2 per break-limit step, so 3 steps give 0.6 and 5
        // steps fill it. Unowned characters stay at 0.
        sp_img_BreakLimit.fillAmount = 0;
        int getlimitvaluecfgUp = MonoSingleton<ConfigTableMgr>.instance.GetConfigData("DefaultCharacterMaxLevel");
        PlayerData.UserCharacterItem cha = MonoSingleton<PlayerData>.instance.GetUserCharacterInfo(characterIndex);
        StatInfo statinfo = MonoSingleton<ItemTableMgr>.instance.GetCharacterStat(characterIndex);

        if (cha != null)
        {
            // characterLevel is only updated for owned characters, so it keeps its previous value
            // while an unowned one is shown.
            characterLevel = cha.EnhanceLevel;
            for (int i = 0; i < cha.NumberBreakLimit; i++)
            {
                sp_img_BreakLimit.fillAmount += 0.2f;
                getlimitvaluecfgUp += MonoSingleton<ConfigTableMgr>.instance.GetConfigData("PlusCharacterMaxLevelPerBreakLimit");
            }
        }
    }

    /// <summary>
    /// 컨버전 비율 확인 필요
    /// </summary>
    public void SetButtonState(GameObject btn, bool Ison = true, bool IsCheckQuestLimit = false)
    {
        // All three purchase buttons are hidden first. Only the button passed in is shown again at
        // the end, so a null btn leaves all of them hidden.
        sp_obj_PriceBtn.SetActive(false);
        sp_obj_BuyNowBtn.SetActive(false);
        sp_obj_GachaBtn.SetActive(false);

        ItemInfo itemInfo = MonoSingleton<ItemTableMgr>.instance.GetItemData(characterIndex);
        string desc = string.Empty;
        string name = string.Empty;
        // Default message ID for the limit text; only the cash branch replaces it.
        int buynum = 10220;
        if (sp_obj_PriceBtn == btn)
        {
            //Button이 Price냐
            if (itemInfo.PriceItemId >= 150001 && itemInfo.PriceItemId < 200001)
            {
                // A PriceItemId in 150001..200000 means the price is paid with that item. Its icon
                // and name replace the coin, and the item's Price is shown. Any other price shows
                // the event-adjusted coin price instead.
                this.sp_img_CharacterPiece.transform.gameObject.SetActive(true);
                sp_obj_BuyCoin.SetActive(false);
                sp_img_CharacterPiece.sprite = MonoSingleton<DataMgr>.instance.GetSprite(MonoSingleton<ItemTableMgr>.instance.GetItemData(itemInfo.PriceItemId).Icon);
                // "{0:#,##0}" groups thousands, so 12500 shows as 12,500.
                sp_txt_PriceText.text = string.Format("{0:#,##0}", itemInfo.Price);
                desc = MonoSingleton<ItemTableMgr>.instance.GetItemData(itemInfo.PriceItemId).Name;
            }
            else
            {
                this.sp_img_CharacterPiece.transform.gameObject.SetActive(false);
                sp_obj_BuyCoin.SetActive(true);
                sp_txt_PriceText.text = string.Format("{0:#,##0}", itemInfo.CoinPricesApplyEventFactor);
                desc = MonoSingleton<ItemTableMgr>.instance.GetItemData((int)ConsumableEnum.ShopGold).Name;
            }
        }
        else if (sp_obj_BuyNowBtn == btn)
        {
            //Button이 Cash냐
            sp_txt_BuyNowPriceText.text = string.Format("{0:#,##0}", itemInfo.CashPrices);
            desc = MonoSingleton<ItemTableMgr>.instance.GetItemData((int)ConsumableEnum.ShopDiamond).Name;
            // With unmet quest limits, desc becomes the joined quest descriptions, and later
            // serves as a format string for QuestLimitItemCount.
            if (IsCheckQuestLimit)
            {
                List<QuestLimit> QuestInfo = this.CheckQuestLimit(itemInfo);
                desc = string.Empty;
                for (int i = 0; i < QuestInfo.Count; i++)
                {
                    // A quest whose postcondition names a specific item adds no description but
                    // still adds its comma. Three quests where only the middle one names an item
                    // give "A,,C".
                    if (QuestInfo[i].QuestInfo.Postcondition.Id == 0)
                    {
                        desc += QuestInfo[i].QuestInfo.Description;
                    }
                    if (i < QuestInfo.Count - 1)
                    {
                        desc += ",";
                    }
                }
            }
            else
            {
                // Without quest limits, a cash-price character (PriceItemId 2) gets its own
                // message ID. Others get a level message that carries LevelLimit.
                if (itemInfo.PriceItemId != 2)
                {
                    buynum = 10262;
                    desc = itemInfo.LevelLimit.ToString();
                }
                else
                {
                    buynum = 10263;
                }
            }

        }
        else if (sp_obj_GachaBtn == btn)
        {
            //Button이 Gatcha냐
            sp_txt_StageShop.text = LocalizationMgr.GetMessage(10272);
            // Gacha-only characters get the shop text and the gacha button straight away; the
            // final step shows the button again.
            sp_obj_BuyNowBtn.SetActive(false);
            sp_obj_PriceBtn.SetActive(false);
            sp_obj_GachaBtn.SetActive(true);
            if (IsCheckQuestLimit)
            {
                List<QuestLimit> QuestInfo = this.CheckQuestLimit(itemInfo);
                desc = string.Empty;
                for (int i = 0; i < QuestInfo.Count; i++)
                {
                    if (QuestInfo[i].QuestInfo.Postcondition.Id == 0)
                    {
                        desc += QuestInfo[i].QuestInfo.Description;
                    }
                    if (i < QuestInfo.Count - 1)
                    {
                        desc += ",";
                    }
                }
            }
        }
        // The runner UI is refreshed on every call, whichever button was passed.
        ActiveRunnerUI();

        if (this.BuyingLimitText != null)
        {
            // In quest-limit mode the joined descriptions are the format string, so {0} in them
            // becomes QuestLimitItemCount. Otherwise desc is passed as the argument of message
            // buynum.
            this.BuyingLimitText.text = (!IsCheckQuestLimit) ? LocalizationMgr.GetMessage(buynum, desc) : string.Format(desc, itemInfo.QuestLimitItemCount);
        }

        if (btn != null)
        {
            btn.SetActive(Ison);
        }
    }
    public void ActiveRunnerUI()
    {
        // Runner UI applies only to owned characters; for an unowned one both the runner number
        // and the slot buttons are hidden.
        PlayerData.UserCharacterItem playeritem = MonoSingleton<PlayerData>.instance.GetUserCharacterList().Find(item => item.ItemId == characterIndex);
        bool IsShow = false;
        int num = 0;

        if (playeritem != null)
        {
            sp_txt_RunNumber.text = StageLobby.instance.RunnerText(characterIndex);
            // GetRunnernumber returns 0 when the character is in no slot. Otherwise num - 1 is the
            // slot index, so runner 2 selects slot 1.
            num = StageLobby.instance.GetRunnernumber(characterIndex);

            if (num == 0)
            {
                sp_obj_RunNumberObj.SetActive(false);
                RunnerBtnController(-1);
            }
            else
            {
                RunnerBtnController(num - 1);
            }

            IsShow = true;
        }

        sp_obj_RunNumberObj.SetActive((num != 0));
        sp_obj_RunSelectBtns.SetActive(IsShow);
    }
    private void RunnerCharacterIcon()
    {
        // Builds a list whose entry 0 is the main character, followed by the relay list in order,
        // with null for empty relay slots. The loop below reads one entry per runner slot, so the
        // relay list must hold at least two entries.
        int curID = MonoSingleton<PlayerData>.instance.GetCurCharacterID();
        var selectChar = MonoSingleton<ItemTableMgr>.instance.GetItemData(curID);
        var curRelayList = MonoSingleton<PlayerData>.instance.m_RelayCharacterList;
        var relaychar = new List<ItemInfo>();
        relaychar.Add(selectChar);

        for (int i = 0; i < curRelayList.Count; i++)
        {
            if (curRelayList[i] == null)
            {
                relaychar.Add(null);
            }
            else
            {
                var infoValue = MonoSingleton<ItemTableMgr>.instance.GetItemData(curRelayList[i].ItemId);
                relaychar.Add(infoValue);
            }
        }

        for (int i = 0; i < RunnerSelected.Count; i++)
        {
            if (relaychar[i] == null)
            {
                RunnerSelectEmpty[i].SetActive(true);
                RunnerSelectImg[i].SetActive(false);
            }
            else
            {
                RunnerSelectEmpty[i].SetActive(false);
                RunnerSelectImg[i].SetActive(true);
                // A slot icon uses the item's Icon sprite name with "nr" appended.
                RunnerSelectImg[i].GetComponent<Image>().sprite = MonoSingleton<DataMgr>.instance.GetSprite(relaychar[i].Icon + "nr");
            }
        }
    }

    private void RunnerBtnController(int index)
    {

        // Resets every slot to unselected; an index of -1 leaves them all unselected.
        // RunnerCharacterIcon runs last, so its per-slot image and empty states override the image
        // states set in this method.
        for (int i = 0; i < RunnerSelected.Count; i++)
        {
            RunnerSelected[i].SetActive(false);
            RunnerSelectImg[i].SetActive(true);
        }

        if (index != -1)
        {
            RunnerSelected[index].SetActive(true);
            RunnerSelectImg[index].SetActive(false);
        }
        this.RunnerCharacterIcon();
    }
    /// <summary>
    /// 선택한 캐릭터가 바뀔때 처리하기위한 로직
    /// </summary>
    /// <param name="id"></param>
    public void ChageCharacter(int id)
    {
        // Updates the controller, the purchase buttons and the buddy buttons, but not the strip or
        // skills. SetCharacterBuyingLimit reads this.characterIndex, not the id argument.
        Active_CharacterController.SetCharacterIndex(id);
        SetCharacterBuyingLimit();
        SetBuddyBtnState(id);
    }

    /// <summary>
    /// Same as ChageCharacter except that the buddy buttons are left unchanged.
    /// </summary>
    public void OffCharacter(bool IsOff, int id)
    {
        Active_CharacterController.SetCharacterIndex(id);
        SetCharacterBuyingLimit();
    }

    private void SetCharacterBuyingLimit()
    {
        // Owned characters hide the limit overlay and return without changing the purchase
        // buttons.
        ItemInfo itemData = MonoSingleton<ItemTableMgr>.instance.GetItemData(characterIndex);

        int LevelLimit = itemData.LevelLimit;//여러조건중 최상위 조건 == 필요한 레벨
        foreach (PlayerData.UserCharacterItem memberInfo in MonoSingleton<PlayerData>.instance.GetUserCharacterList())
        {
            if (this.characterIndex == memberInfo.ItemId)
            {
                //현재 캐릭터
                BuyingLimitOnOff(false);
                return;
            }
        }
        BuyingLimitOnOff(true);

        //BuyingLimitMessege
        List<QuestLimit> QuestInfo = this.CheckQuestLimit(itemData);

        // IsClear ends true when at least one quest limit is unmet. With [met, unmet] it becomes
        // false, then true, and breaks. With all limits met, or no quests at all, it ends false.
        bool IsClear = (QuestInfo.Count > 0) ? true : false;

        for (int i = 0; i < QuestInfo.Count; i++)
        {
            IsClear = !(QuestInfo[i].IsClear);
            if (IsClear)
            {
                break;
            }
        }

        // Cases are tried in order: cash price, then gacha-only, then buy-now, otherwise the price
        // button. Buy-now applies when the player's level is below LevelLimit for a non-material
        // price, or a quest limit is unmet. Because && binds tighter than ||, the level test pairs
        // only with the material-range check.
        if (itemData.PriceItemId == 2)
        {
            SetButtonState(sp_obj_BuyNowBtn, Ison: true, IsCheckQuestLimit: IsClear);
        }
        else if (itemData.QuestLimitItemType == ItemTableMgr.ItemInfo_ItemType.OnlyGacha)
        {
            SetButtonState(sp_obj_GachaBtn, Ison: true, IsCheckQuestLimit: IsClear);
        }
        else if (MonoSingleton<PlayerData>.instance.PlayerLevel < LevelLimit &&
            (itemData.PriceItemId < 150001 || itemData.PriceItemId >= 200001)
            || itemData.PriceItemId == 2 || IsClear)
        {
            SetButtonState(sp_obj_BuyNowBtn, Ison: true, IsCheckQuestLimit: IsClear);
        }
        else
        {
            SetButtonState(sp_obj_PriceBtn, Ison: true, IsCheckQuestLimit: false);
        }
    }

    private List<QuestLimit> CheckQuestLimit(ItemInfo info)
    {
        List<QuestLimit> result = new List<QuestLimit>();

        // Quests missing from the quest table are skipped, so the result can be shorter than
        // info.QuestLimit.
        for (int i = 0; i < info.QuestLimit.Length; i++)
        {
            QuestInfo Quest = MonoSingleton<QuestTableMgr>.instance.GetQuestInfo(info.QuestLimit[i]);
            if (Quest != null)
            {
                QuestLimit q;
                q = new QuestLimit();
                q.QuestInfo = Quest;

                // For a single named item, owned copies of exactly that item must reach
                // QuestLimitItemCount; treasures also need EnhanceLevel of at least the
                // postcondition value. With a count of 3 and only 2 matching buddies, IsClear
                // stays false.
                if (Quest.Postcondition.Type == QuestTableMgr.PostconditionType.OnlyGainItem)
                {
                    ItemInfo QuestLimitIteminfo = MonoSingleton<ItemTableMgr>.instance.GetItemData(Quest.Postcondition.Id);
                    if (QuestLimitIteminfo == null)
                    {
                        // If the named item is not in the item table, the quest is left out of the
                        // result entirely rather than added as unmet.
                        continue;
                    }
                    switch (QuestLimitIteminfo.ItemType)
                    {
                        case ItemTableMgr.ItemInfo_ItemType.Buddy:
                            List<PlayerData.UserBuddyItem> UserBuddy = MonoSingleton<PlayerData>.instance.GetUserBuddyList().FindAll(item => item.ItemId == QuestLimitIteminfo.ItemId);
                            q.IsClear = (UserBuddy != null && UserBuddy.Count >= info.QuestLimitItemCount) ? true : false;
                            break;
                        case ItemTableMgr.ItemInfo_ItemType.Character:
                            List<PlayerData.UserCharacterItem> UserCharacter = MonoSingleton<PlayerData>.instance.GetUserCharacterList().FindAll(item => item.ItemId == QuestLimitIteminfo.ItemId);
                            q.IsClear = (UserCharacter != null && UserCharacter.Count >= info.QuestLimitItemCount) ? true : false;
                            break;
                        case ItemTableMgr.ItemInfo_ItemType.Treasure:
                            List<PlayerData.UserTreasureItem> UserTreasure = MonoSingleton<PlayerData>.instance.GetUserTreasureList()
                                .FindAll(item => item.ItemId == QuestLimitIteminfo.ItemId && (item.EnhanceLevel >= Quest.Postcondition.Value));
                            q.IsClear = (UserTreasure != null && UserTreasure.Count >= info.QuestLimitItemCount) ? true : false;
                            break;
                        default:
                            break;
                    }
                }
                else if (Quest.Postcondition.Type == QuestTableMgr.PostconditionType.AllGainItem)
                {
                    // Here the item kind comes from the character's own QuestLimitItemType, and
                    // the counts cover every owned item of that kind; any other kind leaves
                    // IsClear false.
                    switch (info.QuestLimitItemType)
                    {
                        case ItemTableMgr.ItemInfo_ItemType.Treasure:
                            List<PlayerData.UserTreasureItem> UserTreasure = MonoSingleton<PlayerData>.instance.GetUserTreasureList().FindAll(item => item.EnhanceLevel >= Quest.Postcondition.Value);
                            q.IsClear = (UserTreasure != null && UserTreasure.Count >= info.QuestLimitItemCount) ? true : false;
                            break;
                        case ItemTableMgr.ItemInfo_ItemType.Character:
                            List<PlayerData.UserCharacterItem> UserCharacter = MonoSingleton<PlayerData>.instance.GetUserCharacterList();
                            q.IsClear = (UserCharacter != null && UserCharacter.Count >= info.QuestLimitItemCount) ? true : false;
                            break;
                        case ItemTableMgr.ItemInfo_ItemType.Buddy:
                            List<PlayerData.UserBuddyItem> UserBuddy = MonoSingleton<PlayerData>.instance.GetUserBuddyList();
                            q.IsClear = (UserBuddy != null && UserBuddy.Count >= info.QuestLimitItemCount) ? true : false;
                            break;
                        default:
                            break;
                    }
                }

                result.Add(q);
            }
        }
        return result;
    }

    public void BuyingLimitOnOff(bool IsOn)
    {
        // BuyingLimit must already have been cached by OnPopupOpened; OnDisable guards its own
        // call with a null check.
        BuyingLimit.SetActive(IsOn);
    }

    //캐릭터 구매
    private void BuyCharacter(ItemTableMgr.ItemInfo_ItemType type)
    {
        long requirevalue = 0;
        ItemInfo info = MonoSingleton<ItemTableMgr>.instance.GetItemData(characterIndex);
        long haveValue = 0;
        string shop = string.Empty;
        // Each currency sets the price, the player's balance and the shop tab offered if the
        // balance is short.
        if (type == ItemTableMgr.ItemInfo_ItemType.Coin)
        {
            requirevalue = info.CoinPricesApplyEventFactor;
            haveValue = MonoSingleton<PlayerData>.instance.Coin;
            shop = "Gold";
        }
        else if (type == ItemTableMgr.ItemInfo_ItemType.Cash)
        {
            requirevalue = info.CashPrices;
            haveValue = MonoSingleton<PlayerData>.instance.Cash;
            shop = "Diamond";
        }
        else if (type == ItemTableMgr.ItemInfo_ItemType.Material)
        {
            // Material purchases compare the held count of the price item with Price, then
            // continue as Coin, so the server call and the analytics label use Coin. The shop tab
            // is "Draw" only when the client version is at least Client_V4_3; otherwise there is
            // none.
            PlayerData.UserItem userItem = MonoSingleton<PlayerData>.instance.GetUserMaterialList().Find(item => item.ItemId == info.PriceItemId);
            if (userItem != null)
            {
                haveValue = userItem.Number;
            }
            requirevalue = info.Price;
            type = ItemTableMgr.ItemInfo_ItemType.Coin;
            if (GameDefine.Version_Client >= TangentDefineEnum.ClientVersion.Client_V4_3)
            {
                shop = "Draw";
            }
        }

        // An equal balance is enough: a price of 500 with 500 held goes on to confirmation.
        if (requirevalue > haveValue)
        {
            int textValue = 0;
            string btnValue = "TwoBtn";
            // Without a shop tab, a one-button notice appears and its answer is ignored.
            // Otherwise, Yes closes all popups and opens the shop on that tab.
            if (shop == string.Empty)
            {
                textValue = 50044;
                btnValue = "OneBtn";
            }
            else if (shop == "Draw")
            {
                textValue = 50096;
            }
            else
            {
                textValue = 50025;
            }
            MonoSingleton<StageMgr>.instance.OpenPopup("StageBasicPopup", UTIL.Hash(new object[]
            {
                "Type",
                btnValue,
                "Text",
                LocalizationMgr.GetMessage(textValue, MonoSingleton<ItemTableMgr>.instance.GetItemData(shop == string.Empty || shop == "Draw" ? info.PriceItemId : (int)type + 1).Name)
            }), delegate (string str)
            {
                if (shop != string.Empty)
                {
                    if (str == "Yes")
                    {
                        MonoSingleton<StageMgr>.instance.CloseAllPopup(true);
                        MonoSingleton<StageMgr>.instance.OpenPopup("StageShop", UTIL.Hash(new object[]
                        {
                            "Type",
                            shop
                        }), delegate (string str2)
                        {
                        }, false);
                    }
                }
            }, false);
            return;
        }

        // The confirmation names the currency item, the formatted price and the character; only a
        // Yes answer sends the purchase request.
        MonoSingleton<StageMgr>.instance.OpenPopup("StageBasicPopup", UTIL.Hash(new object[]
        {
            "Type",
            "TwoBtn",
            "Text",
            LocalizationMgr.GetMessage(50026, MonoSingleton<ItemTableMgr>.instance.GetItemData(shop == string.Empty || shop == "Draw" ? info.PriceItemId : (int)type + 1).Name, string.Format("{0:#,##0}", requirevalue), info.Name)
        }), delegate (string str)
        {
            if (str == "Yes")
            {
                MonoSingleton<PlayerDataMgr>.instance.BuyCharacter(characterIndex, (int)type, delegate (ZenvoMex.HttpNetwork.Packet p, bool success)
                {
                    // On success the page refreshes in place. SetButtonState(null) hides all
                    // purchase buttons, the limit overlay closes, stats and skills reload, the
                    // stored owned count is updated and the guide quest is checked.
                    if (success)
                    {
                        SoundMgr.PlaySound2D(ESOUND_TYPE.UI, "BuyCharacter");
                        string addValue = string.Empty;
                        if (type == ItemTableMgr.ItemInfo_ItemType.Coin)
                        {
                            addValue = "Coin";
                        }
                        else if (type == ItemTableMgr.ItemInfo_ItemType.Cash)
                        {
                            addValue = "Cash";
                        }

                        GAHelper.GALogEvent(GAHelper.GAEventCategory.Character, "BuyCharacter", addValue, characterIndex);

                        MonoSingleton<StageMgr>.instance.OpenPopup(
                             "StageGachaAndUnLockResult",
                             UTIL.Hash(
                                 "Type", info,
                                 "Count", 1,
                                 "ResultType", "CharacterUnLock",
                                 "GachaCharacter", false),
                                 delegate (string strr)
                                 {
                                 },
                                 false);

                        // Reports the purchase to the behaviour tracker twice, once as a
                        // collection count and once as a purchase, both for this character.
                        MonoSingleton<UserBehaviorMgr>.instance.OnOutGameUserBehavior(QuestTableMgr.PostconditionType.CollectCount_Characters, 1, this.characterIndex, string.Empty, true);

                        MonoSingleton<UserBehaviorMgr>.instance.OnOutGameUserBehavior(QuestTableMgr.PostconditionType.BuyCharacter, 1, this.characterIndex, string.Empty, true);
                        SetButtonState(null, true, false);
                        BuyingLimitOnOff(false);
                        SetCharacterInfo();
                        RefreshScrollItem_CharSkill();
                        SaveOldCharacterItemNum();
                        CheckSetCharacterGuidQuest();
                    } // if (success)
                });
            }
        }, false);
    }

    private void CheckSetCharacterGuidQuest()
    {
        // Guide quest 60010 is checked only when its open limit passes and the quest is found in
        // the guide list.
        bool IsQuestOpenCharacter = MonoSingleton<PlayerData>.instance.CheckOpenLimit(60010);
        if (IsQuestOpenCharacter)
        {
            List<QuestInfo> GuideQuests = MonoSingleton<QuestTableMgr>.instance.GetQuestListByType(QuestTableMgr.Quest_Type.Guide);
            QuestInfo Info = GuideQuests.Find(item => item.Id == 60010);
            if (Info != null)
            {
                bool IsSuccess = CheckGuidQuest(Info);
                if (IsSuccess)
                {
                    List<UserBehavior> userBehavior = new List<UserBehavior>();
                    userBehavior.Add(new UserBehavior(Info.Postcondition.Type, Info.Id, Info.Postcondition.Id, Info.Postcondition.Value));
                    // Sends one behaviour built from the quest's postcondition; the response is
                    // not used beyond the success flag.
                    MonoSingleton<PlayerDataMgr>.instance.UpdateQuest(userBehavior, delegate (ZenvoMex.HttpNetwork.Packet p, bool success)
                    {
                        if (success)
                        {
                        }
                    }, true);
                }
            }
        }
    }
    private bool CheckGuidQuest(QuestInfo Info)
    {
        // A quest that can already be completed returns false, so it is not reported again.
        if (MonoSingleton<PlayerData>.instance.IsCompleteAbleQuest(Info.Id))
        {
            return false;
        }

        // Counts the selected runners: the main character if its ID is positive, plus each
        // non-null relay entry. A main character with one filled relay slot counts 2.
        int num__ = 0;
        int MainChar__ = MonoSingleton<PlayerData>.instance.GetCurCharacterID();
        if (MainChar__ > 0)
        {
            num__++;
        }
        List<PlayerData.UserCharacterItem> AssitChars = MonoSingleton<PlayerData>.instance.m_RelayCharacterList;
        foreach (PlayerData.UserCharacterItem characters in AssitChars)
        {
            if (characters != null)
            {
                num__++;
            }
        }
        // All four conditions must hold: SelectCharacter postcondition, guide quest type,
        // postcondition Id 0, and at least Postcondition.Value runners.
        if (Info.Postcondition.Type == QuestTableMgr.PostconditionType.SelectCharacter && Info.Type == QuestTableMgr.Quest_Type.Guide
            && Info.Postcondition.Id == 0 && num__ >= Info.Postcondition.Value)
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// 버튼 선택 관련 처리
    /// </summary>
    /// <param name="go"></param>
    public override void OnBtnClickEvent(GameObject go)
    {
        // Buttons are matched by GameObject name, so a renamed button object falls through to
        // default and does nothing.
        base.OnBtnClickEvent(go);
        switch (go.name)
        {
            case "Button_Close":
                // A toast on top is closed first, so the CloseCurPopup that follows closes this
                // page.
                if (MonoSingleton<StageMgr>.instance.CurPopupName == "StageToast")
                {
                    MonoSingleton<StageMgr>.instance.CloseCurPopup(true, true);
                }
                // Clearing RefreshScroll makes the next opening reposition the strip.
                RefreshScroll = false;
                MonoSingleton<OngoingGameDataMgr>.instance.InGameResult = false;
                MonoSingleton<Active_CharacterController>.instance.ClickCharacterListItem = false;
                MonoSingleton<StageMgr>.instance.CloseCurPopup(true, false);

                if (this.PopupCallback != null)
                    this.PopupCallback("No");

                break;
            case "sp_obj_PriceBtn":
                ItemInfo itemInfo = MonoSingleton<ItemTableMgr>.instance.GetItemData(characterIndex);
                // Uses the same material range as SetButtonState, so the price button buys with
                // the currency shown on it.
                if (itemInfo.PriceItemId >= 150001 && itemInfo.PriceItemId < 200001)
                {
                    this.BuyCharacter(ItemTableMgr.ItemInfo_ItemType.Material);
                }
                else
                {
                    this.BuyCharacter(ItemTableMgr.ItemInfo_ItemType.Coin);
                }

                break;
            case "sp_obj_BuyNowBtn":
                this.BuyCharacter(ItemTableMgr.ItemInfo_ItemType.Cash);
                break;
            case "sp_obj_GachaBtn":
                // Hides the limit overlay before opening the shop on its Draw tab.
                this.BuyingLimit.SetActive(false);
                MonoSingleton<StageMgr>.instance.OpenPopup("StageShop", UTIL.Hash(new object[]
                {
                    "Type","Draw"
                }), 
                delegate(string str)
                {
                }, false);

                break;
            case "Button_1st":
                this.SelectRelayCharacter(0);
                break;
            // Relay buttons act only while their lock overlay is hidden, matching the visibility
            // set in OnPopupOpened.
            case "sp_obj_SeletBtnSecond":
                if (!this.sp_obj_LockRealy2.activeSelf)
                {
                    this.SelectRelayCharacter(1);
                }
                break;
            case "sp_obj_SeletBtnThird":
                if (!this.sp_obj_LockRealy3.activeSelf)
                {
                    this.SelectRelayCharacter(2);
                }
                break;
            case "Btn_Buddy_Change":
            case "Btn_Buddy_Equip":
                this.SetBuddyEquip();
                break;
            case "Button_BuddyListClose":
                sp_obj_CharSelect.SetActive(true);
                sp_obj_BuddyList.SetActive(false);
                break;
            case "Button_Evolution":
                // Both screens read the shown character; the view shows their buttons only for an owned one.
                if (MonoSingleton<ItemTableMgr>.instance.GetItemData(characterIndex).ListWhatNeedToEvolve_Cash.Count > 0)
                    MonoSingleton<StageMgr>.instance.OpenPopup("StageCharacterEvolution", null);
                break;
            case "Button_BreakLimit":
                MonoSingleton<StageMgr>.instance.OpenPopup("StageCharacterBreakLimit", null);
                break;
            case "Button_TeamBonus":
                MonoSingleton<StageMgr>.instance.OpenPopup("StagePopupTeamBonus", null);
                break;
            default:
                break;
        }
    }
    private void SelectRelayCharacter(int index)
    {
        // The shown character must be owned, since RelayItem.ItemId is read below; ActiveRunnerUI
        // shows the relay buttons only for owned characters.
        PlayerData.UserCharacterItem RelayItem = MonoSingleton<PlayerData>.instance.GetUserCharacterList().Find(item => item.ItemId == characterIndex);
        int num = MonoSingleton<PlayerData>.instance.m_RelayCharacterList.FindIndex(item => item != null && item.ItemId == RelayItem.ItemId);//변경된 Index 가저옴

        // The current main character cannot be placed into a relay slot directly; a one-button
        // notice appears and nothing changes.
        if (index > 0 && MonoSingleton<PlayerData>.instance.GetCurCharacterID() == RelayItem.ItemId)
        {
            MonoSingleton<StageMgr>.instance.OpenPopup("StageBasicPopup", UTIL.Hash(new object[]
            {
                "Type",
                "OneBtn",
                "Text",
                LocalizationMgr.GetMessage(50079)//릴레이 업데이트 메세지 
            }), delegate (string str)
            {
            }, false);
            return;
        }

        // Removes the character from its current relay slot first, so it never occupies two slots.
        if (num > -1)
        {
            MonoSingleton<PlayerData>.instance.m_RelayCharacterList[num] = null;
        }

        // Runners 2 and 3 (index 1 and 2) map to relay slots 0 and 1. RelayItem then becomes the
        // main character, which is what ChoiceCharacter receives for a relay change. For index 0,
        // the shown character itself is passed as the new main runner.
        if (index > 0)
        {
            MonoSingleton<PlayerData>.instance.m_RelayCharacterList[(index - 1)] = RelayItem;
            RelayItem = MonoSingleton<PlayerData>.instance.GetUserCharacterInfo(MonoSingleton<PlayerData>.instance.GetCurCharacterID());
        }

        StageLobby.instance.ChoiceCharacter(RelayItem, index, false);
    }

    private void SetBuddyEquip()
    {
        // Ignored while the buddy list is already open.
        if (sp_obj_BuddyList.activeSelf)
        {
            return;
        }

        var buddyList = MonoSingleton<PlayerData>.instance.GetUserBuddyList();
        if (buddyList.Count <= 0)
        {
            this.OnBuddyShopAndInvenOpened(true);
        }
        else
        {
            // When every buddy is evolving or waiting on an evolve timer, none can be equipped.
            // The prompt then offers the shop if every buddy is imprinted, and the inventory
            // otherwise.
            if (this.CheckBuddyEvolve(buddyList))
            {
                this.OnBuddyShopAndInvenOpened(this.CheckBuddyImprinted(buddyList));
            }
            else
            {
                {
                    List<PlayerData.UserBuddyItem> buddyArrtoList = new List<PlayerData.UserBuddyItem>();
                    for (int i = 0; i < buddyList.Count; i++)
                    {
                        // Candidates are idle buddies imprinted on the shown character: not
                        // evolving, Evolve_time 0 or less, and CharacterId equal to
                        // characterIndex.
                        if (!buddyList[i].isEvolve && buddyList[i].Evolve_time <= 0 && buddyList[i].CharacterId == characterIndex)
                        {
                            buddyArrtoList.Add(buddyList[i]);
                        }
                    }

                    if (buddyArrtoList.Count <= 0)
                    {
                        this.OnBuddyShopAndInvenOpened(this.CheckBuddyImprinted(buddyList));
                    }
                    else
                    {
                        for (int i = 0; i < buddyArrtoList.Count; i++)
                        {
                            // The pool grows only while it has fewer rows than candidates; rows
                            // beyond the candidate count are hidden by the next loop.
                            if (m_BuddyItemList.GetList().Count <= i)
                            {
                                m_BuddyItemList.Add(sp_obj_BuddyHolder, "ListItemSetMyBuddy");
                            }
                            m_BuddyItemList.GetList()[i].gameObject.SetActive(true);
                            m_BuddyItemList.GetList()[i].SetBuddyItem(buddyArrtoList[i]);
                        }

                        for (int i = buddyArrtoList.Count; i < m_BuddyItemList.GetList().Count; i++)
                        {
                            m_BuddyItemList.GetList()[i].gameObject.SetActive(false);
                        }

                        // Swaps the character panel for the buddy list; Button_BuddyListClose
                        // swaps them back.
                        sp_obj_CharSelect.SetActive(false);
                        sp_obj_BuddyList.SetActive(true);
                    }
                }
            }
        }
    }

    private bool CheckBuddyImprinted(List<PlayerData.UserBuddyItem> BuddyList)
    {
        // Returns false at the first buddy without a character (CharacterId 0 or less); an empty
        // list returns true.
        for (int i = 0; i < BuddyList.Count; ++i)
        {
            if (BuddyList[i].CharacterId <= 0)
            {
                return false;
            }
        }
        return true;
    }

    private bool CheckBuddyEvolve(List<PlayerData.UserBuddyItem> BuddyList)
    {
        // True only when every buddy is evolving or has a pending evolve time; the first idle
        // buddy returns false, and an empty list gives true.
        for (int i = 0; i < BuddyList.Count; ++i)
        {
            if (BuddyList[i].isEvolve == false && BuddyList[i].Evolve_time <= 0)
            {
                return false;
            }
        }
        return true;
    }

    private void OnBuddyShopAndInvenOpened(bool shop)
    {
        string shopText = LocalizationMgr.GetMessage(50104);
        string invenText = LocalizationMgr.GetMessage(50105);
        // true offers the Buddy tab of the shop, false the item inventory opened with the "Buddy"
        // key; either way, Yes closes all popups first.
        if (shop)
        {
            MonoSingleton<StageMgr>.instance.OpenPopup("StageBasicPopup", UTIL.Hash(new object[]
            {
                "Type",
                "TwoBtn",
                "Text",
                shopText
            }), delegate (string str)
            {
                if (str == "Yes")
                {
                    MonoSingleton<StageMgr>.instance.CloseAllPopup(true);
                    MonoSingleton<StageMgr>.instance.OpenPopup("StageShop", UTIL.Hash(new object[]
                    {
                        "Type",
                        "Buddy"
                    }), delegate (string str2)
                    {
                    }, false);
                }
            }, false);
        }
        else
        {
            MonoSingleton<StageMgr>.instance.OpenPopup("StageBasicPopup", UTIL.Hash(new object[]
            {
                "Type",
                "TwoBtn",
                "Text",
                invenText
            }), delegate (string str)
            {
                if (str == "Yes")
                {
                    MonoSingleton<StageMgr>.instance.CloseAllPopup(true);
                    MonoSingleton<StageMgr>.instance.OpenPopup("StageItemInven", UTIL.Hash(new object[]
                    {
                        "Buddy",
                        1
                    }), delegate (string str2)
                    {
                    }, false);
                }
            }, false);
        }
    }

    //캐릭터 Item 숫자
    private void SaveOldCharacterItemNum()
    {
        // Stores the owned-character count in PlayerPrefs under "OldCharacterItemNum"; it runs on
        // each opening and after each purchase.
        PlayerPrefs.SetInt("OldCharacterItemNum", MonoSingleton<PlayerData>.instance.GetUserCharacterList().Count);
    }

    void OnDisable()
    {
        // Skipped during quit. Otherwise it hides the overlay if it was cached, and resets the
        // shown character to the main one when that ID is nonzero. The next opening without an Id
        // then starts from the main character.
        if (!this.isShuttingDown)
        {
            if (this.BuyingLimit != null)
            {
                BuyingLimitOnOff(false);
            }

            if (MonoSingleton<PlayerData>.instance != null && MonoSingleton<PlayerData>.instance.GetCurCharacterID() != 0)
            {
                characterIndex = MonoSingleton<PlayerData>.instance.GetCurCharacterID();
                Active_CharacterController.SetCharacterIndex(this.characterIndex);
            }
        }
    }
    void OnApplicationQuit()
    {
        this.isShuttingDown = true;
    }

    public void OnBeginDrag(PointerEventData eventData)
    {

        // Clears the swipe latch and records the drag start in screen pixels.
        this.IsChangeing = false;
        this.prevTouchPos = new Vector2(Input.mousePosition.x, Input.mousePosition.y);
    }

    public void OnDrag(PointerEventData data)
    {
        Vector2 localCursor;
        localCursor = new Vector2(Input.mousePosition.x, Input.mousePosition.y);
        // Converts the pointer into the touch image's local space with the main camera, so
        // Contains can test it against the image rect; drags outside the image are ignored.
        RectTransformUtility.ScreenPointToLocalPointInRectangle(this.sp_img_TouchScreen.transform as RectTransform, localCursor, Camera.main, out localCursor);

        if (!this.IsChangeing)
        {
            if (this.sp_img_TouchScreen.rectTransform.rect.Contains(localCursor))
            {
                this.touchStartPos = new Vector2(Input.mousePosition.x, Input.mousePosition.y);
                // Distance is measured from the drag start, not the previous frame, so a slow drag
                // still counts once it passes the threshold.
                var dist = Vector2.Distance(this.touchStartPos, this.prevTouchPos);
                if (dist > this.minSwipeDistancePixels)
                {
                    this.IsChangeing = true;

                    float dy = this.prevTouchPos.y - this.touchStartPos.y;
                    float dx = this.prevTouchPos.x - this.touchStartPos.x;
                    // Atan2 gets reversed deltas with dx as its first argument, and the 45-degree
                    // shift splits the circle into 90-degree sectors. Dragging right gives -90,
                    // shifted to 225, so Left; dragging left gives 90, shifted to 45, so Right.
                    // Vertical drags land at 135 or 315 and do nothing.
                    float swipeAngle = Mathf.Rad2Deg * Mathf.Atan2(dx, dy);
                    swipeAngle = (360 + swipeAngle - 45) % 360;

                    if (swipeAngle < 90)
                    {
                        this.ControlInput(InputType.Right);
                    }
                    else if (swipeAngle < 270 && swipeAngle >= 180)
                    {
                        this.ControlInput(InputType.Left);
                    }
                }
            }
        }
    }

    public void OnEndDrag(PointerEventData eventData)
    {
    }


    private void ControlInput(InputType input)
    {
        // Swipes are ignored while the game timer is paused.
        if (Timer.IsPause()) return;

        switch (input)
        {
            case InputType.Left:
                // Left moves to the previous character in sort order, Right to the next.
                this.CharacterChange(true);
                break;

            case InputType.Right:
                this.CharacterChange(false);
                break;
        }
    }

    private void CharacterChange(bool IsLeft)
    {
        // Rewrites the list so position i holds the character with Sort i, or null when no
        // character has that sort; the writes go into the list GetItemsByType returned.
        var sortCharacters = MonoSingleton<ItemTableMgr>.instance.GetItemsByType(ItemTableMgr.ItemInfo_ItemType.Character);
        for (int i = 0; i < sortCharacters.Count; i++)
        {
            sortCharacters[i] = MonoSingleton<ItemTableMgr>.instance.GetItemsByType(ItemTableMgr.ItemInfo_ItemType.Character).Find(item => item.Sort == i);
        }


        // If the shown character is not in the sorted list, the swipe ends without a change.
        ItemInfo curInfo = sortCharacters.Find(item => item != null && item.ItemId == characterIndex);
        if (curInfo == null) return;

        for (int i = 0; i < sortCharacters.Count; i++)
        {
            int index;
            // Left scans from the end and stops at the first lower Sort, which is the nearest
            // previous one. Right scans from the start and stops at the first higher Sort, with
            // index equal to i. At Sort 4, Left picks 3 and Right picks 5; at either end nothing
            // changes, as there is no wrap-around.
            index = IsLeft ? sortCharacters.Count - 1 - i : i;
            if (sortCharacters[index] != null)
            {
                int check = 0;
                if (curInfo.Sort > sortCharacters[index].Sort && IsLeft)
                {
                    check = sortCharacters[index].ItemId;
                }
                else if (curInfo.Sort < sortCharacters[i].Sort && !IsLeft)
                {
                    check = sortCharacters[i].ItemId;
                }

                if (check != 0)
                {
                    characterIndex = check;
                    Active_CharacterController.SetCharacterIndex(check);
                    // Clears RefreshScroll so the refresh below recentres the strip on the new
                    // character.
                    RefreshScroll = false;

                    int[] NoticeNumber = UINotificationMgr.instance.GetNoticeNumver(UINotificationMgr.PopUpNoticeType.Character_BuyNew);
                    // If the new character has an unread purchase notice, a gacha notice is added
                    // for it and the alarm on the strip item at this sorted position is turned
                    // off.
                    if (NoticeNumber != null && NoticeNumber.ToList().FindIndex(item => item == characterIndex) != -1)
                    {
                        UINotificationMgr.instance.AddNotive(UINotificationMgr.PopUpNoticeType.Character_Gacha, characterIndex);
                        RefreshSetCharacterItemAlarm(index, false);
                    }

                    // Runs the full refresh through the same path that opening the page uses.
                    OpenPopupChracter();
                    break;
                }
            }
        }
    }
}
