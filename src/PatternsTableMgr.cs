/*
 * Loads platform pattern tables and mode-setting tables into two dictionaries and answers lookups
 * from gameplay code. LoadData registers each table with LoadDataMgr, marks it pending and
 * requests it by id. The request callback parses the rows, stores them and marks the table
 * complete. SetPatternData groups pattern rows into named blocks. Setting rows become per-name
 * info objects whose portal ranges end where the next row starts. Lookups pick blocks at random by
 * name and episode, or find the setting whose range holds a portal entry count. They index the
 * stores directly, so the callbacks must have run first; ClearData empties both stores.
 */
using UnityEngine;

using RennoTro;
using ZenvoMex;
using DataGID;

using System;
using System.Collections.Generic;
using System.Text;

public class PatternsTableMgr : RennoTro.MonoSingleton<PatternsTableMgr>, ILoadData
{
    /// <summary>
    /// Table kinds. checkPatternType folds TutorialPattern and the five mode kinds from
    /// EnemyPattern onward into other keys. None marks the end of the LoadData loop, so any new
    /// kind must go before it.
    /// </summary>
    public enum PatternType
    {
        TutorialPattern,
        Pattern1,
        Pattern2,
        Pattern3,
        Pattern4,
        Pattern5,
        Pattern6,
        Pattern7,
        Pattern8,
        Pattern9,
        ModePattern,
        EnemyPattern,
        ChasePattern,
        RushPattern,
        WaterPattern,
        CoinPattern,
        None
    }

    /// <summary>
    /// Setting table kinds, one per mode; None ends the LoadData loop, so any new kind must go
    /// before it.
    /// </summary>
    public enum PatternModeSettingType
    {
        EnemyPatternSetting,
        ChasePatternSetting,
        RushPatternSetting,
        WaterPatternSetting,
        CoinPatternSetting,
        None
    }

    private bool completeEffectiveness = false;

    /// <summary>
    /// Loaded pattern blocks, keyed first by folded table kind and then by block name. Each name
    /// holds every block loaded under it, and unnamed blocks share the empty-string key.
    /// </summary>
    private Dictionary<PatternType, Dictionary<string, List<PlatformPatternInfo>>> m_inGamepattern =
        new Dictionary<PatternType, Dictionary<string, List<PlatformPatternInfo>>>();

    /// <summary>
    /// Setting info for each mode kind, keyed by the row's name column; each load replaces the
    /// whole inner dictionary for its kind.
    /// </summary>
    private Dictionary<PatternModeSettingType, Dictionary<string, PatternSettingInfo>> m_inGamepatternSetting =
        new Dictionary<PatternModeSettingType, Dictionary<string, PatternSettingInfo>>();

    // 변경되어졌으면 다시 변경..
    private PatternType checkPatternType(PatternType type)
    {
        // Maps a loaded kind to its storage key: tutorial rows merge into Pattern1 and every mode
        // kind into ModePattern, so those tables share one dictionary.
        if (type == PatternType.TutorialPattern)
        {
            type = PatternType.Pattern1;
        }
        else if (type == PatternType.EnemyPattern
            || type == PatternType.ChasePattern
            || type == PatternType.RushPattern
            || type == PatternType.WaterPattern
            || type == PatternType.CoinPattern)
        {
            type = PatternType.ModePattern;
        }

        return type;
    }

    /// <summary>
    /// Decides whether LoadData requests a table. Pattern6 and Pattern7 need a client version of at
    /// least Client_V4_3, and CoinPattern, Pattern8 and Pattern9 need at least 4. ModePattern is
    /// never requested, because it is only filled by the folded mode tables.
    /// </summary>
    private bool checkReadPattern(PatternType type)
    {
        if (type == PatternType.Pattern6 || type == PatternType.Pattern7)
        {
            if (GameDefine.Version_Client < TangentDefineEnum.ClientVersion.Client_V4_3) return false;
        }

        if (type == PatternType.CoinPattern || type == PatternType.Pattern8 || type == PatternType.Pattern9)
        {
            if (GameDefine.Version_Client < 4) return false;
        }

        if (type == PatternType.ModePattern) return false;

        return true;
    }

    /// <summary>
    /// Only the coin setting table is gated, with the same version check as CoinPattern; every
    /// other setting kind is read.
    /// </summary>
    private bool checkReadSettingData(PatternModeSettingType type)
    {
        if (type == PatternModeSettingType.CoinPatternSetting)
        {
            if (GameDefine.Version_Client < 4) return false;
        }

        return true;
    }

