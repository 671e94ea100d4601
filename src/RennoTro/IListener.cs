/*
 * A callback contract for named events with an untyped payload.
 */
namespace RennoTro
{
    public interface IListener
    {
        bool HandleEvent(string eventName, object data);
    }
}
