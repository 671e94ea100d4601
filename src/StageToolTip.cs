/*
 * Shows an item tooltip popup beside the touch that opened it. OnPopupOpened takes an ItemInfo
 * under "Iteminfo" and fills the icon, type, owned count, name and description through SettingUI.
 * It then converts the first touch position into the parent canvas's local space and places the
 * panel below the touch, pulled toward the middle of the screen when the touch is off-centre.
 * LocalInit sets the fixed localized titles once, from init, and OnDisable blanks the
 * item-specific fields and icons between openings.
 */
using RennoTro;
using System.Collections;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class StageToolTip : Stage
{
    /// <summary>
    /// Reference screen width; the background size is scaled by Screen.width / 1440, for example
    /// 0.75 on a screen 1080 pixels wide.
    /// </summary>
    private const int DefulatWidth = 1440;
    public Image sp_img_CharIcon { get; set; }
    public Text sp_txt_typeTitle { get; set; }
    public Text sp_txt_typeName { get; set; }
    public Text sp_txt_HaveTitle { get; set; }
    public Text sp_txt_HaveCount { get; set; }
    public Text sp_txt_ItemName { get; set; }
    public Text sp_txt_ItemInfo { get; set; }
    public Image sp_img_BG { get; set; }
    public Image sp_img_ItemFrame { get; set; }
    public Image sp_img_ItemIcon { get; set; }

    /// <summary>
    /// Item passed in by the opener; only its ItemId and ItemType are read, and everything else
    /// comes from the item table.
    /// </summary>
    private ItemInfo UserItemInfo;

    public override void init()
    {
        LocalInit();
    }

    public override void OnPopupOpened(Hashtable hash, System.Action<string> callback)
    {
        // Without "Iteminfo" the content fields keep whatever they hold, which is blank after
        // OnDisable.
        if (hash.ContainsKey("Iteminfo"))
        {
            UserItemInfo = (ItemInfo)hash["Iteminfo"];
            SettingUI();
        }

        float posY = 0;
        if (hash.ContainsKey("PosY"))
        {
            // This is an unboxing cast, so the hashtable value must be stored as a float.
            posY = (float)hash["PosY"];
        }

        Canvas canvas = transform.parent.GetComponent<Canvas>();
        float ratio = (float)Screen.width / DefulatWidth;

        Vector2 movePos;
        movePos = new Vector2();
        RectTransform rt = canvas.GetComponent<RectTransform>();

        float canvasW = sp_img_BG.rectTransform.rect.width * canvas.scaleFactor;
        float canvasH = sp_img_BG.rectTransform.rect.height * canvas.scaleFactor;

        // Input.GetTouch(0) needs at least one active touch. The touch's screen point is taken
        // into world space through the main camera and back to a screen point for the canvas
        // camera.
        movePos = Camera.main.ScreenToWorldPoint(Input.GetTouch(0).position);
        movePos = RectTransformUtility.WorldToScreenPoint(canvas.worldCamera, movePos);

        Vector2 ClickPosition;
        // ClickPosition is in the local units of the canvas RectTransform, with 0 at its pivot.
        RectTransformUtility.ScreenPointToLocalPointInRectangle(canvas.transform as RectTransform, movePos, canvas.worldCamera, out ClickPosition);

        canvasW = sp_img_BG.rectTransform.rect.width * ratio / canvas.scaleFactor;
        canvasH = sp_img_BG.rectTransform.rect.height * ratio / canvas.scaleFactor;

        // A touch within 50 units of centre puts the panel straight below it. Touches further left
        // or right shift it toward the centre by two thirds of canvasW. For example, canvasW 600
        // and a touch at x = -300 give x = -300 + 600 - 200 = 100. Every branch lowers y by
        // canvasH.
        if (ClickPosition.x < 50 && ClickPosition.x > -50)
        {
            transform.localPosition = new Vector2(ClickPosition.x, ClickPosition.y - canvasH);
        }
        else if (ClickPosition.x < 0)
        {
            transform.localPosition = new Vector2(ClickPosition.x + canvasW - (canvasW / 3), ClickPosition.y - canvasH);
        }
        else
        {
            transform.localPosition = new Vector2(ClickPosition.x - canvasW + (canvasW / 3), ClickPosition.y - canvasH);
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
                MonoSingleton<StageMgr>.instance.CloseCurPopup(true, true);
                if (PopupCallback != null)
                {
                    PopupCallback("No");
                }
                break;
        }
    }

    private void SettingUI()
    {
        ItemInfo ItemInfo = MonoSingleton<ItemTableMgr>.instance.GetItemData(UserItemInfo.ItemId);

        // Ids from 150001 up to 200000 show the character icon with no frame; all other items show
        // the frame, coloured by grade.
        if (ItemInfo.ItemId >= 150001 && ItemInfo.ItemId < 200001)
        {
            sp_img_CharIcon.gameObject.SetActive(true);
            sp_img_ItemFrame.gameObject.SetActive(false);
        }
        else
        {
            sp_img_CharIcon.gameObject.SetActive(false);
            sp_img_ItemFrame.gameObject.SetActive(true);
            StageLobby.instance.SetIcon_ItemIconColorSet_Handler(ItemInfo.Grade, sp_img_ItemFrame, null);
        }

        sp_img_ItemIcon.sprite = MonoSingleton<DataMgr>.instance.GetSprite(ItemInfo.Icon);
        // Both images get the same sprite, so whichever one is active shows it.
        sp_img_CharIcon.sprite = sp_img_ItemIcon.sprite;
        sp_txt_typeName.text = ItemInfo.ItemTypeName;

        PlayerData.UserItem HaveUserItem = MonoSingleton<PlayerData>.instance.GetUserItem(UserItemInfo.ItemId);

        // Cash, coin and stamina show the player's balance; any other type shows the owned count
        // from the user item, or "0" when the player has none.
        switch (UserItemInfo.ItemType)
        {
            case ItemTableMgr.ItemInfo_ItemType.Cash:
                sp_txt_HaveCount.text = MonoSingleton<PlayerData>.instance.Cash.ToString();
                break;
            case ItemTableMgr.ItemInfo_ItemType.Coin:
                sp_txt_HaveCount.text = MonoSingleton<PlayerData>.instance.Coin.ToString();
                break;
            case ItemTableMgr.ItemInfo_ItemType.Stamina:
                sp_txt_HaveCount.text = MonoSingleton<PlayerData>.instance.Stamina.ToString();
                break;
            default:
                if (HaveUserItem != null)
                {
                    sp_txt_HaveCount.text = HaveUserItem.Number.ToString();
                }
                else
                {
                    sp_txt_HaveCount.text = "0";
                }
                break;
        }

        sp_txt_ItemName.text = ItemInfo.Name;
        sp_txt_ItemInfo.text = ItemInfo.Description;
    }

    private void LocalInit()
    {
        sp_txt_typeTitle.text = LocalizationMgr.GetMessage(11600);
        sp_txt_HaveTitle.text = LocalizationMgr.GetMessage(11601);
    }

    private void OnDisable()
    {
        // Checks one reference before resetting the fields; the other references are used without
        // a check.
        if (sp_txt_HaveTitle != null)
        {
            sp_img_CharIcon.gameObject.SetActive(false);
            sp_img_ItemFrame.gameObject.SetActive(false);

            sp_txt_typeName.text = string.Empty;
            sp_txt_HaveCount.text = string.Empty;
            sp_txt_ItemName.text = string.Empty;
            sp_txt_ItemInfo.text = string.Empty;
        }
    }
}
