/*
 * Holds a queue of distance windows measured along the main battle object's z position, each tied
 * to a graphic effect id. Only the head window is ever examined, so windows must be queued in the
 * order the object reaches them.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Tangent.Game
{
    public class BarrenDebuff : Action
    {
        public class BarrenDistanceData
        {
            public int GraphicEffectId;
            public float StartDistance;
            public float EndDistance;

            public BarrenDistanceData(int id, float start, float end)
            {
                GraphicEffectId = id;
                StartDistance = start;
                EndDistance = end;
            }
        }

        Queue<BarrenDistanceData> DistanceDataQueue = new Queue<BarrenDistanceData>();

        public BarrenDebuff()
        {
            
        }

        protected override void OnInit()
        {
            Execute();
        }

        protected override void OnExecution()
        {
        }

        public void AddBarrenDist(int id, float start, float end)
        {
            DistanceDataQueue.Enqueue(new BarrenDistanceData(id, start, end));
        }

        /// <summary>
        /// Drops the head window once z reaches its EndDistance. A window of 100–200 stays until z
        /// is 200 or more, and the next window is checked from the following frame.
        /// </summary>
        protected override void OnUpdate()
        {
            if(DistanceDataQueue.Count > 0)
            {
                var curDist = ((ATBattleManager)BattleManager.Instance).GetMain().GetPosition().z;
                if(DistanceDataQueue.Peek().EndDistance <= curDist)
                {
                    Next();
                }
            }
        }

        /// <summary>
        /// Returns 0 when the queue is empty. Otherwise it returns the head window's id, even if z
        /// has not yet reached that window's StartDistance.
        /// </summary>
        public int GetGraphicId()
        {
            if (DistanceDataQueue.Count == 0)
            {
                return 0;
            }
            return DistanceDataQueue.Peek().GraphicEffectId;
        }

        /// <summary>
        /// Both bounds are inclusive: with a window of 100–200, z values of 100 and 200 both count.
        /// </summary>
        public bool IsExecuting()
        {
            if(DistanceDataQueue.Count == 0)
            {
                return false;
            }

            var curDist = ((ATBattleManager)BattleManager.Instance).GetMain().GetPosition().z;
            return DistanceDataQueue.Peek().StartDistance <= curDist 
                && DistanceDataQueue.Peek().EndDistance >= curDist;
        }

        public void RemoveCurBarren()
        {
            if (DistanceDataQueue.Count > 0)
            {
                DistanceDataQueue.Dequeue();
            }
        }

        public void Next()
        {
            if (DistanceDataQueue.Count > 0)
            {
                DistanceDataQueue.Dequeue();
            }
        }

        public void Clear()
        {
            DistanceDataQueue.Clear();
        }

    }
}
