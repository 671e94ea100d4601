/*
 * Keeps the list rows of one popup. Add loads a prefab by name, places an instance under the given
 * parent at unit scale, calls PreSetProperty on its ListItem, and stores the component together
 * with a UID slot set to -1. GetItemUid and SetUID read and write those slots by row index.
 */
using System;
using System.IO;
using System.Collections.Generic;

using UnityEngine;
using RennoTro;
using ZenvoMex;

using Random = UnityEngine.Random;
using StreamWriter = System.IO.StreamWriter;
using StreamReader = System.IO.StreamReader;

/// 각 팝업마다 사용되는 아이템리스트의 매니저
public class ListItemManager<ListItemClass>
{
    private List<ListItemClass> m_list = new List<ListItemClass>();
    private List<int> UID = new List<int>();
    public ListItemManager() { }

    /// <summary>
    /// Returns -1 both for an unset slot and for an index past the end.
    /// </summary>
    public int GetItemUid(int index)
    {
        if (UID.Count <= index)
        {
            return -1;
        }
        return UID[index];

    }
    public List<ListItemClass> GetList()
    {
        return m_list;
    }

    public void Add(GameObject parent, string ListItemName)
    {
        GameObject obj = BuildUI.Instance.LoadPrefabFromListOrAB(ListItemName, ListItemName, false);
        GameObject go = GameObject.Instantiate(obj, new Vector3(0f, 0f, 0f), Quaternion.identity);
        Radical.SetParent(go.transform, parent);

        go.transform.localScale = new Vector3(1f, 1f, 1f);

        ListItemClass script = go.GetComponent<ListItemClass>();
        ListItem _item = script as ListItem;
        _item.PreSetProperty();
        m_list.Add(script);

        UID.Add(-1);

    }

    public void SetUID(int index, int uID)
    {
        if (index != -1)
        {
            UID[index] = uID;
        }
        else
        {
            UID[index] = -1;
        }
    }

    /// <summary>
    /// Only m_list shrinks; the UID slots are left as they are.
    /// </summary>
    public void Remove(ListItemClass item)
    {
        m_list.Remove(item);
    }
}
