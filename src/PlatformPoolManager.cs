using UnityEngine;
using RennoTro;

// Answers, from the ground prefabs' PlatformNode, how long each map piece of an episode is and which group it belongs to.
public class PlatformPoolManager : MonoBehaviour
{
	static PlatformNode Find(string mapName)
	{
		string name = mapName.Split(':')[0];
		GameObject prefab = name == PlatformBuilder.portalPhaseName ? null : MonoSingleton<ObjectMgr>.instance.GetObject(name);
		return prefab != null ? prefab.GetComponent<PlatformNode>() : null;
	}

	public static float GetPlatformDistance(string mapName)
	{
		PlatformNode node = Find(mapName);
		return node != null ? node.length : 0f;
	}

	public static PlatformBuilder.PLATFORM_ARRANGE_TYPE GetPlatformGroup(string mapName)
	{
		PlatformNode node = Find(mapName);
		return node != null ? node.groupType : PlatformBuilder.PLATFORM_ARRANGE_TYPE.Etc;
	}
}
