/*
 * Debug overlay drawn with immediate-mode GUI. While the static isValid flag is set, it shows a
 * button that toggles a request to open the "StageAdminHelper" popup. Update then opens that popup
 * once and clears both flags, so the button disappears until isValid is set again. While
 * isInfoShown is set, it keeps a smoothed frame time and draws the user id and frames per second
 * near the top-right corner. ControlKeyCodeFunction looks up the game manager and main runner
 * character once, caches them, and forwards a key code to the character.
 */
using UnityEngine;
using RennoTro;

public class AdminHelper : MonoBehaviour
{
    public static bool isValid = false;

    GUIStyle guiLabel_FrameInfo;

    float height, width;
    Rect helperBtnRect;
    float deltaTime;

    string info;

    TomInGameManager m_ingameManager;
    TomRunnerController character;

    bool isHelperOpened = false;
    public static bool isInfoShown = false;

    void Start()
    {
        height = Screen.height;
        width = Screen.width;

        guiLabel_FrameInfo = new GUIStyle();
        guiLabel_FrameInfo.fontSize = 20;
        guiLabel_FrameInfo.normal.textColor = Color.black;
        guiLabel_FrameInfo.alignment = TextAnchor.UpperLeft;

        // The button sits at 80% of the width and 8% of the height, and is a sixth of the width by
        // a fifteenth of the height; on 1920x1080 that is x 1536, y 86.4, 320 by 72.
        helperBtnRect = new Rect(width - width / 10.0f * 2, height / 15.0f * 1.2f, width / 6.0f, height / 15.0f);
    }

    void Update()
    {
        if (isInfoShown)
        {
            // Exponential moving average with weight 0.1: from 0.02 s, a 0.03 s frame moves it to
            // 0.021 s. It only runs while the info is shown.
            deltaTime += (Time.deltaTime - deltaTime) * 0.1f;
        }

        if (isValid == false)
        {
            return;
        }
        // Clearing isValid here also hides the button and makes Update return early, so the popup
        // is opened once per activation.
        if (isHelperOpened == true && MonoSingleton<StageMgr>.instance.CurPopupName != "StageAdminHelper")
        {
            MonoSingleton<StageMgr>.instance.OpenPopup("StageAdminHelper", null, (string str) => { });
            isHelperOpened = false;
            isValid = false;
        }
    }

    void OnGUI()
    {
        if (isInfoShown == false && isValid == false)
        {
            return;
        }

        if (isValid == true)
        {
            if (GUI.Button(helperBtnRect, isHelperOpened ? "Close\nAdmin\nHelper" : "Open\nAdmin\nHelper"))
            {
                isHelperOpened = !isHelperOpened;
            }
        }

        float fps = 1.0f / deltaTime;

        if (isInfoShown == true)
        {
            info = string.Format("userid {0} / fps {1}", PlayerData.instance.m_UserId, Mathf.FloorToInt(fps));
            // The size is measured before the font changes below, so it uses the style settings
            // left by the previous OnGUI call (or Start on the first one).
            Vector2 size = guiLabel_FrameInfo.CalcSize(new GUIContent(info));

            Rect rect = new Rect(Screen.width - size.x - 70, 0, size.x, size.y);
            // Half of a tenth of the width, computed in two truncated steps: a width of 1920 gives
            // 192 - 96 = 96.
            guiLabel_FrameInfo.fontSize = (int)(Screen.width * 0.1f) - (int)(Screen.width * 0.1f / 2);
            guiLabel_FrameInfo.normal.textColor = new Color(8, 0, 255);
            if (StageLobby.instance != null)
            {
                guiLabel_FrameInfo.font = StageLobby.instance.sp_txt_playerlevel.font;
            }
            GUI.Label(rect, info, guiLabel_FrameInfo);
        }
    }

    void ControlKeyCodeFunction(string keycode)
    {
        if (m_ingameManager == null)
        {
            try
            {
                m_ingameManager = InGameManager.Instance as TomInGameManager;
            }
            catch { }
        }
        if (m_ingameManager == null)
        {
            return;
        }

        if (character == null)
        {
            try
            {
                character = m_ingameManager.GetMainCharacter() as TomRunnerController;
            }
            catch { }
        }
        if (character == null)
        {
            return;
        }

        character.ControlKeyCodeFunction(keycode);
    }
}
