/*
 * Warms the pool when the scene starts. It loads the prefab of each Object or InGame item that has
 * a prefab name through ObjectMgr. For the four Food types and each listed effect name, it also
 * spawns one instance and despawns it at once, so an instance already sits in the pool.
 */
using UnityEngine;
using RennoTro;
using Tangent.Game;

public class ATPool : Pool
{
	readonly string[] StrFx = {"FX_Bumpinvincible", "FX_coin_gain", "FX_score_Up", "FX_giftset", "FX_jump_smoke", "FX_landing_smoke", "FX_firering_get", "FX_Shapefog", "FX_Angel", "FX_Magnet", "FX_Hprecovery", "Obj_Parachute","FX_foot_smoke","FX_Bodyspeed","FX_Obj_CutScenending", "FlyingDoubleScore","ScoreBigJake" , "ScoreBigFinn","Pan05","Coin3" };
	
	protected override GameObject GetPrefab(string name)
    {
		return MonoSingleton<ObjectMgr>.instance.GetObject(name);
	}

    private void Start()
    {
		Preload ();
	}

	void Preload()
	{
		var table = MonoSingleton<ItemTableMgr>.instance.GetItemTable();
		foreach (ItemInfo item in table.Values)
		{
			if(item.ItemType == ItemTableMgr.ItemInfo_ItemType.Object || item.ItemType == ItemTableMgr.ItemInfo_ItemType.InGame)
			{
				if(!string.IsNullOrEmpty(item.PrefabName))
				{
					GetPrefab(item.PrefabName);

					if(item.InGameItemType == TomInGameObject.TYPE.Food 
						|| item.InGameItemType == TomInGameObject.TYPE.Food1
						|| item.InGameItemType == TomInGameObject.TYPE.Food2
						|| item.InGameItemType == TomInGameObject.TYPE.Food3)
					{
						//heavy obj
						GameObject obj = Pool.Instantiate(item.PrefabName);
						// Zero delay hands the new instance straight back to the pool so later
						// spawns of this prefab can reuse it.
						Despawn(obj, 0.0f);
					}
				}
			}
		}

		for(int i=0; i<StrFx.Length; i++)
		{
			GameObject obj = Pool.Instantiate(StrFx[i]);
			Despawn(obj, 0.0f);
		}
	}
}
