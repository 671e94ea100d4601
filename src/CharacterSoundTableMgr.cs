/*
 * Loads character sound rows and groups them into one list per ItemId, keeping each item's rows in
 * sheet order. LoadData registers with LoadDataMgr, and its request callback builds the table
 * through SetCharacterSoundData. In this class, only the unit-testing getter and ClearData read
 * the table.
 */
using System.Collections.Generic;
using UnityEngine;

using RennoTro;

public class CharacterSoundTableMgr : MonoSingleton<CharacterSoundTableMgr>, ILoadData
{
    public enum ActionType
    {
        /// <summary>
        /// Jump is 0, Damaged 1, Attack 2 and None 3. None is the fallback for action names that
        /// match no member.
        /// </summary>
        Jump,
        Damaged,
        Attack,
        None,
    }

    Dictionary<int, List<CharacterSoundInfo>> m_characterSoundTable;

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
        LoadDataMgr.instance.AddToILoadDataList(DataGID.GameDataGID.CharacterSound, this);

        LoadDataMgr.instance.m_DocsLoadComplete[DataGID.GameDataGID.CharacterSound.ToString()] = false;

        WWWData.RequestReadFromGoogleDrive(555658209, (docs) =>
        {
            CharacterSoundCSV[] retInstances = !GameDefine.IsTableEncodedAsJson ? ZenvoMex.Utils.GetInstance_Docs<CharacterSoundCSV[]>(docs.Lines) : ZenvoMex.Utils.GetInstance_Docs<CharacterSoundCSV[]>(docs.dataString); 
            if (retInstances.Length > 0)
            {
                m_characterSoundTable = SetCharacterSoundData(retInstances);
            }

            if (LoadDataMgr.instance.m_DocsLoadComplete.ContainsKey(DataGID.GameDataGID.CharacterSound.ToString()))
                LoadDataMgr.instance.m_DocsLoadComplete[DataGID.GameDataGID.CharacterSound.ToString()] = true;

        }
        );
    }

    public void BeforehandTranslate()
    {
    }

    public void SetInCludeData()
    {
    }

    public void SetGameEvent(CustomNetwork.GameEventInfo info) { }

    private Dictionary<int, List<CharacterSoundInfo>> SetCharacterSoundData(CharacterSoundCSV[] infos)
    {
        List<CharacterSoundInfo> item = new List<CharacterSoundInfo>();
        Dictionary<int, List<CharacterSoundInfo>> dict = new Dictionary<int, List<CharacterSoundInfo>>();
        // Reads the first row, so infos must be non-empty; LoadData calls this only when rows
        // exist.
        int cur_Id = infos[0].ItemId;
        for (int count = 0; count < infos.Length; count++)
        {
            CharacterSoundInfo info = new CharacterSoundInfo(infos[count]);
            item.Add(info);
            // A group ends at the last row or where the next ItemId differs. For example, ItemIds
            // 5, 5, 7 give item 5 with two sounds and item 7 with one.
            if ((infos.Length - 1 == count) || (infos[count + 1].ItemId != cur_Id))
            {
                // Keyed by the ItemId itself. An id that reappears in a later, separate run
                // replaces its earlier list.
                dict[cur_Id] = item;
                if (infos.Length > count + 1)
                {
                    item = new List<CharacterSoundInfo>();
                    cur_Id = infos[count + 1].ItemId;
                }
            }
        }
        return dict;
    }

    public Dictionary<int, List<CharacterSoundInfo>> GetDataForUnitTesting()
    {
        return m_characterSoundTable;
    }

    public void ClearData()
    {
        if (m_characterSoundTable != null)
            m_characterSoundTable.Clear();
    }
}
