using System.Collections.Generic;
using System.Xml;
using UnityEngine;

/// <summary>
/// The camera shakes from Resources/Data/CameraShakes.xml: &lt;Shake id="1"|key="0Dead" Effect hitEffect strength duration/&gt;.
/// An entry with an id is found by the effect list's shakeID; one with a key by career + animator state.
/// </summary>
public class CameraShakeManager
{
	private Dictionary<int, ShakeInfo> m_byId = new Dictionary<int, ShakeInfo>();
	private Dictionary<string, ShakeInfo> m_byKey = new Dictionary<string, ShakeInfo>();

	public void ReadXml()
	{
		m_byId.Clear();
		m_byKey.Clear();
		XmlDocument doc = new XmlDocument();
		doc.LoadXml(((TextAsset)Resources.Load("Data/CameraShakes")).text);
		foreach (XmlElement node in doc.GetElementsByTagName("Shake"))
		{
			ShakeInfo info = new ShakeInfo();
			info.Effect = node.GetAttribute("Effect");
			info.hitEffect = node.GetAttribute("hitEffect");
			info.strength = float.Parse(node.GetAttribute("strength"));
			info.duration = float.Parse(node.GetAttribute("duration"));
			if (node.HasAttribute("id"))
			{
				m_byId[int.Parse(node.GetAttribute("id"))] = info;
			}
			else
			{
				m_byKey[node.GetAttribute("key")] = info;
			}
		}
	}

	public ShakeInfo GetShakeInfo(string key)
	{
		ShakeInfo info;
		m_byKey.TryGetValue(key, out info);
		return info;
	}

	public ShakeInfo GetShakeInfo(int id)
	{
		ShakeInfo info;
		m_byId.TryGetValue(id, out info);
		return info;
	}
}
