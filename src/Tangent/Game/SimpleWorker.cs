namespace Tangent.Game
{
    // A bare timer: Execute with an execution time, and the completion callback fires when it
    // runs out.
    public class SimpleWorker : Action
    {
    }
}
