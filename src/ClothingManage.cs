/*
 * Keeps one clothing renderer and one weapon mesh filter per mesh id, loading the prefab from
 * Resources on the first request and returning the cached component on later calls.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The clothing and weapon models by mesh id, loaded once from MappingAsset/Clothing/{id} and MappingAsset/Weapon/{id}.
/// </summary>
public class ClothingManage
{
	private Dictionary<int, SkinnedMeshRenderer> m_clothings = new Dictionary<int, SkinnedMeshRenderer>();
	private Dictionary<int, MeshFilter> m_weapons = new Dictionary<int, MeshFilter>();

	public SkinnedMeshRenderer GetClothing(int meshId)
	{
		SkinnedMeshRenderer r;
		if (!m_clothings.TryGetValue(meshId, out r))
		{
			r = ((GameObject)Resources.Load("MappingAsset/Clothing/" + meshId)).GetComponentInChildren<SkinnedMeshRenderer>();
			// The entry is stored even when no matching child component exists, so a null result
			// is cached and returned without reloading.
			m_clothings.Add(meshId, r);
		}
		return r;
	}

	public MeshFilter GetWeapons(int meshId)
	{
		MeshFilter f;
		if (!m_weapons.TryGetValue(meshId, out f))
		{
			f = ((GameObject)Resources.Load("MappingAsset/Weapon/" + meshId)).GetComponentInChildren<MeshFilter>();
			m_weapons.Add(meshId, f);
		}
		return f;
	}
}
