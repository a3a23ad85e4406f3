// Stand-in for the Unity engine (see README): MonoBehaviour, the game's scripts' base: lifecycle state, Invoke, coroutines, print.
using System;
using System.Collections;
using System.Reflection;

namespace UnityEngine
{
	public partial class MonoBehaviour : Behaviour
	{
		internal bool m_awoken, m_onEnabled, m_started, m_startQueued;

		public void Invoke(string methodName, float time) { InvokeRepeating(methodName, time, -1f); }
		/// <summary>
		/// A repeatRate of zero or below makes a single call here, as Invoke's -1 does; Unity also
		/// makes one call for zero but throws for a negative or very small rate, which this stub
		/// accepts.
		/// </summary>
		public void InvokeRepeating(string methodName, float time, float repeatRate)
		{
			Engine.s_invokes.Add(new Engine.Invocation { owner = this, method = methodName, at = Time.s_time + time, repeat = repeatRate });
		}
		public void CancelInvoke() { Engine.s_invokes.RemoveAll(i => ReferenceEquals(i.owner, this)); }
		public void CancelInvoke(string methodName) { Engine.s_invokes.RemoveAll(i => ReferenceEquals(i.owner, this) && i.method == methodName); }
		public bool IsInvoking(string methodName) { return Engine.s_invokes.Exists(i => ReferenceEquals(i.owner, this) && i.method == methodName); }

		public Coroutine StartCoroutine(IEnumerator routine) { return Coroutine.Start(this, routine, null); }
		public Coroutine StartCoroutine(string methodName) { return StartCoroutine(methodName, null); }
		public Coroutine StartCoroutine(string methodName, object value)
		{
			MethodInfo m = Engine.FindMethod(GetType(), methodName, value != null ? 1 : 0) ?? Engine.FindMethod(GetType(), methodName, value != null ? 0 : 1);
			if (m == null || !typeof(IEnumerator).IsAssignableFrom(m.ReturnType))
			{
				Debug.LogError("Coroutine '" + methodName + "' couldn't be started!");
				return null;
			}
			IEnumerator routine = (IEnumerator)Engine.Call(this, m, m.GetParameters().Length == 0 ? null : new[] { value });
			return routine == null ? null : Coroutine.Start(this, routine, methodName);
		}
		public void StopCoroutine(string methodName) { Engine.StopCoroutines(c => ReferenceEquals(c.m_owner, this) && c.m_methodName == methodName); }
		public void StopCoroutine(IEnumerator routine) { Engine.StopCoroutines(c => ReferenceEquals(c.m_owner, this) && c.m_routine == routine); }
		public void StopCoroutine(Coroutine routine) { Engine.StopCoroutines(c => ReferenceEquals(c, routine)); }
		public void StopAllCoroutines() { Engine.StopCoroutines(c => ReferenceEquals(c.m_owner, this)); }

		public static void print(object message) { Debug.Log(message); }
	}
}
