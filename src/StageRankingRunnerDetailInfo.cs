/*
 * Shows a ranked player's detail popup: nickname, best score, country name and flag, a rank medal
 * or number, and up to three character, buddy and treasure slots. init gathers the slot widgets
 * into parallel lists indexed 0 to 2 and fills the fixed titles. OnPopupOpened stores the friend
 * record and ranking type from the hashtable, then calls SetDetailUI, which rebuilds every
 * variable part from those two fields. The close button shuts the popup and then reports an empty
 * string through PopupCallback when one is set.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

using UnityEngine;
using UnityEngine.UI;

using RennoTro;

public class StageRankingRunnerDetailInfo :Stage
{
	PlayerData.UserFriend FriendInfo;
	ListItemRanking.RankingType RankType;

	/// <summary>
	/// Parallel slot lists: index i in every list belongs to the same character, buddy and treasure
	/// slot, so init must fill them all in the same order.
	/// </summary>
	List<Image> CharacterIcon = new List<Image>();
	List<Image> BuddyIcon = new List<Image>();
	List<GameObject> CommonTreasure = new List<GameObject>();
	List<GameObject> CommonTreasure_EvolveMark = new List<GameObject>();
	List<Image> CommonTreasure_Frame = new List<Image>();
	List<Image> CommonTreasure_Icon = new List<Image>();
	List<Text> CommonTreasure_Enhance = new List<Text>();

	public Text		sp_txt_InfoTitle { get; set; }					//번쩍번쩍 최고점수자 정보
	public Image	sp_img_RankingMedal { get; set; }				//메달 이미지
	public Text		sp_txt_RankingNumber { get; set; }				//랭킹 텍스트
	public Text		sp_txt_NickName { get; set; }					//닉네임

	public Text		sp_txt_ScoreTitle { get; set; }					//달린 칸 수 타이틀
	public Text		sp_txt_Score { get; set; }						//달린 칸 수

	public Text		sp_txt_CharacterTitle { get; set; }				//캐릭터 타이틀
	public Text		sp_txt_BuddyTitle { get; set; }					//버디 타이틀
	public Text		sp_txt_TreasureTitle { get; set; }				//보물 타이틀

	public Text		sp_txt_1stTitle { get; set; }					//훈련1 타이틀
	public Text		sp_txt_2stTitle { get; set; }					//훈련2 타이틀
	public Text		sp_txt_3stTitle { get; set; }					//훈련3 타이틀

	public Text		sp_txt_CommonTresureTitle { get; set; }			//공통보물 타이틀


	public Image	sp_img_1stCharIcon { get; set; }
	public Image	sp_img_1stBuddyIcon { get; set; }
	public Image	sp_img_2stCharIcon { get; set; }
	public Image	sp_img_2stBuddyIcon { get; set; }
	public Image	sp_img_3stCharIcon { get; set; }
	public Image	sp_img_3stBuddyIcon { get; set; }

	public GameObject	sp_obj_Treasure01 { get; set; }
	public GameObject	sp_obj_Treasure02 { get; set; }
	public GameObject	sp_obj_Treasure03 { get; set; }

	public Image	sp_img_nation { get; set; }						//국기 이미지
	public Text		sp_txt_NationName { get; set; }					//국가명 텍스트

	public override void init ()
	{
		CharacterIcon.Add(sp_img_1stCharIcon);
		CharacterIcon.Add(sp_img_2stCharIcon);
		CharacterIcon.Add(sp_img_3stCharIcon);

		BuddyIcon.Add(sp_img_1stBuddyIcon);
		BuddyIcon.Add(sp_img_2stBuddyIcon);
		BuddyIcon.Add(sp_img_3stBuddyIcon);

		CommonTreasure.Add(sp_obj_Treasure01);
		CommonTreasure.Add(sp_obj_Treasure02);
		CommonTreasure.Add(sp_obj_Treasure03);

		// Child widgets are found by fixed names under each treasure object; if a child is
		// renamed, FindChild returns null and this line throws before the lists are complete.
		CommonTreasure_Frame.Add(sp_obj_Treasure01.transform.FindChild("sp_img_InvenSellFrame").GetComponent<Image>());
		CommonTreasure_Frame.Add(sp_obj_Treasure02.transform.FindChild("sp_img_InvenSellFrame").GetComponent<Image>());
		CommonTreasure_Frame.Add(sp_obj_Treasure03.transform.FindChild("sp_img_InvenSellFrame").GetComponent<Image>());

		CommonTreasure_Icon.Add(sp_obj_Treasure01.transform.FindChild("sp_img_TreasureIcon").GetComponent<Image>());
		CommonTreasure_Icon.Add(sp_obj_Treasure02.transform.FindChild("sp_img_TreasureIcon").GetComponent<Image>());
		CommonTreasure_Icon.Add(sp_obj_Treasure03.transform.FindChild("sp_img_TreasureIcon").GetComponent<Image>());

		CommonTreasure_Enhance.Add(sp_obj_Treasure01.transform.FindChild("sp_txt_TreasureCount").GetComponent<Text>());
		CommonTreasure_Enhance.Add(sp_obj_Treasure02.transform.FindChild("sp_txt_TreasureCount").GetComponent<Text>());
		CommonTreasure_Enhance.Add(sp_obj_Treasure03.transform.FindChild("sp_txt_TreasureCount").GetComponent<Text>());

		CommonTreasure_EvolveMark.Add(sp_obj_Treasure01.transform.FindChild("sp_obj_EvolveMark").gameObject);
		CommonTreasure_EvolveMark.Add(sp_obj_Treasure02.transform.FindChild("sp_obj_EvolveMark").gameObject);
		CommonTreasure_EvolveMark.Add(sp_obj_Treasure03.transform.FindChild("sp_obj_EvolveMark").gameObject);

		// Titles are set once here rather than per opening, since they do not depend on the friend
		// record.
		LocalInit ();
	}

	public override void OnPopupOpened (Hashtable hash, Action<string> callback)
	{
		// Both keys are optional; a missing key leaves the value from the previous opening in use.
		if (hash.ContainsKey("Info"))
			FriendInfo = (PlayerData.UserFriend)hash["Info"];

		if (hash.ContainsKey("RankType"))
			RankType = (ListItemRanking.RankingType)hash["RankType"];

		// Must run after both fields are read, because the rank branch depends on RankType.
		SetDetailUI ();

		//	팝업 순서를 잡도록 추가, 이 정보창은 2번 눌러서 올라오기 때문에 여기 예외로 넣어둠
		RennoTro.BuildUI.Instance.SetCanvasSortOder (gameObject.name, false);
	}

	protected override void setVariable ()
	{
	}	

	public override void OnBtnClickEvent (GameObject go)
	{
		base.OnBtnClickEvent (go);

		switch (go.name)
		{
		case "Button_Close":
			// Closes first, then invokes the callback with an empty string as the result.
			MonoSingleton<StageMgr>.instance.CloseCurPopup(true, true);
			if (PopupCallback != null)
				PopupCallback(string.Empty);
			break;
		}
	}

	void LocalInit ()
	{
		//	최고기록
		sp_txt_InfoTitle.text = LocalizationMgr.GetMessage (12301);

		//	달린 칸 수, 점수, 득점
		sp_txt_ScoreTitle.text = LocalizationMgr.GetMessage (12302);

		//	캐릭
		sp_txt_CharacterTitle.text = LocalizationMgr.GetMessage (12303);

		//	파트너
		sp_txt_BuddyTitle.text = LocalizationMgr.GetMessage (12304);

		//	보물
		sp_txt_TreasureTitle.text = LocalizationMgr.GetMessage (12305);

		//	훈련1
		sp_txt_1stTitle.text = LocalizationMgr.GetMessage (10258, 1);

		//	훈련2
		sp_txt_2stTitle.text = LocalizationMgr.GetMessage (10259, 2);

		//	훈련3
		sp_txt_3stTitle.text = LocalizationMgr.GetMessage (10260, 3);

		//	공통보물
		sp_txt_CommonTresureTitle.text = LocalizationMgr.GetMessage (12307);
	}

	void SetDetailUI ()
	{
		// With no record the popup keeps whatever the previous opening displayed.
		if (FriendInfo == null) return;

		//	닉네임
		sp_txt_NickName.text = FriendInfo.NickName;
		//	점수
		sp_txt_Score.text = string.Format("{0:#,##0}", FriendInfo.BestScroe);

		// For the local user the country comes from the player's own data rather than from the
		// ranking record.
		string Nation = FriendInfo.UserId == MonoSingleton<PlayerData>.instance.m_UserId ? MonoSingleton<PlayerData>.instance.m_CountryCode : FriendInfo.CountryCode;

		System.Globalization.RegionInfo GetCountry = null;

		// RegionInfo throws for a null or unrecognized name; the empty catch turns that into a
		// null GetCountry and the "Unknown" label below.
		try
		{
			GetCountry = new System.Globalization.RegionInfo(Nation);
		}
		catch {}

		if (GetCountry != null)
		{
			// Falls back from the English name to the three-letter region name and finally to the
			// raw code.
			if ( !string.IsNullOrEmpty(GetCountry.EnglishName) )
				sp_txt_NationName.text = GetCountry.EnglishName;
			else if ( !string.IsNullOrEmpty(GetCountry.ThreeLetterWindowsRegionName) )
				sp_txt_NationName.text = GetCountry.ThreeLetterWindowsRegionName;
			else
				sp_txt_NationName.text = Nation;
		}
		else
		{
			sp_txt_NationName.text = "Unknown";
		}

		// The flag is chosen from the raw code, whether or not RegionInfo accepted it.
		CheckCountryCode (Nation);

		// With no best score but a nonzero rank, the number shown is the rank of the last entry of
		// the total or friend list chosen by RankType, not FriendInfo.Rank. E.g. BestScroe 0, Rank
		// 12 and RT_TOTAL show the rank of the final total-list entry.
		if (FriendInfo.BestScroe == 0 && FriendInfo.Rank != 0)
		{
			//	최고기록 모드가 아닐 때는 숫자로 표시, 0보다 큰 숫자는 표시하지 않기.
			sp_img_RankingMedal.gameObject.SetActive(false);
			sp_txt_RankingNumber.gameObject.SetActive(true);

			//	랭크가 0이면 제일 끝에 있는 유저로 순위 정하기. 친구가 없는 경우가 있기 때문에 추가
			if (RankType == ListItemRanking.RankingType.RT_TOTAL)
				sp_txt_RankingNumber.text = LocalizationMgr.GetMessage (10934, MonoSingleton<PlayerData>.instance.GetTotalRankList ().LastOrDefault().Rank);
			else
				sp_txt_RankingNumber.text = LocalizationMgr.GetMessage (10934, MonoSingleton<PlayerData>.instance.GetFriendRankList ().LastOrDefault().Rank);
		}
		else
		{
			sp_txt_RankingNumber.gameObject.SetActive(false);
			//	랭킹
			//	최고기록 모드일 때는 메달로 표시
			sp_img_RankingMedal.gameObject.SetActive(true);
			// Ranks 1 to 3 get a gold, silver or bronze medal sprite through config keys; rank 0
			// hides both medal and number; any other value, negatives included, shows the number
			// text.
			switch (FriendInfo.Rank)
			{
			case 0:
				sp_img_RankingMedal.gameObject.SetActive(false);
				sp_txt_RankingNumber.gameObject.SetActive(false);
				break;
			case 1:
				sp_img_RankingMedal.sprite = MonoSingleton<DataMgr>.instance.GetSprite ( MonoSingleton<StringConfigTableMgr>.instance.GetStringConfigData("RankingMedalGold") );
				break;
			case 2:
				sp_img_RankingMedal.sprite = MonoSingleton<DataMgr>.instance.GetSprite ( MonoSingleton<StringConfigTableMgr>.instance.GetStringConfigData("RankingMedalSilver") );
				break;
			case 3:
				sp_img_RankingMedal.sprite = MonoSingleton<DataMgr>.instance.GetSprite ( MonoSingleton<StringConfigTableMgr>.instance.GetStringConfigData("RankingMedalBronze") );
				break;
			default:
				sp_img_RankingMedal.gameObject.SetActive(false);
				sp_txt_RankingNumber.gameObject.SetActive(true);
				sp_txt_RankingNumber.text = LocalizationMgr.GetMessage (10934, FriendInfo.Rank);
				break;
			}
		}

		// All treasure slots are hidden first, so they stay hidden when RunningCharacterIndex is
		// null and the loop below never runs.
		for (int i = 0; i < CommonTreasure.Count; i++)
		{
			CommonTreasure[i].SetActive(false);
		}

		//	보유 캐릭터
		int nChacterSlot = 0;
		// Counts the character slots actually shown; the trailing loops hide every slot from this
		// index upward.
		if (FriendInfo.RunningCharacterIndex != null)
		{
			for (int i = 0; i < FriendInfo.RunningCharacterIndex.Length; i++)
			{
				// Only the first three entries reach a slot; later entries are still looked up but
				// not displayed.
				int CharacterID = MonoSingleton<PlayerData>.instance.CheckCharacterIcon (FriendInfo.RunningCharacterIndex[i]);
				ItemInfo CharacterTable = MonoSingleton<ItemTableMgr>.instance.GetItemData(CharacterID);

				if (CharacterIcon.Count > i)
				{
					CharacterIcon[i].gameObject.SetActive(true);
					nChacterSlot++;
					if (CharacterTable != null)
					{
						// A known character uses its icon name with "nr" appended; an unknown ID
						// falls back to item 101's icon with "dis" appended.
						CharacterIcon [i].sprite = MonoSingleton<DataMgr>.instance.GetSprite (CharacterTable.Icon + "nr");
					}
					else
					{
						CharacterTable = MonoSingleton<ItemTableMgr>.instance.GetItemData(101);
						CharacterIcon [i].sprite = MonoSingleton<DataMgr>.instance.GetSprite (CharacterTable.Icon + "dis");
					}
				}

				// A buddy slot is shown only when a positive buddy ID exists at the same index; an
				// unknown ID falls back to item 1000001's icon.
				if ( BuddyIcon.Count > i && FriendInfo.RelayBuddy != null && FriendInfo.RelayBuddy.Length > i && FriendInfo.RelayBuddy[i] > 0 )
				{
					ItemInfo BuddyTable = MonoSingleton<ItemTableMgr>.instance.GetItemData(FriendInfo.RelayBuddy[i]);

					if (BuddyTable == null)
					{
						BuddyTable = MonoSingleton<ItemTableMgr>.instance.GetItemData(1000001);
					}

					BuddyIcon[i].sprite = MonoSingleton<DataMgr>.instance.GetSprite(BuddyTable.Icon);
					BuddyIcon[i].gameObject.SetActive(true);
				}
				else if (BuddyIcon.Count > i)
				{
					BuddyIcon[i].gameObject.SetActive(false);
				}
			}

			//	보유 보물
			for (int i = 0; i < CommonTreasure.Count; i++)
			{
				// Treasure i is shown only for a positive ID in EquipItems; an unknown ID falls
				// back to item 10001.
				if ( CommonTreasure.Count > i && FriendInfo.EquipItems != null && FriendInfo.EquipItems.Length > i && FriendInfo.EquipItems[i] > 0 )
				{
					ItemInfo TreasureItem = MonoSingleton<ItemTableMgr> .instance.GetItemData(FriendInfo.EquipItems[i]);

					//	보물 null IDX 놈 처리
					if(TreasureItem == null)		TreasureItem = MonoSingleton<ItemTableMgr>.instance.GetItemData( 10001 );
					
					StageLobby.instance.SetIcon_ItemIconColorSet_Handler( TreasureItem.Grade, CommonTreasure_Frame[i], null );
					CommonTreasure_EvolveMark[i].SetActive(FriendInfo.EquipItems_Evolve != null && FriendInfo.EquipItems_Evolve[i] == 1);
					// The enhancement label shows a plus sign and the level, e.g. level 3 gives
					// "+3"; level 0 gives an empty string, and the next line hides the label.
					CommonTreasure_Enhance[i].text = FriendInfo.EquipItems_Level != null && FriendInfo.EquipItems_Level[i] > 0 ? "+" + FriendInfo.EquipItems_Level[i] : string.Empty;
					CommonTreasure_Enhance[i].gameObject.SetActive( !string.IsNullOrEmpty(CommonTreasure_Enhance[i].text) );
					// Evolved treasures, flagged with 1, show EvloveIcon along with the evolve
					// mark; others show the normal icon.
					if(FriendInfo.EquipItems_Evolve != null && FriendInfo.EquipItems_Evolve[i] == 1)
					{
						//	진화 보물의 경우 진화 아이콘 표기
						CommonTreasure_Icon[i].sprite = MonoSingleton<DataMgr> .instance.GetSprite (TreasureItem.EvloveIcon);
					}
					else
					{
						CommonTreasure_Icon[i].sprite = MonoSingleton<DataMgr> .instance.GetSprite (TreasureItem.Icon);
					}

					CommonTreasure[i].SetActive(true);
				}
				else
				{
					CommonTreasure[i].SetActive(false);
				}
			}
		}
		// E.g. two running characters give nChacterSlot 2, so character and buddy slot 2 are
		// hidden; a null index array hides all three.
		for (int i = CharacterIcon.Count-1; i >= nChacterSlot; i--)
		{
			CharacterIcon[i].gameObject.SetActive(false);
		}
		for (int i = BuddyIcon.Count-1; i >= nChacterSlot; i--)
		{
			BuddyIcon[i].gameObject.SetActive(false);
		}
	}

	/// <summary>
	/// Picks a flag sprite for the country code through the string config table, using "image_UN"
	/// when the code is empty or has no entry.
	/// </summary>
	void CheckCountryCode (string countryCode)
	{
		if (string.IsNullOrEmpty (countryCode))
		{
			sp_img_nation.sprite = MonoSingleton<DataMgr>.instance.GetSprite ("image_UN");
			return;
		}

		string _countryCode = countryCode;
		if (_countryCode.Contains (","))
		{
			// Commas are removed before the lookup, so a code like "US," maps to the key
			// "flag_US".
			_countryCode = _countryCode.Replace (",", string.Empty);
		}

		string flagName = string.Empty;
		if (MonoSingleton<StringConfigTableMgr>.instance.TryGetStringConfigData (string.Format ("flag_{0}", _countryCode), out flagName) == true)
		{
			sp_img_nation.sprite = MonoSingleton<DataMgr>.instance.GetSprite (flagName);
		}
		else
		{
			sp_img_nation.sprite = MonoSingleton<DataMgr>.instance.GetSprite ("image_UN");
		}
	}
}
