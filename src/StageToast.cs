/*
 * Shows a short toast popup that stays fully opaque for half a second, fades out over a further
 * half second and then closes itself. OnPopupOpened fills the text and position from the
 * hashtable, resets colour alpha through Clear and restarts the timer. Update advances nowTime
 * each frame and drives the fade and the close. RestartToast rewinds the timer and replaces the
 * text while the toast is already showing. ToastMessageClose closes the toast and is reached from
 * Update, OnDisable and the static m_ToastMessageClose_Handler, which init points at this
 * instance; it answers "No" to the popup callback.
 */
using RennoTro;
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class StageToast : Stage
{
    public delegate void OnToastMessageClose();
    /// <summary>
    /// Set in init to this instance's ToastMessageClose, so other code can close the toast without
    /// a reference to it; OnDestroy clears it.
    /// </summary>
    public static OnToastMessageClose m_ToastMessageClose_Handler;
    private Vector3 PurchasePos;
    /// <summary>
    /// Static, so the "fade has started" flag is shared by every StageToast instance; RestartToast
    /// and ToastMessageClose reset it.
    /// </summary>
    private static bool purchasr = false;

    private float nowTime;
    /// <summary>
    /// Length of the opaque phase in seconds; the fade phase adds another 0.5 s, so the toast
    /// closes once nowTime reaches about 1.0 s.
    /// </summary>
    private float MaxTime = 0.5f;

    public GameObject sp_obj_PurchaseComplete { get; set; }
    public Text sp_txt_PurchaseTitle { get; set; }
    public Image sp_img_PurchaseMark { get; set; }


    public override void init()
    {
        if (GameDefine.SelectedLanguage == LocalizationMgr.ELanguage.English)
        {
            // Only the English layout moves the mark image to this fixed local position.
            sp_img_PurchaseMark.transform.localPosition = new Vector3(-274f, 1.5f, 0f);
        }

        m_ToastMessageClose_Handler = ToastMessageClose;
    }

    public override void OnPopupOpened(Hashtable hash, Action<string> callback)
    {
        PopupCallback = callback;

        if (hash.ContainsKey("TextInfo"))
        {
            sp_txt_PurchaseTitle.text = (string)hash["TextInfo"];
        }

        if (hash.ContainsKey("LocalPosition"))
        {
            sp_obj_PurchaseComplete.transform.localPosition = (Vector3)hash["LocalPosition"];
        }

        // Clear sets the colour alpha of all three graphics back to 1; it does not touch the
        // CanvasRenderer alpha that CrossFadeAlpha changes.
        Clear();

        sp_obj_PurchaseComplete.SetActive(true);
        BuildUI.Instance.SetCanvasSortOder(gameObject.name, false);
        nowTime = 0f;
    }

    public void RestartToast(string text)
    {
        nowTime = 0f;
        sp_txt_PurchaseTitle.text = text;

        // A CrossFadeAlpha duration of 0 brings each graphic back to full opacity at once and
        // overrides a fade in progress; clearing purchasr lets Update start a new fade after
        // another MaxTime.
        sp_obj_PurchaseComplete.GetComponent<Image>().CrossFadeAlpha(1f, 0f, true);
        sp_txt_PurchaseTitle.CrossFadeAlpha(1f, 0f, true);
        sp_img_PurchaseMark.CrossFadeAlpha(1f, 0f, true);
        purchasr = false;

    }

    void Update()
    {
        // If another popup has become the current one, the toast closes at once instead of staying
        // behind it.
        if (gameObject.activeSelf && MonoSingleton<StageMgr>.instance.CurPopupName != gameObject.name)
        {
            ToastMessageClose();
            return;
        }

        if (gameObject.activeSelf)
        {
            if (nowTime < MaxTime)
            {
                nowTime += Time.deltaTime;
            }
            else
            {
                // purchasr makes the fade start only once per showing; at 60 fps (frames of about
                // 0.0167 s) the fade starts on the first frame with nowTime at or above 0.5, and
                // the close comes once nowTime reaches 1.0.
                if (!purchasr)
                {
                    purchasr = true;
                    Clear();
                    sp_obj_PurchaseComplete.GetComponent<Image>().CrossFadeAlpha(0f, 0.5f, true);
                    sp_txt_PurchaseTitle.CrossFadeAlpha(0f, 0.5f, true);
                    sp_img_PurchaseMark.CrossFadeAlpha(0f, 0.5f, true);
                }

                if (nowTime < MaxTime + 0.5f)
                {
                    nowTime += Time.deltaTime;
                }
                else
                {
                    ToastMessageClose();
                }
            }
        }
    }

    private void Clear()
    {
        sp_txt_PurchaseTitle.color = new Color(sp_txt_PurchaseTitle.color.r, sp_txt_PurchaseTitle.color.g, sp_txt_PurchaseTitle.color.b, 1f);
        sp_img_PurchaseMark.color = new Color(sp_img_PurchaseMark.color.r, sp_img_PurchaseMark.color.g, sp_img_PurchaseMark.color.b, 1f);

        Image componet = sp_obj_PurchaseComplete.GetComponent<Image>();
        componet.color = new Color(componet.color.r, componet.color.g, componet.color.b, 1f);
    }

    /// <summary>
    /// Hides the panel and resets the timer state, and asks StageMgr to close it only if this popup
    /// is still current and active; the "No" callback fires whenever StageMgr exists, even if no
    /// close was requested.
    /// </summary>
    private void ToastMessageClose()
    {
        sp_obj_PurchaseComplete.SetActive(false);
        Clear();

        if (MonoSingleton<StageMgr>.instance != null)
        {
            nowTime = 0f;
            purchasr = false;

            if (MonoSingleton<StageMgr>.instance.CurPopupName == gameObject.name && gameObject.activeSelf == true)
            {
                MonoSingleton<StageMgr>.instance.CloseCurPopup(true, true);
            }

            if (PopupCallback != null)
            {
                PopupCallback("No");
            }
        }
    }

    private void OnDisable()
    {
        // The null check skips the close path when the panel reference has not been assigned.
        if(sp_obj_PurchaseComplete != null)
        {
            StopAllCoroutines();
            ToastMessageClose();
        }
    }

    private void OnDestroy()
    {
        if (MonoSingleton<StageMgr>.instance != null)
        {
            // Unregisters under stageName, and logs when that differs from the object's name.
            if (stageName != gameObject.name)
            {
                CLog.Log("stageName is not equal to gameObject.name");
                MonoSingleton<StageMgr>.instance.UnRegStage(stageName);
            }
            else
            {
                MonoSingleton<StageMgr>.instance.UnRegStage(gameObject.name);
            }
        }

        m_ToastMessageClose_Handler -= ToastMessageClose;
        // The static handler ends up null, whichever instance last set it.
        m_ToastMessageClose_Handler = null;
    }
}
