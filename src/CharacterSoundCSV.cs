/// <summary>
/// Raw character sound row. Action stays a string until CharacterSoundInfo parses it.
/// </summary>
public class CharacterSoundCSV
{
    public int ItemId;
    public string Action;
    public string SoundName;
    public CharacterSoundCSV() { }
}
