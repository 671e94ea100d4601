/*
 * Collectible items on the track. Each live item keeps itself in a shared static list, which lets
 * GetTheNearest scan all of them. Each item also owns an action that either pulls it toward a
 * magnet target or spins coin and score items. Initialization adds the item to the list and syncs
 * an optional Effect child with the main runner's double coin or double score state, and deletion
 * removes it again. Disappear pairs a timed Delete with a shrinking action given the same
 * duration.
 */
using System.Collections.Generic;
using UnityEngine;
using Tangent.Game;
using Tangent.Game.AI.Movement;

public class TomInGameItem : TomInGameObject
{
    private int groupID;

    /// <summary>
    /// Filled in OnInitialization and emptied in OnDelete; readers skip null and inactive entries.
    /// </summary>
    public static List<TomInGameItem> m_items = new List<TomInGameItem>();

    /// <summary>
    /// 가장 가까운 아이템을 찾아 리턴. 못 찾으면 null 리턴.
    /// </summary>
    public static TomInGameItem GetTheNearest(Vector3 pos)
    {
        // Compares squared distances, so no square root is taken. Ties keep the earlier list entry
        // because the test is strictly less. An empty or all-inactive list returns null.
        float min_dist = float.MaxValue;
        TomInGameItem nearest_item = null;
        for ( int i = 0; i < m_items.Count; i++ )
        {
            TomInGameItem item = m_items[i];
            if ( item == null || item.IsActiveObject == false ) continue;
            
            float dist2 = Vector3.SqrMagnitude( pos - item.GetPosition() );
            if ( dist2 < min_dist )
            {
                nearest_item = item;
                min_dist = dist2;
            }
        }
        return nearest_item;
    }    

    private bool isRotatingItem
    {
        get
        {
             if (m_type == TYPE.Coin || m_type == TYPE.Coin2 || m_type == TYPE.Coin3 || m_type == TYPE.Coin4 || m_type == TYPE.Coin || m_type == TYPE.Score)
             {
                return true;
             }
             return false;
        }
    }

    public bool isDoubleCoin
    {
        get
        {
            if ( m_type == TYPE.Coin || m_type == TYPE.Coin2 || m_type == TYPE.Coin3 || m_type == TYPE.Coin4 )
                return true;
            return false;
        }
    }


    public bool isDoubleScore
    {
        get
        {
            if ( m_type == TYPE.Score )
                return true;
            return false;
        }
    }

    /// <summary>
    /// Runs for the item's whole life with unlimited time; magnetizing restarts it with a 0.7
    /// second limit whose normalized progress drives the pull.
    /// </summary>
    private class InGameItemCommonAction : AIAction
    {
        private TomInGameItem m_ownerItem;
        private Transform m_magnetizedTarget;
        private Vector3 m_magnetizedTargetOffset;

        protected override void OnExecution()
        {
            m_ownerItem = (TomInGameItem)GetOwner();
        }

        protected override void OnInit()
        {
            m_magnetizedTarget = null;
            SetExecutionTimeAsUnlimited();            
            Execute();
        }

        public void SetMagnetized( Transform target, Vector3 offset )
        {
            // Only a change of target restarts the pull, so calling this every frame with the same
            // target does not reset its progress.
            if ( m_magnetizedTarget != target )
            {
                Execute();
                SetExecutionTime( 0.7f );
                m_magnetizedTarget = target;
                m_magnetizedTargetOffset = offset;
            }
        }

