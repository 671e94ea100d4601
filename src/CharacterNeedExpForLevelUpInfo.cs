using UnityEngine;


/// <summary>
/// Character need exp for level up info.
/// </summary>
public class CharacterNeedExpForLevelUpInfo
{
    public int Level = 0;
    public int Exp = 0;

    public CharacterNeedExpForLevelUpInfo() { }

    public CharacterNeedExpForLevelUpInfo(int level, int exp)
    {
        Level = level;
        Exp = exp;
    }
}
