/*
 * Controls a companion that trails the runner. LateUpdate eases it toward the runner's position
 * plus a set offset and a small sideways jitter picked once per second. SetAbility binds the
 * runner and sets a vertical gap from the item data. For evolve level 3 it also registers one buff
 * on the runner according to the ability effect, and keeps the returned values for the timing
 * getters. The remaining methods play animations by runner state, loop random idles in the lobby,
 * toggle the Effect child with a facing flip and attach pooled effects.
 */
using System;
using RennoTro;
using System.Collections.Generic;
using System.Collections;
using UnityEngine;
using Tangent.Game;
using ZenvoMex;

public class ATBuddy : ATInGameObjectAbility
{
	Animator _animator = null;
	GameObject Effect = null;
	Transform bipedTransform = null;

	ItemTableMgr.Ability_TriggerCondition curAbilityTriggerCondition = ItemTableMgr.Ability_TriggerCondition.None;
	ItemTableMgr.Ability_Effect curAbilityEffect = ItemTableMgr.Ability_Effect.None;
	ItemAbilityValueInfo curBuddyAbilityValueInfo;
	int buddyId;
	int buddyLevel;

	TomRunnerController m_runner;

	Vector3 m_targetOffset = Vector3.zero;
	Vector3 m_randomMoveTargetPos = Vector3.zero;
	Vector3 m_curOffset = Vector3.zero;
	float m_randomMoveTimer;

	float gapY = 0f;
	bool isLobby = false;
	IEnumerator ani_iter;

	Animator animator
	{
		get
		{
			// Returns the cached component. While none has been found, the child search repeats on
			// every access.
			if(_animator != null)
				return _animator;

			_animator = gameObject.GetComponentInChildren<Animator>(); 
			
			return _animator;
		}
	}

	//----------------------------------------------------------------

	protected override void SetupActionsOnce()
	{
		AddToActionPool(new ShadowCaster(0.15f));
	}

	void LateUpdate()
	{
		if(TimeManager.IsPaused())
			return;

		if(m_runner)
		{
			m_randomMoveTimer -= TimeManager.deltaTime;
			// Once per second a new sideways target within 0.2 units is picked. Its z is set to 0,
			// so the jitter is lateral only.
			if(m_randomMoveTimer < 0)
			{
				m_randomMoveTimer = 1;
				var rand = UnityEngine.Random.insideUnitCircle * 0.2f;
				m_randomMoveTargetPos.x = rand.x;
				m_randomMoveTargetPos.z = 0;
			}
			
			Vector3 t = m_runner.GetPosition() + m_targetOffset + m_randomMoveTargetPos;
			Vector3 p = GetPosition();
			Vector3 dir = t - p;
			
			float speed = 10f;
			// Moves a fraction of the remaining gap each frame. At 60 fps, speed 10 covers about a
			// sixth of it per frame, so the buddy eases in rather than snapping.
			p += dir * TimeManager.deltaTime * speed;
            // The pull toward the target offsets this each frame, so the buddy settles about
            // gapY/(deltaTime*10) above the target. At 60 fps, 0.035 gives roughly 0.21.
            p.y += gapY;
			// Depth is copied from the target, so the buddy never trails the runner along z.
			p.z = t.z;
			
			SetPosition(p);
		}
	}

	//----------------------------------------------------------------

	protected override void OnFirstInitialization()
	{
		// FindChild searches only direct children. SetEffectBuddy toggles this object.
		Transform effect = transform.FindChild("Effect");
		Effect = effect.gameObject;
        bipedTransform = Radical.FindChildIncludingDeactivated(transform, "DummyEffect");
	}
	
	public void SetLobbyAnimation()
	{
		isLobby = true;

        PlayAnimation("Idle1", 0.2f);
		// Stops the previous idle loop, so repeated calls leave only one coroutine running.
		if(ani_iter != null)
		    StopCoroutine(ani_iter);
		ani_iter = PlayAnimationBuddy();
		StartCoroutine(ani_iter);
	}

	IEnumerator PlayAnimationBuddy()
	{
		while(true)
		{
			yield return new WaitForSeconds(5f);
            // Every 5 seconds it plays Idle1, Idle2 or Idle3, because integer Random.Range
            // excludes 4.
            PlayAnimation(string.Format("Idle{0}",UnityEngine.Random.Range(1, 4)));
		}
	}

	public void SetOffsetPosition(Vector3 offset)
	{
		m_targetOffset = offset;
	}

