/*
 * Each frame copies the pool into a scratch list and ticks only the actions still in the pool. An
 * action removed during the frame is skipped, and one added during the frame is first ticked on
 * the next frame. OnFirstUpdate runs once after each Initialize, before that frame's ticks.
 * Initialize may run again: the pool and the one-time setup persist, but every action's OnInit
 * runs anew.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Tangent.Game
{
    // Owns a pool of actions and ticks the enabled ones each frame, then OnUpdate. Initialize runs
    // SetupActionsOnce and OnFirstInitialization the first time, then every action's OnInit and
    // OnInitialization. It runs on enable; in-game objects are initialized by the BattleManager
    // instead, once their parameters are set.
    public class Actor : MonoBehaviour
    {
        /// <summary>
        /// Holds the actions: adding one sets its owner, and removing one calls its OnDestroy.
        /// </summary>
        internal readonly List<Action> m_actions = new List<Action>();
        private readonly List<Action> m_ticking = new List<Action>();
        private bool m_setup;
        private bool m_initialized;
        private bool m_firstUpdate;

        private void OnEnable()
        {
            if (!m_initialized)
                Initialize();
        }

        internal void Initialize()
        {
            if (!m_setup)
            {
                m_setup = true;
                SetupActionsOnce();
                OnFirstInitialization();
            }

            m_initialized = true;
            m_firstUpdate = true;
            // A copy is iterated, so OnInit may add actions; since m_initialized is already true,
            // AddToActionPool initializes those.
            foreach (var action in m_actions.ToArray())
                action.Init();
            OnInitialization();
        }

        private void Update()
        {
            if (!m_initialized)
                return;

            if (m_firstUpdate)
            {
                m_firstUpdate = false;
                OnFirstUpdate();
            }

            float dt = TimeManager.deltaTime;
            m_ticking.AddRange(m_actions);
            foreach (var action in m_ticking)
            {
                // Skips actions removed earlier in the same frame, for example by another action's
                // tick.
                if (m_actions.Contains(action))
                    action.Tick(dt);
            }
            m_ticking.Clear();
            OnUpdate();
        }

        protected virtual void SetupActionsOnce() { }
        protected virtual void OnFirstInitialization() { }
        protected virtual void OnInitialization() { }
        protected virtual void OnFirstUpdate() { }
        protected virtual void OnUpdate() { }

        public T AddToActionPool<T>(T action) where T : Action
        {
            m_actions.Add(action);
            action.m_owner = this;
            // Actions added before initialization get Init from Initialize instead, so each is
            // initialized once per Initialize.
            if (m_initialized)
                action.Init();
            return action;
        }

        public void RemoveAction(Action action)
        {
            // Removing an action that is not in the pool does nothing and does not call OnDestroy.
            if (m_actions.Remove(action))
                action.OnDestroy();
        }

        public Action ReplaceAction(Action oldAction, Action newAction)
        {
            if (oldAction != null)
                RemoveAction(oldAction);
            return AddToActionPool(newAction);
        }

        public T GetAction<T>() where T : Action
        {
            foreach (var action in m_actions)
            {
                // Returns the first match in pool order, including subclasses of T.
                var found = action as T;
                if (found != null)
                    return found;
            }
            return null;
        }
    }
}
