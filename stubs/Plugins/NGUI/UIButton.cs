// Stand-in for the NGUI plug-in (see README): UIButton and EventDelegate; a click runs EventDelegate.Execute(onClick).
using System.Collections.Generic;
using UnityEngine;

public class UIButton : MonoBehaviour
{
	public List<EventDelegate> onClick = new List<EventDelegate>();
}

public class EventDelegate
{
	public delegate void Callback();
	readonly Callback m_callback;

	public EventDelegate(Callback call) { m_callback = call; }

	public bool Execute()
	{
		if (m_callback == null) return false;
		m_callback();
		return true;
	}

	public static void Execute(List<EventDelegate> list)
	{
		if (list == null) return;
		foreach (EventDelegate d in list.ToArray()) if (d != null) d.Execute();
	}
}
