/*
 * The cool time counts down on every enabled tick, whether or not the action is executing, and
 * Execute resets it; CheckCoolTime is left for subclasses to gate their trigger. Completion runs
 * OnExecutionCompletion, and only an uncanceled completion calls the completion callback. Disable
 * cancels any running execution before switching off, and an Actor sets the owner when the action
 * is added.
 */
using UnityEngine;

namespace Tangent.Game
{
    // A unit of behaviour in an Actor's pool. While enabled it is ticked each frame: the trigger
    // is polled (true starts or restarts an execution), and while executing OnUpdate runs until
    // the completion condition holds. An execution time of 0 or less means no time limit.
    public class Action
    {
        internal Actor m_owner;
        private bool m_enabled = true;
        private bool m_active;
        private float m_executionTime;
        private float m_elapsed;
        private float m_mainValue;
        private float m_coolTime;
        private float m_remainingCoolTime;
        /// <summary>
        /// Fired only on normal completion, not on Cancel or Disable; setting it replaces any
        /// earlier callback.
        /// </summary>
        private System.Action<Action> m_completionCallback;
        /// <summary>
        /// AIAction.CheckRange uses this as reach beyond the target's radius.
        /// </summary>
        protected float m_range;

        internal void Init()
        {
            OnInit();
        }

        internal void Tick(float dt)
        {
            if (!m_enabled)
                return;

            // Keeps counting below zero: GetRemainingCoolTime clamps at 0, but AddCoolTime adds to
            // the negative value. Example: a cool time of 1 with 0.5 s frames goes 0.5, 0, then
            // -0.5, so AddCoolTime(0.75) leaves 0.25.
            m_remainingCoolTime -= dt;
            // A trigger that stays true re-executes on every tick and resets the elapsed time to 0
            // each frame.
            if (CheckExecutionTrigger())
                Execute();

            if (m_active)
            {
                m_elapsed += dt;
                OnUpdate();
                // m_active is checked again because OnUpdate may already have completed or
                // canceled the execution.
                if (m_active && CheckExecutionCompletionCondition())
                    CompleteExecution(false);
            }
        }

        protected virtual void OnInit() { }
        protected virtual void OnExecution() { }
        protected virtual void OnUpdate() { }
        protected virtual void OnExecutionCompletion(bool canceled) { }
        protected virtual void OnDisabled() { }
        public virtual void OnDestroy() { }

        protected virtual bool CheckExecutionTrigger()
        {
            return false;
        }

        protected virtual bool CheckExecutionCompletionCondition()
        {
            // Example: an execution time of 2 with frames of 0.5 ends on the fourth updating tick,
            // after OnUpdate has run with elapsed 2.
            return m_executionTime > 0 && m_elapsed >= m_executionTime;
        }

        // Starts an execution, or restarts the running one, and restarts the cool time.
        public void Execute()
        {
            m_active = true;
            m_elapsed = 0;
            m_remainingCoolTime = m_coolTime;
            OnExecution();
        }

        public void CompleteExecution(bool canceled)
        {
            // Guards against double completion, so OnExecutionCompletion and the callback run once
            // per execution.
            if (!m_active)
                return;

            m_active = false;
            OnExecutionCompletion(canceled);
            if (!canceled && m_completionCallback != null)
                m_completionCallback(this);
        }

        public virtual void Cancel()
        {
            CompleteExecution(true);
        }

        public void Enable()
        {
            m_enabled = true;
        }

        public void Disable()
        {
            // Canceled first, so disabling never fires the completion callback.
            CompleteExecution(true);
            m_enabled = false;
            OnDisabled();
        }

        public bool IsEnable()
        {
            return m_enabled;
        }

        public bool IsActiveNow()
        {
            return m_active;
        }

        public virtual void SetExecutionTime(float t)
        {
            m_executionTime = t;
        }

        public virtual float GetExecutionTime()
        {
            return m_executionTime;
        }

        public void SetExecutionTimeAsUnlimited()
        {
            m_executionTime = 0;
        }

        public float GetNormalizedExecutionTime()
        {
            // Unlimited executions report 1 at once. Example: time 4 with elapsed 1 gives 0.25.
            return m_executionTime > 0 ? Mathf.Clamp01(m_elapsed / m_executionTime) : 1;
        }

        public float GetRemainingExecutionTime()
        {
            // Returns 0 both when idle and when unlimited, so 0 does not tell a finished execution
            // from an endless one.
            return m_active && m_executionTime > 0 ? Mathf.Max(0, m_executionTime - m_elapsed) : 0;
        }

        public float GetElapsedTime()
        {
            return m_elapsed;
        }

        public void SetExecutionCompletionCallback(System.Action<Action> callback)
        {
            m_completionCallback = callback;
        }

        public void SetMainValue(float v)
        {
            m_mainValue = v;
        }

        public float GetMainValue()
        {
            return m_mainValue;
        }

        public void SetRange(float r)
        {
            m_range = r;
        }

        public void SetCoolTime(float t)
        {
            m_coolTime = t;
        }

        public float GetCoolTime()
        {
            return m_coolTime;
        }

        public float GetRemainingCoolTime()
        {
            return Mathf.Max(0, m_remainingCoolTime);
        }

        public void AddCoolTime(float t)
        {
            m_remainingCoolTime += t;
        }

        public bool CheckCoolTime()
        {
            return m_remainingCoolTime <= 0;
        }

        public Actor GetOwner()
        {
            return m_owner;
        }
    }
}
