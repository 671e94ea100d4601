/*
 * Turns localization rows into ItemLocalizationInfo objects grouped by the TableName enum, each
 * group keyed by (Id, SubId), and serves strings from them. LoadData registers with LoadDataMgr
 * and requests the document through WWWData; the callback builds the groups and then flags
 * completion. GetTranslateString picks the column for GameDefine.SelectedLanguage, and
 * GetStringFormat returns the Formats column. GetFormatsString replaces FormatName codes with an
 * item's ability values. Lookups read m_itemLocalizationTable directly, so the load callback must
 * have run first.
 */
using UnityEngine;
using System.Collections.Generic;

public class ItemLocalizationInfo
{
	public ItemLocalizationTableMgr.TableName TableName;
	public int Id;
	public int SubId;

	public string Korean;
	public string English;
	public string Japanese;
	public string Chinese;
	public string Spanish;
	public string Portuguese;
	public string French;
	public string Russian;
	public string German;
	public string Italian;
	public string Turkey;
	public string Taiwan;

	public string Formats;

	/// <summary>
	/// The table name text becomes the enum only when ZenvoMex.Utils.IsEnumParseName accepts it.
	/// Any other text maps to None, so rows with different unknown names share the None group.
	/// </summary>
	public ItemLocalizationInfo(ItemLocalizationCSV csvinfo)
	{
		if(ZenvoMex.Utils.IsEnumParseName( typeof(ItemLocalizationTableMgr.TableName), csvinfo.TableName))
			TableName = (ItemLocalizationTableMgr.TableName)System.Enum.Parse( typeof(ItemLocalizationTableMgr.TableName), csvinfo.TableName);
		else
			TableName = ItemLocalizationTableMgr.TableName.None;

		Id = csvinfo.Id;
		SubId = csvinfo.SubId;

		Korean = csvinfo.Korean;
		English = csvinfo.English;
		Japanese = csvinfo.Japanese;
		Chinese = csvinfo.Chinese;
		Spanish = csvinfo.Spanish;
		Portuguese = csvinfo.Portuguese;
		Russian = csvinfo.Russian;
		German = csvinfo.German;
		French = csvinfo.French;
		Italian = csvinfo.Italian;
		Taiwan = csvinfo.Taiwan;

		Formats = csvinfo.Formats;
		Turkey = csvinfo.Turkey;
	}
}

public class ItemLocalizationTableMgr : RennoTro.MonoSingleton<ItemLocalizationTableMgr>, ILoadData {

	/// <summary>
	/// None collects rows whose table name text matches no other member.
	/// </summary>
	public enum TableName
	{
		ItemName,
		ItemDescription,
		ItemTypeName,
		ItemEvolveDescription,
		CollectMethod,
		AbilityName,
		ItemAbilitySkillDescription,
		AbilitySkillCaptionDescription,
		QuestName,
		QuestDescription,
		CashItem,
		GachaName,
		GachaDescription,
		ShopName,
		ShopDescription,
		MedalShopDescription,
		Episode,
		EpisodeDesc1,
		EpisodeDesc2,
		EpisodeStageName,
		TeamEffectName,
		TeamEffectDescription,
		TutorialText,
		LoadingStage,
		InAppName,
		InAppDescription,
		AbilityIngameText,
		GrowthPopUp,
		CreditText,
		ImageTutorialText,
		None
	}
	
	/// <summary>
	/// GetFormatsString compares int.Parse of each list entry with these numeric values, so
	/// reordering members changes which value a code selects.
	/// </summary>
	public enum FormatName
	{
		None,			//0
		TriggerConditionValue1,		//1
		TriggerConditionValue2,		//2
		Value1,		//3
		Value2,		//4
		ExecuteChance,		//5
		MinCoolTime,		//6
		MaxCoolTime,		//7
		EffectiveTime,		//8
		Value		//9
	}
	
	/// <summary>
	/// Serves as the inner dictionary key. Default struct equality compares Id and subId, so a key
	/// built with new table(id, subStep) finds the stored entry with the same pair.
	/// </summary>
	public struct table{
		public int Id;
		public int subId;
		public table(int id, int subid)
		{
			Id = id;
			subId = subid;
		}
	}

