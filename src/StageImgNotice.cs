/*
 * Shows one image notice, chosen by the UID in the open hash's "Data" entry, downloads its image,
 * and opens its link when the image is tapped. Every close path, whether button, checkbox or
 * Escape, goes through CloseUI. CloseUI saves today's date under a UID-based PlayerPrefs key when
 * the "today off" mark is shown, then resets the mark.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using RennoTro;
using UnityEngine;
using UnityEngine.UI;

public class StageImgNotice : Stage
{
    private List<PlayerData.UserImageNotice> m_NoticeList;
    /// <summary>
    /// Key for every lookup in m_NoticeList; each use searches the list again rather than keeping
    /// the entry.
    /// </summary>
    private long NoticeUID;

    public UnityEngine.UI.Image sp_img_ImgNotice { get; set; }

    public UnityEngine.UI.Text sp_txt_info { get; set; }

    public UnityEngine.UI.Image sp_img_TodayOff { get; set; }

    public UnityEngine.UI.Text sp_txt_TodayOff { get; set; }

    public override void init()
    {
        sp_txt_TodayOff.text = LocalizationMgr.GetMessage(12200);    
        sp_txt_info.text = LocalizationMgr.GetMessage(12201);
    }

    public override void OnPopupOpened(Hashtable hash, Action<string> callback)
    {
        PopupCallback = callback;
        // Without a "Data" entry no notice is loaded and no image is fetched.
        if (hash.ContainsKey("Data"))
        {
            PlayerData.UserImageNotice info = (PlayerData.UserImageNotice)hash["Data"];
            NoticeUID = info.UID;
            // 이미지 리스트 가지고 오기.
            m_NoticeList = MonoSingleton<PlayerData>.instance.GetImageNoticeList();
            if (m_NoticeList != null)
            {
                OpenImgNotice();
            }
        }
        BuildUI.Instance.SetCanvasSortOder(gameObject.name, false);
    }
    
    protected override void setVariable()
    {
    }

    public override void OnBtnClickEvent(GameObject go)
    {
        base.OnBtnClickEvent(go);

        switch (go.name)
        {
            case "Button_Close":
                CloseUI();
                break;
            case "Button_CheckBg":
                // Toggles the mark and closes at once, so SetTodayShow in CloseUI reads the
                // toggled state; a click while the mark is hidden saves the date.
                sp_img_TodayOff.gameObject.SetActive(!sp_img_TodayOff.gameObject.activeSelf);
                CloseUI();
                break;
            case "sp_img_ImgNotice":
                // Opens the link of the notice whose UID matches.
                Application.OpenURL(m_NoticeList.Find(item => item.UID == NoticeUID).LinkURL);
                break;
        }
    }

    public override void loop()
    {
        base.loop();
        // Escape closes exactly like the close button.
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            CloseUI();
        }
    }

    /// <summary>
    /// SetTodayShow must run before ClearUI, because ClearUI hides the mark that SetTodayShow
    /// checks.
    /// </summary>
    void CloseUI()
    {
        SetTodayShow();
        ClearUI();
        MonoSingleton<StageMgr>.instance.CloseCurPopup(true, true);
        if (PopupCallback != null)
            PopupCallback("No");
    }

    public void SetTodayShow()
    {
        if (sp_img_TodayOff.gameObject.activeSelf)
        {
            // Saves the current local date as yyyyMMdd under "GetImgView_" plus the UID; nothing
            // here ever removes the key.
            PlayerPrefs.SetString("GetImgView_" + NoticeUID.ToString(), DateTime.Now.ToString("yyyyMMdd"));
        }
    }

    void OpenImgNotice()
    {
        //이미지 공지 링크가 있을 때 열기
        if (m_NoticeList.Find(item => item.UID == NoticeUID).ImageURL != string.Empty)
        {
            StartCoroutine(OpenImg());
        }
    }
  
    /// <summary>
    /// Waits for the download, then builds a sprite over the whole texture using the image's pivot
    /// and 1 pixel per unit.
    /// </summary>
    IEnumerator OpenImg()
    {
        WWW www = new WWW(m_NoticeList.Find(item => item.UID == NoticeUID).ImageURL);
        yield return www;

        Rect rec = new Rect(0, 0, www.texture.width, www.texture.height);

        Sprite sprite = Sprite.Create(www.texture, rec, sp_img_ImgNotice.rectTransform.pivot, 1f);
        sp_img_ImgNotice.sprite = sprite;
    }

    void ClearUI()
    {
        sp_img_TodayOff.gameObject.SetActive(false);
    }
}
