/*
 * Labels and renames a scroll cell by its index and cycles its preferred width.
 */
using UnityEngine;
using UnityEngine.UI;

public class ScrollIndexCallback2 : MonoBehaviour
{
	public Text text;
	public LayoutElement element;

	static float[] randomWidths = new float[] { 100f, 150f, 50f };

	void ScrollCellIndex(int idx)
	{
		var name = "Cell " + idx;

		if (text != null)
		{
			text.text = name;
		}

		// Abs keeps negative indices in range: index -4 maps to slot 1, width 150.
		element.preferredWidth = randomWidths[Mathf.Abs(idx) % randomWidths.Length];

		gameObject.name = name;
	}
}
