/*
 * A list item with a text and a button; clicking asks the LoopVerticalScrollRect on
 * "sp_obj_ItemMail" to delete it.
 */
using UnityEngine;
using UnityEngine.UI;

public class DynamicScrollItemTester : MonoBehaviour {

	public Text _txt;
	public Button _btn;

	public void OnClicked(){
        UnityEngine.UI.LoopVerticalScrollRect test = GameObject.Find("sp_obj_ItemMail").GetComponent<UnityEngine.UI.LoopVerticalScrollRect>();
        test.DeleteListitem(this.gameObject);
    }
}
