/*
 * Styles a scroll cell from the index it receives: it labels and renames the cell "Cell n" and
 * tints its image along a hue wheel.
 */
using UnityEngine;
using UnityEngine.UI;

public class ScrollIndexCallback1 : MonoBehaviour
{
	public Image image;
	public Text text;

	void ScrollCellIndex(int idx)
	{
		var name = "Cell " + idx;

		if (text != null)
		{
			text.text = name;
		}

		if (image != null)
		{
			// The hue spans indices 0 to 50. Index 25 gives progress 0.5, i = 3 and f = 0, so
			// cyan. Negative indices clamp to red, and so do 50 and above.
			image.color = Rainbow(idx / 50.0f);
		}

		gameObject.name = name;
	}

	public static Color Rainbow(float progress)
	{
		progress = Mathf.Clamp01(progress);
		float r = 0.0f, g = 0.0f, b = 0.0f;
		int i = (int)(progress * 6);
		var f = progress * 6 - i;
		var q = 1 - f;

		switch (i % 6)
		{
			case 0:
				r = 1; g = f; b = 0;
				break;
			case 1:
				r = q; g = 1; b = 0;
				break;
			case 2:
				r = 0; g = 1; b = f;
				break;
			case 3:
				r = 0; g = q; b = 1;
				break;
			case 4:
				r = f; g = 0; b = 1;
				break;
			case 5:
				r = 1; g = 0; b = q;
				break;
		}

		return new Color(r, g, b);
	}
}
