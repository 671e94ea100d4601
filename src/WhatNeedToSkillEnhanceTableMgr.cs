/*
 * LoadData registers with LoadDataMgr, marks the sheet incomplete and requests it. The callback
 * parses the rows as JSON or as lines, groups them by ItemAbilityId and marks the sheet complete.
 * Lookups then search a group for a level, and the interface's other hooks do nothing.
 */
using System.Collections.Generic;
using RennoTro;
using ZenvoMex;

public class WhatNeedToSkillEnhanceTableMgr : MonoSingleton<WhatNeedToSkillEnhanceTableMgr>, ILoadData
{
	// Keyed by ItemAbilityId.
	Dictionary<int, List<WhatNeedToSkillEnhanceInfo>> m_table = new Dictionary<int, List<WhatNeedToSkillEnhanceInfo>>();

	public void LoadData()
	{
		LoadDataMgr.instance.AddToILoadDataList(DataGID.GameDataGID.WhatNeedToSkillEnhance, this);
		// Marked false first; only the callback below sets it to true.
		LoadDataMgr.instance.m_DocsLoadComplete[DataGID.GameDataGID.WhatNeedToSkillEnhance.ToString()] = false;

		WWWData.RequestReadFromGoogleDrive(DataGID.GameDataGID.WhatNeedToSkillEnhance, (WWWData docs) =>
		{
			WhatNeedToSkillEnhanceInfo[] rows = GameDefine.IsTableEncodedAsJson ? Utils.GetInstance_Docs<WhatNeedToSkillEnhanceInfo[]>(docs.dataString) : Utils.GetInstance_Docs<WhatNeedToSkillEnhanceInfo[]>(docs.Lines);
			// An empty result keeps the previous table. Otherwise a fresh dictionary replaces it.
			if (rows.Length > 0)
			{
				m_table = new Dictionary<int, List<WhatNeedToSkillEnhanceInfo>>();
				foreach (WhatNeedToSkillEnhanceInfo row in rows)
				{
					// Rows that share an ability id build up in file order.
					if (m_table.ContainsKey(row.ItemAbilityId) == false)
						m_table[row.ItemAbilityId] = new List<WhatNeedToSkillEnhanceInfo>();
					m_table[row.ItemAbilityId].Add(row);
				}
			}

			// The flag is set only when its key is present, so a removed entry is not added back.
			if (LoadDataMgr.instance.m_DocsLoadComplete.ContainsKey(DataGID.GameDataGID.WhatNeedToSkillEnhance.ToString()))
				LoadDataMgr.instance.m_DocsLoadComplete[DataGID.GameDataGID.WhatNeedToSkillEnhance.ToString()] = true;
		});
	}

	public void BeforehandTranslate()
	{
	}

	public void SetInCludeData()
	{
	}

	public void SetGameEvent(CustomNetwork.GameEventInfo info)
	{
	}

	// The resources to raise the skill to enhanceLevel; null when there is no such row.
	public WhatNeedToSkillEnhanceInfo GetSkillLevelUpInfo(int itemAbilityId, int enhanceLevel)
	{
		List<WhatNeedToSkillEnhanceInfo> rows;
		if (m_table.TryGetValue(itemAbilityId, out rows) == false)
			return null;
		// Find returns the first row at that level, or null when there is none.
		return rows.Find(row => row.EnhanceLevel == enhanceLevel);
	}

	// Resource_EventFactor is a percentage of ResourceItemNumber; 0 means the plain number.
	public int GetResourceItemNumber_EventFactor(WhatNeedToSkillEnhanceInfo info)
	{
		// Integer math truncates, so 7 items at factor 150 gives 10.
		return info.Resource_EventFactor == 0 ? info.ResourceItemNumber : info.ResourceItemNumber * info.Resource_EventFactor / 100;
	}

	public Dictionary<int, List<WhatNeedToSkillEnhanceInfo>> GetDataForUnitTesting()
	{
		return m_table;
	}

	public void ClearData()
	{
		// Empties the existing dictionary rather than replacing it.
		m_table.Clear();
	}
}