	/// <summary>
	/// The outer key is the enum table name and the inner key is the row's (Id, SubId). The field
	/// stays null until the first non-empty load.
	/// </summary>
	private Dictionary<TableName, Dictionary<table, ItemLocalizationInfo>> m_itemLocalizationTable;
	
	public ItemLocalizationTableMgr(){
	}

	public void LoadData () {
		RennoTro.MonoSingleton<LoadDataMgr>.instance.AddToILoadDataList( DataGID.GameDataGID.ItemLocalization, this);
		RennoTro.MonoSingleton<LoadDataMgr>.instance.m_DocsLoadComplete[DataGID.GameDataGID.ItemLocalization.ToString()] = false;


		WWWData.RequestReadFromGoogleDrive( 490025229, 
			(WWWData docs)=>{
				ItemLocalizationCSV[] infos =  GameDefine.IsTableEncodedAsJson ? 
					ZenvoMex.Utils.GetInstance_Docs<ItemLocalizationCSV[]>( docs.dataString ) : 
					ZenvoMex.Utils.GetInstance_Docs<ItemLocalizationCSV[]>( docs.Lines );

				// An empty document keeps any earlier table and still flags completion.
				if( infos.Length > 0 ) { 
					// 데이터 셋팅 !
					m_itemLocalizationTable = SetItemLocalizationData(infos);
				}		

				if( RennoTro.MonoSingleton<LoadDataMgr>.instance.m_DocsLoadComplete.ContainsKey(DataGID.GameDataGID.ItemLocalization.ToString()) )
					RennoTro.MonoSingleton<LoadDataMgr>.instance.m_DocsLoadComplete[DataGID.GameDataGID.ItemLocalization.ToString()] = true;
		});
	}
	
	public void BeforehandTranslate() {
	}
	public void SetInCludeData() {
	}
	public void SetGameEvent( CustomNetwork.GameEventInfo info ) {
	}
		
	/// <summary>
	/// Returns string.Empty when the table or the (id, subStep) key is missing, or when the chosen
	/// language's text is null. Languages without a case fall back to English.
	/// </summary>
	public string GetTranslateString(TableName table, int id, int subStep = 0){
		
		if(!m_itemLocalizationTable.ContainsKey(table)){
			return string.Empty;
		}
		
		if(!m_itemLocalizationTable[table].ContainsKey(new table(id, subStep))){
			return string.Empty;
		}
		
		Dictionary<table, ItemLocalizationInfo> tempInfos = m_itemLocalizationTable[table];
		ItemLocalizationInfo info = tempInfos[new table(id, subStep)];
		string target = null;
		
		if(info != null)
		{
			switch(GameDefine.SelectedLanguage)
			{
				case LocalizationMgr.ELanguage.English:
					target = info.English;
					break;
				case LocalizationMgr.ELanguage.Korean:
					target = info.Korean;
					break;
				case LocalizationMgr.ELanguage.Japanese:
					target = info.Japanese;
					break;
				case LocalizationMgr.ELanguage.Chinese:
					target = info.Chinese;
					break;
				case LocalizationMgr.ELanguage.Spanish:
					target = info.Spanish;
					break;
				case LocalizationMgr.ELanguage.Portuguese:
					target = info.Portuguese;
					break;
				case LocalizationMgr.ELanguage.French:
					target = info.French;
					break;
				case LocalizationMgr.ELanguage.Russian:
					target = info.Russian;
					break;
				case LocalizationMgr.ELanguage.German:
					target = info.German;
					break;
				case LocalizationMgr.ELanguage.Italian:
					target = info.Italian;
					break;
				case LocalizationMgr.ELanguage.Turkey:
					target = info.Turkey;
					break;
				case LocalizationMgr.ELanguage.Taiwan:
					target = info.Taiwan;
					break;
				default:
					target = info.English;
					break;
			}		
		}

		// 로컬라이제이션 문자조합시에 쉼표가 들어가서 필드와 충돌하는 문제발생으로 ^로 조건달아서 중간에 쉼표만 넣어줌. 
		if(target == null){
			return string.Empty;
		}

		// For example, "10^000" splits into "10" and "000" and rejoins as "10,000"; text without ^
		// is left unchanged.
		if(target.Contains("^")){
			string[] temptarget = target.Split('^');
			target = temptarget[0];
			for(int i = 1; i < temptarget.Length; i++){
				target += ",";
				target += temptarget[i];
			}
		}

		// 로컬라이제이션 엑셀에서 ;입력시 줄바꿈(;이 똥쌌네요 -_- )
		if(target.Contains(";")){
			// For example, "A;B" becomes A, a line break, then B; this step runs after the ^ step,
			// which adds no semicolons.
			string[] tempLoalizeTxt = target.Split(';');
			target = tempLoalizeTxt[0];
			for(int i = 1; i < tempLoalizeTxt.Length; i++){
				target += "\n";
				target += tempLoalizeTxt[i];
			}
		}

		return target;
	} 
	
