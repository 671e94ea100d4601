/*
 * Registers the prefabs, UI prefabs and sprites assigned in the Inspector with ObjectMgr, BuildUI
 * and DataMgr on Awake, each under its asset name.
 */
using System.Collections.Generic;
using UnityEngine;
using RennoTro;

public class ResourcePool : MonoBehaviour
{
    public List<GameObject> objects;
    public List<GameObject> UIs;
    public List<Sprite> sprites;

    private void Awake()
    {
        foreach (var obj in objects)
        {
            // ObjectMgr keeps the first object of a name, so a name already registered keeps its
            // earlier prefab.
            MonoSingleton<ObjectMgr>.instance.AddToDicObject(obj.name, obj);
        }
        foreach (var obj in UIs)
        {
            BuildUI.Instance.AddToDicUIPrefabs(obj.name, obj);
        }
        foreach (var obj in sprites)
        {
            MonoSingleton<DataMgr>.instance.AddToDicSprite(obj.name, obj);
        }
    }
}
