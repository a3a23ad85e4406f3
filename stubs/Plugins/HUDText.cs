// Stand-in for the HUDText plug-in (NGUI add-on, see README): floating texts kept with their colour and remaining time, expiring over the frames.
using System.Collections.Generic;
using System.Collections.ObjectModel;
using UnityEngine;

public class HUDText : MonoBehaviour
{
	public class Entry
	{
		public string text;
		public Color color;
		public float remaining;
	}

	readonly List<Entry> m_list = new List<Entry>();

	public ReadOnlyCollection<Entry> entries { get { return m_list.AsReadOnly(); } }

	public void Add(object obj, Color c, float stayDuration)
	{
		if (obj == null) return;
		m_list.Add(new Entry { text = obj.ToString(), color = c, remaining = stayDuration });
	}

	public void Clear() { m_list.Clear(); }

	void Update()
	{
		for (int i = m_list.Count - 1; i >= 0; i--)
			if ((m_list[i].remaining -= Time.deltaTime) <= 0f) m_list.RemoveAt(i);
	}
}