    /// <summary>
    /// Walks every kind before None. A kind is loaded only if it passes the version check and its
    /// name also exists in GameDataGID; kinds without such a name are skipped without any message.
    /// </summary>
    public void LoadData()
    {
        for (PatternType type = PatternType.TutorialPattern;
            type < PatternType.None;
            ++type)
        {
            bool check = checkReadPattern(type);
            if (check == false) continue;

            if (Utils.IsEnumParseName(typeof(GameDataGID), type.ToString()))
            {
                // This id serves as the request id, and its name serves as the completion key.
                GameDataGID id = (GameDataGID)Enum.Parse(typeof(GameDataGID), type.ToString());

                MonoSingleton<LoadDataMgr>.instance.AddToILoadDataList(id, this);

                // Set to false before the request so LoadDataMgr sees the table as pending until
                // the callback sets it to true.
                MonoSingleton<LoadDataMgr>.instance.m_DocsLoadComplete[id.ToString()] = false;

                WWWData.RequestReadFromGoogleDrive((int)id, (WWWData docs) =>
                    {
                        // Converts the id back by name, so GameDataGID and PatternType names must
                        // match exactly. It is then folded to the storage key; for example,
                        // EnemyPattern becomes ModePattern.
                        PatternType patternType = (PatternType)Enum.Parse(typeof(PatternType), id.ToString());
                        patternType = checkPatternType(patternType);

                        // The same row type is read either from the raw string or from the split
                        // lines, depending on the global table-encoding flag.
                        PatternRowInfo[] infos =
                            GameDefine.IsTableEncodedAsJson == true ?
                                    Utils.GetInstance_Docs<PatternRowInfo[]>(docs.dataString) :
                                    Utils.GetInstance_Docs<PatternRowInfo[]>(docs.Lines);

                        // An empty table adds nothing but is still marked complete below.
                        if (infos.Length > 0)
                        {
                            Dictionary<string, List<PlatformPatternInfo>> list = SetPatternData(infos);

                            // This merges rather than replaces, so the tutorial table and
                            // Pattern1, or several mode tables, all land in one dictionary. When
                            // two of them share a block name, whichever callback runs later
                            // overwrites that name's list.
                            if (m_inGamepattern.ContainsKey(patternType) == false)
                            {
                                m_inGamepattern[patternType] = new Dictionary<string, List<PlatformPatternInfo>>();
                            }

                            Dictionary<string, List<PlatformPatternInfo>>.Enumerator iter =
                                list.GetEnumerator();

                            while (iter.MoveNext())
                            {
                                m_inGamepattern[patternType][iter.Current.Key] = iter.Current.Value;
                            }
                        }

                        // Only flips an entry that still exists, so a key removed while the
                        // request was pending is not added back.
                        if (MonoSingleton<LoadDataMgr>.instance.m_DocsLoadComplete.ContainsKey(id.ToString())) {
                            MonoSingleton<LoadDataMgr>.instance.m_DocsLoadComplete[id.ToString()] = true;
                        }
                    });
            }
        }

        // Setting tables go through the same register, mark and request steps, but each callback
        // replaces the stored dictionary for its kind instead of merging.
        for (PatternModeSettingType type = PatternModeSettingType.EnemyPatternSetting;
            type < PatternModeSettingType.None;
            ++type)
        {
            bool check = checkReadSettingData(type);
            if (check == false) continue;

            if (Utils.IsEnumParseName(typeof(GameDataGID), type.ToString()))
            {
                GameDataGID id = (GameDataGID)Enum.Parse(typeof(GameDataGID), type.ToString());

                MonoSingleton<LoadDataMgr>.instance.AddToILoadDataList(id, this);

                MonoSingleton<LoadDataMgr>.instance.m_DocsLoadComplete[id.ToString()] = false;

                WWWData.RequestReadFromGoogleDrive((int)id, (WWWData docs) =>
                {
                    // Relies on each setting kind's name matching its GameDataGID name.
                    // GetPatternSettingDataToArray types the rows for the kind, and
                    // SetPatternSettingData turns them into info objects.
                    PatternModeSettingType patternModeType = (PatternModeSettingType)Enum.Parse(typeof(PatternModeSettingType), id.ToString());

                    SetPatternSettingData(patternModeType, GetPatternSettingDataToArray(patternModeType, docs));

                    if (MonoSingleton<LoadDataMgr>.instance.m_DocsLoadComplete.ContainsKey(id.ToString()))
                    {
                        MonoSingleton<LoadDataMgr>.instance.m_DocsLoadComplete[id.ToString()] = true;
                    }
                });
            }
        }
    }

    public void BeforehandTranslate()
    {
    }

    public void SetInCludeData()
    {
    }

