/*
 * Loads character equipment rows into a table keyed by ItemId, then links each row to its
 * equipment and bullet items from ItemTableMgr. LoadData fills the table in its request callback.
 * SetInCludeData must run after that, and after ItemTableMgr has loaded, for the ItemInfo
 * references to be set. GetCharacterEquipData gives null for an item id with no row.
 */
using System.Collections.Generic;
using UnityEngine;

using RennoTro;

public class CharacterEquipmentInfoTableMgr : MonoSingleton<CharacterEquipmentInfoTableMgr>, ILoadData
{
    public enum MoveType
    {
        /// <summary>
        /// None is 0. CharacterEquipmentInfo falls back to it when the MoveType text names no
        /// member.
        /// </summary>
        None = 0,
        Normal,
        Rush,
        Shift,
        Line,
    }


    Dictionary<int, CharacterEquipmentInfo> m_characterEquipmentTable;

    //###.................init
    public override void Init()
    {
    }

    public override void Quit()
    {
    }

    //###.................override
    public void LoadData()
    {
        LoadDataMgr.instance.AddToILoadDataList(DataGID.GameDataGID.CharacterEquipmentInfo, this);

        LoadDataMgr.instance.m_DocsLoadComplete[DataGID.GameDataGID.CharacterEquipmentInfo.ToString()] = false;

        WWWData.RequestReadFromGoogleDrive(1715224716, (docs) =>
        {
            CharacterEquipmentCSV[] retInstances = !GameDefine.IsTableEncodedAsJson ? ZenvoMex.Utils.GetInstance_Docs<CharacterEquipmentCSV[]>(docs.Lines) : ZenvoMex.Utils.GetInstance_Docs<CharacterEquipmentCSV[]>(docs.dataString); 
            // An empty result keeps the previous table and still sets the completion flag.
            if (retInstances.Length > 0)
            {
                m_characterEquipmentTable = new Dictionary<int, CharacterEquipmentInfo>();
                foreach (CharacterEquipmentCSV ca in retInstances)
                {
                    // Rows with the same ItemId overwrite earlier ones, so the last one wins.
                    m_characterEquipmentTable[ca.ItemId] = new CharacterEquipmentInfo(ca);
                }
            }

            if (LoadDataMgr.instance.m_DocsLoadComplete.ContainsKey(DataGID.GameDataGID.CharacterEquipmentInfo.ToString()))
                LoadDataMgr.instance.m_DocsLoadComplete[DataGID.GameDataGID.CharacterEquipmentInfo.ToString()] = true;

        }
        );
    }

    public void BeforehandTranslate()
    {
    }

    //자기 TableMgr을 제외해 상호참조 데이타 저장.
    public void SetInCludeData()
    {
        foreach (CharacterEquipmentInfo info in m_characterEquipmentTable.Values)
        {
            // Stores whatever ItemTableMgr returns for each id, without checking it.
            ItemInfo item = ItemTableMgr.instance.GetItemData(info.EquipmentItemId);
            info.EquipmentItemInfo = item;
            ItemInfo bullet = ItemTableMgr.instance.GetItemData(info.BulletItemId);
            info.BulletItemInfo = bullet;
        }
    }

    public void SetGameEvent(CustomNetwork.GameEventInfo info) { }

    public CharacterEquipmentInfo GetCharacterEquipData(int itemid)
    {
        if (!m_characterEquipmentTable.ContainsKey(itemid))
        {
            return null;
        }
        return m_characterEquipmentTable[itemid];
    }

    public Dictionary<int, CharacterEquipmentInfo> GetDataForUnitTesting()
    {
        return m_characterEquipmentTable;
    }

    public void ClearData()
    {
        m_characterEquipmentTable.Clear();
    }
}
