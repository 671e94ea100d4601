/*
 * Loads the sound table and groups sound names into lists by Sound_Type. The load callback hands
 * the parsed rows to SetSoundData, which walks them in order and closes a group whenever the type
 * text changes. GetSoundDataList then returns the list for one type.
 */
using System.Collections.Generic;
using RennoTro;
using ZenvoMex;

public class SoundCSV
{
    public string Type;
    public string Name;
}

public class SoundInfo
{
    public SoundTableMgr.Sound_Type Type;
    public string Name;

    public SoundInfo(SoundCSV csvinfo)
    {
        if (Utils.IsEnumParseName(typeof(SoundTableMgr.Sound_Type), csvinfo.Type) == true)
        {
            Type = (SoundTableMgr.Sound_Type)System.Enum.Parse(typeof(SoundTableMgr.Sound_Type), csvinfo.Type);
        }
        else
        {
            // Unrecognized type text maps to MAX, so such rows are grouped under MAX.
            Type = SoundTableMgr.Sound_Type.MAX;
        }

        Name = csvinfo.Name;        
    }
}

public class SoundTableMgr : MonoSingleton<SoundTableMgr>, ILoadData
{
    public enum Sound_Type
    {
        BGM = 0,
        Effect,
        UI,
        Narration,

        MAX
    };

    Dictionary<Sound_Type, List<string>> m_soundTable;

    public void LoadData()
    {
        LoadDataMgr.instance.AddToILoadDataList(DataGID.GameDataGID.Sound, this);
        LoadDataMgr.instance.m_DocsLoadComplete[DataGID.GameDataGID.Sound.ToString()] = false;

        WWWData.RequestReadFromGoogleDrive(DataGID.GameDataGID.Sound, (WWWData docs) =>
        {
            SoundCSV[] results = (GameDefine.IsTableEncodedAsJson == true) ? Utils.GetInstance_Docs<SoundCSV[]>(docs.dataString) : Utils.GetInstance_Docs<SoundCSV[]>(docs.Lines);

            if (results != null && results.Length > 0)
            {
                m_soundTable = SetSoundData(results);
            }

            if (LoadDataMgr.instance.m_DocsLoadComplete.ContainsKey(DataGID.GameDataGID.Sound.ToString()) == true)
            {
                LoadDataMgr.instance.m_DocsLoadComplete[DataGID.GameDataGID.Sound.ToString()] = true;
            }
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

    Dictionary<Sound_Type, List<string>> SetSoundData(SoundCSV[] infos)
    {
        List<string> soundNameList = new List<string>();
        Dictionary<Sound_Type, List<string>> data = new Dictionary<Sound_Type, List<string>>();

        // Needs at least one row; LoadData only calls this when results is non-empty.
        string type = infos[0].Type;

        for (int i = 0; i < infos.Length; i++)
        {
            SoundInfo info = new SoundInfo(infos[i]);

            // Formatting turns a null name into an empty string.
            soundNameList.Add(string.Format("{0}", info.Name));

            // A group ends at the last row, or when the next row's type does not contain the
            // current type text. Rows BGM a, BGM b, UI c give BGM [a, b] and UI [c]. A later run
            // of an earlier type replaces that type's list.
            if (infos.Length - 1 == i || infos[i + 1].Type.Contains(type) == false)
            {
                // The key comes from the closing row's parsed type, not from the tracked type
                // text.
                data[info.Type] = soundNameList;

                //다음 info set
                if (infos.Length > i + 1)
                {
                    soundNameList = new List<string>();
                    type = infos[i + 1].Type;
                }
            }
        }

        return data;
    }

    public List<string> GetSoundDataList(Sound_Type type)
    {
        // Returns null both before loading and for a type with no rows; otherwise it returns the
        // stored list itself, not a copy.
        if(m_soundTable == null || m_soundTable.ContainsKey(type) == false)
        {
            return null;
        }
        return m_soundTable[type];
    }

    public Dictionary<Sound_Type, List<string>> GetDataForUnitTesting()
    {
        return m_soundTable;
    }

    public void ClearData()
    {
        if (m_soundTable != null)
        {
            m_soundTable.Clear();
        }
    }

}