    /// <summary>
    /// Builds one error log for a set of blocks. Every non-empty path and item-path column of every
    /// row is checked against the item table. The log is written only if the builder grew past the
    /// header length, meaning at least one message was added.
    /// </summary>
    private void CheckEffectivenessPatternData(string patternname, Dictionary<string, List<PlatformPatternInfo>> data)
    {
        StringBuilder outputLog = new StringBuilder();
        outputLog.AppendFormat("Pattern {0}\n", patternname);

        int length = outputLog.Length;

        Dictionary<string, List<PlatformPatternInfo>>.Enumerator iter =
            data.GetEnumerator();

        while (iter.MoveNext())
        {
            List<PlatformPatternInfo> patternInfos = iter.Current.Value;

            for (int i = 0; i < patternInfos.Count; ++i)
            {
                // Null blocks are skipped; the rows inside a block are not null-checked.
                if (patternInfos[i] == null)
                    continue;

                for (int n = 0; n < patternInfos[i].rows.Length; ++n)
                {
                    int lineNumber = patternInfos[i].rows[n].lineNo;

                    if (string.IsNullOrEmpty(patternInfos[i].rows[n].path0) == false)
                    {
                        outputLog.Append(checkEffectivenessPatternName(lineNumber, "path0", patternInfos[i].rows[n].path0));
                    }

                    if (string.IsNullOrEmpty(patternInfos[i].rows[n].path1) == false)
                    {
                        outputLog.Append(checkEffectivenessPatternName(lineNumber, "path1", patternInfos[i].rows[n].path1));
                    }

                    if (string.IsNullOrEmpty(patternInfos[i].rows[n].path2) == false)
                    {
                        outputLog.Append(checkEffectivenessPatternName(lineNumber, "path2", patternInfos[i].rows[n].path2));
                    }

                    if (string.IsNullOrEmpty(patternInfos[i].rows[n].itempath0) == false)
                    {
                        outputLog.Append(checkEffectivenessPatternName(lineNumber, "itempath0", patternInfos[i].rows[n].itempath0));
                    }

                    if (string.IsNullOrEmpty(patternInfos[i].rows[n].itempath1) == false)
                    {
                        outputLog.Append(checkEffectivenessPatternName(lineNumber, "itempath1", patternInfos[i].rows[n].itempath1));
                    }

                    if (string.IsNullOrEmpty(patternInfos[i].rows[n].itempath2) == false)
                    {
                        outputLog.Append(checkEffectivenessPatternName(lineNumber, "itempath2", patternInfos[i].rows[n].itempath2));
                    }
                }
            }
        }

        if (outputLog.Length > length)
            CLog.LogError(outputLog.ToString());
    }

    /// <summary>
    /// Strips quotes, splits the cell on commas, and checks each name other than "Empty" with
    /// ItemTableMgr. For example, "A,Empty,B" checks A and B. The result is an empty string when
    /// every name is found, otherwise one message naming the column, the row number and the whole
    /// cell. Several unknown names still yield one message, because result is overwritten each
    /// time.
    /// </summary>
    private string checkEffectivenessPatternName(int number, string pathline, string name)
    {
        string result = string.Empty;

        string[] strArray = null;
        if (name != null)
        {
            name = name.Replace("\"", string.Empty);
            strArray = name.Split(',');
        }

        if (strArray != null)
        {
            for (int i = 0; i < strArray.Length; ++i)
            {
                if (strArray[i] == "Empty") continue;

                ItemInfo item = MonoSingleton<ItemTableMgr>.instance.GetItemInfoByPrefabName(strArray[i]);
                if (item == null)
                {
                    result = string.Format("Disaccord pattern Name : {0}, Num : {1}, Name : {2}\n", pathline, number, name);
                }
            }
        }

        return result;
    }

    public void SetGameEvent(CustomNetwork.GameEventInfo info)
    {
    }

