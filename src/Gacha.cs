// Draw kinds the server integration test passes as GachaIds.
public class Gacha
{
    public enum eGachaType
    {
        Treasure = 1,
        Character = 2,
    }
}
