namespace Tangent.Game
{
    // Calls back once when its time has run out; with executeOnInit it starts whenever its owner
    // is initialized.
    public class TimerAction : Action
    {
        private bool m_executeOnInit;

        public TimerAction(float time, System.Action<Action> callback, bool executeOnInit)
        {
            SetExecutionTime(time);
            SetExecutionCompletionCallback(callback);
            m_executeOnInit = executeOnInit;
        }

        protected override void OnInit()
        {
            if (m_executeOnInit)
                Execute();
        }
    }
}
