/// <summary>
/// Background music themes; Normal, value 0, is the only one.
/// </summary>
public enum EBGM_THEMA
{
    Normal,
}
