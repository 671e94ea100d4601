/*
 * Runs a treasure equipment screen with three equip slots, an inventory grid of the player's
 * treasures and a multi-extract panel. Each slot shows one of three faces: locked, empty, or
 * holding an equipped treasure. When the popup opens, OnPopupOpened rebuilds the grid through
 * InvenInit and the slots through SlotInit. Clicks arrive by GameObject name in OnBtnClickEvent
 * and lead to PlayerDataMgr requests to equip, take off, extend a slot or extract; their success
 * callbacks rebuild the same two views. SelectTreasure/SelectUID, SelectSlotTreasure and
 * m_ExtractTreasure hold the shared selection state. init must run first, because SlotListSet
 * fills the slot lists that later code indexes.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using RennoTro;
using UnityEngine;
using UnityEngine.UI;

public class StageSetTreasure : Stage
{
	/// <summary>
	/// Assigned in init to the most recently initialised instance.
	/// </summary>
	public static StageSetTreasure instance;

	/// <summary>
	/// Inventory cell currently chosen. EquipSlot requires it to be non-null. SlotInit clears it,
	/// and so does every comparer call made during sorting.
	/// </summary>
	public ListItemTreasure SelectTreasure;

	/// <summary>
	/// Treasure list fetched from PlayerData in InvenInit and sorted in place there. Its order is
	/// the order of the inventory cells.
	/// </summary>
	private List<PlayerData.UserTreasureItem> UserItemList;

	/// <summary>
	/// Slot GameObjects by zero-based index, so index i is slot i + 1; SlotListSet fills them.
	/// m_EmptySlot, m_LockSlot and m_TreasureSlot are the alternative faces of each slot, and
	/// SlotSet shows exactly one of them.
	/// </summary>
	private List<GameObject> m_EmptySlot = new List<GameObject>();

	private List<GameObject> m_LockSlot = new List<GameObject>();

	private List<GameObject> m_TreasureSlot = new List<GameObject>();

	/// <summary>
	/// Per-slot effect objects. One is shown on a successful equip, and InActiveSlotEffect hides
	/// them all one second later.
	/// </summary>
	private List<GameObject> m_EquipEffect = new List<GameObject>();

	/// <summary>
	/// Pool of inventory cells. Cells are only added, never removed, so the pool can be longer than
	/// the current capacity; the cell at index capacity is turned into the expand button.
	/// </summary>
	private ListItemManager<ListItemTreasure> m_InvenList = new ListItemManager<ListItemTreasure>();

	/// <summary>
	/// False until the first InvenInit, which always applies the grade-descending sort whatever
	/// Sorting holds.
	/// </summary>
	private bool FirstSet;

	/// <summary>
	/// Set by EquipTreasure while slot arrows are offered. OpenSlot and putOn return early while it
	/// is true, and ClearSelectSlotUI resets it.
	/// </summary>
	private bool IsTreasureEquip;

	/// <summary>
	/// Dropdown index chosen by the user, mapped to a comparer in InvenSorting. It starts at 0, the
	/// grade-descending order.
	/// </summary>
	private int Sorting;

	/// <summary>
	/// Mirror of the last EquipTreasure argument, read and written through the getter and setter
	/// below. It is reset to false on open and whenever a slot treasure is drawn.
	/// </summary>
	private bool EquipTreasureState;

	/// <summary>
	/// UID of SelectTreasure, kept so InvenInit can highlight the same treasure again after
	/// refilling the cells. It is -1 before any selection.
	/// </summary>
	private long SelectUID = -1L;

	public PlayerData.UserTreasureItem SelectTreasureInfo;

	/// <summary>
	/// UI references with the sp_ prefix, assigned from outside this class. Properties numbered 1
	/// to 3 belong to the equip slot of the same number.
	/// </summary>
	public Dropdown sp_Drd_DropDown
	{
		get;
		set;
	}

	public Text sp_txt_DropLabel
	{
		get;
		set;
	}

	public Text sp_txt_Title
	{
		get;
		set;
	}

	public Button sp_btn_Close
	{
		get;
		set;
	}

	public Button sp_btn_Book
	{
		get;
		set;
	}

	public Button sp_btn_InvenExpand
	{
		get;
		set;
	}

	public Text sp_txt_TreasurebookTitle
	{
		get;
		set;
	}

	public Text sp_txt_MultiExtract
	{
		get;
		set;
	}

	public GameObject sp_obj_EquipSlotBlackBg
	{
		get;
		set;
	}

	public GameObject sp_obj_EquipSlotBlackBg2
	{
		get;
		set;
	}

	public GameObject sp_obj_TreasureSlot1
	{
		get;
		set;
	}

	public GameObject sp_obj_LockSlot1
	{
		get;
		set;
	}

	public GameObject sp_obj_EmptySlot1
	{
		get;
		set;
	}

	public GameObject sp_obj_EvolveMark1
	{
		get;
		set;
	}

	public GameObject sp_obj_TreasureSlot2
	{
		get;
		set;
	}

	public GameObject sp_obj_LockSlot2
	{
		get;
		set;
	}

	public GameObject sp_obj_EmptySlot2
	{
		get;
		set;
	}

	public GameObject sp_obj_EvolveMark2
	{
		get;
		set;
	}

	public GameObject sp_obj_TreasureSlot3
	{
		get;
		set;
	}

	public GameObject sp_obj_LockSlot3
	{
		get;
		set;
	}

	public GameObject sp_obj_EmptySlot3
	{
		get;
		set;
	}

	public GameObject sp_obj_EvolveMark3
	{
		get;
		set;
	}

	public Image sp_img_SlotFrame1
	{
		get;
		set;
	}

	public Image sp_img_SlotTreasureIcon1
	{
		get;
		set;
	}

	public Text sp_txt_SlotTeasureName1
	{
		get;
		set;
	}

	public Text sp_txt_SlotTreasureUpgradeCount1
	{
		get;
		set;
	}

	public Text sp_txt_SlotTreasureInfo1
	{
		get;
		set;
	}

	public Text sp_txt_SlotChangeTitle1
	{
		get;
		set;
	}

	public GameObject sp_obj_SlotChageBtn1
	{
		get;
		set;
	}

	public Text sp_txt_ReachLockTitle1
	{
		get;
		set;
	}

	public Text sp_txt_LockLevel1
	{
		get;
		set;
	}

	public Text sp_txt_LockCashCost1
	{
		get;
		set;
	}

	public Image sp_img_LockCashImage1
	{
		get;
		set;
	}

	public Text sp_txt_EmptyTitle1
	{
		get;
		set;
	}

	public Text sp_txt_EmptyInfoTitle1
	{
		get;
		set;
	}

	public Image sp_img_SlotFrame2
	{
		get;
		set;
	}

	public Image sp_img_SlotTreasureIcon2
	{
		get;
		set;
	}

	public Text sp_txt_SlotTeasureName2
	{
		get;
		set;
	}

	public Text sp_txt_SlotTreasureUpgradeCount2
	{
		get;
		set;
	}

	public Text sp_txt_SlotTreasureInfo2
	{
		get;
		set;
	}

	public Text sp_txt_SlotChangeTitle2
	{
		get;
		set;
	}

	public GameObject sp_obj_SlotChageBtn2
	{
		get;
		set;
	}

	public Text sp_txt_ReachLockTitle2
	{
		get;
		set;
	}

	public Text sp_txt_LockLevel2
	{
		get;
		set;
	}

	public Text sp_txt_LockCashCost2
	{
		get;
		set;
	}

	public Image sp_img_LockCashImage2
	{
		get;
		set;
	}

	public Text sp_txt_EmptyTitle2
	{
		get;
		set;
	}

	public Text sp_txt_EmptyInfoTitle2
	{
		get;
		set;
	}

	public Image sp_img_SlotFrame3
	{
		get;
		set;
	}

	public Image sp_img_SlotTreasureIcon3
	{
		get;
		set;
	}

	public Text sp_txt_SlotTeasureName3
	{
		get;
		set;
	}

	public Text sp_txt_SlotTreasureUpgradeCount3
	{
		get;
		set;
	}

	public Text sp_txt_SlotTreasureInfo3
	{
		get;
		set;
	}

	public Text sp_txt_SlotChangeTitle3
	{
		get;
		set;
	}

	public GameObject sp_obj_SlotChageBtn3
	{
		get;
		set;
	}

	public Text sp_txt_ReachLockTitle3
	{
		get;
		set;
	}

	public Text sp_txt_LockLevel3
	{
		get;
		set;
	}

	public Text sp_txt_LockCashCost3
	{
		get;
		set;
	}

	public Image sp_img_LockCashImage3
	{
		get;
		set;
	}

	public Text sp_txt_EmptyTitle3
	{
		get;
		set;
	}

	public Text sp_txt_EmptyInfoTitle3
	{
		get;
		set;
	}

	public GameObject sp_obj_SelectArrow1
	{
		get;
		set;
	}

	public GameObject sp_obj_SelectArrow2
	{
		get;
		set;
	}

	public GameObject sp_obj_SelectArrow3
	{
		get;
		set;
	}

	public Text sp_txt_UpgradeBtnTitle
	{
		get;
		set;
	}

	public Text sp_txt_EvolveBtnTitle
	{
		get;
		set;
	}

	public Button sp_btn_SlotOpenBtn
	{
		get;
		set;
	}

	public Text sp_txt_TreasureListTitle
	{
		get;
		set;
	}

	public Text sp_txt_OwnedTitle
	{
		get;
		set;
	}

	public Text sp_txt_OwndesCount
	{
		get;
		set;
	}

	public GameObject sp_obj_InvenHolder
	{
		get;
		set;
	}

	public GameObject sp_obj_SelectBG
	{
		get;
		set;
	}

	public Text sp_txt_SelectInfoText
	{
		get;
		set;
	}

	public GameObject sp_obj_EquipEffect01
	{
		get;
		set;
	}

	public GameObject sp_obj_EquipEffect02
	{
		get;
		set;
	}

	public GameObject sp_obj_EquipEffect03
	{
		get;
		set;
	}

	public GameObject sp_obj_MultiExtact
	{
		get;
		set;
	}

	public Image sp_img_MultiFrame
	{
		get;
		set;
	}

	public Image sp_img_MultiIcon
	{
		get;
		set;
	}

	public Text sp_txt_MultiName
	{
		get;
		set;
	}

	public Text sp_txt_MultiEffect
	{
		get;
		set;
	}

	public Text sp_txt_MultiInfo
	{
		get;
		set;
	}

	public Text sp_txt_MultiSelectedInfo
	{
		get;
		set;
	}

	public Text sp_txt_MultiCost
	{
		get;
		set;
	}

	public Text sp_txt_MultiBtnTitle
	{
		get;
		set;
	}

	public Button sp_btn_Extract
	{
		get;
		set;
	}

	public GameObject sp_obj_EvolveMarkMulti
	{
		get;
		set;
	}

	public GameObject sp_obj_SelectBGClose
	{
		get;
		set;
	}

	/// <summary>
	/// Shown as the multi-extract cost and passed into the success message after extraction.
	/// ClearMutiUI resets it to 0.
	/// </summary>
	public int m_MultiExtractItemNumber;

	/// <summary>
	/// Slot number 1 to 3 that the user tapped before choosing a treasure, or -1 when none is
	/// chosen. The close handlers and ClearSelectSlotUI reset it.
	/// </summary>
	public int SelectSlotTreasure = -1;

	/// <summary>
	/// Inventory cells marked for extraction. GetMultiExtractList turns them into request items,
	/// and ClearMutiUI unchecks and empties them.
	/// </summary>
	public List<ListItemTreasure> m_ExtractTreasure = new List<ListItemTreasure>();

	/// <summary>
	/// Registers the instance, fills the slot lists before anything indexes them, then writes the
	/// static texts.
	/// </summary>
	public override void init()
	{
		StageLobby.instance.SetTitleFont(sp_txt_Title);
		StageSetTreasure.instance = this;
		this.SlotListSet();
		this.LocalInit();
	}

	/// <summary>
	/// Rebuilds the grid before the slots, so SlotInit ends by clearing any selection that
	/// InvenInit restored. It also stores the owned count in PlayerPrefs and resets the equip-state
	/// flag.
	/// </summary>
	public override void OnPopupOpened(Hashtable hash, Action<string> callback)
	{
		this.InvenInit();
		this.SlotInit();
		this.SaveTreaureCount();
		BuildUI.Instance.SetCanvasSortOder(base.gameObject.name, false);
		this.SetEquipTreasureState(false);
	}

	/// <summary>
	/// Dispatches on the clicked object's name, so renaming a scene object disconnects its case
	/// without any error. Names not listed only reach the base handler.
	/// </summary>
	public override void OnBtnClickEvent(GameObject go)
	{
		base.OnBtnClickEvent(go);
		switch (go.name)
		{
		case "sp_btn_Close":
			MonoSingleton<StageMgr>.instance.CloseCurPopup(true, true);
			MonoSingleton<OngoingGameDataMgr>.instance.InGameResult = false;
			if (this.PopupCallback != null)
			{
				// Tells the opener the popup ended with "No".
				this.PopupCallback("No");
			}
			break;
		// Cancels the slot-first flow that the slot buttons below start.
		case "sp_obj_SelectBGClose":
			this.sp_obj_EquipSlotBlackBg2.SetActive(false);
			this.SelectTreasureJakeBG_Active(false, false);
			this.SelectSlotTreasure = -1;
			break;
		// Leaves multi-extract mode: re-enables the three buttons disabled on entry, then resets
		// the panel and the marked cells.
		case "MultiExtractClose":
			this.sp_obj_MultiExtact.SetActive(false);
			this.SelectTreasureJakeBG_Active(false, false);
			this.sp_btn_Close.interactable = true;
			this.sp_btn_Book.interactable = true;
			this.sp_btn_InvenExpand.interactable = true;
			this.ClearMutiUI();
			break;
		case "Button_TreasurePutOff1":
		{
			// Finds the treasure equipped in slot 1 and passes it to putOn, which sends the
			// take-off request. An empty slot does nothing.
			PlayerData.UserTreasureItem userTreasureItem = MonoSingleton<PlayerData>.instance.GetEquipUserTreasureList().Find((PlayerData.UserTreasureItem item) => item.EquipedSlotNumber == 1);
			if (userTreasureItem != null)
			{
				this.putOn(userTreasureItem);
			}
			break;
		}
		case "Button_TreasurePutOff2":
		{
			// Same as slot 1, for slot 2.
			PlayerData.UserTreasureItem userTreasureItem = MonoSingleton<PlayerData>.instance.GetEquipUserTreasureList().Find((PlayerData.UserTreasureItem item) => item.EquipedSlotNumber == 2);
			if (userTreasureItem != null)
			{
				this.putOn(userTreasureItem);
			}
			break;
		}
		case "Button_TreasurePutOff3":
		{
			// Same as slot 1, for slot 3.
			PlayerData.UserTreasureItem userTreasureItem = MonoSingleton<PlayerData>.instance.GetEquipUserTreasureList().Find((PlayerData.UserTreasureItem item) => item.EquipedSlotNumber == 3);
			if (userTreasureItem != null)
			{
				this.putOn(userTreasureItem);
			}
			break;
		}
		// All three buttons call OpenSlot, which always buys the step after m_TreasureSlotNumber,
		// whichever button was clicked.
		case "Button_Cash1":
		case "Button_Cash2":
		case "sp_btn_SlotOpenBtn":
			this.OpenSlot();
			break;
		// Two-step equip. If the arrows are hidden, this remembers slot 1 and shows the select
		// overlay so the user picks a treasure next. If EquipTreasure has already shown the
		// arrows, it equips straight into slot 1.
		case "sp_obj_SlotChageBtn1":
		case "Image_Empty1":
			if (!this.sp_obj_SelectArrow1.activeSelf)
			{
				this.sp_obj_EquipSlotBlackBg2.SetActive(true);
				this.SelectTreasureJakeBG_Active(true, false);
				this.SelectSlotTreasure = 1;
			}
			else
			{
				this.EquipSlot(1);
			}
			break;
		// Same two-step flow, for slot 2.
		case "sp_obj_SlotChageBtn2":
		case "Image_Empty2":
			if (!this.sp_obj_SelectArrow2.activeSelf)
			{
				this.sp_obj_EquipSlotBlackBg2.SetActive(true);
				this.SelectTreasureJakeBG_Active(true, false);
				this.SelectSlotTreasure = 2;
			}
			else
			{
				this.EquipSlot(2);
			}
			break;
		// Same two-step flow, for slot 3.
		case "sp_obj_SlotChageBtn3":
		case "Image_Empty3":
			if (!this.sp_obj_SelectArrow3.activeSelf)
			{
				this.sp_obj_EquipSlotBlackBg2.SetActive(true);
				this.SelectTreasureJakeBG_Active(true, false);
				this.SelectSlotTreasure = 3;
			}
			else
			{
				this.EquipSlot(3);
			}
			break;
		// Upgrade, book, evolve and expand each open a named popup with no parameters and an empty
		// callback.
		case "Button_Upgrade":
			MonoSingleton<StageMgr>.instance.OpenPopup("StageEnhanceTreasure", null, delegate(string str)
			{
			}, false);
			break;
		case "sp_btn_Book":
			MonoSingleton<StageMgr>.instance.OpenPopup("StageSetTreasureBook", null, delegate(string str)
			{
			}, false);
			break;
		case "Button_Evolve":
			MonoSingleton<StageMgr>.instance.OpenPopup("StageEvolveTreasure", null, delegate(string str)
			{
			}, false);
			break;
		case "sp_btn_InvenExpand":
			MonoSingleton<StageMgr>.instance.OpenPopup("StageTreasureExtendInven", null, delegate(string str)
			{
			}, false);
			break;
		// Enters multi-extract mode only when the panel is not already open. It disables close,
		// book and expand, and turns off the expand function of the last pooled cell.
		case "Button_MultiExtract":
			if (!this.sp_obj_MultiExtact.activeSelf)
			{
				this.sp_btn_Close.interactable = false;
				this.sp_btn_Book.interactable = false;
				this.sp_btn_InvenExpand.interactable = false;
				this.m_InvenList.GetList()[this.m_InvenList.GetList().Count - 1].SetExpandEnable(false);
				this.m_ExtractTreasure.Clear();
				this.sp_obj_MultiExtact.SetActive(true);
				// The overlay is shown only for clients at or above Client_V4_3.
				if (GameDefine.Version_Client >= TangentDefineEnum.ClientVersion.Client_V4_3)
				{
					this.SelectTreasureJakeBG_Active(true, true);
				}
				// A selected treasure seeds the panel, loses its highlight and goes to its cell's
				// ExtractTreasure. With no selection the panel shows its empty state.
				if (this.SelectTreasure != null)
				{
					this.MultiTreasureInit(this.SelectTreasure.GetTreasureInfo());
					this.SelectTreasure.IsSelect(false);
					this.SelectTreasure.ExtractTreasure();
				}
				else
				{
					this.MultiTreasureInit(null);
				}
			}
			break;
		// Tapping an arrow that is already shown equips the selected treasure directly into that
		// slot.
		case "sp_obj_SelectArrow1":
			this.EquipSlot(1);
			break;
		case "sp_obj_SelectArrow2":
			this.EquipSlot(2);
			break;
		case "sp_obj_SelectArrow3":
			this.EquipSlot(3);
			break;
		// Extraction always goes through a confirmation popup first.
		case "sp_btn_Extract":
			this.ExecutionExtract();
			break;
		}
	}

	/// <summary>
	/// Sets the select overlay's hint text and visibility. In multi-extract mode the text changes
	/// only for clients at or above Client_V4_3. The overlay and its close object are toggled only
	/// on those clients, and the close object is hidden in multi-extract mode.
	/// </summary>
	private void SelectTreasureJakeBG_Active(bool IsOn, bool isMultyExtrect)
	{
		if (isMultyExtrect)
		{
			if (GameDefine.Version_Client >= TangentDefineEnum.ClientVersion.Client_V4_3)
			{
				this.sp_txt_SelectInfoText.text = LocalizationMgr.GetMessage(10389);
			}
		}
		else
		{
			this.sp_txt_SelectInfoText.text = LocalizationMgr.GetMessage(10341);
		}
		if (GameDefine.Version_Client >= TangentDefineEnum.ClientVersion.Client_V4_3)
		{
			this.sp_obj_SelectBG.SetActive(IsOn);
			this.sp_obj_SelectBGClose.SetActive(!isMultyExtrect);
		}
	}

	/// <summary>
	/// Asks for confirmation with message 50061. On "Yes" it copies the marked cells into request
	/// items before the network call, so the events reported afterwards match what was sent.
	/// </summary>
	private void ExecutionExtract()
	{
		MonoSingleton<StageMgr>.instance.OpenPopup("StageBasicPopup", UTIL.Hash(new object[] { "Type", "TwoBtn", "Text", LocalizationMgr.GetMessage(50061) }), delegate(string str)
		{
			if (str == "Yes")
			{
				List<PlayerData.UserItem> _MultiExtractList = this.GetMultiExtractList();
				MonoSingleton<PlayerDataMgr>.instance.Extract(_MultiExtractList, delegate(ZenvoMex.HttpNetwork.Packet p, bool success)
				{
					if (success)
					{
						// Reports one BringCount_SpecificItem event with count 1 per extracted
						// item, so three items give three events.
						for (int i = 0; i < _MultiExtractList.Count; i++)
						{
							MonoSingleton<UserBehaviorMgr>.instance.OnOutGameUserBehavior(QuestTableMgr.PostconditionType.BringCount_SpecificItem, 1L, _MultiExtractList[i].ItemId, string.Empty, true);
						}
						MonoSingleton<StageMgr>.instance.OpenPopup("StageBasicPopup", UTIL.Hash(new object[] { "Type", "OneBtn", "Text", LocalizationMgr.GetMessage(50062, new object[]
						{
							this.m_MultiExtractItemNumber
						}) }), delegate(string str2)
						{
						}, false);
						// Resets the panel, then rebuilds grid and slots from PlayerData. A failed
						// request leaves the panel and the marks as they were.
						this.ClearMutiUI();
						this.InvenInit();
						this.SlotInit();
					}
				});
			}
		}, false);
	}

	/// <summary>
	/// Restores the multi-extract panel to its empty state and re-enables the last pooled cell's
	/// expand function. It unchecks every marked cell before emptying the list, because the loop
	/// reads that list. It then highlights the selection again, which entering multi mode had
	/// removed.
	/// </summary>
	private void ClearMutiUI()
	{
		this.MultiTreasureInit(null);
		this.m_InvenList.GetList()[this.m_InvenList.GetList().Count - 1].SetExpandEnable(true);
		this.m_MultiExtractItemNumber = 0;
		this.sp_txt_MultiSelectedInfo.text = LocalizationMgr.GetMessage(10342, new object[]
		{
			0
		});
		// Always writes "0", since the counter was just reset.
		this.sp_txt_MultiCost.text = this.m_MultiExtractItemNumber.ToString();
		for (int i = 0; i < this.m_ExtractTreasure.Count; i++)
		{
			this.m_ExtractTreasure[i].sp_obj_ExtractCheck.SetActive(false);
		}
		this.m_ExtractTreasure.Clear();
		if (this.SelectTreasure != null)
		{
			this.SelectTreasure.IsSelect(true);
		}
	}

	/// <summary>
	/// Only the sort dropdown is handled. The new value sorts the list here, and InvenInit then
	/// sorts again with the same value before refilling the cells.
	/// </summary>
	public override void OnDropdownValueChanged(GameObject go, int value)
	{
		string name = go.name;
		if (name != null)
		{
			if (name == "sp_Drd_DropDown")
			{
				this.Sorting = value;
				this.InvenSorting(this.Sorting);
				this.InvenInit();
			}
		}
	}

	/// <summary>
	/// Builds one PlayerData.UserItem per marked cell from its ItemId and UID, in marking order. No
	/// marks give an empty list.
	/// </summary>
	public List<PlayerData.UserItem> GetMultiExtractList()
	{
		List<PlayerData.UserItem> list = new List<PlayerData.UserItem>();
		for (int i = 0; i < this.m_ExtractTreasure.Count; i++)
		{
			list.Add(new PlayerData.UserItem(this.m_ExtractTreasure[i].GetTreasureInfo().ItemId, this.m_ExtractTreasure[i].GetTreasureInfo().UID));
		}
		return list;
	}

	/// <summary>
	/// Fills the multi-extract panel from one treasure, or shows the empty state when item is null.
	/// IsEvolve 0 picks the base name and icon; any other value picks the evolve name and icon and
	/// asks SetEquippedEffect for the evolve line. Only the non-null branch enables the extract
	/// button.
	/// </summary>
	public void MultiTreasureInit(PlayerData.UserTreasureItem item)
	{
		if (item != null)
		{
			ItemInfo itemData = MonoSingleton<ItemTableMgr>.instance.GetItemData(item.ItemId);
			bool flag = false;
			this.sp_txt_MultiName.gameObject.SetActive(true);
			this.sp_img_MultiIcon.gameObject.SetActive(true);
			if (item.IsEvolve == 0)
			{
				this.sp_obj_EvolveMarkMulti.SetActive(false);
				this.sp_txt_MultiName.text = itemData.Name;
				this.sp_img_MultiIcon.sprite = MonoSingleton<DataMgr>.instance.GetSprite(itemData.Icon);
			}
			else
			{
				this.sp_obj_EvolveMarkMulti.SetActive(true);
				this.sp_txt_MultiName.text = itemData.EvolveName;
				this.sp_img_MultiIcon.sprite = MonoSingleton<DataMgr>.instance.GetSprite(itemData.EvloveIcon);
				flag = true;
			}
			this.sp_txt_MultiEffect.transform.parent.gameObject.SetActive(true);
			// Colours the frame and name by item grade. The null branch passes grade 0 and no
			// text.
			StageLobby.instance.SetIcon_ItemIconColorSet_Handler(itemData.Grade, this.sp_img_MultiFrame, this.sp_txt_MultiName);
			this.sp_txt_MultiCost.text = this.m_MultiExtractItemNumber.ToString();
			this.sp_txt_MultiInfo.text = itemData.Description;
			this.sp_btn_Extract.interactable = true;
			this.SetEquippedEffect(StageLobby.SortStringTextSize.TreasureMulti, this.sp_txt_MultiInfo, flag, item, null, 35, false, false, "<color=#401F0AFF>", null);
		}
		else
		{
			this.sp_btn_Extract.interactable = false;
			this.sp_txt_MultiInfo.text = LocalizationMgr.GetMessage(10343);
			this.sp_txt_MultiCost.text = "0";
			this.sp_txt_MultiEffect.transform.parent.gameObject.SetActive(false);
			this.sp_obj_EvolveMarkMulti.SetActive(false);
			this.sp_txt_MultiName.gameObject.SetActive(false);
			this.sp_img_MultiIcon.gameObject.SetActive(false);
			StageLobby.instance.SetIcon_ItemIconColorSet_Handler(0, this.sp_img_MultiFrame, null);
		}
	}

	/// <summary>
	/// Buys the next slot step, m_TreasureSlotNumber + 1. If that step's level limit is above the
	/// player's level it is paid in cash (pricetype 1), otherwise in coin (pricetype 0). Example:
	/// two slots owned at level 10, where step 3 needs level 20, means the cash price of step 3.
	/// </summary>
	private void OpenSlot()
	{
		if (this.IsTreasureEquip)
		{
			return;
		}
		// The first search finds the next step only while it is still level-locked. On a miss, the
		// second search finds the same step without the level test.
		ExtendInvenInfo extendInvenInfo = MonoSingleton<ExtendInvenTableMgr>.instance.GetExtendInvenList(ExtendInvenTableMgr.Extend_Type.TreasureSlot).Find((ExtendInvenInfo item) => item.LevelLimit > MonoSingleton<PlayerData>.instance.PlayerLevel && item.Step == MonoSingleton<PlayerData>.instance.m_TreasureSlotNumber + 1);
		int pricetype = 0;
		if (extendInvenInfo != null)
		{
			pricetype = 1;
		}
		else
		{
			extendInvenInfo = MonoSingleton<ExtendInvenTableMgr>.instance.GetExtendInvenList(ExtendInvenTableMgr.Extend_Type.TreasureSlot).Find((ExtendInvenInfo item) => item.Step == MonoSingleton<PlayerData>.instance.m_TreasureSlotNumber + 1);
		}
		// Affordability is decided here, before the popup, using the balance at the moment the
		// button was pressed.
		bool money = false;
		int num;
		if (pricetype == 0)
		{
			if (extendInvenInfo.CoinPrices <= MonoSingleton<PlayerData>.instance.Coin)
			{
				money = true;
			}
			num = extendInvenInfo.CoinPrices;
		}
		else
		{
			if (extendInvenInfo.CashPrices <= MonoSingleton<PlayerData>.instance.Cash)
			{
				money = true;
			}
			num = extendInvenInfo.CashPrices;
		}
		// Message 50024 carries the cash price, and 50072 replaces it for the coin price.
		string text = LocalizationMgr.GetMessage(50024, new object[]
		{
			num
		});
		if (pricetype == 0)
		{
			text = LocalizationMgr.GetMessage(50072, new object[]
			{
				num
			});
		}
		MonoSingleton<StageMgr>.instance.OpenPopup("StageBasicPopup", UTIL.Hash(new object[] { "Type", "TwoBtn", "Text", text }), delegate(string str)
		{
			if (str == "Yes")
			{
				// When affordable, the request sends pricetype; only a success refreshes the slots
				// and reports BuyTreasureSlot.
				if (money)
				{
					MonoSingleton<PlayerDataMgr>.instance.ExtendTreasureSlot(pricetype, delegate(ZenvoMex.HttpNetwork.Packet p, bool success)
					{
						if (success)
						{
							this.SlotInit();
							MonoSingleton<UserBehaviorMgr>.instance.OnOutGameUserBehavior(QuestTableMgr.PostconditionType.BuyTreasureSlot, 1L, 0, string.Empty, true);
						}
					});
				}
				else
				{
					// When not affordable, the message names the missing currency: the ShopDiamond
					// item for cash, ShopGold for coin. On "Yes" it closes every popup and opens
					// the shop on the matching tab.
					string shortageText = LocalizationMgr.GetMessage(50025, new object[]
					{
						MonoSingleton<ItemTableMgr>.instance.GetItemData((int)ConsumableEnum.ShopDiamond).Name
					});
					if (pricetype == 0)
					{
						shortageText = LocalizationMgr.GetMessage(50025, new object[]
						{
							MonoSingleton<ItemTableMgr>.instance.GetItemData((int)ConsumableEnum.ShopGold).Name
						});
					}
					MonoSingleton<StageMgr>.instance.OpenPopup("StageBasicPopup", UTIL.Hash(new object[] { "Type", "TwoBtn", "Text", shortageText }), delegate(string str2)
					{
						if (str2 == "Yes")
						{
							MonoSingleton<StageMgr>.instance.CloseAllPopup(true);
							if (pricetype == 0)
							{
								MonoSingleton<StageMgr>.instance.OpenPopup("StageShop", UTIL.Hash(new object[] { "Type", "Gold" }), delegate(string str3)
								{
								}, false);
							}
							else
							{
								MonoSingleton<StageMgr>.instance.OpenPopup("StageShop", UTIL.Hash(new object[] { "Type", "Diamond" }), delegate(string str3)
								{
								}, false);
							}
						}
					}, false);
				}
			}
		}, false);
	}

	/// <summary>
	/// Writes a treasure's ability descriptions into txt as rich text: one bullet per ability,
	/// separated by blank lines, plus one evolve line when IsEvolve or tabEvolve is true. Abilities
	/// come from the item table through m_UserIteminfo when given, otherwise through iteminfo. With
	/// neither, or an unknown item, it logs and leaves txt empty. textsize sets the bullet size,
	/// color tints the evolve line, and deletformet colours an ability whose leading arguments
	/// equal the given strings.
	/// </summary>
	public void SetEquippedEffect(StageLobby.SortStringTextSize sizetype, Text txt, bool IsEvolve, PlayerData.UserTreasureItem m_UserIteminfo, ItemInfo iteminfo = null, int textsize = 35, bool color = false, bool tabEvolve = false, string arrowcolor = "<color=#401F0AFF>", string[] deletformet = null)
	{
		List<ItemAbilityInfo> list = null;
		// Cleared first, so the no-data path leaves the text empty.
		txt.text = string.Empty;
		string text = string.Empty;
		List<TreasureEvolveResultInfo> listTreasureEvolveResult = null;
		if (m_UserIteminfo == null)
		{
			if (iteminfo != null)
			{
				list = MonoSingleton<ItemTableMgr>.instance.GetItemData(iteminfo.ItemId).ListItemAbility;
				listTreasureEvolveResult = MonoSingleton<ItemTableMgr>.instance.GetItemData(iteminfo.ItemId).ListTreasureEvolveResult;
			}
		}
		else
		{
			ItemInfo itemData = MonoSingleton<ItemTableMgr>.instance.GetItemData(m_UserIteminfo.ItemId);
			if (itemData != null)
			{
				list = MonoSingleton<ItemTableMgr>.instance.GetItemData(m_UserIteminfo.ItemId).ListItemAbility;
				listTreasureEvolveResult = MonoSingleton<ItemTableMgr>.instance.GetItemData(m_UserIteminfo.ItemId).ListTreasureEvolveResult;
			}
		}
		if (list != null)
		{
			int num = 0;
			foreach (ItemAbilityInfo itemAbilityInfo in list)
			{
				string[] array = new string[1];
				// Format column 0 is used everywhere except the book detail view, which reads
				// column 2.
				int formatIndex = 0;
				if (sizetype == StageLobby.SortStringTextSize.TreasureDetailBook)
				{
					formatIndex = 2;
				}
				string stringFormat = MonoSingleton<ItemLocalizationTableMgr>.instance.GetStringFormat(ItemLocalizationTableMgr.TableName.ItemAbilitySkillDescription, itemAbilityInfo.ItemAbilityId, formatIndex);
				string abilityText = string.Empty;
				// The separator goes before every ability except the first, so no blank line
				// trails the last one.
				if (num > 0)
				{
					text += "\n\n";
				}
				if (stringFormat != null)
				{
					// The format row holds templates for the arguments, separated by '^'. An empty
					// first template skips that ability's bullet and text.
					array = stringFormat.Split(new char[]
					{
						'^'
					});
					if (array[0] != string.Empty)
					{
						array = MonoSingleton<ItemLocalizationTableMgr>.instance.GetFormatsString(array, m_UserIteminfo, iteminfo, itemAbilityInfo.ItemAbilityId, formatIndex);
						// flag starts true and any mismatch clears it; without deletformet it is
						// false. Only the first deletformet.Length positions are compared, and
						// positions past the argument count are skipped. Example: deletformet
						// {"5"} with arguments {"5","10"} keeps it true, while arguments {"3"}
						// clear it.
						bool flag = true;
						if (deletformet != null)
						{
							for (int i = 0; i < deletformet.Length; i++)
							{
								if (array.Length > i && array[i].ToString() != deletformet[i])
								{
									flag = false;
								}
							}
						}
						else
						{
							flag = false;
						}
						// Japanese uses a round bullet and other languages an arrow, both at
						// textsize.
						if (GameDefine.selectedLanguage == LocalizationMgr.ELanguage.Japanese)
						{
							text += "<size=" + textsize.ToString() + ">●</size>";
						}
						else
						{
							text += "<size=" + textsize.ToString() + ">▶</size>";
						}
						// Stores the translated description on the ItemAbilityInfo object itself;
						// the branch without a format row formats whatever is stored there.
						itemAbilityInfo.AbilitySkillDescription = MonoSingleton<ItemLocalizationTableMgr>.instance.GetTranslateString(ItemLocalizationTableMgr.TableName.ItemAbilitySkillDescription, itemAbilityInfo.ItemAbilityId, formatIndex);
						if (!string.IsNullOrEmpty(itemAbilityInfo.AbilitySkillDescription))
						{
							// A malformed template gives an empty string through TryFormat instead
							// of throwing.
							this.TryFormat(itemAbilityInfo.AbilitySkillDescription, out abilityText, array);
							// SetTextSort indents continuation lines for the target layout.
							abilityText = this.SetTextSort(abilityText, sizetype);
							if (flag)
							{
								text = text + "<color=#ff0048>" + abilityText + "</color>";
							}
							else
							{
								text += abilityText;
							}
						}
					}
				}
				else
				{
					// Without a format row, the stored description is formatted with a one-element
					// array holding null. {0} then renders empty, and any higher placeholder makes
					// TryFormat return an empty string.
					if (GameDefine.selectedLanguage == LocalizationMgr.ELanguage.Japanese)
					{
						text += "<size=" + textsize.ToString() + ">●</size>";
					}
					else
					{
						text += "<size=" + textsize.ToString() + ">▶</size>";
					}
					this.TryFormat(itemAbilityInfo.AbilitySkillDescription, out abilityText, array);
					abilityText = this.SetTextSort(abilityText, sizetype);
					text += abilityText;
				}
				num++;
			}
			string evolveLine = string.Empty;
			if (tabEvolve || IsEvolve)
			{
				text += "\n\n";
				// The evolve format column is the user item's IsEvolve value, or 0 for items from
				// the table only. The book detail view forces it to 0. Only the first evolve
				// result entry is used.
				int evolveFormatIndex = (m_UserIteminfo != null) ? m_UserIteminfo.IsEvolve : 0;
				if (sizetype == StageLobby.SortStringTextSize.TreasureDetailBook)
				{
					evolveFormatIndex = 0;
				}
				string[] array = MonoSingleton<ItemLocalizationTableMgr>.instance.GetStringFormat(ItemLocalizationTableMgr.TableName.ItemEvolveDescription, listTreasureEvolveResult[0].ItemAbilityId, evolveFormatIndex).Split(new char[]
				{
					'^'
				});
				if (array != null)
				{
					array = MonoSingleton<ItemLocalizationTableMgr>.instance.GetFormatsString(array, m_UserIteminfo, iteminfo, listTreasureEvolveResult[0].ItemAbilityId, evolveFormatIndex);
				}
				string translateString = MonoSingleton<ItemLocalizationTableMgr>.instance.GetTranslateString(ItemLocalizationTableMgr.TableName.ItemEvolveDescription, listTreasureEvolveResult[0].ItemAbilityId, evolveFormatIndex);
				string evolveText = string.Empty;
				// Formatting runs only when a translation exists. Otherwise the bullet is still
				// added, followed by an empty evolve text.
				if (array.Length > 0 && !string.IsNullOrEmpty(translateString))
				{
					this.TryFormat(translateString, out evolveText, array);
					evolveText = this.SetTextSort(evolveText, sizetype);
				}
				if (GameDefine.selectedLanguage == LocalizationMgr.ELanguage.Japanese)
				{
					text += "<size=" + textsize.ToString() + ">●</size>";
				}
				else
				{
					text += "<size=" + textsize.ToString() + ">▶</size>";
				}
				if (color)
				{
					evolveLine = "<color=#FF85ECFF>" + evolveText + "</color>";
				}
				else
				{
					evolveLine = evolveText;
				}
				text += evolveLine;
			}
			// The whole string is assigned once, at the end.
			txt.text = text;
		}
		else
		{
			CLog.Log("treasure info null");
		}
	}

	/// <summary>
	/// Wraps string.Format, turning a FormatException (bad placeholder index or syntax) into an
	/// empty result and false. Callers here ignore the return value and rely on the result being
	/// empty. Example: "{0}+{1}" with {"5"} gives "" and false.
	/// </summary>
	public bool TryFormat(string format, out string result, params string[] args)
	{
		bool succeeded;
		try
		{
			result = string.Format(format, args);
			succeeded = true;
		}
		catch (FormatException)
		{
			result = string.Empty;
			succeeded = false;
		}
		return succeeded;
	}

	/// <summary>
	/// Adds StageLobby's padding for size after every newline and leaves the text before the first
	/// newline untouched. Example: "a\nb\nc" becomes "a\n", pad, "b\n", pad, "c". Text with no
	/// newline comes back unchanged.
	/// </summary>
	private string SetTextSort(string str, StageLobby.SortStringTextSize size)
	{
		string text = string.Empty;
		while (str.IndexOf("\n") >= 0)
		{
			int num = str.IndexOf("\n");
			text += str.Substring(0, num + 1);
			text += StageLobby.instance.SetTextEmpty(size);
			str = str.Remove(0, num + 1);
		}
		return text + str;
	}

	/// <summary>
	/// Reads the extract entries for the source item and returns the first ListExtractNumber value
	/// of the last entry, or 0 when there are none. The loop overwrites num on each pass, so
	/// earlier entries do not affect the result.
	/// </summary>
	public int GetExtractItemNumber(int SourceItem)
	{
		List<ExtractInfo> extractList = MonoSingleton<ExtractTableMgr>.instance.GetExtractList(SourceItem);
		int num = 0;
		if (extractList.Count > 0)
		{
			for (int i = 0; i < extractList.Count; i++)
			{
				num = extractList[i].ListExtractNumber[0].Number;
			}
		}
		return num;
	}

	/// <summary>
	/// Sends a take-off request for the treasure's UID and rebuilds grid and slots on success.
	/// Ignored while slot arrows are offered.
	/// </summary>
	private void putOn(PlayerData.UserTreasureItem treasure)
	{
		if (this.IsTreasureEquip)
		{
			return;
		}
		MonoSingleton<PlayerDataMgr>.instance.TakeOffTreasure(treasure.UID, delegate(ZenvoMex.HttpNetwork.Packet p, bool success)
		{
			if (success)
			{
				this.InvenInit();
				this.SlotInit();
			}
		});
	}

	/// <summary>
	/// Maps dropdown values to comparers in DropDownType order: 0 grade high first, 1 grade low
	/// first, 2 evolved first, 3 not evolved first. Any other value leaves the order as it is.
	/// </summary>
	private void InvenSorting(int value)
	{
		switch (value)
		{
		case 0:
			this.UserItemList.Sort(new Comparison<PlayerData.UserTreasureItem>(this.CompareUpTreasure));
			break;
		case 1:
			this.UserItemList.Sort(new Comparison<PlayerData.UserTreasureItem>(this.CompareDownTreasure));
			break;
		case 2:
			this.UserItemList.Sort(new Comparison<PlayerData.UserTreasureItem>(this.CompareEvolveTreasure));
			break;
		case 3:
			this.UserItemList.Sort(new Comparison<PlayerData.UserTreasureItem>(this.CompareNotEvolveTreasure));
			break;
		}
	}

	/// <summary>
	/// Equips SelectTreasure into slotindex 1 to 3. A treasure whose passive mark is shown is
	/// refused with message 50081, and the selection UI is reset.
	/// </summary>
	public void EquipSlot(int slotindex)
	{
		if (this.SelectTreasure.sp_obj_PassiveMark.activeSelf)
		{
			MonoSingleton<StageMgr>.instance.OpenPopup("StageBasicPopup", UTIL.Hash(new object[] { "Type", "OneBtn", "Text", LocalizationMgr.GetMessage(50081) }), delegate(string str)
			{
			}, false);
			this.ClearSelectSlotUI();
			return;
		}
		// On success it plays a sound, logs an analytics event and shows that slot's effect, then
		// resets the selection UI, rebuilds both views and reports EquipTreasure progress.
		MonoSingleton<PlayerDataMgr>.instance.PutOnTreasure(this.SelectTreasure.GetTreasureInfo().UID, slotindex, delegate(ZenvoMex.HttpNetwork.Packet p, bool success)
		{
			if (success)
			{
				SoundMgr.PlaySound2D(ESOUND_TYPE.UI, "TreasureEquip");
				GAHelper.GALogEvent(GAHelper.GAEventCategory.Treasure, "Select", string.Empty, this.SelectTreasure.GetTreasureInfo().ItemId);
				// Slot numbers start at 1 and the list at 0: slot 2 lights m_EquipEffect[1].
				this.m_EquipEffect[slotindex - 1].SetActive(true);
				// Invoke finds the method by its name string, so renaming InActiveSlotEffect stops
				// the timer without a compile error.
				base.Invoke("InActiveSlotEffect", 1f);
				this.ClearSelectSlotUI();
				this.InvenInit();
				this.SlotInit();
				MonoSingleton<UserBehaviorMgr>.instance.OnOutGameUserBehavior(QuestTableMgr.PostconditionType.EquipTreasure, 1L, 0, string.Empty, true);
			}
		});
	}

	public void CloseEquipTreasureSlotUI()
	{
		this.ClearSelectSlotUI();
	}

	/// <summary>
	/// Resets the whole select-slot flow: change buttons shown, arrows and both dark backgrounds
	/// hidden, IsTreasureEquip false and SelectSlotTreasure -1. It returns without doing anything
	/// when sp_obj_SelectArrow2 is null; only that reference is checked.
	/// </summary>
	private void ClearSelectSlotUI()
	{
		if (this.sp_obj_SelectArrow2 == null)
		{
			return;
		}
		this.IsTreasureEquip = false;
		this.sp_obj_SlotChageBtn1.SetActive(true);
		this.sp_obj_SlotChageBtn2.SetActive(true);
		this.sp_obj_SlotChageBtn3.SetActive(true);
		this.sp_obj_SelectArrow1.SetActive(false);
		this.sp_obj_SelectArrow2.SetActive(false);
		this.sp_obj_SelectArrow3.SetActive(false);
		this.sp_obj_EquipSlotBlackBg.SetActive(false);
		this.SelectTreasureJakeBG_Active(false, false);
		this.sp_obj_EquipSlotBlackBg2.SetActive(false);
		this.SelectSlotTreasure = -1;
	}

	/// <summary>
	/// Hides every slot effect, not only the one just shown.
	/// </summary>
	private void InActiveSlotEffect()
	{
		for (int i = 0; i < this.m_EquipEffect.Count; i++)
		{
			this.m_EquipEffect[i].SetActive(false);
		}
	}

	/// <summary>
	/// Orders by grade descending, then by higher UID first on ties. Every call also removes the
	/// highlight and clears SelectTreasure, so any sort of two or more items drops the selection.
	/// Example: grades 3 and 5 put the grade-5 item first; equal grades with UIDs 7 and 9 put UID 9
	/// first.
	/// </summary>
	private int CompareUpTreasure(PlayerData.UserTreasureItem item1, PlayerData.UserTreasureItem item2)
	{
		if (this.SelectTreasure != null)
		{
			this.SelectTreasure.IsSelect(false);
		}
		this.SelectTreasure = null;
		if (this.GetTreasureInfo(item1).Grade > this.GetTreasureInfo(item2).Grade)
		{
			return -1;
		}
		if (this.GetTreasureInfo(item1).Grade == this.GetTreasureInfo(item2).Grade && item1.UID > item2.UID)
		{
			return -1;
		}
		return (this.GetTreasureInfo(item1).Grade == this.GetTreasureInfo(item2).Grade && item1.UID == item2.UID) ? 0 : 1;
	}

	/// <summary>
	/// Orders by grade ascending, then by higher UID first on ties, with the same selection side
	/// effect.
	/// </summary>
	private int CompareDownTreasure(PlayerData.UserTreasureItem item1, PlayerData.UserTreasureItem item2)
	{
		if (this.SelectTreasure != null)
		{
			this.SelectTreasure.IsSelect(false);
		}
		this.SelectTreasure = null;
		if (this.GetTreasureInfo(item1).Grade < this.GetTreasureInfo(item2).Grade)
		{
			return -1;
		}
		if (this.GetTreasureInfo(item1).Grade == this.GetTreasureInfo(item2).Grade && item1.UID > item2.UID)
		{
			return -1;
		}
		return (this.GetTreasureInfo(item1).Grade == this.GetTreasureInfo(item2).Grade && item1.UID == item2.UID) ? 0 : 1;
	}

	/// <summary>
	/// Orders by IsEvolve descending, so evolved items come first, then by higher UID first on
	/// ties, with the same side effect.
	/// </summary>
	private int CompareEvolveTreasure(PlayerData.UserTreasureItem item1, PlayerData.UserTreasureItem item2)
	{
		if (this.SelectTreasure != null)
		{
			this.SelectTreasure.IsSelect(false);
		}
		this.SelectTreasure = null;
		if (item1.IsEvolve > item2.IsEvolve)
		{
			return -1;
		}
		if (item1.IsEvolve == item2.IsEvolve && item1.UID > item2.UID)
		{
			return -1;
		}
		return (item1.IsEvolve == item2.IsEvolve && item1.UID == item2.UID) ? 0 : 1;
	}

	/// <summary>
	/// Orders by IsEvolve ascending, then by higher UID first on ties, with the same side effect.
	/// </summary>
	private int CompareNotEvolveTreasure(PlayerData.UserTreasureItem item1, PlayerData.UserTreasureItem item2)
	{
		if (this.SelectTreasure != null)
		{
			this.SelectTreasure.IsSelect(false);
		}
		this.SelectTreasure = null;
		if (item1.IsEvolve < item2.IsEvolve)
		{
			return -1;
		}
		if (item1.IsEvolve == item2.IsEvolve && item1.UID > item2.UID)
		{
			return -1;
		}
		return (item1.IsEvolve == item2.IsEvolve && item1.UID == item2.UID) ? 0 : 1;
	}

	/// <summary>
	/// Item table row for the treasure's ItemId. The comparers call it for both items in every
	/// check.
	/// </summary>
	private ItemInfo GetTreasureInfo(PlayerData.UserTreasureItem item)
	{
		return MonoSingleton<ItemTableMgr>.instance.GetItemData(item.ItemId);
	}

	/// <summary>
	/// Writes the static texts. Dropdown option i gets message 10382 + i, so those ids must follow
	/// the option order. The label starts with option 0's text, which matches Sorting's default of
	/// 0.
	/// </summary>
	private void LocalInit()
	{
		for (int i = 0; i < this.sp_Drd_DropDown.options.Count; i++)
		{
			this.sp_Drd_DropDown.options[i].text = LocalizationMgr.GetMessage(10382 + i);
		}
		this.sp_txt_DropLabel.text = LocalizationMgr.GetMessage(10382);
		this.sp_txt_Title.text = LocalizationMgr.GetMessage(10300);
		this.sp_txt_ReachLockTitle1.text = LocalizationMgr.GetMessage(10330);
		this.sp_txt_EmptyTitle1.text = LocalizationMgr.GetMessage(10328);
		this.sp_txt_EmptyInfoTitle1.text = LocalizationMgr.GetMessage(10329);
		this.sp_txt_ReachLockTitle2.text = LocalizationMgr.GetMessage(10330);
		this.sp_txt_EmptyTitle2.text = LocalizationMgr.GetMessage(10328);
		this.sp_txt_EmptyInfoTitle2.text = LocalizationMgr.GetMessage(10329);
		this.sp_txt_ReachLockTitle3.text = LocalizationMgr.GetMessage(10330);
		this.sp_txt_EmptyTitle3.text = LocalizationMgr.GetMessage(10328);
		this.sp_txt_EmptyInfoTitle3.text = LocalizationMgr.GetMessage(10329);
		this.sp_txt_EvolveBtnTitle.text = LocalizationMgr.GetMessage(10308);
		this.sp_txt_UpgradeBtnTitle.text = LocalizationMgr.GetMessage(10334);
		this.sp_txt_TreasureListTitle.text = LocalizationMgr.GetMessage(10333);
		this.sp_txt_OwnedTitle.text = LocalizationMgr.GetMessage(10332);
		this.sp_txt_MultiEffect.text = LocalizationMgr.GetMessage(10336);
		this.sp_txt_MultiSelectedInfo.text = LocalizationMgr.GetMessage(10342, new object[]
		{
			0
		});
		this.sp_txt_MultiBtnTitle.text = LocalizationMgr.GetMessage(10340);
		this.sp_txt_TreasurebookTitle.text = LocalizationMgr.GetMessage(10375);
		this.sp_txt_MultiExtract.text = LocalizationMgr.GetMessage(10376);
	}

	/// <summary>
	/// Redraws each slot. Indices at or above m_TreasureSlotNumber are locked; the others show the
	/// treasure whose EquipedSlotNumber is index + 1, or the empty face. Example:
	/// m_TreasureSlotNumber 2 with a treasure in slot 1 gives slot 1 treasure, slot 2 empty, slot 3
	/// locked.
	/// </summary>
	public void SlotInit()
	{
		if (this.SelectTreasure != null)
		{
			this.SelectTreasure.IsSelect(false);
		}
		this.SelectTreasure = null;
		for (int i = 0; i < this.m_TreasureSlot.Count; i++)
		{
			if (i >= MonoSingleton<PlayerData>.instance.m_TreasureSlotNumber)
			{
				this.SlotSet(StageSetTreasure.SlotState.Lock, i, null);
			}
			else
			{
				// The lambda captures the loop variable i; Find runs at once, so it sees the
				// current value.
				PlayerData.UserTreasureItem userTreasureItem = MonoSingleton<PlayerData>.instance.GetEquipUserTreasureList().Find((PlayerData.UserTreasureItem item) => item.EquipedSlotNumber == i + 1);
				if (userTreasureItem == null)
				{
					this.SlotSet(StageSetTreasure.SlotState.Empty, i, null);
				}
				else
				{
					this.SlotSet(StageSetTreasure.SlotState.Treasure, i, userTreasureItem);
				}
			}
		}
	}

	/// <summary>
	/// Sets IsTreasureEquip and shows the dark background whenever any slot exists, even when equip
	/// is false. It then shows or hides the arrow of each unlocked slot; arrows of locked slots
	/// keep their state.
	/// </summary>
	public void EquipTreasure(bool equip)
	{
		if (this.m_TreasureSlot.Count > 0)
		{
			this.IsTreasureEquip = true;
			this.sp_obj_EquipSlotBlackBg.SetActive(true);
		}
		for (int i = 0; i < this.m_TreasureSlot.Count; i++)
		{
			if (i < MonoSingleton<PlayerData>.instance.m_TreasureSlotNumber)
			{
				switch (i + 1)
				{
				case 1:
					this.sp_obj_SelectArrow1.SetActive(equip);
					break;
				case 2:
					this.sp_obj_SelectArrow2.SetActive(equip);
					break;
				case 3:
					this.sp_obj_SelectArrow3.SetActive(equip);
					break;
				}
			}
		}
		this.EquipTreasureState = equip;
	}

	public bool GetEquipTreasureState()
	{
		return this.EquipTreasureState;
	}

	public void SetEquipTreasureState(bool state)
	{
		this.EquipTreasureState = state;
	}

	/// <summary>
	/// Hides all three faces of slot index, then shows the one that matches state. A locked face
	/// also updates the open-slot button and the price text.
	/// </summary>
	private void SlotSet(StageSetTreasure.SlotState state, int index, PlayerData.UserTreasureItem treasure = null)
	{
		this.m_LockSlot[index].SetActive(false);
		this.m_TreasureSlot[index].SetActive(false);
		this.m_EmptySlot[index].SetActive(false);
		switch (state)
		{
		case StageSetTreasure.SlotState.Empty:
			this.m_EmptySlot[index].SetActive(true);
			break;
		case StageSetTreasure.SlotState.Lock:
			this.m_LockSlot[index].SetActive(true);
			// The open-slot button is disabled while index 2 is locked with one slot owned, and
			// enabled when two are owned; other counts leave it as it was. Example: with one slot
			// owned, SlotInit locks indices 1 and 2, and the call for index 2 disables the button.
			if (index == 2 && MonoSingleton<PlayerData>.instance.m_TreasureSlotNumber == 1)
			{
				this.sp_btn_SlotOpenBtn.interactable = false;
			}
			else if (MonoSingleton<PlayerData>.instance.m_TreasureSlotNumber == 2)
			{
				this.sp_btn_SlotOpenBtn.interactable = true;
			}
			this.LockSlotSet(index);
			break;
		case StageSetTreasure.SlotState.Treasure:
			this.m_TreasureSlot[index].SetActive(true);
			this.TreasureIconSetSlot(index, treasure);
			break;
		}
	}

	/// <summary>
	/// Fills the locked face of slot index from the row at that position, so the table needs at
	/// least three rows. It always writes the required-level text. It shows the cash price while
	/// the player is below that level, otherwise the coin sprite and coin price, using the same
	/// level test as OpenSlot.
	/// </summary>
	private void LockSlotSet(int index)
	{
		Text text = null;
		Text costText = null;
		Image image = null;
		List<ExtendInvenInfo> extendInvenList = MonoSingleton<ExtendInvenTableMgr>.instance.GetExtendInvenList(ExtendInvenTableMgr.Extend_Type.TreasureSlot);
		ExtendInvenInfo extendInvenInfo = extendInvenList[index];
		switch (index)
		{
		case 0:
			text = this.sp_txt_LockLevel1;
			image = this.sp_img_LockCashImage1;
			costText = this.sp_txt_LockCashCost1;
			break;
		case 1:
			text = this.sp_txt_LockLevel2;
			image = this.sp_img_LockCashImage2;
			costText = this.sp_txt_LockCashCost2;
			break;
		case 2:
			text = this.sp_txt_LockLevel3;
			image = this.sp_img_LockCashImage3;
			costText = this.sp_txt_LockCashCost3;
			break;
		}
		text.text = LocalizationMgr.GetMessage(10331, new object[]
		{
			extendInvenInfo.LevelLimit
		});
		if (extendInvenInfo.LevelLimit > MonoSingleton<PlayerData>.instance.PlayerLevel)
		{
			costText.text = extendInvenInfo.CashPrices.ToString();
		}
		else
		{
			image.sprite = MonoSingleton<DataMgr>.instance.GetSprite("icon_coin_71");
			costText.text = extendInvenInfo.CoinPrices.ToString();
		}
	}

	/// <summary>
	/// Draws an equipped treasure into slot index 0 to 2: info text through SetEquippedEffect at
	/// size 24, base or evolve icon, mark and name by IsEvolve, and grade colours. The enhance
	/// label shows only when EnhanceLevel is not 0. An unknown ItemId shows the empty face instead.
	/// It ends by resetting the equip-state flag.
	/// </summary>
	private void TreasureIconSetSlot(int index, PlayerData.UserTreasureItem treasure)
	{
		Image frameimg = null;
		Text description = null;
		Text name = null;
		ItemInfo itemData = MonoSingleton<ItemTableMgr>.instance.GetItemData(treasure.ItemId);
		if (itemData != null)
		{
			switch (index)
			{
			case 0:
				frameimg = this.sp_img_SlotFrame1;
				name = this.sp_txt_SlotTeasureName1;
				description = this.sp_txt_SlotTreasureUpgradeCount1;
				this.SetEquippedEffect(StageLobby.SortStringTextSize.TresureSlot, this.sp_txt_SlotTreasureInfo1, treasure.IsEvolve == 1, treasure, null, 24, false, false, "<color=#401F0AFF>", null);
				if (treasure.IsEvolve == 0)
				{
					this.sp_img_SlotTreasureIcon1.sprite = MonoSingleton<DataMgr>.instance.GetSprite(itemData.Icon);
					this.sp_obj_EvolveMark1.SetActive(false);
				}
				else
				{
					this.sp_img_SlotTreasureIcon1.sprite = MonoSingleton<DataMgr>.instance.GetSprite(itemData.EvloveIcon);
					this.sp_obj_EvolveMark1.SetActive(true);
				}
				break;
			case 1:
				frameimg = this.sp_img_SlotFrame2;
				name = this.sp_txt_SlotTeasureName2;
				description = this.sp_txt_SlotTreasureUpgradeCount2;
				this.SetEquippedEffect(StageLobby.SortStringTextSize.TresureSlot, this.sp_txt_SlotTreasureInfo2, treasure.IsEvolve == 1, treasure, null, 24, false, false, "<color=#401F0AFF>", null);
				if (treasure.IsEvolve == 0)
				{
					this.sp_img_SlotTreasureIcon2.sprite = MonoSingleton<DataMgr>.instance.GetSprite(itemData.Icon);
					this.sp_obj_EvolveMark2.SetActive(false);
				}
				else
				{
					this.sp_img_SlotTreasureIcon2.sprite = MonoSingleton<DataMgr>.instance.GetSprite(itemData.EvloveIcon);
					this.sp_obj_EvolveMark2.SetActive(true);
				}
				break;
			case 2:
				frameimg = this.sp_img_SlotFrame3;
				name = this.sp_txt_SlotTeasureName3;
				description = this.sp_txt_SlotTreasureUpgradeCount3;
				this.SetEquippedEffect(StageLobby.SortStringTextSize.TresureSlot, this.sp_txt_SlotTreasureInfo3, treasure.IsEvolve == 1, treasure, null, 24, false, false, "<color=#401F0AFF>", null);
				if (treasure.IsEvolve == 0)
				{
					this.sp_img_SlotTreasureIcon3.sprite = MonoSingleton<DataMgr>.instance.GetSprite(itemData.Icon);
					this.sp_obj_EvolveMark3.SetActive(false);
				}
				else
				{
					this.sp_img_SlotTreasureIcon3.sprite = MonoSingleton<DataMgr>.instance.GetSprite(itemData.EvloveIcon);
					this.sp_obj_EvolveMark3.SetActive(true);
				}
				break;
			}
			if (treasure.IsEvolve == 0)
			{
				name.text = itemData.Name;
			}
			else
			{
				name.text = itemData.EvolveName;
			}
			StageLobby.instance.SetIcon_ItemIconColorSet_Handler(itemData.Grade, frameimg, name);
			if (treasure.EnhanceLevel == 0)
			{
				description.gameObject.SetActive(false);
			}
			else
			{
				description.gameObject.SetActive(true);
				// The label is message 10225 followed directly by the level; level 3 appends "3".
				description.text = LocalizationMgr.GetMessage(10225) + treasure.EnhanceLevel;
			}
		}
		else
		{
			this.m_EmptySlot[index].SetActive(true);
			this.m_TreasureSlot[index].SetActive(false);
		}
		this.SetEquipTreasureState(false);
	}

	/// <summary>
	/// Order matters: list index i must be slot i + 1 for SlotInit, SlotSet and EquipSlot.
	/// </summary>
	private void SlotListSet()
	{
		this.m_LockSlot.Add(this.sp_obj_LockSlot1);
		this.m_LockSlot.Add(this.sp_obj_LockSlot2);
		this.m_LockSlot.Add(this.sp_obj_LockSlot3);
		this.m_TreasureSlot.Add(this.sp_obj_TreasureSlot1);
		this.m_TreasureSlot.Add(this.sp_obj_TreasureSlot2);
		this.m_TreasureSlot.Add(this.sp_obj_TreasureSlot3);
		this.m_EmptySlot.Add(this.sp_obj_EmptySlot1);
		this.m_EmptySlot.Add(this.sp_obj_EmptySlot2);
		this.m_EmptySlot.Add(this.sp_obj_EmptySlot3);
		this.m_EquipEffect.Add(this.sp_obj_EquipEffect01);
		this.m_EquipEffect.Add(this.sp_obj_EquipEffect02);
		this.m_EquipEffect.Add(this.sp_obj_EquipEffect03);
	}

	/// <summary>
	/// Rebuilds the inventory grid. Capacity is m_TreasureInvenNumber, raised to the owned count
	/// when the player holds more. Example: capacity 30 with 32 owned gives 32 treasure cells;
	/// capacity 30 with 20 owned gives 20 treasure cells and 10 empty ones. Cells are created on
	/// demand, the next one becomes the expand button, and pooled cells beyond it are cleared.
	/// </summary>
	public void InvenInit()
	{
		this.UserItemList = MonoSingleton<PlayerData>.instance.GetUserTreasureList();
		// The first build always sorts grade-descending. Later builds apply the dropdown choice
		// again.
		if (!this.FirstSet)
		{
			this.UserItemList.Sort(new Comparison<PlayerData.UserTreasureItem>(this.CompareUpTreasure));
			this.FirstSet = true;
		}
		else if (this.Sorting > -1)
		{
			this.InvenSorting(this.Sorting);
		}
		int num = MonoSingleton<PlayerData>.instance.m_TreasureInvenNumber;
		int extraCount = this.UserItemList.Count - num;
		if (extraCount > 0)
		{
			num += extraCount;
		}
		// The owned-count label takes the owned number and the effective capacity.
		this.sp_txt_OwndesCount.text = LocalizationMgr.GetMessage(10322, new object[]
		{
			this.UserItemList.Count,
			num
		});
		for (int i = 0; i < num; i++)
		{
			if (this.m_InvenList.GetList().Count <= i)
			{
				this.m_InvenList.Add(this.sp_obj_InvenHolder, "ListItemTreasure");
			}
			if (this.UserItemList.Count > i)
			{
				this.m_InvenList.GetList()[i].SetInven(ListItemTreasure.InvenTreaureType.Active, this.UserItemList[i], null, false);
				// Highlights the previously selected treasure again, matched by UID, after the
				// cell is refilled.
				if (this.SelectTreasure != null && this.m_InvenList.GetList()[i].GetTreasureInfo().UID == this.SelectUID)
				{
					this.SelectTreasureSet(this.m_InvenList.GetList()[i]);
				}
			}
			else
			{
				this.m_InvenList.GetList()[i].SetInven(ListItemTreasure.InvenTreaureType.Empty, null, null, false);
			}
		}
		// Index num holds the expand cell. After the loop the pool has at least num cells, so this
		// branch runs when it has exactly num and creates that cell.
		if (this.m_InvenList.GetList().Count < num + 1)
		{
			this.m_InvenList.Add(this.sp_obj_InvenHolder, "ListItemTreasure");
			this.m_InvenList.GetList()[num].SetInven(ListItemTreasure.InvenTreaureType.ExpandBtn, null, null, false);
		}
		else
		{
			this.m_InvenList.GetList()[num].SetInven(ListItemTreasure.InvenTreaureType.ExpandBtn, null, null, false);
			this.m_InvenList.GetList()[num].gameObject.SetActive(true);
			for (int j = num + 1; j < this.m_InvenList.GetList().Count; j++)
			{
				this.m_InvenList.GetList()[j].InvenClear();
			}
		}
	}

	/// <summary>
	/// Moves the highlight to treasure and records its UID. The old highlight is removed only when
	/// the UID differs, so choosing the same treasure again keeps it lit.
	/// </summary>
	public void SelectTreasureSet(ListItemTreasure treasure)
	{
		if (this.SelectTreasure != null && this.SelectUID != treasure.GetTreasureInfo().UID)
		{
			this.SelectTreasure.IsSelect(false);
		}
		if (treasure != null)
		{
			this.SelectTreasure = treasure;
			this.SelectTreasure.IsSelect(true);
			this.SelectUID = this.SelectTreasure.GetTreasureInfo().UID;
		}
		else
		{
			this.SelectTreasure = null;
		}
	}

	private void SaveTreaureCount()
	{
		// Stores the owned count under "OldTreasureItemNum" each time the popup opens.
		PlayerPrefs.SetInt("OldTreasureItemNum", MonoSingleton<PlayerData>.instance.GetUserTreasureList().Count);
	}

	/// <summary>
	/// Unity calls this when the object is disabled, so closing the screen drops any unfinished
	/// slot selection.
	/// </summary>
	private void OnDisable()
	{
		this.ClearSelectSlotUI();
	}

	/// <summary>
	/// Names for the dropdown values handled by InvenSorting, in the same order.
	/// </summary>
	private enum DropDownType
	{
		RARITY_UP,
		RARITY_DOWN,
		EVOLVE_UP,
		EVOLVE_DOWN
	}

	/// <summary>
	/// Faces a slot can show; SlotSet switches on this value.
	/// </summary>
	private enum SlotState
	{
		Empty,
		Lock,
		Treasure
	}
}