    /// <summary>
    /// Groups rows into blocks. A row whose path0 is "Name" sets the pending name from path1, an
    /// "E" row closes the rows collected since the last close, and any other row is collected. For
    /// example, Name/A, r1, r2, E, r3, E gives key "A" with one block of r1 and r2, and key "" with
    /// a block labelled noname_1 holding r3. Rows after the last "E" are dropped.
    /// </summary>
    private Dictionary<string, List<PlatformPatternInfo>> SetPatternData(PatternRowInfo[] infos)
    {
        List<PatternRowInfo> lineInfos = new List<PatternRowInfo>();

        Dictionary<string, List<PlatformPatternInfo>> patterns =
            new Dictionary<string, List<PlatformPatternInfo>>();

        string patterName = string.Empty;

        int noneNameCount = 0;

        for (int i = 0; i < infos.Length; ++i)
        {
            PatternRowInfo info = infos[i];
            // Every row, marker rows included, is numbered by its array index plus 2, so the first
            // row gets 2; the checker prints this number.
            info.lineNo = i + 2;

            if (info.path0 == "Name")
            {
                patterName = info.path1; //패턴 이름 반환
            }
            else if (info.path0 == "E")
            {
                // An "E" with no collected rows does nothing, so the pending name carries over to
                // the next block.
                if (lineInfos.Count > 0)
                {
                    PlatformPatternInfo platformPatternInfo = new PlatformPatternInfo();
                    // The noname_N label is stored only on the block, and the counter restarts for
                    // each call. The dictionary key below is still the empty string, which
                    // GetRandomNormalPattern looks up.
                    platformPatternInfo.name = (patterName == string.Empty) ? string.Format("noname_{0}", ++noneNameCount) : patterName;
                    platformPatternInfo.rows = lineInfos.ToArray();

                    lineInfos.Clear();

                    if (patterns.ContainsKey(patterName) == false)
                    {
                        patterns[patterName] = new List<PlatformPatternInfo>();
                    }

                    patterns[patterName].Add(platformPatternInfo);

                    // Reset so that a block without its own Name row is filed as unnamed instead
                    // of reusing the previous name.
                    patterName = string.Empty;
                }
            }
            else
            {
                lineInfos.Add(info);
            }
        }

        return patterns;
    }
    /// <summary>
    /// Picks the row class for each setting kind and reads it with the same JSON-or-lines switch as
    /// LoadData; a kind with no case yields null.
    /// </summary>
    private PatternSettingCSV[] GetPatternSettingDataToArray(PatternModeSettingType type, WWWData docs)
    {
        switch (type)
        {
            case PatternModeSettingType.EnemyPatternSetting:
                return
                     GameDefine.IsTableEncodedAsJson == true ?
                        Utils.GetInstance_Docs<EnemyPatternSettingCSV[]>(docs.dataString) :
                        Utils.GetInstance_Docs<EnemyPatternSettingCSV[]>(docs.Lines);

            case PatternModeSettingType.ChasePatternSetting:
                return
                    GameDefine.IsTableEncodedAsJson == true ?
                        Utils.GetInstance_Docs<ChasePatternSettingCSV[]>(docs.dataString) :
                        Utils.GetInstance_Docs<ChasePatternSettingCSV[]>(docs.Lines);

            case PatternModeSettingType.RushPatternSetting:
                return
                    GameDefine.IsTableEncodedAsJson == true ?
                        Utils.GetInstance_Docs<RushPatternSettingCSV[]>(docs.dataString) :
                        Utils.GetInstance_Docs<RushPatternSettingCSV[]>(docs.Lines);

            case PatternModeSettingType.WaterPatternSetting:
                return
                     GameDefine.IsTableEncodedAsJson == true ?
                         Utils.GetInstance_Docs<WaterPatternSettingCSV[]>(docs.dataString) :
                         Utils.GetInstance_Docs<WaterPatternSettingCSV[]>(docs.Lines);

            case PatternModeSettingType.CoinPatternSetting:
                return
                    GameDefine.IsTableEncodedAsJson == true ?
                        Utils.GetInstance_Docs<CoinPatternSettingCSV[]>(docs.dataString) :
                        Utils.GetInstance_Docs<CoinPatternSettingCSV[]>(docs.Lines);

        }

        return null;
    }

    /// <summary>
    /// The empty dictionary created first is replaced by the matching case for each of the five
    /// kinds, so a reload discards their old entries. Only a kind with no case, such as None, keeps
    /// the empty one.
    /// </summary>
    private void SetPatternSettingData(PatternModeSettingType type, PatternSettingCSV[] infos)
    {
        if (m_inGamepatternSetting.ContainsKey(type) == false)
            m_inGamepatternSetting[type] = new Dictionary<string, PatternSettingInfo>();

        switch (type)
        {
            case PatternModeSettingType.EnemyPatternSetting:
                m_inGamepatternSetting[type] = SetEnemyPatternData(infos);
                break;
            case PatternModeSettingType.ChasePatternSetting:
                m_inGamepatternSetting[type] = SetChasePatternData(infos);
                break;
            case PatternModeSettingType.RushPatternSetting:
                m_inGamepatternSetting[type] = SetRushPatternData(infos);
                break;
            case PatternModeSettingType.WaterPatternSetting:
                m_inGamepatternSetting[type] = SetWaterPatternData(infos);
                break;
            case PatternModeSettingType.CoinPatternSetting:
                m_inGamepatternSetting[type] = SetCoinPatternData(infos);
                break;
        }
    }

    /// <summary>
    /// Each row's end number is the next row's start minus one, and a row whose name contains "End"
    /// is open-ended at 999999. For example, starts of 1 and 11 followed by an End row at 21 give
    /// ranges 1–10, 11–20 and 21–999999. Any row without "End" in its name needs a following row,
    /// because infos[x + 1] is read.
    /// </summary>
    private Dictionary<string, PatternSettingInfo> SetEnemyPatternData(PatternSettingCSV[] infos)
    {
        Dictionary<string, PatternSettingInfo> tableData = new Dictionary<string, PatternSettingInfo>();

        for (int x = 0; x < infos.Length; ++x)
        {
            EnemyPatternSettingInfo hInfo = new EnemyPatternSettingInfo();
            EnemyPatternSettingCSV Jsoninfo = (EnemyPatternSettingCSV)infos[x];

            hInfo.type = PatternModeSettingType.EnemyPatternSetting;

            hInfo.Name = Jsoninfo.PatternName;
            hInfo.EnterPortalStartNumber = Jsoninfo.EnterPortalNumber;
            hInfo.EndWaveNumber = Jsoninfo.EndWaveNumber;

            hInfo.MinLevelIncrease = Jsoninfo.MinLevelIncrease;
            hInfo.MaxLevelIncrease = Jsoninfo.MaxLevelIncrease;

            if (Jsoninfo.PatternName.Contains("End"))
            {
                hInfo.EnterPortalEndNumber = 999999;
            }
            else
            {
                EnemyPatternSettingCSV Jsoninfo2 = (EnemyPatternSettingCSV)infos[x + 1];
                hInfo.EnterPortalEndNumber = Jsoninfo2.EnterPortalNumber - 1;
            }

            // Keyed by name, so a repeated name keeps only its last row.
            tableData[Jsoninfo.PatternName] = hInfo;
        }

        return tableData;
    }

