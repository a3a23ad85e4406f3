/*
 * Plain data holders for map editing: polygons, signposts with neighbour points, NPC and monster
 * placements. MappingObject splits a backslash asset path into its name, extension and parent
 * folders.
 */
using UnityEngine;
using System.Collections.Generic;
using SimpleJSON;
using System.Linq;

public class MapPolygon {
	public Vector3[] meshPoint;
	public string name;
	public GameObject lineObj;
	public bool isAuto=false;

}
public class MapSignpost {
	public Vector3 worldPos;
	public GameObject signposObj;
	public List<Vector3> neighbor = new List<Vector3>();
	public Vector3 GetRecentlyPos()
	{
		// Sorts the neighbours by squared distance to worldPos and takes the first. An empty
		// neighbour list throws.
		return neighbor.OrderBy(x => (worldPos - x).sqrMagnitude).ToArray()[0];
	}
}

public class MapNpc
{
	public int id;
	public Vector3 pos;
}
public class MapMonster
{
	public int id;
	public Vector3 pos;
}


public class MappingObject
{
	public string m_relativePath = string.Empty;
	public string m_name = string.Empty;
	public string m_suffix = string.Empty;
	public List<string> m_parentDirecationList = new List<string>();
	public MappingObject(string path)
	{
		m_relativePath = path.Substring(path.IndexOf("MappingAsset"));
		int index = m_relativePath.LastIndexOf("\\");
		m_name = m_relativePath.Substring(index + 1, m_relativePath.LastIndexOf(".") - index - 1);
		m_suffix = m_relativePath.Substring(m_relativePath.LastIndexOf(".") + 1);
		string parentPath = m_relativePath.Substring(0, m_relativePath.LastIndexOf("\\"));
		m_parentDirecationList.AddRange(parentPath.Split('\\'));

		m_parentDirecationList.Reverse();
		int startIndex = m_relativePath.IndexOf("\\");
		// A single Replace already turns every backslash into a slash, so the loop ends after one
		// pass.
		while (startIndex != -1)
		{
			m_relativePath = m_relativePath.Replace("\\", "/");
			startIndex = m_relativePath.IndexOf("\\");
		}
	}
}
