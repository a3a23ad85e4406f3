// Stand-in for the Unity engine (see README): coroutines and what they wait on: Coroutine, YieldInstruction, WaitForSeconds, WaitForEndOfFrame, WaitForFixedUpdate, CustomYieldInstruction, AsyncOperation.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public partial class YieldInstruction { }

	public partial class WaitForSeconds : YieldInstruction
	{
		internal float m_seconds;
		public WaitForSeconds(float seconds) { m_seconds = seconds; }
	}
	public partial class WaitForEndOfFrame : YieldInstruction { }
	public partial class WaitForFixedUpdate : YieldInstruction { }

	// Waits while keepWaiting is true (WWW derives from it).
	public abstract partial class CustomYieldInstruction : IEnumerator
	{
		public abstract bool keepWaiting { get; }
		public object Current { get { return null; } }
		public bool MoveNext() { return keepWaiting; }
		public virtual void Reset() { }
	}

	// A scene load (see Application.LoadLevelAsync) or an operation already done.
	public partial class AsyncOperation : YieldInstruction
	{
		internal string m_scene;
		public bool isDone { get; internal set; }
		public float progress { get; internal set; }
		public bool allowSceneActivation { get; set; }
		public int priority { get; set; }
		internal AsyncOperation(string scene, bool done)
		{
			m_scene = scene; isDone = done; progress = done ? 1f : 0f; allowSceneActivation = true;
		}
	}

	// A running coroutine: a stack of enumerators (a yielded IEnumerator runs nested) and what the top waits on.
	public partial class Coroutine : YieldInstruction
	{
		internal enum Phase { Update, Fixed, EndOfFrame }

		internal MonoBehaviour m_owner;
		internal IEnumerator m_routine;
		internal string m_methodName;
		internal bool m_done;
		readonly Stack<IEnumerator> m_stack = new Stack<IEnumerator>();
		internal Phase m_phase;
		int m_readyFrame;
		double m_readyTime;
		object m_waitOn;   // a Coroutine or AsyncOperation

		internal static Coroutine Start(MonoBehaviour owner, IEnumerator routine, string methodName)
		{
			if (routine == null) return null;
			if (!owner.gameObject.activeInHierarchy)
			{
				Debug.LogError("Coroutine couldn't be started because the the game object '" + owner.name + "' is inactive!");
				return null;
			}
			Coroutine c = new Coroutine { m_owner = owner, m_routine = routine, m_methodName = methodName };
			c.m_stack.Push(routine);
			Engine.s_coroutines.Add(c);
			c.Advance();
			return c;
		}

		internal bool Ready(Phase phase)
		{
			if (m_done || phase != m_phase || Time.frameCount < m_readyFrame) return false;
			if (m_waitOn is Coroutine) return ((Coroutine)m_waitOn).m_done;
			if (m_waitOn is AsyncOperation) return ((AsyncOperation)m_waitOn).isDone;
			return Time.s_time >= m_readyTime - 1e-6;
		}

		// Runs the coroutine to its next wait.
		internal void Advance()
		{
			while (!m_done)
			{
				IEnumerator top = m_stack.Peek();
				bool more;
				try { more = top.MoveNext(); }
				catch (Exception e) { Debug.LogException(e); m_done = true; return; }
				if (m_done) return;
				if (!more)
				{
					m_stack.Pop();
					if (m_stack.Count == 0) { m_done = true; return; }
					continue;
				}
				object y = top.Current;
				if (y is IEnumerator && !ReferenceEquals(y, top)) { m_stack.Push((IEnumerator)y); continue; }
				m_phase = Phase.Update;
				m_readyFrame = Time.frameCount + 1;
				m_readyTime = 0;
				m_waitOn = null;
				if (y is WaitForSeconds) m_readyTime = Time.s_time + ((WaitForSeconds)y).m_seconds;
				else if (y is WaitForFixedUpdate) { m_phase = Phase.Fixed; m_readyFrame = Time.frameCount; }
				else if (y is WaitForEndOfFrame) { m_phase = Phase.EndOfFrame; m_readyFrame = Engine.s_pastEndOfFrame ? Time.frameCount + 1 : Time.frameCount; }
				else if (y is Coroutine || y is AsyncOperation) { m_waitOn = y; m_readyFrame = Time.frameCount; }
				return;
			}
		}
	}
}
