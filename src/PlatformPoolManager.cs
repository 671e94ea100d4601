using System.Collections.Generic;
using UnityEngine;
using RennoTro;

// Answers, from the ground prefabs' PlatformNode, how long each map piece of an episode is and which group it belongs to.
public class PlatformPoolManager : MonoBehaviour
{
	static readonly Dictionary<string, PlatformNode> s_nodes = new Dictionary<string, PlatformNode>();

	static PlatformNode Find(string mapName)
	{
		string name = mapName.Split(':')[0];
		PlatformNode node;
		if (!s_nodes.TryGetValue(name, out node))
		{
			GameObject prefab = name == PlatformBuilder.portalPhaseName ? null : MonoSingleton<ObjectMgr>.instance.GetObject(name);
			node = prefab != null ? prefab.GetComponent<PlatformNode>() : null;
			s_nodes[name] = node;
		}
		return node;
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
