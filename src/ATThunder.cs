/*
 * A thunder object kept half a unit ahead of the main runner along z that damages the runner on
 * contact if hostile. Its AI executes itself on init with execution time 2, and each update keeps
 * the owner's x, y and direction while overwriting z. A 1.5 second timer action plays Attack.
 * Unity's trigger callback forwards to the AI, which damages only hostile TomRunnerController
 * objects.
 */
using UnityEngine;
using Tangent.Game;
using ZenvoMex;

public class ATThunder : ATInGameObject
{
    int groupId = 0;
    private MyAI m_ai = new MyAI();

    protected override void SetupActionsOnce()
    {
        AddToActionPool(new SimpleLocomotion());
        AddToActionPool(m_ai);
        m_ai.SetExecutionTime(2);

        AddToActionPool(new TimerAction(
            1.5f,
            (cause) =>
            {
                PlayAnimation("Attack");
            },
            true
            ));
    }

    void OnTriggerEnter(Collider other)
    {
        m_ai.OnTriggerEnter(other);
    }

    public class MyAI : IGOAction
    {
        protected override void OnExecution()
        {
        }

        protected override void OnInit()
        {
            Execute();
        }

        protected override void OnUpdate()
        {
            float elapsedTime = GetElapsedTime();
            Tangent.Game.InGameObject owner = GetOwner();
            Vector3 pos = owner.GetPosition();
            Vector3 forward = owner.GetDirection();
            Vector3 up = Vector3.up;

            TomInGameManager ingameManager = (TomInGameManager)InGameManager.Instance;
            TomRunnerController runner = ingameManager.GetMainCharacter();
            // Only z follows the runner: a runner at z 100 puts the thunder at 100.5.
            pos.z = runner.GetPosition().z + 0.5f;

            owner.SetPosition(pos, forward, up);
        }

        protected override void OnExecutionCompletion(bool canceled)
        {
        }

        public void OnTriggerEnter(Collider other)
        {
            Tangent.Game.InGameObject io = other.GetComponentInParent<Tangent.Game.InGameObject>();
            if (io != null)
            {
                if (BattleManager.Instance.IsHostile(GetOwner(), io) == true)
                {
                    TomRunnerController runner = io as TomRunnerController;
                    if (runner != null)
                    {
                        runner.GetDamagedBy(GetOwner());
                    }
                }
            }
        }
    }
}
