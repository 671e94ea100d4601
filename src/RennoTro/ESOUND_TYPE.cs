/*
 * Three sound categories: effect, UI and narration, valued 0, 1 and 2.
 */
namespace RennoTro
{
    public enum ESOUND_TYPE
    {
        Effect,
        UI,
        Narration,
    }
}
