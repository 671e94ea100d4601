/*
 * Shows the one portal effect that matches a platform arrangement type. SetupActionsOnce gathers
 * up to six child objects, indexed by the type's integer value, and then selects CandyKingdom.
 * SetGoOverPortalType turns on the slot at the given type's index and turns off the rest.
 */
using Tangent.Game;
using UnityEngine;

public class ATExitPortal : TomInGameItem
{
	private GameObject[] FX_Portal = new GameObject[6];

	public ATExitPortal()
	{
	}

	protected override void SetupActionsOnce()
	{
		base.SetupActionsOnce();
		Transform portalRoot = base.transform;
		for (PlatformBuilder.PLATFORM_ARRANGE_TYPE type = PlatformBuilder.PLATFORM_ARRANGE_TYPE.CandyKingdom; (int)type < FX_Portal.Length; type++)
		{
			int index = (int)type;
			// Slots with no matching child stay null and are skipped later.
			if (portalRoot.childCount > index)
			{
				FX_Portal[index] = base.transform.GetChild(index).gameObject;
			}
		}
		SetGoOverPortalType(PlatformBuilder.PLATFORM_ARRANGE_TYPE.CandyKingdom);
	}

	public void SetGoOverPortalType(PlatformBuilder.PLATFORM_ARRANGE_TYPE type)
	{
		// Etc has no portal of its own and shows the CandyKingdom one.
		if (type == PlatformBuilder.PLATFORM_ARRANGE_TYPE.Etc)
		{
			type = PlatformBuilder.PLATFORM_ARRANGE_TYPE.CandyKingdom;
		}
		for (int i = 0; i < FX_Portal.Length; i++)
		{
			if (!(FX_Portal[i] == null))
			{
				// A type whose index is beyond the slots turns every portal off.
				if (i == (int)type)
				{
					FX_Portal[i].SetActive(true);
				}
				else
				{
					FX_Portal[i].SetActive(false);
				}
			}
		}
	}
}