	/// <summary>
	/// Uses the same lookup as GetTranslateString but returns the raw Formats column, or
	/// string.Empty for a missing key or null Formats.
	/// </summary>
	public string GetStringFormat(TableName table, int id, int subStep = 0){
		
		if(!m_itemLocalizationTable.ContainsKey(table)){
			return string.Empty;
		}
		
		if(!m_itemLocalizationTable[table].ContainsKey(new table(id, subStep))){
			return string.Empty;
		}
		
		Dictionary<table, ItemLocalizationInfo> tempInfos = m_itemLocalizationTable[table];
		ItemLocalizationInfo info = tempInfos[new table(id, subStep)];
		
		return info.Formats == null ? string.Empty : info.Formats;
	}

	/// <summary>
	/// Rewrites _list in place and returns the same array. Each entry holds a FormatName code as
	/// text, and each is replaced from the ability whose ItemAbilityId equals abilityindex. Without
	/// _item, iteminfo is used at enhance level 0. Otherwise the item comes from ItemTableMgr at
	/// _item.EnhanceLevel, and nextIndex points at the last TreasureSkillList entry.
	/// </summary>
	public string[] GetFormatsString(string[] _list, PlayerData.UserTreasureItem _item, ItemInfo iteminfo, int abilityindex = 0, int subStep = 0)
	{
		int cursor = 0;
		int nextIndex = -1;
		ItemInfo itemInfo;
		int enhancelevel = 0;
		if(_item == null)
		{
			enhancelevel = 0;
			itemInfo = iteminfo;
		}
		else
		{
			enhancelevel = _item.EnhanceLevel;
			itemInfo = RennoTro.MonoSingleton<ItemTableMgr>.instance.GetItemData(_item.ItemId);
			nextIndex = _item.TreasureSkillList.Count-1;
		}

		// ItemAbilityId
		int penaltyId = -1;

		for(int i = 0; i < _list.Length; i++)
		{
			// Quotes are stripped before int.Parse. An empty entry logs and returns early, leaving
			// earlier entries already replaced and later ones still as codes.
			_list[i] = _list[i].Replace("\"", string.Empty);

			if(_list[i] == string.Empty){
				CLog.LogError("ItemLocal => " + abilityindex + " Error");
				return _list;
			}

			// With subStep 2, a code equal to the previous entry's code uses the
			// MaxTreasureEnhanceStep config value; any other uses level 0. For example, ["3","3"]
			// reads Value1 first at level 0 and then at the max step, because penaltyId starts at
			// -1.
			if(subStep == 2)
			{
				if(penaltyId == int.Parse(_list[i]))
				{
					enhancelevel = RennoTro.MonoSingleton<ConfigTableMgr>.instance.GetConfigData("MaxTreasureEnhanceStep");
				}
				else
				{
					enhancelevel = 0;
				}
				
				penaltyId = int.Parse(_list[i]);
			}

			// The lookup assumes an ability with this id exists.
			ItemAbilityValueInfo ability = itemInfo.ListItemAbility.Find((ItemAbilityInfo item) => item.ItemAbilityId == abilityindex).GetAbilityValueInfo(enhancelevel);
			
			// When subStep is nonzero and a skill exists, code 9 takes _item's last
			// TreasureSkillList value. Otherwise it takes ListTreasureEvolveResult entries in
			// order, with cursor advancing once per such code. The value is divided by 100 when
			// UseAblePercent is 1 or the first result's ValueType is ExecuteChance, so 250 prints
			// as 2.5.
			if(int.Parse(_list[i]) == (int)FormatName.Value)
			{
				List<TreasureEvolveResultInfo> resultInfo = itemInfo.ListTreasureEvolveResult;
				if(ability.UseAblePercent == 1 || resultInfo[0].ValueType == ItemTableMgr.TreasureEvolveResult_ValueType.ExecuteChance)
				{
					_list[i] = (subStep != 0 && nextIndex >= 0 ? _item.TreasureSkillList[nextIndex].Value/100f : resultInfo[cursor++].Value/100f).ToString();
				}
				else
				{
					_list[i] = (subStep != 0 && nextIndex >= 0 ? _item.TreasureSkillList[nextIndex].Value : resultInfo[cursor++].Value).ToString();
				}
			}
			
			else if(int.Parse(_list[i]) == (int)FormatName.TriggerConditionValue1)
			{
				// A UseAblePercent of 1 means the stored number is in hundredths, so 1500 prints
				// as 15; the branches below follow the same rule.
				if(ability.UseAblePercent == 1) {
					_list[i] = (ability.TriggerConditionValue1/100f).ToString();
				}
				else
				{
					_list[i] = (ability.TriggerConditionValue1).ToString();
				}
			} 
			
			else if(int.Parse(_list[i]) == (int)FormatName.TriggerConditionValue2)
			{
				
				if(ability.UseAblePercent == 1)
				{
					_list[i] = (ability.TriggerConditionValue2/100f).ToString();
				}
				else
				{
					_list[i] = (ability.TriggerConditionValue2).ToString();
				}
			}
			
			else if(int.Parse(_list[i]) == (int)FormatName.Value1) 
			{
				// Value1 is read as an item id and shown as that item's Name.
				_list[i] = RennoTro.MonoSingleton<ItemTableMgr>.instance.GetItemData(ability.Value1).Name;
			}
			
			else if(int.Parse(_list[i]) == (int)FormatName.Value2)
			{
				if(ability.UseAblePercent == 1)
				{
					_list[i] = (ability.Value2/100f).ToString();
				}
				else
				{
					_list[i] = (ability.Value2).ToString();
				}
			}
			
			else if(int.Parse(_list[i]) == (int)FormatName.ExecuteChance)
			{
				// ExecuteChance is printed as stored and is never divided by 100.
				_list[i] = (ability.ExecuteChance).ToString();
			}
			
			else if(int.Parse(_list[i]) == (int)FormatName.MinCoolTime)
			{
				if(ability.UseAblePercent == 1)
				{
					_list[i] = (ability.MinCoolTime/100f).ToString();
				}
				else{
					_list[i] = (ability.MinCoolTime).ToString();
				}
			}
			
			else if(int.Parse(_list[i]) == (int)FormatName.MaxCoolTime)
			{
				if(ability.UseAblePercent == 1)
				{
					_list[i] = (ability.MaxCoolTime/100f).ToString();
				}
				else{
					_list[i] = (ability.MaxCoolTime).ToString();
				}
			}
			
			else if(int.Parse(_list[i]) == (int)FormatName.EffectiveTime)
			{
				
				if(ability.UseAblePercent == 1)
				{
					_list[i] = (ability.EffectiveTime/100f).ToString();
				}
				else
				{
					_list[i] = (ability.EffectiveTime).ToString();
				}
			} 
		}
		
		// Codes with no branch, such as 0 for None, stay as their quote-stripped text.
		return _list;
		
	}