        protected override void OnUpdate()
        {
            if ( TimeManager.IsPaused() ) return;

            if ( GetOwner().IsDeleting() )
            {
                return;
            }
            else if ( m_magnetizedTarget != null )
            {
                Vector3 target_pos = m_magnetizedTarget.TransformPoint( m_magnetizedTargetOffset );
                float time_factor = GetNormalizedExecutionTime();                

                // Raising normalized time to the fourth power starts the pull gently and then
                // speeds it up: at half time the item closes 0.0625 of the remaining gap in that
                // frame.
                GetOwner().transform.position = Vector3.Lerp( GetOwner().transform.position, target_pos, time_factor * time_factor * time_factor * time_factor );
            }
            // Rotating all coins except giant coins
            else if ( m_ownerItem.isRotatingItem )
            {
                float z = GetOwner().GetPosition().z;
                // The spin is offset by z so items along the track do not turn together. Each
                // whole unit of rot lasts 1/1.5 seconds. Even units make one eased full turn, and
                // odd units leave the rotation untouched. Example: rot 2.75 gives n = 2 and
                // fraction 0.75, and SmoothStep maps that to 0.84375, about 304 degrees.
                float rot = Time.time * 1.5f - z * 0.1f;
                int n = Mathf.FloorToInt( rot );
                if ( n % 2 == 0 )
                {
                    // If Circling
                    rot -= n;
                    m_ownerItem.GetRotObject().localRotation =
                        Quaternion.AngleAxis(
                            Mathf.SmoothStep( 0f, 360f, rot ), Vector3.up );
                }
            }            
        }
    }

    private Transform m_rotator;
    private GameObject EffectObj;

    protected override void SetupActionsOnce()
    {
        base.SetupActionsOnce();

        AddToActionPool( m_ai );
        AddToActionPool( m_shrinker );

        // Rotating items turn the transform of their first child MeshRenderer, which GetRotObject
        // hands to the spinning action.
        if ( isRotatingItem )
        {
            m_rotator = GetComponentInChildren<MeshRenderer>().transform;
        }

        if ( isDoubleCoin || isDoubleScore )
        {
            // The optional Effect child starts hidden; OnInitialization and SetDoubleEffect decide
            // later whether it shows.
            Transform tr = transform.FindChild( "Effect" );
            if ( tr != null )
            {
                EffectObj = tr.gameObject;
                EffectObj.SetActive( false );
            }
        }
    }

    public Transform GetRotObject()
    {
        return m_rotator;
    }

    public GameObject GetEffectObject()
    {
        return EffectObj;
    }

    public void SetDoubleEffect(bool on)
    {
        if ( EffectObj != null )
        {
            EffectObj.SetActive( on );
        }
    }

    private InGameItemCommonAction m_ai = new InGameItemCommonAction();
    private Action m_shrinker = new Shrinker();

    private bool hasLightEffect
    {
        get
        {
            if ( m_type == TYPE.Shoes || m_type == TYPE.Magnet || m_type == TYPE.RandomBox || m_type == TYPE.Jetpack )
                return true;

            return false;
        }

    }

    protected override void OnInitialization()
    {
        SetRigidbody();
        m_items.Add( this );
        SetupTriggers();

        // Effect visibility follows the main runner's current double coin or double score state;
        // if there is no main runner, the effect keeps whatever state it had.
        if ( EffectObj != null )
        {
            var runner = ((ATBattleManager)BattleManager.Instance).GetMain();
            if ( runner != null )
            {
                if ( isDoubleCoin )
                {
                    EffectObj.SetActive( runner.IsDoubleCoin() );
                }
                else if ( isDoubleScore )
                {
                    EffectObj.SetActive( runner.IsDoubleScore() );
                }
                else
                {
                    EffectObj.SetActive( false );
                }
            }
        }

    }

    protected override void OnDelete()
    {
        transform.localScale = Vector3.one;
        // Leaving the shared list here means GetTheNearest no longer returns this item.
        m_items.Remove( this );
        if ( effect )
        {
            Pool.Despawn( effect.gameObject, 0f );
        }
    }

    private Transform effect;

    public void SetMagnetized( Transform target, Vector3 offset )
    {
        m_ai.SetMagnetized( target, offset );
    }

    public void Disappear( float duration = 0.1f )
    {
        // Deletion and shrinking are given the same duration so they run over the same span.
        Delete( duration );
        m_shrinker.SetExecutionTime( duration );
        m_shrinker.Execute();
    }
}