    /// <summary>
    /// Uses the same range rule as the enemy table. Monster speed, attack speed and chase time are
    /// stored in hundredths, so 150 becomes 1.5 after scaling and rounding to two places.
    /// </summary>
    private Dictionary<string, PatternSettingInfo> SetChasePatternData(PatternSettingCSV[] infos)
    {
        Dictionary<string, PatternSettingInfo> tableData = new Dictionary<string, PatternSettingInfo>();

        for (int x = 0; x < infos.Length; ++x)
        {
            ChasePatternSettingInfo hInfo = new ChasePatternSettingInfo();
            ChasePatternSettingCSV Jsoninfo = (ChasePatternSettingCSV)infos[x];

            hInfo.type = PatternModeSettingType.ChasePatternSetting;

            hInfo.Name = Jsoninfo.ChaseName;
            hInfo.EnterPortalStartNumber = Jsoninfo.EnterPortalNumber;
            hInfo.IncreaseMonsterSpeed = Utils.RoundValue(Jsoninfo.IncreaseMonsterSpeed * 0.01f, 2);
            hInfo.IncreaseATKSpeed = Utils.RoundValue(Jsoninfo.IncreaseATKSpeed * 0.01f,2); 
            hInfo.ChaseTime = Utils.RoundValue(Jsoninfo.ChaseTime * 0.01f, 2);
            hInfo.ChaseStartPosition = Jsoninfo.ChaseStartPosition;
            hInfo.ChaseEndPosition = Jsoninfo.ChaseEndPosition;

            if (Jsoninfo.ChaseName.Contains("End"))
            {
                hInfo.EnterPortalEndNumber = 999999;
            }
            else
            {
                ChasePatternSettingCSV Jsoninfo2 = (ChasePatternSettingCSV)infos[x + 1];
                hInfo.EnterPortalEndNumber = Jsoninfo2.EnterPortalNumber - 1;
            }

            tableData[Jsoninfo.ChaseName] = hInfo;
        }

        return tableData;
    }
    /// <summary>
    /// Uses the same range rule as the enemy table. Rush time and both speed columns are in
    /// hundredths; for example, 125 becomes 1.25.
    /// </summary>
    private Dictionary<string, PatternSettingInfo> SetRushPatternData(PatternSettingCSV[] infos)
    {
        Dictionary<string, PatternSettingInfo> tableData = new Dictionary<string, PatternSettingInfo>();

        for (int x = 0; x < infos.Length; ++x)
        {
            RushPatternSettingInfo hInfo = new RushPatternSettingInfo();
            RushPatternSettingCSV Jsoninfo = (RushPatternSettingCSV)infos[x];

            hInfo.type = PatternModeSettingType.RushPatternSetting;

            hInfo.Name = Jsoninfo.RushName;
            hInfo.EnterPortalStartNumber = Jsoninfo.EnterPortalNumber;
            hInfo.RushTime = Utils.RoundValue(Jsoninfo.RushTime * 0.01f, 2);
            hInfo.IncreaseObjSpeed = Utils.RoundValue(Jsoninfo.IncreaseObjSpeed * 0.01f, 2);
            hInfo.IncreaseSpeed = Utils.RoundValue(Jsoninfo.IncreaseSpeed * 0.01f, 2);
            
            if (Jsoninfo.RushName.Contains("End"))
            {
                hInfo.EnterPortalEndNumber = 999999;
            }
            else
            {
                RushPatternSettingCSV Jsoninfo2 = (RushPatternSettingCSV)infos[x + 1];
                hInfo.EnterPortalEndNumber = Jsoninfo2.EnterPortalNumber - 1;
            }

            tableData[Jsoninfo.RushName] = hInfo;
        }

        return tableData;
    }
    /// <summary>
    /// Uses the same range rule as the enemy table. Time, speed, object speed and damage percent
    /// are scaled by 0.01 and rounded to two places; for example, 20 becomes 0.2.
    /// </summary>
    private Dictionary<string, PatternSettingInfo> SetWaterPatternData(PatternSettingCSV[] infos)
    {
        Dictionary<string, PatternSettingInfo> tableData = new Dictionary<string, PatternSettingInfo>();

        for (int x = 0; x < infos.Length; ++x)
        {
            WaterPatternSettingInfo hInfo = new WaterPatternSettingInfo();
            WaterPatternSettingCSV Jsoninfo = (WaterPatternSettingCSV)infos[x];

            hInfo.type = PatternModeSettingType.WaterPatternSetting;

            hInfo.Name = Jsoninfo.WaterName;
            hInfo.EnterPortalStartNumber = Jsoninfo.EnterPortalNumber;
            hInfo.WaterTime = Utils.RoundValue(Jsoninfo.WaterTime * 0.01f, 2);
            hInfo.IncreaseSpeed = Utils.RoundValue(Jsoninfo.IncreaseSpeed * 0.01f, 2);
            hInfo.IncreaseObjSpeed = Utils.RoundValue(Jsoninfo.IncreaseObjSpeed * 0.01f, 2);
            hInfo.IncreaseDamagePercent = Utils.RoundValue(Jsoninfo.IncreaseDamagePercent * 0.01f, 2);

            if (Jsoninfo.WaterName.Contains("End"))
            {
                hInfo.EnterPortalEndNumber = 999999;
            }
            else
            {
                WaterPatternSettingCSV Jsoninfo2 = (WaterPatternSettingCSV)infos[x + 1];
                hInfo.EnterPortalEndNumber = Jsoninfo2.EnterPortalNumber - 1;
            }

            tableData[Jsoninfo.WaterName] = hInfo;
        }

        return tableData;
    }
    /// <summary>
    /// Coin rows have no portal ranges; GetCoinSettingData finds them later by EpisodeId. Only
    /// PlayTime and IncreaseSpeed are scaled by 0.01, and the ratio, bonus and percent columns are
    /// kept as read.
    /// </summary>
    private Dictionary<string, PatternSettingInfo> SetCoinPatternData(PatternSettingCSV[] infos)
    {
        Dictionary<string, PatternSettingInfo> tableData = new Dictionary<string, PatternSettingInfo>();

        for (int x = 0; x < infos.Length; ++x)
        {
            CoinPatternSettingInfo hInfo = new CoinPatternSettingInfo();
            CoinPatternSettingCSV Jsoninfo = (CoinPatternSettingCSV)infos[x];

            hInfo.type = PatternModeSettingType.CoinPatternSetting;

            hInfo.Name = Jsoninfo.GoldName;
            hInfo.EpisodeId = Jsoninfo.EpisodeId;
            hInfo.PlayTime = Utils.RoundValue(Jsoninfo.PlayTime * 0.01f, 2);
            hInfo.IncreaseSpeed = Utils.RoundValue(Jsoninfo.IncreaseSpeed * 0.01f, 2);
            hInfo.GoldbaseSpeedRatio = Jsoninfo.GoldbaseSpeedRatio;
            hInfo.GoldfinalSpeedRatio = Jsoninfo.GoldfinalSpeedRatio;
            hInfo.GoldspeedIncreasePerDistance = Jsoninfo.GoldspeedIncreasePerDistance;
            hInfo.ClearBonusValue = Jsoninfo.ClearBonusValue;
            hInfo.UseAblePercent = Jsoninfo.UseAblePercent;

            tableData[Jsoninfo.GoldName] = hInfo;
        }

        return tableData;
    }
    /// <summary>
    /// With a positive UseAblePercent, the bonus is a rate in ten-thousandths, rounded to two
    /// places. A ClearBonusValue of 1500 gives 0.15, so 200 coins return 30; 1234 rounds to 0.12.
    /// Otherwise ClearBonusValue is returned as a flat amount. With no coin setting for the current
    /// episode, the result is 0.
    /// </summary>
    public int CalcClearGoldMapCoin(int coin)
    {
        CoinPatternSettingInfo info = GetCoinSettingData(PlayerData.instance.CurEpisodeID);
        if(info != null)
        {
            if(info.UseAblePercent > 0)
            {
                return (int)((float)coin*Utils.RoundValue(info.ClearBonusValue * 0.0001f, 2));
            }
            else
            {
                return (int)info.ClearBonusValue;
            }
        }

        return 0;
    }

