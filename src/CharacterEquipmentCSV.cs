/// <summary>
/// Raw equipment row. MoveType stays a string until CharacterEquipmentInfo parses it.
/// </summary>
public class CharacterEquipmentCSV
{
    public int ItemId;
    public int EquipmentItemId;
    public int BulletItemId;
    public string MoveType;
    public string AI;
    public string ExplosionPrefab;

    public CharacterEquipmentCSV() { }
}
