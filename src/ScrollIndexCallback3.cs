/*
 * Labels a cell's Text with "Cell" followed by the received index.
 */
using UnityEngine;
using UnityEngine.UI;

public class ScrollIndexCallback3 : MonoBehaviour
{
	public Text text;

	void ScrollCellIndex(int idx)
	{
		var name = "Cell " + idx;

		if (text != null)
		{
			text.text = name;
		}
	}
}