    /// <summary>
    /// Chooses uniformly among the unnamed blocks (key "") of the table resolved for the current
    /// episode id. Random.Range with int bounds excludes the upper bound, so every index from 0 to
    /// Count-1 can be chosen. Logs an error and returns null when the table has no unnamed blocks.
    /// </summary>
    public PatternRowInfo[] GetRandomNormalPattern()
    {
        Dictionary<string, List<PlatformPatternInfo>> pitterns = GetInGamePatterns(PlayerData.instance.CurEpisodeID);
        if (pitterns.ContainsKey(string.Empty) == false)
        {
            CLog.LogError("Not Found Pattern Name : \"\"");
            return null;
        }

        List<PlatformPatternInfo> infos = pitterns[string.Empty];

        return infos[UnityEngine.Random.Range(0, infos.Count)].rows;
    }

    /// <summary>
    /// Picks one block at random from the named list. The list comes from the shared mode table
    /// when mode is true, or from the stage's table otherwise; returns null if the name is absent.
    /// </summary>
    public PatternRowInfo[] GetPattern(string name, int stageid, bool mode = false)
    {
        List<PlatformPatternInfo> list = (mode == true) ? GetModePatternList(name) : GetPatternList(stageid, name);
        if(list != null)
        {
            return list[UnityEngine.Random.Range(0, list.Count)].rows;
        }
        return null;
    }

