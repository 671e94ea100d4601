/*
 * Test scene that fills a DynamicVerticalScroll. Start clears the scroll and its holder, resets
 * IsInit, caps it at 30 items and calls firstAddToDynamicScroll. That method places one item by
 * hand, then gives the scroll a factory for more items and a binder that writes each item's index
 * into its text.
 */
using UnityEngine;

public class DynamicScrollTester : MonoBehaviour {

	public GameObject _item;
	public DynamicVerticalScroll _itemVerticalScroll;
	public GameObject _sp_obj_ItemMailHolder;

	int _count = 0;

	// Use this for initialization
	void Start () {
		_itemVerticalScroll.AllClear();
		Radical.DestroyChildren(_sp_obj_ItemMailHolder.transform);
		_itemVerticalScroll.IsInit = false;
		_itemVerticalScroll.MaxItemNumber = 30;
		firstAddToDynamicScroll (_sp_obj_ItemMailHolder, _itemVerticalScroll);
	}

	/// <summary>
	/// Does nothing once the scroll reports it is initialised; Start resets IsInit so the first
	/// call goes through.
	/// </summary>
	void firstAddToDynamicScroll( GameObject holder, DynamicVerticalScroll scroll){
		if (scroll.IsInit == true) {
			return;
		}

		GameObject temp_obj = Instantiate (_item, new Vector3 (0f, 0, 0), Quaternion.identity);

		Radical.SetParent(temp_obj.transform, holder);

		temp_obj.transform.localScale = new Vector3 (1f, 1f, 1f);

		scroll.Init(InstantiateItemForDynamicScroll,setItemData);

		// The hand-made first item is bound to index 0 directly, since the scroll only binds items
		// it creates through the factory.
		this.setItemData (temp_obj, 0);
	}

    private RectTransform InstantiateItemForDynamicScroll()
    {
        RectTransform trans = null;

        GameObject temp_obj = Instantiate(_item, new Vector3(0f, 0, 0), Quaternion.identity);

        Radical.SetParent(temp_obj.transform, _sp_obj_ItemMailHolder);

        temp_obj.transform.localScale = new Vector3(1f, 1f, 1f);

        trans = temp_obj.transform as RectTransform;

        return trans;
    }

    void setItemData(GameObject obj, int index)
    {
        DynamicScrollItemTester ch = obj.transform.GetComponent<DynamicScrollItemTester>();
        ch._txt.text = index.ToString();
    }

}
