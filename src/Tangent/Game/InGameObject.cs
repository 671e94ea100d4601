/*
 * Setup runs on each spawn: it copies HP, attack and defence out of the Parameter and resets the
 * per-life flags, and HP changes are then clamped between zero and the maximum. Positions are held
 * in track coordinates, and SetPosition passes them through UpdatePosition to the transform.
 * Attachments and effects are pooled instances kept in dictionaries by name. Delete or DeleteMe
 * hands the object to Pool.Despawn, and the pool calls Release, which tears those down once and
 * unregisters the object from the BattleManager.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Tangent.Game
{
    // An object of the run (runner, mob, item, projectile). Its position is logical (x lane
    // offset, y height, z distance along the track) and is placed in the world through the
    // track. The BattleManager spawns it from the pool, sets id, team and parameter, and then
    // initializes it.
    public class InGameObject : Actor
    {
        /// <summary>
        /// Stats filled in before spawning; Setup reads HP, attack and defence from it, and the
        /// other getters back the object's virtual stat methods.
        /// </summary>
        [System.Serializable]
        public class Parameter
        {
            private string m_weapon;
            private string m_missile;
            private string m_explosion;
            private string m_ai;
            private CharacterEquipmentInfoTableMgr.MoveType m_enemyMoveType;
            private float m_maxHP;
            private float m_attack;
            private float m_defense;
            private float m_minCoolTime;
            private float m_maxCoolTime;
            private float m_duration;
            private float m_moveSpeed;
            private float m_attackRange;
            private float m_criticalChance;
            private float m_radius;
            private int m_score;

            public void SetWeapon(string name) { m_weapon = name; }
            public string GetWeapon() { return m_weapon; }
            public void SetMissile(string name) { m_missile = name; }
            public string GetMissile() { return m_missile; }
            public void SetExplosion(string name) { m_explosion = name; }
            public string GetExplosion() { return m_explosion; }
            public void SetAI(string name) { m_ai = name; }

            // A new AI of the class named by SetAI, or an ATAttackAI when none is named.
            public IGOAction CreateAI()
            {
                // A null or empty AI name falls back to ATAttackAI. Type.GetType with a name
                // lacking an assembly looks only in the calling assembly and mscorlib and needs
                // the full namespace; when nothing is found type is null and CreateInstance
                // throws, and a type that is not an IGOAction makes the cast throw.
                var type = System.Type.GetType(string.IsNullOrEmpty(m_ai) ? "ATAttackAI" : m_ai);
                return (IGOAction)System.Activator.CreateInstance(type);
            }

            public void SetEnemyMoveType(CharacterEquipmentInfoTableMgr.MoveType t) { m_enemyMoveType = t; }
            public CharacterEquipmentInfoTableMgr.MoveType GetEnemyMoveType() { return m_enemyMoveType; }
            public void InitHP(float hp) { m_maxHP = hp; }
            public float GetMaxHP() { return m_maxHP; }
            public void SetLevel(int level) { }
            public void SetAttack(float v) { m_attack = v; }
            /// <summary>
            /// Truncates toward zero: an attack set to 7.9 reads back as 7, and -0.5 as 0.
            /// </summary>
            public int GetAttack() { return (int)m_attack; }
            public void SetDefense(float v) { m_defense = v; }
            public int GetDefense() { return (int)m_defense; }

            /// <summary>
            /// The pair bounds the random draw in GetCoolTime; equal values make the cool time
            /// fixed, so (2, 2) gives 2 every time.
            /// </summary>
            public void SetCooltime(float min, float max)
            {
                m_minCoolTime = min;
                m_maxCoolTime = max;
            }

            // A random cool time between the minimum and the maximum.
            public float GetCoolTime() { return Random.Range(m_minCoolTime, m_maxCoolTime); }
            public void SetDuration(float t) { m_duration = t; }
            public float GetDuration() { return m_duration; }
            public void SetExecutionChance(float c) { }
            public void SetMoveSpeed(float s) { m_moveSpeed = s; }
            public float GetMoveSpeed() { return m_moveSpeed; }
            public void SetAttackRange(float r) { m_attackRange = r; }
            public float GetAttackRange() { return m_attackRange; }
            public void SetCriticalChance(float c) { m_criticalChance = c; }
            public float GetCriticalChance() { return m_criticalChance; }
            public void SetRadius(float r) { m_radius = r; }
            public float GetRadius() { return m_radius; }
            public void SetScore(int s) { m_score = s; }
            public int GetScore() { return m_score; }
        }

        private int m_id;
        private int m_team;
        private Parameter m_parameter;
        private float m_hp;
        /// <summary>
        /// Per-object copies of the Parameter's attack and defence, set at Setup and changed
        /// afterwards only by SetAttackAndDefense, so changing one object leaves the Parameter
        /// alone.
        /// </summary>
        private int m_attack;
        private int m_defense;
        /// <summary>
        /// True from Setup until Release; Delete does nothing and Release returns early while it is
        /// false, so the teardown runs once per spawn.
        /// </summary>
        private bool m_alive;
        /// <summary>
        /// Set by Delete and cleared by Setup for the next life; BattleManager leaves objects with
        /// it set out of the hostile list.
        /// </summary>
        private bool m_deleting;
        private InGameObject m_actionTarget;
        /// <summary>
        /// Logical track coordinates; the transform holds the world pose derived from them.
        /// </summary>
        private Vector3 m_position;
        private Vector3 m_direction = Vector3.forward;
        private Vector3 m_up = Vector3.up;
        /// <summary>
        /// Written by UpdatePosition from the track frame and read by other code through
        /// GetGroundWorldPos.
        /// </summary>
        private Vector3 m_groundWorldPos;
        /// <summary>
        /// Keyed by prefab or effect name, so each name has at most one live instance here.
        /// </summary>
        private readonly Dictionary<string, GameObject> m_attachments = new Dictionary<string, GameObject>();
        private readonly Dictionary<string, GameObject> m_effects = new Dictionary<string, GameObject>();

        // Hides Actor's, so an object spawned from the pool waits for Setup.
        private void OnEnable()
        {
        }

        /// <summary>
        /// Runs on every spawn, so each field of a previous life is reset here. A null param
        /// becomes a new empty Parameter, whose max HP of 0 leaves the object dead from the start.
        /// Initialize runs last, so actions it sets up see the id, team and stats.
        /// </summary>
        internal void Setup(int id, int team, Parameter param)
        {
            m_id = id;
            m_team = team;
            m_parameter = param ?? new Parameter();
            m_hp = m_parameter.GetMaxHP();
            m_attack = m_parameter.GetAttack();
            m_defense = m_parameter.GetDefense();
            m_actionTarget = null;
            m_alive = true;
            m_deleting = false;
            Initialize();
        }

        public int GetID() { return m_id; }
        public int GetTeam() { return m_team; }
        public Parameter GetParameter() { return m_parameter; }
        public Transform GetTransform() { return transform; }
        public float GetRadius() { return m_parameter.GetRadius(); }
        public Vector3 GetUp() { return m_up; }
        public string GetWeapon() { return m_parameter.GetWeapon(); }

        /// <summary>
        /// Looked up through GetAction on each read rather than cached; GetLocomotion and StopMove
        /// treat null as no locomotion.
        /// </summary>
        public Locomotion m_locomotion { get { return GetAction<Locomotion>(); } }

        //------------------------------------------------------------ position

        public virtual Vector3 GetPosition() { return m_position; }
        public virtual Vector3 GetDirection() { return m_direction; }
        public virtual Vector3 GetAttackPosition() { return GetPosition(); }
        public virtual Vector3 GetCenterPosition() { return GetPosition(); }

        public void SetPosition(Vector3 p)
        {
            // The shorter overloads keep the current direction and up, and all of them end in the
            // three-argument virtual.
            SetPosition(p, GetDirection(), GetUp());
        }

        public void SetPosition(Vector3 p, Vector3 dir)
        {
            SetPosition(p, dir, GetUp());
        }

        public virtual void SetPosition(Vector3 p, Vector3 dir, Vector3 up)
        {
            m_position = p;
            m_direction = dir;
            m_up = up;
            UpdatePosition(this, p, dir, up);
        }

        protected virtual void UpdatePosition(InGameObject obj, Vector3 pos, Vector3 forward, Vector3 up)
        {
            UpdatePosition(pos, forward, up);
        }

        // Places the transform on the track: the platform under z gives the frame, x runs along
        // its right and y along its up.
        protected virtual void UpdatePosition(Vector3 pos, Vector3 forward, Vector3 up)
        {
            Vector3 world, trackForward, trackUp, right, center, gravity;
            ConvertToWorld(pos, out world, out trackForward, out trackUp, out right, out center, out gravity);
            transform.position = world;
            // The given forward and up are relative to the track, with the track frame's rotation
            // applied on top, so forward (0,0,1) with up (0,1,0) faces straight down the track. A
            // zero forward or up leaves the rotation as it was, since LookRotation cannot build
            // one from a zero vector.
            if (forward != Vector3.zero && up != Vector3.zero)
                transform.rotation = Quaternion.LookRotation(trackForward, trackUp) * Quaternion.LookRotation(forward, up);
            SetGroundWorldPos(center + right * pos.x);
        }

        private static void ConvertToWorld(Vector3 pos, out Vector3 world, out Vector3 forward, out Vector3 up, out Vector3 right, out Vector3 center, out Vector3 gravity)
        {
            // Without a DynamicPlatform the logical position is the world position and the world
            // axes serve as the track frame.
            if (DynamicPlatform.Instance != null)
            {
                DynamicPlatform.Instance.Convert(pos, out world, out forward, out up, out right, out center, out gravity);
                return;
            }
            world = center = pos;
            forward = Vector3.forward;
            right = Vector3.right;
            gravity = up = Vector3.up;
        }

        /// <summary>
        /// Only the world point is returned; the frame vectors are discarded.
        /// </summary>
        internal Vector3 ConvertToWorld(Vector3 pos)
        {
            Vector3 world, forward, up, right, center, gravity;
            ConvertToWorld(pos, out world, out forward, out up, out right, out center, out gravity);
            return world;
        }

        protected void SetGroundWorldPos(Vector3 pos)
        {
            m_groundWorldPos = pos;
        }

        internal Vector3 GetGroundWorldPos()
        {
            return m_groundWorldPos;
        }

        public void SetScale(Vector3 s)
        {
            transform.localScale = s;
        }

        //------------------------------------------------------------ movement

        public void Move(Vector3 target, float speed)
        {
            // The facing is the offset to the target: from (0,0,5) to (1,0,5) it is (1,0,0).
            Move(target, target - GetPosition(), speed);
        }

        public void Move(Vector3 target, Vector3 dir, float speed)
        {
            GetLocomotion().MoveTo(target, dir, speed);
        }

        public void SetMovingVector(Vector3 v)
        {
            // A velocity move keeps going until stopped, since Locomotion runs it with unlimited
            // execution time.
            GetLocomotion().MoveAlong(v);
        }

        // Objects that set up no locomotion of their own (mobs) get a straight one when first moved.
        private Locomotion GetLocomotion()
        {
            return m_locomotion ?? AddToActionPool(new SimpleLocomotion());
        }

        public virtual void StopMove()
        {
            // Does nothing for an object that has never moved, as it has no locomotion yet.
            if (m_locomotion != null)
                m_locomotion.Stop();
        }

        /// <summary>
        /// Called by Locomotion when a move ends; canceled is true when the move was stopped.
        /// </summary>
        public virtual void OnMoveCompletion(bool canceled)
        {
        }

        //------------------------------------------------------------ stats

        public virtual void SetHP(float h) { m_hp = Mathf.Clamp(h, 0, GetMaxHP()); }
        public virtual float GetHP() { return m_hp; }
        public virtual float GetMaxHP() { return m_parameter.GetMaxHP(); }

        public virtual float GetNormalizedHP()
        {
            float max = GetMaxHP();
            // A max HP of 0 or less gives 0 instead of dividing by it; 25 of 100 gives 0.25.
            return max > 0 ? GetHP() / max : 0;
        }

        /// <summary>
        /// Clamps to 0..max: 30 of 100 plus 90 gives 100, and minus 50 gives 0, so HP never goes
        /// negative.
        /// </summary>
        public virtual void AddHP(float offset) { m_hp = Mathf.Clamp(m_hp + offset, 0, GetMaxHP()); }
        /// <summary>
        /// The entry point BattleManager.UpdateHP uses; the base ignores cause, which overrides can
        /// use.
        /// </summary>
        public virtual void AddHPInternal(float offset, Action cause) { AddHP(offset); }
        /// <summary>
        /// True at 0 HP after clamping, so an object whose max HP is 0 counts as dead as soon as it
        /// is set up.
        /// </summary>
        public virtual bool IsDead() { return GetHP() <= 0; }
        public virtual float GetSpeed() { return m_parameter.GetMoveSpeed(); }
        public virtual float GetRange() { return m_parameter.GetAttackRange(); }
        public virtual float GetDuration() { return m_parameter.GetDuration(); }
        public virtual float GetCoolTime() { return m_parameter.GetCoolTime(); }
        public virtual float GetCriticalChance() { return m_parameter.GetCriticalChance(); }
        public virtual int GetAttack() { return m_attack; }
        public virtual int GetDefense() { return m_defense; }
        public virtual int GetScore() { return m_parameter.GetScore(); }

        /// <summary>
        /// Replaces the values Setup copied; defence defaults to 0. BulletAttack deals the owner's
        /// attack less the target's defence, so these decide that damage.
        /// </summary>
        public void SetAttackAndDefense(int attack, int defense = 0)
        {
            m_attack = attack;
            m_defense = defense;
        }

        //------------------------------------------------------------ hooks

        protected virtual void OnGetHit(Action cause) { }
        protected virtual void OnDestroyedByAction(Action cause) { }
        public virtual void OnModelChanged() { }
        protected virtual void OnDelete() { }
        public virtual void Attack(InGameObject target, IGOAction action) { }
        public virtual void Anim_AttackCallback(int index) { }
        public virtual void Anim_FootstepCallback(int index) { }

        /// <summary>
        /// Internal entry points to the protected hooks: BattleManager calls GetHit on each HP loss
        /// and DestroyByAction on the change to dead, and a non-penetrating BulletAttack calls
        /// DestroyByAction on its projectile.
        /// </summary>
        internal void GetHit(Action cause)
        {
            OnGetHit(cause);
        }

        internal void DestroyByAction(Action cause)
        {
            OnDestroyedByAction(cause);
        }

        //------------------------------------------------------------ animation and attachments

        public void PlayAnimation(string state)
        {
            // Uses the first Animator found on this object or its children and does nothing
            // without one; the 0.2 given to CrossFade is a fraction of the state's length, not
            // seconds.
            var animator = GetComponentInChildren<Animator>();
            if (animator != null)
                animator.CrossFade(state, 0.2f);
        }

        public bool IsAnimating(string state, int layer)
        {
            var animator = GetComponentInChildren<Animator>();
            // Checks the current state only, so while crossfading into state this stays false
            // until the transition has moved the animator into it.
            return animator != null && animator.GetCurrentAnimatorStateInfo(layer).IsName(state);
        }

        // Spawns the prefab under the child named dummy; unless resetLocalTransform is false it
        // sits exactly on the dummy.
        public void Attach(string prefab, string dummy, bool resetLocalTransform = true)
        {
            // Detaching first replaces an instance already attached under this prefab name instead
            // of losing track of it.
            Detach(prefab);
            var go = Pool.Instantiate(prefab);
            // FindChild searches below this object; when the dummy is not found the prefab goes
            // under the object itself. Passing false keeps the prefab's local values, which the
            // reset then zeroes.
            go.transform.SetParent(FindChild(transform, dummy) ?? transform, false);
            if (resetLocalTransform)
            {
                go.transform.localPosition = Vector3.zero;
                go.transform.localRotation = Quaternion.identity;
            }
            m_attachments[prefab] = go;
        }

        public void Detach(string prefab)
        {
            Release(m_attachments, prefab);
        }

        public void ClearAllAttachments()
        {
            // The keys are copied because Detach removes entries during the loop.
            foreach (var name in new List<string>(m_attachments.Keys))
                Detach(name);
        }

        // Spawns the effect under this object at offset; with a positive lifetime the pool takes
        // it back then, otherwise it stays until DetachEffect.
        public void AttachEffect(string name, float lifetime, Vector3 offset)
        {
            // Replaces a tracked effect of the same name.
            DetachEffect(name);
            var fx = Pool.Instantiate(name);
            fx.transform.SetParent(transform, false);
            fx.transform.localPosition = offset;
            // Timed effects are not tracked, so DetachEffect cannot remove them early and a second
            // AttachEffect of that name does not replace them.
            if (lifetime > 0)
                Pool.Despawn(fx, lifetime);
            else
                m_effects[name] = fx;
        }

        public void DetachEffect(string name)
        {
            Release(m_effects, name);
        }

        /// <summary>
        /// Not parented: the effect copies this object's world pose once and stays put when the
        /// object moves; a lifetime of 0 or less sends it back to the pool at once.
        /// </summary>
        public void CreateEffect(string name, float lifetime)
        {
            var fx = Pool.Instantiate(name);
            fx.transform.position = transform.position;
            fx.transform.rotation = transform.rotation;
            Pool.Despawn(fx, lifetime);
        }

        /// <summary>
        /// The entry is removed before the despawn, so no stale instance stays in the dictionary;
        /// an unknown name is ignored.
        /// </summary>
        private static void Release(Dictionary<string, GameObject> spawned, string name)
        {
            GameObject go;
            if (spawned.TryGetValue(name, out go))
            {
                spawned.Remove(name);
                Pool.Despawn(go);
            }
        }

        /// <summary>
        /// Goes depth first through the children in order and returns the first match; the parent
        /// itself is not checked, and inactive children are included.
        /// </summary>
        private static Transform FindChild(Transform parent, string name)
        {
            foreach (Transform child in parent)
            {
                if (child.name == name)
                    return child;
                var found = FindChild(child, name);
                if (found != null)
                    return found;
            }
            return null;
        }

        //------------------------------------------------------------ life

        // Returns the object to the pool after delay seconds; a shorter or immediate delete
        // overrides a pending one.
        public void Delete(float delay)
        {
            // Once a delete is pending, later calls with a positive delay are ignored and only a
            // delay of 0 or less goes through, despawning at once. Delete(3) then Delete(1) still
            // waits 3 seconds, but Delete(3) then Delete(0) despawns now.
            if (!m_alive || (m_deleting && delay > 0))
                return;

            m_deleting = true;
            // Invoke calls DeleteMe by name after the delay.
            if (delay > 0)
                Invoke("DeleteMe", delay);
            else
                Pool.Despawn(gameObject);
        }

        /// <summary>
        /// Always immediate; Invoke, Locomotion auto-destruction and BattleManager.Delete use it.
        /// On a live object Delete sets m_deleting again.
        /// </summary>
        public void DeleteMe()
        {
            m_deleting = false;
            Delete(0);
        }

        public bool IsDeleting()
        {
            return m_deleting;
        }

        // Called by the pool when the object goes back to it.
        internal void Release()
        {
            // The guard keeps a second despawn from running the teardown and unregistering twice.
            if (!m_alive)
                return;

            m_alive = false;
            // Cancels a pending timed delete so it cannot despawn the object after the pool hands
            // it out again.
            CancelInvoke("DeleteMe");
            // OnDelete runs before the attachments and effects go, so overrides still see them.
            OnDelete();
            ClearAllAttachments();
            // The keys are copied for the same reason as in ClearAllAttachments.
            foreach (var name in new List<string>(m_effects.Keys))
                DetachEffect(name);
            // Unregistering last makes BattleManager drop the object and fire its destroy callback
            // when the object was in its list.
            if (BattleManager.Instance != null)
                BattleManager.Instance.Unregister(this);
        }

        public bool CheckAIType(System.Type type)
        {
            // IsInstanceOfType also matches subclasses, so asking for a base type finds any action
            // derived from it.
            foreach (var action in m_actions)
            {
                if (type.IsInstanceOfType(action))
                    return true;
            }
            return false;
        }

        /// <summary>
        /// Cleared to null by Setup on each spawn.
        /// </summary>
        public void SetActionTarget(InGameObject target)
        {
            m_actionTarget = target;
        }

        internal InGameObject GetActionTarget()
        {
            return m_actionTarget;
        }
    }
}