    /// <summary>
    /// Like GetPattern, but avoids returning the same block twice in a row; previous carries the
    /// last index in and the new index out. With a single block, index 0 is returned and previous
    /// is left unchanged.
    /// </summary>
    public PatternRowInfo[] GetOtherPattern(string name, int stageid, ref int previous, bool mode = false)
    {
        List<PlatformPatternInfo> list = (mode == true) ? GetModePatternList(name) : GetPatternList(stageid, name);
        if (list != null)
        {
            if (list.Count > 1)
            {
                // An offset of 1 to Count-1 is added before the modulo, so the result differs from
                // any previous value in 0..Count-1. With 3 blocks, previous 2 and offset 2, the
                // new index is (2+2)%3 = 1.
                previous = (UnityEngine.Random.Range(1, list.Count)+previous)%list.Count;
                return list[previous].rows;
            }
            else
            {
               return list[0].rows;
            }
        }
        return null;
    }

    // Episode
    private List<PlatformPatternInfo> GetPatternList(int stageid, string name)
    {
        // Resolves the table through GetInGamePatterns, so a stage id without stage info falls
        // back to the current episode.
        Dictionary<string, List<PlatformPatternInfo>> patternList = GetInGamePatterns(stageid);
        if (patternList.ContainsKey(name) == true)
        {
            return patternList[name];
        }
        return null;
    }

    // Mode Pattern
    private List<PlatformPatternInfo> GetModePatternList(string name)
    {
        // Indexes ModePattern directly, so at least one mode table must have stored rows before
        // this is called.
        if (m_inGamepattern[PatternType.ModePattern].ContainsKey(name) == true)
        {
            return m_inGamepattern[PatternType.ModePattern][name];
        }
        return null;
    }

