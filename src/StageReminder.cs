/*
 * Steps through a paged reminder popup whose page count is the row count of the image tutorial
 * text table. Each page shows the sprite "Image_Remind_" plus the page number, a "page/total"
 * label and that page's translated text, and Prev and Next move one page.
 */
using System;
using System.Collections;

using UnityEngine;
using UnityEngine.UI;

using RennoTro;

public class StageReminder :Stage
{
	public Text		sp_txt_tutorialText { get; set; }
	public Image	sp_img_mainImg { get; set; }
	public Text		sp_txt_tutorial_page { get; set; }
	public Text		sp_txt_Title { get; set; }

	/// <summary>
	/// Starts at 0 so the SetPage(1) on opening lands on page 1.
	/// </summary>
	int pageNumber = 0;
	int totalPage = 0;

	public override void init ()
	{
		totalPage = MonoSingleton<ItemLocalizationTableMgr>.instance.GetTableCount (ItemLocalizationTableMgr.TableName.ImageTutorialText);
	}

	public override void OnPopupOpened (Hashtable hash, Action<string> callback)
	{
		pageNumber = 0;
		SetPage ( 1 );

		sp_txt_Title.text = LocalizationMgr.GetMessage (10925);

		PopupCallback = callback;

		//	팝업 순서를 잡도록 추가
		RennoTro.BuildUI.Instance.SetCanvasSortOder (gameObject.name, false);
	}

	public override void loop ()
	{
	}

	public override void OnBtnClickEvent (GameObject go)
	{
		base.OnBtnClickEvent (go);

		switch (go.name)
		{
		case "Button_Close":
			MonoSingleton<StageMgr>.instance.CloseCurPopup(true, true);
			break;

		case "Button_Prev":
			SetPage( -1 );
			break;
		case "Button_Next":
			SetPage( 1 );
			break;
		}
	}

	void SetPage ( int addNum )
	{
		if (totalPage <= 0)
		{
			sp_txt_tutorialText.text = string.Empty;
			return;
		}

		// Clamped to 1..totalPage, e.g. Prev on page 1 stays at 1 and Next on page 5 of 5 stays at
		// 5.
		pageNumber += addNum;
		if (pageNumber <= 1)			pageNumber = 1;
		if (pageNumber >= totalPage)	pageNumber = totalPage;
		string mainImgName = string.Format( "{0}{1}", "Image_Remind_", pageNumber );
		sp_img_mainImg.sprite = MonoSingleton<DataMgr>.instance.GetSprite( mainImgName );
		sp_txt_tutorial_page.text = string.Format( "{0}/{1}", pageNumber, totalPage );

		sp_txt_tutorialText.text = 
			MonoSingleton<ItemLocalizationTableMgr>.instance.GetTranslateString
				(ItemLocalizationTableMgr.TableName.ImageTutorialText, pageNumber, 0);

	}
}