	//----------------------------------------------------------------
	public void SetAbility(TomRunnerController runner, PlayerData.UserBuddyItem buddyData)
	{
		m_runner = runner;
        curAbilityEffect = ItemTableMgr.Ability_Effect.None;
        curAbilityTriggerCondition = ItemTableMgr.Ability_TriggerCondition.None;
        curBuddyAbilityValueInfo = null;

        buddyId = buddyData.ItemId;
		ItemInfo info = MonoSingleton<ItemTableMgr>.instance.GetItemData(buddyId);
		
		if(info != null)
		{
			// This item ID gets a fixed 0.05 gap. Other items get 0.035 when their InGamePosY is
			// zero and 0 otherwise. If no item data is found, gapY keeps its previous value.
			if(buddyId == 1000004)
			{
				gapY = 0.05f;
			}
			else
			{
				gapY = info.InGamePosY == 0.000f ? 0.035f : 0f;
			}
		}

		buddyLevel = buddyData.EvolveLevel;
		// Only evolve level 3 gets an ability. Below that, the effect and condition stay None and
		// the timing getters return 0.
		if(buddyData.EvolveLevel == 3)
		{
			ItemInfo AbilityInfo = MonoSingleton<ItemTableMgr>.instance.GetItemData(buddyData.Level3_AbilityID);
			
			if(AbilityInfo  != null && AbilityInfo.ListItemAbility.Count > 0)
			{
				// Only the first listed ability is read. Effects other than these three register
				// nothing, but their effect and trigger condition are still stored below.
				switch (AbilityInfo.ListItemAbility[0].Ability.Effect)
				{
				case ItemTableMgr.Ability_Effect.AddHp:
					curBuddyAbilityValueInfo = runner.AddBuffDataByBuddy(ItemTableMgr.Ability_Effect.AddHp, runner.Heal, ItemTableMgr.Ability_TriggerCondition.Behavior_Click, null, null);
					break;
				case ItemTableMgr.Ability_Effect.AddSpeed:
					curBuddyAbilityValueInfo = runner.AddBuffDataByConstanceCheckConditionBuddy(ItemTableMgr.Ability_Effect.AddSpeed, ItemTableMgr.Ability_TriggerCondition.Behavior_Press, runner.IsBtnPress, null);
					break;
				case ItemTableMgr.Ability_Effect.ScoreMagnet:
					curBuddyAbilityValueInfo = runner.AddBuffDataByBuddy(ItemTableMgr.Ability_Effect.ScoreMagnet, null, ItemTableMgr.Ability_TriggerCondition.Behavior_Click, runner.IsBtnClick, runner.SetMagnet);
					break;
				}
				
				curAbilityEffect = AbilityInfo.ListItemAbility[0].Ability.Effect;
				curAbilityTriggerCondition = AbilityInfo.ListItemAbility[0].Ability.TriggerCondition;
			}
		}
	}
	
	public void PlayAnimationByCharacterAniState(string state)
	{
		switch(state)
		{
		case "run":
			// While a buddy skill is playing, the run animation is not started over it.
			if(!StageInGame.PlayingBuddySkill())
			{
				PlayAnimation("Run");
			}
			break;
		case "Dead":
            PlayAnimation("Die");
			break;
		case "Action":
            PlayAnimation("Action1");
			break;
        case "CutSceneEnding":
            PlayAnimation("Idle2");
            GetTransform().localRotation = Quaternion.Euler(0, 180, 0);
            break;
		}
	}
	
	public void SetEffectBuddy(bool isUpdate)
	{
        Effect.SetActive(isUpdate);
		// Faces the buddy backward (180 degrees) while the effect is active and forward otherwise.
		if(Effect.activeSelf)
		{
            GetTransform().localRotation = Quaternion.Euler(0, 180 , 0);
		}
		else
		{
            GetTransform().localRotation = Quaternion.Euler(0, 0, 0);
		}
	}

	void PlayAnimation(string state, float transitionDuration = 0.2f, float normalizedTime = Mathf.NegativeInfinity, int layer = -1)
	{
		if(animator)
		{
			// A zero transition plays the state at once, and any other value cross-fades over that
			// many seconds. Layer -1 and negative-infinity time leave the layer and start time to
			// the Animator's defaults.
			if(transitionDuration != 0f)
                animator.CrossFade(state, transitionDuration, layer, normalizedTime);
			else
                animator.Play(state, layer, normalizedTime);
		}
	}
	
	public ItemTableMgr.Ability_Effect GetCurAbilityEffect()
	{
		return curAbilityEffect;
	}
	
	public ItemTableMgr.Ability_TriggerCondition GetCurAbilityTriggerCondition()
	{
		return curAbilityTriggerCondition;
	}
	public float GetAbilityMaxTime()
	{
		return curBuddyAbilityValueInfo == null ? 0.0f : curBuddyAbilityValueInfo.AbilityMaxTime;
	}

	public float GetAbilityClickMinTime()
	{
		return curBuddyAbilityValueInfo == null ? 0.0f : curBuddyAbilityValueInfo.MinCoolTime;
	}
	
	public float GetAbilityClickMaxTime()
	{
		return curBuddyAbilityValueInfo == null ? 0.0f : curBuddyAbilityValueInfo.MaxCoolTime;
	}
	
	public int GetBuddyID()
	{
		return buddyId;
	}
	
	public int GetBuddyLevel()
	{
		return buddyLevel;
	}

    public void AttachEffect(string effectName, bool isSkyEffect, Vector3 offset = default(Vector3))
    {
        // Attaches an effect only once: if a child with that name already exists, it returns
        // without creating another.
        if (Radical.FindChildIncludingDeactivated(transform, effectName))
            return;

        GameObject effect = Tangent.Game.Pool.Instantiate(effectName);

        if (!isSkyEffect)
        {
            // Ground effects are parented to the buddy. When they carry TomInGameEffect, they are
            // also given the buddy and the offset as their target.
            effect.transform.parent = this.transform;

            TomInGameEffect eff = effect.GetComponent<TomInGameEffect>();
            if (eff != null)
                eff.SetTarget(transform, offset);
        }
        else
        {
            // Sky effects shift the DummyEffect transform by the offset and sit at its origin. The
            // shift adds up over repeated attaches.
            bipedTransform.position += offset;
            effect.transform.parent = bipedTransform;
            effect.transform.localPosition = Vector3.zero;
        }
    }
}
