using System.Collections.Generic;
using UnityEngine;

namespace Tangent.Game
{
    // Spawns and keeps the managed in-game objects of the battle, with their teams and HP, and
    // runs the battle states. Its actor part is initialized at the first state change, when the
    // in-game manager exists. Instance is typed as the game's ATBattleManager, so callers reach
    // its members without a cast.
    public abstract class BattleManager : Actor
    {
        public enum State
        {
            Initialization,
            BattleStart,
            BattleRevive,
            BattleFinish
        }

        public class TeamManager
        {
            // Our side is team 1 and the other side team 2; unmanaged objects have team 0.
            public void CreateTwoSides(out int ours, out int theirs)
            {
                ours = 1;
                theirs = 2;
            }
        }

        public delegate void ObjectCallback(Actor o);
        public delegate void HPCallback(Actor o, float amount);

        public static ATBattleManager Instance { get; private set; }

        protected TeamManager m_teamManager = new TeamManager();
        private bool m_actorInitialized;
        private bool m_battleInitialized;
        private bool m_running;
        private readonly List<InGameObject> m_objects = new List<InGameObject>();
        private ObjectCallback m_onCreation;
        private ObjectCallback m_onDestroy;
        private HPCallback m_onHPUpdate;
        private ObjectCallback m_onDeath;

        private void Awake()
        {
            Instance = this as ATBattleManager;
        }

        // Hides Actor's; the actions are set up at the first state change instead.
        private void OnEnable()
        {
        }

        // A state other than Initialization that comes before it runs Initialization first, so
        // the teams exist before the battle starts.
        public void SetState(State s)
        {
            if (!m_actorInitialized)
            {
                m_actorInitialized = true;
                Initialize();
            }
            if (s != State.Initialization && !m_battleInitialized)
                SetState(State.Initialization);

            switch (s)
            {
                case State.Initialization:
                    m_battleInitialized = true;
                    OnInitializationBattle();
                    break;
                case State.BattleStart:
                    m_running = true;
                    OnBattleStart();
                    break;
                case State.BattleRevive:
                    m_running = true;
                    OnBattleRevive();
                    break;
                case State.BattleFinish:
                    m_running = false;
                    OnBattleFinish();
                    // The battle's objects go back to the pool, so the next battle starts without them.
                    foreach (var obj in new List<InGameObject>(m_objects))
                        obj.Delete(0);
                    break;
            }
        }

        protected override void OnUpdate()
        {
            if (m_running)
                OnBattleUpdate();
        }

        protected virtual void OnInitializationBattle() { }
        protected virtual void OnBattleStart() { }
        protected virtual void OnBattleUpdate() { }
        protected virtual void OnBattleRevive() { }
        protected virtual void OnBattleFinish() { }

        public abstract InGameObject.Parameter GetParameter(string name, int level);

        //------------------------------------------------------------ objects

        public InGameObject New(string prefab, int team, InGameObject.Parameter param)
        {
            var info = ItemTableMgr.instance.GetItemInfoByPrefabName(prefab);
            return New(prefab, info != null ? info.ItemId : 0, team, param);
        }

        public InGameObject New(string prefab, int id, int team, InGameObject.Parameter param)
        {
            var obj = Spawn(prefab, id, team, param);
            m_objects.Add(obj);
            if (m_onCreation != null)
                m_onCreation(obj);
            return obj;
        }

        // An object outside the battle's lists (items, obstacles): no team, not counted among the
        // hostiles.
        public InGameObject UnmanagedNew(string prefab)
        {
            var info = ItemTableMgr.instance.GetItemInfoByPrefabName(prefab);
            return Spawn(prefab, info != null ? info.ItemId : 0, 0, GetParameter(prefab, 1));
        }

        private static InGameObject Spawn(string prefab, int id, int team, InGameObject.Parameter param)
        {
            var obj = Pool.Instantiate(prefab).GetComponent<InGameObject>();
            obj.Setup(id, team, param);
            return obj;
        }

        public void Delete(InGameObject obj)
        {
            obj.DeleteMe();
        }

        internal void Unregister(InGameObject obj)
        {
            if (m_objects.Remove(obj) && m_onDestroy != null)
                m_onDestroy(obj);
        }

        public bool CheckObject(InGameObject obj)
        {
            return m_objects.Contains(obj);
        }

        public List<InGameObject> GetAllInGameObjectList()
        {
            return m_objects;
        }

        public bool IsHostile(InGameObject a, InGameObject b)
        {
            return a.GetTeam() != b.GetTeam();
        }

        // The managed objects of other teams that are not being deleted.
        public List<InGameObject> GetHostileObjects(InGameObject obj)
        {
            return m_objects.FindAll(o => IsHostile(obj, o) && !o.IsDeleting());
        }

        // The position of the hostile object nearest to the runner, or the runner's own position
        // when there is none.
        public Vector3 GetDistanceEnemyNearestToRunner(InGameObject runner)
        {
            var nearest = runner;
            float best = float.MaxValue;
            foreach (var o in GetHostileObjects(runner))
            {
                float d = BattleField.Current.GetSqrDistance(runner, o);
                if (d < best)
                {
                    best = d;
                    nearest = o;
                }
            }
            return nearest.GetPosition();
        }

        //------------------------------------------------------------ HP

        // Adds delta to the target's HP. A loss is a hit (the dead take none); a loss that kills
        // is reported to the target as its destruction by cause.
        public void UpdateHP(float delta, InGameObject target, Action cause = null, bool drainReduce = false)
        {
            bool wasDead = target.IsDead();
            if (wasDead && delta < 0)
                return;

            target.AddHPInternal(delta, cause);
            if (m_onHPUpdate != null)
                m_onHPUpdate(target, delta);
            if (delta < 0)
                target.GetHit(cause);
            if (!wasDead && target.IsDead())
            {
                target.DestroyByAction(cause);
                if (m_onDeath != null)
                    m_onDeath(target);
            }
        }

        public void SetObjectCallback(ObjectCallback onCreation, ObjectCallback onDestroy, HPCallback onHPUpdate, ObjectCallback onDeath)
        {
            m_onCreation = onCreation;
            m_onDestroy = onDestroy;
            m_onHPUpdate = onHPUpdate;
            m_onDeath = onDeath;
        }
    }
}
