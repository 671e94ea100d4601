/*
 * Loads team effect rows into a list and answers which effects involve, or are unlocked by, the
 * player's characters. Each row's ItemIds and TargetItemIds columns become int arrays through
 * Utils.ConvertToIntList. GetIncludedItemIdListByTargetItemId searches by one target id, and
 * GetAbleEffectiveTeamEffectList checks every target id against the characters the player owns in
 * PlayerData.
 */
using System.Collections.Generic;
using RennoTro;
using ZenvoMex;

public class TeamEffectCSV
{
    public int TeamEffectId;
    public string ItemIds;
    public string TargetItemIds;
    public string Name;
    public int AbilityId;
    public int Value;
    public string Description;
}

public class TeamEffectInfo
{
    public int TeamEffectId; 
    public int[] ItemIds; 
    public int[] TargetItemIds; 
    public string Name; 
    public int AbilityId; 
    public int Value; 
    public string Description; 

    public TeamEffectInfo(TeamEffectCSV csvinfo)
    {
        TeamEffectId = csvinfo.TeamEffectId; 
        ItemIds = Utils.ConvertToIntList(csvinfo.ItemIds); 
        TargetItemIds = Utils.ConvertToIntList(csvinfo.TargetItemIds); 
        Name = csvinfo.Name; 
        AbilityId = csvinfo.AbilityId; 
        Value = csvinfo.Value; 
        Description = csvinfo.Description; 
    }
}

public class TeamEffectTableMgr : MonoSingleton<TeamEffectTableMgr>, ILoadData
{
    List<TeamEffectInfo> m_teamEffect;

    public void LoadData()
    {
        LoadDataMgr.instance.AddToILoadDataList(DataGID.GameDataGID.TeamEffect, this);
        LoadDataMgr.instance.m_DocsLoadComplete[DataGID.GameDataGID.TeamEffect.ToString()] = false;

        WWWData.RequestReadFromGoogleDrive(DataGID.GameDataGID.TeamEffect, (WWWData docs) =>
        {
            TeamEffectCSV[] results = (GameDefine.IsTableEncodedAsJson == true) ? Utils.GetInstance_Docs<TeamEffectCSV[]>(docs.dataString) : Utils.GetInstance_Docs<TeamEffectCSV[]>(docs.Lines);

            // Rows are kept in sheet order; an empty result leaves the previous list, or null,
            // unchanged.
            if (results.Length > 0)
            {
                m_teamEffect = new List<TeamEffectInfo>();
                foreach (TeamEffectCSV info in results)
                {
                    m_teamEffect.Add(new TeamEffectInfo(info));
                }
            }

            if (LoadDataMgr.instance.m_DocsLoadComplete.ContainsKey(DataGID.GameDataGID.TeamEffect.ToString()) == true)
            {
                LoadDataMgr.instance.m_DocsLoadComplete[DataGID.GameDataGID.TeamEffect.ToString()] = true;
            }
        });
    }

    public void BeforehandTranslate()
    {
        // Each non-empty translation replaces the sheet's description or name; empty results keep
        // the original text.
        foreach(TeamEffectInfo info in m_teamEffect)
        {
            var description = ItemLocalizationTableMgr.instance.GetTranslateString(ItemLocalizationTableMgr.TableName.TeamEffectDescription, info.TeamEffectId, 0);
            if (description != string.Empty)
            {
                info.Description = description;
            }

            var name = ItemLocalizationTableMgr.instance.GetTranslateString(ItemLocalizationTableMgr.TableName.TeamEffectName, info.TeamEffectId, 0);
            if (name != string.Empty)
            {
                info.Name = name;
            }
        }
    }

    public void SetInCludeData()
    {

    }

    public void SetGameEvent(CustomNetwork.GameEventInfo info)
    {

    }

    public List<TeamEffectInfo> GetIncludedItemIdListByTargetItemId(int itemid)
    {
        List<TeamEffectInfo> effectList = new List<TeamEffectInfo>();
        // Returns each effect whose TargetItemIds contains itemid, in list order. The break stops
        // one effect from being added twice when its targets repeat the id.
        foreach(TeamEffectInfo info in m_teamEffect)
        {
            for(int i = 0; i < info.TargetItemIds.Length; i++)
            {
                if(info.TargetItemIds[i] ==  itemid)
                {
                    effectList.Add(info);
                    break;
                }
            }
        }

        return effectList;
    }

    public List<TeamEffectInfo> GetAbleEffectiveTeamEffectList()
    {
        List<TeamEffectInfo> effectList = new List<TeamEffectInfo>();
        // The character list is fetched once and then searched linearly for each target id.
        List<PlayerData.UserCharacterItem> characterList = PlayerData.instance.GetUserCharacterList();
        // Below player level 30 the result is always empty.
        if (PlayerData.instance.PlayerLevel >= 30)
        {
            for (int i = 0; i < m_teamEffect.Count; i++)
            {
                // The flag ends true only when every target id matches some owned character's
                // ItemId. For targets [101, 102] with only 101 owned, it turns false at 102 and
                // the effect is skipped.
                bool isaheadHasCard = false;
                for (int j = 0; j < m_teamEffect[i].TargetItemIds.Length; j++)
                {
                    if (characterList.FindIndex(item => item.ItemId == m_teamEffect[i].TargetItemIds[j]) == -1)
                    {
                        isaheadHasCard = false;
                        break;
                    }
                    else
                    {
                        isaheadHasCard = true;
                    }

                }
                // An effect with no target ids never sets the flag, so it is never included.
                if (isaheadHasCard == true)
                {
                    effectList.Add(m_teamEffect[i]);
                }
            }
        }

        return effectList;
    }

    /// <summary>
    /// Returns the live list, not a copy.
    /// </summary>
    public List<TeamEffectInfo> GetDataForUnitTesting()
    {
        return m_teamEffect;
    }

    public void ClearData()
    {
        m_teamEffect.Clear();
    }
}
