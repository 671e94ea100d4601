/*
 * Test scene for LoopVerticalScrollRect. Start clears it, sets 30 cells, and supplies a factory
 * that parents new item copies under the holder. It also supplies a binder that names each item
 * and sets its text to its index, then moves the scroll to index 15.
 */
using UnityEngine;
using UnityEngine.UI;

public class LoopScrollTester : MonoBehaviour
{
    public GameObject _item;
    public UnityEngine.UI.LoopVerticalScrollRect _itemVerticalScroll;
    public GameObject _sp_obj_ItemMailHolder;

    int _count = 0;

    // Use this for initialization
    void Start()
    {
        _itemVerticalScroll.ClearCells();
        _itemVerticalScroll.ChangeTotalCount(30);

        _itemVerticalScroll.Init(30, InstantiateItemForDynamicScroll, setItemData);
        _itemVerticalScroll.MoveScrollToSpecialIndex(15, 3000);
    }

    /// <summary>
    /// Copies keep a local scale of 1 after parenting; the RectTransform cast yields null if the
    /// prefab root has a plain Transform.
    /// </summary>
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
        obj.name = index.ToString();
        ch._txt.text = index.ToString();
    }
}
