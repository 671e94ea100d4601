/*
 * Asks the player for an age in a popup, keeping the confirm button disabled until the field holds
 * a positive whole number, and saves the confirmed age to PlayerPrefs under "Player_Age". init
 * must run before OnPopupOpened because OnPopupOpened uses the input field that init fetches.
 * Confirming reports "Yes" to the stored callback and closes the popup.
 */
using RennoTro;
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

public class  StageAgePopup : Stage {

    public UnityEngine.UI.InputField inputField;

    #region  cs
    public Text sp_txt_text { get; set; }
    public Text sp_txt_PlayerAge { get; set; }
    public Text sp_txt_Confirm { get; set; }

    public GameObject sp_obj_InputField { get; set; }

    public Button sp_btn_Confirm { get; set; }

    #endregion

    public override void init()
    {
        sp_txt_text.text = GameDefine.StageAgePopup;
        sp_txt_Confirm.text = GameDefine.PopupTextWhenOKBtn;

        inputField = sp_obj_InputField.GetComponent<UnityEngine.UI.InputField>();
        sp_btn_Confirm.interactable = false;

	}

    public override void OnPopupOpened(Hashtable hash, System.Action<string> callback)
	{
        PopupCallback = callback;

        // GetInt yields 0 when the key was never saved, so a first-time player sees an empty field
        // and a disabled button.
        int age = PlayerPrefs.GetInt("Player_Age");

        if (0 < age)
        {
            inputField.text = age.ToString();
            CheckPlayerAge(age.ToString());
        }


        inputField.onValidateInput += (input, strIndex, addStr) => { return MyValidate(addStr); };
        inputField.onValueChanged.AddListener(str => { CheckPlayerAge(str);
        });

        BuildUI.Instance.SetCanvasSortOder(gameObject.name);
    }

	public override void loop()
	{
	}

    public override void OnBtnClickEvent(GameObject go)
    {
        base.OnBtnClickEvent(go);

        switch (go.name)
        {
            case "sp_btn_Confirm":
                ClickPlayerAge(sp_txt_PlayerAge.text);
                break;
        }
    }

    //invalid input
    char MyValidate(char charToValidate)
    {
        // Mapping '-' to '\0' makes the InputField discard the keystroke, so a minus sign can't be
        // typed; every other character is returned unchanged.
        if (charToValidate == '-')
        {
            charToValidate = '\x0000';
        }

        return charToValidate;
    }

    void CheckPlayerAge(string age)
    {
        // The button is switched off first so that text failing either check below leaves it off:
        // "25" enables it, while "0", "" or "abc" keep it disabled.
        sp_btn_Confirm.interactable = false;

        int getAge = 0;

        bool result = int.TryParse(age, out getAge);

        if (result)
        {
           if(0 < getAge)
                sp_btn_Confirm.interactable = true;

        }
    }

    void ClickPlayerAge(string age)
    {
        if (string.IsNullOrEmpty(age) == false)
        {
            int getAge = 0;

            bool result = int.TryParse(age, out getAge);

            if (result)
            {
                // This repeats the checks of CheckPlayerAge on the text of sp_txt_PlayerAge; an
                // age of 0 or below reopens a one-button notice with the age prompt text instead
                // of saving.
                if (getAge <= 0)
                {
                    OpenBasicPopup(GameDefine.StageAgePopup);
                }
                else {

                    // The saved value is what OnPopupOpened prefills next time; the callback runs
                    // before the popup closes.
                    PlayerPrefs.SetInt("Player_Age", getAge);

                    if (PopupCallback != null)
                        PopupCallback("Yes");

                    StageMgr.instance.CloseCurPopup(true, true);
                }
            }
        }
    }

    void OpenBasicPopup(string desc)
    {
        StageMgr.instance.OpenPopup("StageBasicPopup",
            UTIL.Hash("Type", "OneBtn",
            "Text", desc),
            popup_result =>
            {
            });
    }
}
