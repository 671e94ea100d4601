/*
 * Holds the experience each character level requires and converts between level, experience and
 * progress ratio. Rows are deserialized straight into CharacterNeedExpForLevelUpInfo objects and
 * kept in sheet order; GetCharacterLevelInfoFromExp relies on that order rising by Exp.
 * GetCharacterNeedToLevelUpExpPer works out the character's level cap from config values. It then
 * divides current experience by the requirement of the next level, or of the current level at the
 * cap.
 */
using RennoTro;

using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class CharacterNeedExpForLevelUpTableMgr : MonoSingleton<CharacterNeedExpForLevelUpTableMgr>, ILoadData
{
    /// <summary>
    /// Kept in sheet order, and the lookups by experience assume Exp rises from row to row.
    /// </summary>
    List<CharacterNeedExpForLevelUpInfo> m_characterNeedExpForLevelUpTable;

    public override void Init()
    {
    }

    public override void Quit()
    {

    }

    public void LoadData()
    {
        LoadDataMgr.instance.AddToILoadDataList(DataGID.GameDataGID.CharacterNeedExpForLevelUp, this);

        LoadDataMgr.instance.m_DocsLoadComplete[DataGID.GameDataGID.CharacterNeedExpForLevelUp.ToString()] = false;

        WWWData.RequestReadFromGoogleDrive(1042720395, (docs) =>
        {
            CharacterNeedExpForLevelUpInfo[] retInstances = !GameDefine.IsTableEncodedAsJson ? ZenvoMex.Utils.GetInstance_Docs<CharacterNeedExpForLevelUpInfo[]>(docs.Lines) : ZenvoMex.Utils.GetInstance_Docs<CharacterNeedExpForLevelUpInfo[]>(docs.dataString); 
            // An empty result leaves the old list in place and still marks the load complete.
            if (retInstances.Length > 0)
            {
                m_characterNeedExpForLevelUpTable = new List<CharacterNeedExpForLevelUpInfo>();
                foreach (CharacterNeedExpForLevelUpInfo ca in retInstances)
                {
                    m_characterNeedExpForLevelUpTable.Add(ca);
                }
            }

            if (LoadDataMgr.instance.m_DocsLoadComplete.ContainsKey(DataGID.GameDataGID.CharacterNeedExpForLevelUp.ToString()))
                LoadDataMgr.instance.m_DocsLoadComplete[DataGID.GameDataGID.CharacterNeedExpForLevelUp.ToString()] = true;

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

    public float GetCharacterNeedToLevelUpExpPer(PlayerData.UserCharacterItem characteritem)
    {
        int level = characteritem.EnhanceLevel;
        int exp = characteritem.Exp;
        int DefaultCharacterMaxLevel = ConfigTableMgr.instance.GetConfigData("DefaultCharacterMaxLevel");
        int PlusCharacterMaxLevelPerBreakLimit = ConfigTableMgr.instance.GetConfigData("PlusCharacterMaxLevelPerBreakLimit");
        // For example, a default cap of 30, 10 extra levels per break limit and 2 break limits
        // give a cap of 50.
        int CharacterMaxLevel = DefaultCharacterMaxLevel + characteritem.NumberBreakLimit * PlusCharacterMaxLevelPerBreakLimit;
        float ret = 0f;
        // At exactly the cap, the current level's row is used. At any other level the next level's
        // row is used, so level 12 reads the row for level 13.
        if (characteritem.EnhanceLevel == CharacterMaxLevel)
        {
            ret = GetCharacterNeedToLevelUpExpPer(level, exp);
        }
        else
        {
            ret = GetCharacterNeedToLevelUpExpPer(level + 1, exp);
        }
        return ret;
    }

    /// <summary>
    /// Returns exp divided by the row's Exp, or 0 when there is no row or its Exp is 0 (level 1).
    /// </summary>
    public float GetCharacterNeedToLevelUpExpPer(int level, int exp)
    {
        float ret = 0f;
        CharacterNeedExpForLevelUpInfo info = GetCharacterLevelInfoFromLevel(level);
        if (info == null || info.Exp == 0)
        {
			return 0f;
        }
        // For example, exp 150 against a row Exp of 600 gives 0.25. Experience above the
        // requirement gives a ratio above 1.
        ret = (float)exp / (float)info.Exp;

        return ret;
    }

    /// <summary>
    /// Gets the character level info from level.
    /// </summary>
    /// <returns>The character level info from level.</returns>
    /// <param name="level">Level.</param>
    public CharacterNeedExpForLevelUpInfo GetCharacterLevelInfoFromLevel(int level)
    {
        CharacterNeedExpForLevelUpInfo info = new CharacterNeedExpForLevelUpInfo();

        //캐릭터 레벨이 1이면 0경험치설정
        if (level == 1)
        {
            info.Level = 1;
            info.Exp = 0;
            return info;
        }

        // For levels other than 1, returns the table's own row object, or null when no row has
        // that level.
        info = m_characterNeedExpForLevelUpTable.Find(item => item.Level == level);

        return info;
    }

    /// <summary>
    /// Gets the character level info from exp.
    /// </summary>
    /// <returns>The character level info from exp.</returns>
    /// <param name="exp">Exp.</param>
    public CharacterNeedExpForLevelUpInfo GetCharacterLevelInfoFromExp(int exp)
    {
        CharacterNeedExpForLevelUpInfo info = new CharacterNeedExpForLevelUpInfo();

        // Indexes the first row, so the list must be non-empty. Experience below the first row's
        // Exp counts as level 1 and keeps the given exp.
        if (exp < m_characterNeedExpForLevelUpTable[0].Exp)
        {
            info.Level = 1;
            info.Exp = exp;
            return info;
        }

        for (int i = 0; i < m_characterNeedExpForLevelUpTable.Count - 1; i++)
        {
            // Returns the row whose Exp range contains exp. For example, with rows (2,100),
            // (3,250) and (4,500), exp 300 returns the level 3 row itself, not a new object.
            if (exp >= m_characterNeedExpForLevelUpTable[i].Exp && exp < m_characterNeedExpForLevelUpTable[i + 1].Exp)
            {
                return m_characterNeedExpForLevelUpTable[i];
            }
        }

        // At or above the last row's Exp, the last row's level is returned with Exp 0. With the
        // rows above, exp 700 gives level 4.
        info.Level = m_characterNeedExpForLevelUpTable[m_characterNeedExpForLevelUpTable.Count - 1].Level;
        info.Exp = 0;
        return info;
    }


    public List<CharacterNeedExpForLevelUpInfo> GetDataForUnitTesting()
    {
        return m_characterNeedExpForLevelUpTable;
    }

    public void ClearData()
    {
        // Assigns a new empty list instead of clearing the old one, so a list already returned by
        // GetDataForUnitTesting keeps its rows.
        m_characterNeedExpForLevelUpTable = new List<CharacterNeedExpForLevelUpInfo>();
    }

}
