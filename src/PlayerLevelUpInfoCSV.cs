 
/// <summary>
/// Raw level-up table row; its rewards stay an unparsed JSON string.
/// </summary>
public class PlayerLevelUpInfoCSV
{
    public int Level;
    public int NeedExp;
    public string LevelUpReward_Json;
}
