/*
 * Shows a credits popup whose localized text scrolls upward by itself every frame, jumps back to
 * the start when it reaches the end, and follows the user's drag while the scroll view is being
 * dragged.
 */
using System.Collections;
using UnityEngine;
using RennoTro;
using UnityEngine.UI;

public class StageCredit : Stage
{
	public GameObject sp_obj_Credit { get; set; }

	public GameObject sp_obj_CreditScrollView { get; set; }

	public Text sp_txt_Credit { get; set; }

	LoopVerticalScrollRect CreditScroll;

	RectTransform RectScroll;

	RectTransform ParntRectScroll;

	float creditTime;

	float creditMaxHeight;

	float endScrollSize;

	public override void init ()
	{
		sp_txt_Credit.text = ItemLocalizationTableMgr.instance.GetTranslateString (ItemLocalizationTableMgr.TableName.CreditText, 1, 0);

		CreditScroll = sp_obj_CreditScrollView.GetComponent<LoopVerticalScrollRect> ();

		RectScroll = sp_obj_Credit.GetComponent<RectTransform> ();

		ParntRectScroll = sp_obj_Credit.transform.parent.GetComponent<RectTransform> ();
	}

	public override void OnPopupOpened (Hashtable hash, System.Action<string> callback)
	{
		// Content height is twice the viewport height plus the text height. With an 800 viewport
		// and 1000 of text, that gives 2600.
		RectScroll.sizeDelta = new Vector2 (RectScroll.sizeDelta.x, ParntRectScroll.rect.height * 2 + sp_txt_Credit.rectTransform.sizeDelta.y);

		endScrollSize = RectScroll.sizeDelta.y - ParntRectScroll.rect.height;
		
		BuildUI.Instance.SetCanvasSortOder (gameObject.name, false);
	}
	
	public override void loop ()
	{
		if (!CreditScroll.Dragging) {
			// Compares last frame's position with content height minus viewport height. At 100
			// units per second, the example above needs 18 seconds to reach 1800 before resetting
			// to 0.
			if (creditMaxHeight < RectScroll.sizeDelta.y - ParntRectScroll.rect.height) {
				RectScroll.localPosition = new Vector3 (RectScroll.localPosition.x, RectScroll.localPosition.y + 100 * Time.deltaTime);
				
				creditMaxHeight = RectScroll.localPosition.y;
			} else {
				RectScroll.localPosition = new Vector3 (RectScroll.localPosition.x, 0);
				
				creditMaxHeight = 0;
			}
		} else {
			// Tracking the dragged position lets the automatic scroll resume from where the user
			// left it.
			creditMaxHeight = RectScroll.localPosition.y;
		}
	}

	public override void OnBtnClickEvent (GameObject go)
	{
		base.OnBtnClickEvent (go);
		
		switch (go.name) {
		case "Button_Close":
			
			StageMgr.instance.CloseCurPopup (true, true);
			
			break;
		}
	}
}
