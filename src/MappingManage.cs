using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Spawns model prefabs (tanks, monsters, NPCs, preview heroes) from ResourceManager's pool; each prefab gets its pool on first use.
/// </summary>
public static class MappingManage
{
	static readonly string[] TYPE_PATHS = { "MappingAsset/Player/", "MappingAsset/Monster/", "MappingAsset/Npc/" };
	static Dictionary<string, Transform> prefabs = new Dictionary<string, Transform>();

	/// <summary>
	/// type 0 = player/tank (EnumTargetType.OwnRole), 1 = monster, 2 = NPC; name is the model name under that folder.
	/// </summary>
	public static GameObject CreateGameObject(int type, string name)
	{
		return Create(TYPE_PATHS[type] + name);
	}

	/// <summary>
	/// Null when no prefab exists at resourcePath. preview (true for the hero pick preview) changes nothing here.
	/// </summary>
	public static GameObject Create(string resourcePath, bool preview = false)
	{
		Transform prefab;
		if (!prefabs.TryGetValue(resourcePath, out prefab))
		{
			GameObject go = Resources.Load(resourcePath) as GameObject;
			if (go == null)
			{
				return null;
			}
			prefab = go.transform;
			// A battle model (tank, monster, NPC) carries its effect manager with the hook children it names (head top,
			// enclose, hands, weapon), so that its copies start with their hooks.
			if (!resourcePath.StartsWith("MappingAsset/Play/"))
				go.GetComponent<LivingObjectEffectManager>().effectHooks = new string[] { "headtop", "enclose", "lefthand", "righthand", "weapon" };
			prefabs.Add(resourcePath, prefab);
			ResourceManager.m_instance.CreateObjPool(prefab);
		}
		return ResourceManager.m_instance.m_GamePool.Spawn(prefab).gameObject;
	}
}