    // MODE PATTERN //
    /// <summary>
    /// Pattern Mode Setting Data 를 반환합니다 .
    /// </summary>
    /// <param name="type">type 모드에 대한 패턴 타입</param>
    /// <param name="enterPortalNumber">userId의 Portal로 들어간 횟수</param>
    /// <param name="large">보스전(큰거) 인지 아닌지 결정</param>
    public PatternSettingInfo GetSettingData(PatternModeSettingType type, int enterPortalNumber, bool large)
    {
        // Returns the first entry, in dictionary order, that passes three tests. Its name must
        // contain the current episode id's decimal text as a substring, its type must match, and
        // its inclusive portal range must hold enterPortalNumber. When large is true, only names
        // containing "_Big" qualify; when false, "_Big" entries are still accepted. Returns null
        // if nothing matches.
        Dictionary<string, PatternSettingInfo>.Enumerator iter = m_inGamepatternSetting[type].GetEnumerator();

        while (iter.MoveNext())
        {
            PatternSettingInfo datainfo = iter.Current.Value;

		    if (datainfo.Name.Contains(PlayerData.instance.CurEpisodeID.ToString()) == false)
                continue;

            if (datainfo.type != type)
                continue;

            // Both bounds are inclusive: for a range of 11 to 20, counts of 11 and 20 match, but
            // 21 does not.
            if (enterPortalNumber >= datainfo.EnterPortalStartNumber && enterPortalNumber <= datainfo.EnterPortalEndNumber)
            {
                if (large == true && datainfo.Name.Contains("_Big") == false)
                    continue;

                return datainfo;
            }
        }

        return null;
    }
    /// <summary>
    /// name is overwritten only on a match; otherwise it keeps whatever the caller passed in.
    /// </summary>
    public void SetPatternData(PatternModeSettingType type, int enterPortalNumber, bool large, ref string name)
    {
        PatternSettingInfo data = GetSettingData(type, enterPortalNumber, large);
        if (data != null)
        {
            name = data.Name;
        }

        return;
    }
    /// <summary>
    /// name is set only when a coin setting exists for episodeId.
    /// </summary>
    public void SetCoinPatternData(int episodeId, ref string name)
    {
        CoinPatternSettingInfo data = GetCoinSettingData(episodeId);
        if (data != null)
        {
            name = data.Name;
        }
    }
    /// <summary>
    /// On a match, writes the name and EndWaveNumber minus one, so 5 becomes 4; otherwise both ref
    /// values stay unchanged. The cast holds because the enemy table is filled only by the array
    /// overload of SetEnemyPatternData.
    /// </summary>
    public void SetEnemyPatternData(int enterPortalNumber, bool large, ref string name, ref int waveNumber)
    {
        EnemyPatternSettingInfo data = (EnemyPatternSettingInfo)GetSettingData(PatternModeSettingType.EnemyPatternSetting, enterPortalNumber, large);
        if (data != null)
        {
            name = data.Name;
            waveNumber = data.EndWaveNumber - 1;
        }

        return;
    }
    /// <summary>
    /// Never returns null on a miss: it falls back to the "EndWave" or "EndWave_Big" row, so that
    /// row must be in the table or the lookup throws.
    /// </summary>
    public EnemyPatternSettingInfo GetEnemySettingData(int enterPortalNumber, bool large)
    {
        PatternSettingInfo data = GetSettingData(PatternModeSettingType.EnemyPatternSetting, enterPortalNumber, large);
        if (data == null)
        {
            return (EnemyPatternSettingInfo)m_inGamepatternSetting[PatternModeSettingType.EnemyPatternSetting][large == true ? "EndWave_Big" : "EndWave"];
        }
        return (EnemyPatternSettingInfo)data;
    }
    /// <summary>
    /// Uses the same fallback as GetEnemySettingData, with the EndChaseWave rows, which must exist.
    /// </summary>
    public ChasePatternSettingInfo GetChaseSettingData(int enterPortalNumber, bool large)
    {
        PatternSettingInfo data = GetSettingData(PatternModeSettingType.ChasePatternSetting, enterPortalNumber, large);
        if (data == null)
        {
            return (ChasePatternSettingInfo)m_inGamepatternSetting[PatternModeSettingType.ChasePatternSetting][large == true ? "EndChaseWave_Big" : "EndChaseWave"];
        }
        return (ChasePatternSettingInfo)data;
    }
    /// <summary>
    /// Uses the same fallback as GetEnemySettingData, with the EndRushWave rows, which must exist.
    /// </summary>
    public RushPatternSettingInfo GetRushSettingData(int enterPortalNumber, bool large)
    {
        PatternSettingInfo data = GetSettingData(PatternModeSettingType.RushPatternSetting, enterPortalNumber, large);
        if (data == null)
        {
            return (RushPatternSettingInfo)m_inGamepatternSetting[PatternModeSettingType.RushPatternSetting][large == true ? "EndRushWave_Big" : "EndRushWave"];
        }
        return (RushPatternSettingInfo)data;
    }
    /// <summary>
    /// Uses the same fallback as GetEnemySettingData, with the EndWaterWave rows, which must exist.
    /// </summary>
    public WaterPatternSettingInfo GetWaterSettingData(int enterPortalNumber, bool large)
    {
        PatternSettingInfo data = GetSettingData(PatternModeSettingType.WaterPatternSetting, enterPortalNumber, large);
        if (data == null)
        {
            return (WaterPatternSettingInfo)m_inGamepatternSetting[PatternModeSettingType.WaterPatternSetting][large == true ? "EndWaterWave_Big" : "EndWaterWave"];
        }
        return (WaterPatternSettingInfo)data;
    }
    /// <summary>
    /// Linear scan that returns the first coin setting, in dictionary order, whose EpisodeId equals
    /// episodeId, or null if none does. The coin table must have been stored, which happens only
    /// when its version check passed.
    /// </summary>
    public CoinPatternSettingInfo GetCoinSettingData(int episodeId)
    {
        Dictionary<string, PatternSettingInfo>.Enumerator iter = m_inGamepatternSetting[PatternModeSettingType.CoinPatternSetting].GetEnumerator();

        while (iter.MoveNext())
        {
            CoinPatternSettingInfo info = (CoinPatternSettingInfo)iter.Current.Value;
            if (info != null)
            {
                if (info.EpisodeId == episodeId)
                    return info;
            }
        }

        return null;
    }
    /// <summary>
    /// Uses the stage's PatternId when EpisodeTableMgr knows the stage, otherwise the current
    /// episode id. It then parses "Pattern" plus that number, so 3 gives Pattern3. Enum.Parse
    /// throws for numbers with no such name, such as 0 or 10, and the indexer throws if that table
    /// never loaded. Tutorial blocks are found under Pattern1.
    /// </summary>
    public Dictionary<string, List<PlatformPatternInfo>> GetInGamePatterns(int stageid = 0)
    {
        int episodeId = PlayerData.instance.CurEpisodeID;
        EpisodeStageInfo info = EpisodeTableMgr.instance.GetEpisodeStageInfo(stageid);

        if (info != null)
        {
            episodeId = info.PatternId;
        }

        PatternType type = (PatternType)Enum.Parse(typeof(PatternType), string.Format("Pattern{0}", episodeId));
        return m_inGamepattern[type];
    }

    // patterns Enemy Table 전체를 반환합니다.
    public Dictionary<string, PatternSettingInfo> GetEnemyPatternSettingTable()
    {
        return m_inGamepatternSetting[PatternModeSettingType.EnemyPatternSetting];
    }
    /// <summary>
    /// Empties both stores without touching LoadDataMgr's flags, so LoadData must run again before
    /// any lookup.
    /// </summary>
    public void ClearData()
    {
        m_inGamepattern.Clear();
        m_inGamepatternSetting.Clear();
    }
}