	/// <summary>
	/// 로컬라이제이션 테이블 데이터셋팅 (테이블이름별로 묶음)
	/// </summary>
	private Dictionary<TableName, Dictionary<table, ItemLocalizationInfo>> SetItemLocalizationData(ItemLocalizationCSV[] infos)
	{
		// Builds one dictionary per run of rows with the same table name text; within a table, the
		// first row for a key wins and later duplicates are only logged. A run whose name is
		// already registered is appended to that dictionary. Rows A, A, B, A give A three entries
		// and B one, because the fourth row switches subTable back to A's dictionary.
		Dictionary<TableName, Dictionary<table, ItemLocalizationInfo>> returnTable = new Dictionary<TableName, Dictionary<table, ItemLocalizationInfo>>();
		Dictionary<table, ItemLocalizationInfo> subTable = new Dictionary<table, ItemLocalizationInfo>();

		string currentTableName = infos[0].TableName;
		bool isAppending = false;

		for(int i = 0; i < infos.Length; i++)
		{
			ItemLocalizationInfo info = new ItemLocalizationInfo(infos[i]);
			table key = new table(info.Id, info.SubId);

			// 이미 등록된 테이블이 다시 나오면 기존 테이블에 이어서 넣는다
			if(i > 0 && !infos[i-1].TableName.Equals(currentTableName) && returnTable.ContainsKey(info.TableName))
			{
				subTable = returnTable[info.TableName];
				isAppending = true;
			}

			if(!subTable.ContainsKey(key))
			{
				subTable.Add(key, info);
			}
			else
			{
				CLog.Log("has the same key value : tablename-> " + info.TableName + " / id->" + key.Id + " / subid->" + key.subId);
			}

			// In normal mode, the run's dictionary is registered when the next row's name differs
			// or at the last row. An enum name that is already registered is logged instead.
			if(!isAppending)
			{
				if(i + 1 < infos.Length)
				{
					if(!infos[i+1].TableName.Equals(currentTableName))
					{
						if(!returnTable.ContainsKey(info.TableName))
							returnTable.Add(info.TableName, subTable);
						else
							CLog.Log("has the same key value : tablename->" + info.TableName);

						subTable = new Dictionary<table, ItemLocalizationInfo>();
						currentTableName = infos[i+1].TableName;
					}
				}
				else if(!returnTable.ContainsKey(info.TableName))
				{
					returnTable.Add(info.TableName, subTable);
				}
				else
				{
					CLog.Log("has the same key value : tablename->" + info.TableName);
				}
			}
			else
			{
				// In append mode, currentTableName follows the next row. Append mode ends with a
				// fresh dictionary only when the next row starts a name not yet registered;
				// otherwise the check at the top of the loop switches subTable to that name. The
				// extra ItemLocalizationInfo here serves only to map the next row's text to the
				// enum.
				if(i + 1 < infos.Length)
				{
					currentTableName = infos[i+1].TableName;
				}

				if(i + 1 < infos.Length && !infos[i].TableName.Equals(currentTableName) && !returnTable.ContainsKey(new ItemLocalizationInfo(infos[i+1]).TableName))
				{
					isAppending = false;
					subTable = new Dictionary<table, ItemLocalizationInfo>();
				}
			}
		}

		return returnTable;
	}
		
	/// <summary>
	/// Returns the live dictionary, so changes made to it affect lookups.
	/// </summary>
	public Dictionary<TableName, Dictionary<table, ItemLocalizationInfo>> GetDataForUnitTesting()
	{
		return m_itemLocalizationTable;
	}

	/// <summary>
	/// Counts the (Id, SubId) entries kept for a table after duplicates were dropped, or 0 when the
	/// table is absent.
	/// </summary>
	public int GetTableCount(TableName table)
	{
		if(!m_itemLocalizationTable.ContainsKey(table)){
			return 0;
		}
		else
		{
			return m_itemLocalizationTable[table].Values.Count;
		}
	}

	public void ClearData()
	{
		m_itemLocalizationTable.Clear();
	}
}//end of class
