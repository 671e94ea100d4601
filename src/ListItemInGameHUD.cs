/*
 * Shows a short HUD message in one of two Text components. The two listed lock messages go to the
 * lock text and stay until HideLockText. Every other message goes to the main text, which Update
 * hides once playtime runs out. init caches each text's Outline components so ShowHUDText can
 * recolor them, then starts with the item hidden.
 */
using System.Globalization;
using UnityEngine;
using UnityEngine.UI;
using RennoTro;

public class ListItemInGameHUD : ListItem
{
	public Text sp_txt_HUD { get; set; }
	public Text sp_txt_LockHUD { get; set; }

	Outline[] textOutline;
	Outline[] LocktextOutline;

	float playtime;

	public override void init ()
	{
		textOutline = sp_txt_HUD.transform.GetComponents<Outline>();
		LocktextOutline = sp_txt_LockHUD.transform.GetComponents<Outline>();
		ActiveHUDText (false);
	}

	public void ShowHUDText(string text, Color textColor, Color outlineColor, bool isSingleHUD = false)
	{
		Text sp_txt_select = sp_txt_HUD;
		Outline[] outlineSelect = textOutline;
		switch (text)
		{
		// Lock messages leave playtime unchanged. They keep showing because Update only times out
		// while the lock text is inactive.
		case "Money Song!": // Lock_Buff
		case "The Hero!":
			{
				sp_txt_select = sp_txt_LockHUD;
				sp_txt_select.gameObject.SetActive (true);
				outlineSelect = LocktextOutline;
			}
			break;
		default:
			{
				playtime = 0.5f;
				sp_txt_select = sp_txt_HUD;
				outlineSelect = textOutline;
				playtime = 0.5f;
			}
			break;
		}

		// This overrides the duration for both cases: 2 seconds instead of 0.5.
		if (isSingleHUD)
		{
			playtime = 2f;
		}

		sp_txt_select.text = text;
		sp_txt_select.color = textColor;

		int arrcount = outlineSelect.Length;
		for (int i = 0; i < arrcount; ++i)
		{
			outlineSelect[i].effectColor = outlineColor;
		}

		ActiveHUDText (true);
	}

	public void HideLockText()
	{
		if (sp_txt_LockHUD.gameObject.activeSelf)
		{
			sp_txt_LockHUD.gameObject.SetActive (false);
			gameObject.SetActive (false);
		}
	}

	void Update()
	{
		// playtime drops by the frame delta each frame. With 0.5 s at 60 fps, the message hides
		// after about 30 frames.
		if (playtime <= 0 && IsShowHUD() && !sp_txt_LockHUD.gameObject.activeSelf)
		{
			playtime = 0;
			ActiveHUDText (false);
			return;
		} else if (!IsShowHUD())
		{
			ActiveHUDText (true);
		}
		
		playtime -= Time.deltaTime;
	}

	/// <summary>
	/// Takes RRGGBB or RRGGBBAA without a leading sign. Alpha defaults to 255 for six digits, so
	/// "FF8000" gives r=255, g=128, b=0, a=255.
	/// </summary>
	Color hexToColor(string hex)
	{
		byte a = 255;
		byte r = byte.Parse(hex.Substring(0, 2), NumberStyles.HexNumber);
		byte g = byte.Parse(hex.Substring(2, 2), NumberStyles.HexNumber);
		byte b = byte.Parse(hex.Substring(4, 2), NumberStyles.HexNumber);
		if (hex.Length == 8)
			a = byte.Parse(hex.Substring(6, 2), NumberStyles.HexNumber);
		
		return new Color32(r, g, b, a);
	}

	public void ActiveHUDText(bool active)
	{
		gameObject.SetActive (active);
		if (!active) 
		{
			// Both texts are cleared on hide so a later show never flashes an old message.
			sp_txt_LockHUD.text = string.Empty;
			sp_txt_HUD.text = string.Empty;
		}
	}

	public bool IsShowHUD()
	{
		return gameObject.activeSelf;
	}

	public bool CheckEqualText(string text)
	{
		// Only the part before the first comma is checked. "Heal,x" returns true, but "x,Heal"
		// returns false.
		string[] textcolorSplit = text.Split (',');
		if (textcolorSplit [0].Contains("Heal") || textcolorSplit [0].Contains("Score") )
		{
			return true;
		}

		return false;
	}
}
