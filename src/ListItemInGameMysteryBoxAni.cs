/*
 * Flies an item's icon from a source lane to a destination in local space, then hides itself.
 * PlayAnimation takes the icon from the item table and sets the start position from src.x. It then
 * tweens for 0.5 s, with Disable appended to the caller's callback so completion hides the object.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using RennoTro;

public class ListItemInGameMysteryBoxAni : ListItem
{
	public Image sp_img_MysteryBox { get; set; }

	public override void init()
	{
		DOTween.Init(false, true, LogBehaviour.ErrorsOnly);
		Disable ();
		sp_img_MysteryBox.gameObject.SetActive (false);
	}

	public void PlayAnimation(int itemid, Vector3 src, Vector3 dest, TweenCallback action)
	{
		sp_img_MysteryBox.sprite = MonoSingleton<DataMgr>.instance.GetSprite(MonoSingleton<ItemTableMgr>.instance.GetItemData(itemid).Icon);
		if (!sp_img_MysteryBox.gameObject.activeSelf) {
			sp_img_MysteryBox.gameObject.SetActive (true);
		}

		gameObject.SetActive (true);

		float srcPos;
		if (src.x == 0f)
		{
			srcPos = 0f;
		}
		else
		{
			srcPos = src.x / DynamicPlatform.widthPerLine;
		}

		// src.x divided by widthPerLine gives a lane index scaled by 80. A src.x of two line
		// widths gives x = 18 + 160 = 178, with y fixed at -340.
		transform.localPosition = new Vector3 (18f + (srcPos * 80f), -340f, 0f );
		action += Disable;
		// Moving relatively by dest minus the current position ends the tween exactly at dest.
		transform.DOLocalMove(dest - transform.localPosition, 0.5f).SetRelative().OnComplete(action);
	}

	public bool IsActive()
	{
		return gameObject.activeSelf;
	}

	public void Disable()
	{
		gameObject.SetActive (false);
	}
}
