using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Runs on the main thread, in Update and in their order, the actions the network threads queue.
/// </summary>
public class EventProcessor : MonoBehaviour
{
	private object m_queueLock;
	private List<Action> m_queuedEvents;
	private List<Action> m_executingEvents;

	public void StartInit()
	{
		m_queueLock = new object();
		m_queuedEvents = new List<Action>();
		m_executingEvents = new List<Action>();
	}

	public void QueueEvent(Action action)
	{
		lock (m_queueLock)
		{
			m_queuedEvents.Add(action);
		}
	}

	void Update()
	{
		lock (m_queueLock)
		{
			List<Action> swap = m_executingEvents;
			m_executingEvents = m_queuedEvents;
			m_queuedEvents = swap;
		}
		for (int i = 0; i < m_executingEvents.Count; i++)
		{
			try
			{
				m_executingEvents[i]();
			}
			catch (Exception e)
			{
				Debug.LogException(e);
			}
		}
		m_executingEvents.Clear();
	}
}
