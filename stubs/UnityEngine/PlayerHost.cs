// Stand-in for the Unity engine (see README): PlayerHost, the host API the player and tests drive (scenes, frames, input), and the engine's frame loop and lifecycle behind it.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public static partial class PlayerHost
	{
		// A scene is what its builder creates (new GameObject / AddComponent). Awake and OnEnable of the objects
		// a builder creates run after the builder returns, as a loaded scene's objects awake once all are there.
		public static void RegisterScene(string name, Action build) { Engine.s_scenes[name] = build; }
		public static void LoadFirstScene(string name) { Engine.LoadNow(name); }
		public static string CurrentScene { get { return Engine.s_currentScene; } }

		// One frame of 1/25 s: Start, FixedUpdate, Update, coroutines, Invoke, LateUpdate, end of frame, Destroy, scene load, input reset.
		public static void Step() { Engine.Step(); }

		// OnApplicationQuit on every live (awoken) behaviour, once; then PlayerPrefs are saved.
		public static void Quit() { Engine.Quit(); }

		public static List<GameObject> RootObjects()
		{
			return GameObject.s_all.Where(g => !g.m_destroyed && g.transform.m_parent == null && !g.m_isAsset).ToList();
		}

		// A key press: GetKeyDown/GetKey during the next frame, GetKeyUp the frame after.
		public static void PressKey(KeyCode k) { Input.s_keyQueue.Add(k); }
		// Moves the mouse; a button >= 0 clicks it: GetMouseButtonDown/GetMouseButton the next frame, GetMouseButtonUp the frame after.
		public static void SetMouse(float x, float y, int button)
		{
			Input.mousePosition = new Vector3(x, y, 0f);
			if (button >= 0) Input.s_buttonQueue.Add(button);
		}
		// Held (a drag): the button stays down (GetMouseButton) after its press frame until ReleaseMouse, which moves
		// the mouse and gives GetMouseButtonUp the next frame.
		public static void SetMouse(float x, float y, int button, bool hold)
		{
			SetMouse(x, y, button);
			if (hold && button >= 0) Input.s_btnHeld.Add(button);
		}
		public static void ReleaseMouse(float x, float y, int button)
		{
			Input.mousePosition = new Vector3(x, y, 0f);
			if (Input.s_btnHeld.Remove(button)) Input.s_btnReleaseNext.Add(button);
		}
	}

	static partial class Engine
	{
		internal sealed class Invocation { public MonoBehaviour owner; public string method; public double at; public float repeat; }

		internal static readonly List<MonoBehaviour> s_behaviours = new List<MonoBehaviour>();
		internal static readonly List<Coroutine> s_coroutines = new List<Coroutine>();
		internal static readonly List<Invocation> s_invokes = new List<Invocation>();
		internal static readonly List<KeyValuePair<Object, double>> s_pendingDestroy = new List<KeyValuePair<Object, double>>();
		static readonly List<MonoBehaviour> s_pendingStart = new List<MonoBehaviour>();
		internal static readonly Dictionary<string, Action> s_scenes = new Dictionary<string, Action>();
		internal static string s_currentScene;
		internal static string s_pendingLoad;
		internal static AsyncOperation s_pendingAsync;
		internal static bool s_pastEndOfFrame;
		static double s_fixedAccum;
		static bool s_quit;
		static int s_suspend;
		static readonly List<GameObject> s_deferred = new List<GameObject>();

		// ---- lifecycle ----

		// Holds back Awake/OnEnable while a scene is built or an object copied; Resume runs them.
		internal static void Suspend() { s_suspend++; }
		internal static void Resume()
		{
			if (--s_suspend > 0) return;
			while (s_deferred.Count > 0)
			{
				GameObject[] list = s_deferred.ToArray();
				s_deferred.Clear();
				foreach (GameObject go in list) Activate(go);
			}
		}

		// Awake (first activation) then OnEnable of each behaviour of an active object and its active children.
		internal static void Activate(GameObject go)
		{
			if (s_suspend > 0) { s_deferred.Add(go); return; }
			if (go.activeInHierarchy) ActivateTree(go);
		}
		static void ActivateTree(GameObject go)
		{
			foreach (Component c in go.m_components.ToArray())
			{
				MonoBehaviour mb = c as MonoBehaviour;
				if (mb == null || mb.m_destroyed) continue;
				if (!go.activeInHierarchy) return;
				if (!mb.m_awoken) { mb.m_awoken = true; CallMessage(mb, "Awake"); }
				if (mb.m_enabled && !mb.m_onEnabled && !mb.m_destroyed && go.activeInHierarchy)
				{
					mb.m_onEnabled = true;
					CallMessage(mb, "OnEnable");
					if (!mb.m_started && !mb.m_startQueued) { mb.m_startQueued = true; s_pendingStart.Add(mb); }
				}
			}
			foreach (Transform child in go.transform.m_children.ToArray())
				if (child.gameObject.activeInHierarchy) ActivateTree(child.gameObject);
		}

		internal static void OnActiveChanged(GameObject go, bool was)
		{
			bool now = go.activeInHierarchy;
			if (was && !now) Deactivate(go);
			else if (!was && now) Activate(go);
		}

		// OnDisable of the enabled behaviours below; their coroutines stop.
		static void Deactivate(GameObject go)
		{
			foreach (Component c in go.m_components.ToArray())
			{
				MonoBehaviour mb = c as MonoBehaviour;
				if (mb == null) continue;
				StopCoroutines(co => ReferenceEquals(co.m_owner, mb));
				Disable(mb);
			}
			foreach (Transform child in go.transform.m_children.ToArray())
				Deactivate(child.gameObject);
		}
		internal static void Disable(MonoBehaviour mb)
		{
			if (!mb.m_onEnabled) return;
			mb.m_onEnabled = false;
			CallMessage(mb, "OnDisable");
		}

		internal static void StopCoroutines(Predicate<Coroutine> which)
		{
			foreach (Coroutine c in s_coroutines)
				if (!c.m_done && which(c)) c.m_done = true;
		}

		internal static void DestroyNow(Object obj)
		{
			if (obj == null) return;
			if (obj is GameObject)
			{
				GameObject go = (GameObject)obj;
				Deactivate(go);
				DestroyTree(go);
				if (go.transform.m_parent != null) go.transform.m_parent.m_children.Remove(go.transform);
				go.transform.m_parent = null;
			}
			else if (obj is Transform) Debug.LogError("Destroying the transform component is not permitted. Destroy the GameObject instead.");
			else if (obj is Component)
			{
				Component c = (Component)obj;
				MonoBehaviour mb = c as MonoBehaviour;
				if (mb != null)
				{
					StopCoroutines(co => ReferenceEquals(co.m_owner, mb));
					Disable(mb);
					if (mb.m_awoken) CallMessage(mb, "OnDestroy");
				}
				c.m_destroyed = true;
				c.gameObject.m_components.Remove(c);
			}
			else obj.m_destroyed = true;
		}
		static void DestroyTree(GameObject go)
		{
			foreach (Component c in go.m_components.ToArray())
			{
				MonoBehaviour mb = c as MonoBehaviour;
				if (mb != null && mb.m_awoken && !mb.m_destroyed) CallMessage(mb, "OnDestroy");
			}
			foreach (Transform child in go.transform.m_children.ToArray())
				DestroyTree(child.gameObject);
			foreach (Component c in go.m_components) c.m_destroyed = true;
			go.m_destroyed = true;
		}

		// ---- messages by reflection ----

		static readonly Dictionary<Type, Dictionary<string, MethodInfo>> s_methods = new Dictionary<Type, Dictionary<string, MethodInfo>>();

		// The most derived instance method of that name (any visibility) with that many parameters, or null.
		internal static MethodInfo FindMethod(Type type, string name, int paramCount)
		{
			Dictionary<string, MethodInfo> byName;
			if (!s_methods.TryGetValue(type, out byName)) s_methods[type] = byName = new Dictionary<string, MethodInfo>();
			string key = name + "/" + paramCount;
			MethodInfo found;
			if (byName.TryGetValue(key, out found)) return found;
			for (Type t = type; t != null && t != typeof(MonoBehaviour) && found == null; t = t.BaseType)
				found = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
					.FirstOrDefault(m => m.Name == name && !m.IsGenericMethodDefinition && m.GetParameters().Length == paramCount);
			return byName[key] = found;
		}

		// Calls a script's method; an exception is logged and the frame goes on, as in Unity.
		internal static object Call(MonoBehaviour mb, MethodInfo m, object[] args)
		{
			try { return m.Invoke(mb, args); }
			catch (TargetInvocationException e) { Debug.LogException(e.InnerException ?? e); }
			catch (ArgumentException e) { Debug.LogException(e); }
			return null;
		}
		static object CallMessage(MonoBehaviour mb, string name)
		{
			MethodInfo m = FindMethod(mb.GetType(), name, 0);
			return m == null ? null : Call(mb, m, null);
		}

		// ---- the frame ----

		internal static void Step()
		{
			double dt = Time.FrameSeconds * Time.timeScale;
			Time.frameCount++;
			Time.s_time += dt;
			Time.s_unscaledTime += Time.FrameSeconds;
			s_pastEndOfFrame = false;
			Input.BeginFrame();

			RunStarts();
			s_fixedAccum += dt;
			for (int n = 0; Time.fixedDeltaTime > 0f && s_fixedAccum >= Time.fixedDeltaTime - 1e-6; n++)
			{
				s_fixedAccum -= Time.fixedDeltaTime;
				if (n >= 8) { s_fixedAccum = 0; break; }
				Time.s_inFixedUpdate = true;
				try { ForEachBehaviour("FixedUpdate"); } finally { Time.s_inFixedUpdate = false; }
				TickCoroutines(Coroutine.Phase.Fixed);
			}
			ForEachBehaviour("Update");
			TickCoroutines(Coroutine.Phase.Update);
			RunInvokes();
			ForEachBehaviour("LateUpdate");
			TickCoroutines(Coroutine.Phase.EndOfFrame);
			s_pastEndOfFrame = true;
			RunDestroys();
			RunSceneLoad();
			Input.EndFrame();

			GameObject.s_all.RemoveAll(g => g.m_destroyed);
			s_behaviours.RemoveAll(b => b.m_destroyed);
			s_coroutines.RemoveAll(c => c.m_done);
		}

		static void RunStarts()
		{
			while (s_pendingStart.Count > 0)
			{
				MonoBehaviour[] list = s_pendingStart.ToArray();
				s_pendingStart.Clear();
				foreach (MonoBehaviour mb in list)
				{
					mb.m_startQueued = false;
					if (mb.m_destroyed || mb.m_started || !mb.m_onEnabled) continue;
					mb.m_started = true;
					IEnumerator routine = CallMessage(mb, "Start") as IEnumerator;
					if (routine != null) mb.StartCoroutine(routine);
				}
			}
		}

		static void ForEachBehaviour(string message)
		{
			foreach (MonoBehaviour mb in s_behaviours.ToArray())
			{
				if (mb.m_destroyed || !mb.m_started || !mb.m_onEnabled) continue;
				MethodInfo m = FindMethod(mb.GetType(), message, 0);
				if (m != null) Call(mb, m, null);
			}
		}

		static void TickCoroutines(Coroutine.Phase phase)
		{
			foreach (Coroutine c in s_coroutines.ToArray())
			{
				if (!c.m_done && c.m_owner.m_destroyed) c.m_done = true;
				if (c.Ready(phase)) c.Advance();
			}
		}

		static void RunInvokes()
		{
			foreach (Invocation inv in s_invokes.ToArray())
			{
				if (!s_invokes.Contains(inv)) continue;
				if (inv.owner.m_destroyed) { s_invokes.Remove(inv); continue; }
				if (Time.s_time < inv.at - 1e-6) continue;
				if (inv.repeat > 0f) inv.at += inv.repeat; else s_invokes.Remove(inv);
				MethodInfo m = FindMethod(inv.owner.GetType(), inv.method, 0);
				if (m == null) Debug.LogError("Trying to Invoke method: " + inv.owner.GetType().Name + "." + inv.method + " couldn't be called.");
				else Call(inv.owner, m, null);
			}
		}

		static void RunDestroys()
		{
			for (int round = 0; round < 8; round++)
			{
				var due = s_pendingDestroy.Where(p => p.Value <= Time.s_time + 1e-6).ToList();
				if (due.Count == 0) return;
				s_pendingDestroy.RemoveAll(p => p.Value <= Time.s_time + 1e-6);
				foreach (var p in due) DestroyNow(p.Key);
			}
		}

		static void RunSceneLoad()
		{
			if (s_pendingLoad != null)
			{
				string name = s_pendingLoad;
				s_pendingLoad = null;
				LoadNow(name);
			}
			else if (s_pendingAsync != null)
			{
				AsyncOperation op = s_pendingAsync;
				if (op.progress < 0.9f) op.progress = 0.9f;
				else if (op.allowSceneActivation)
				{
					s_pendingAsync = null;
					LoadNow(op.m_scene);
					op.progress = 1f;
					op.isDone = true;
				}
			}
		}

		// Destroys every root not kept by DontDestroyOnLoad, then builds the scene.
		internal static void LoadNow(string name)
		{
			Action build;
			if (!s_scenes.TryGetValue(name, out build))
			{
				Debug.LogError("Scene '" + name + "' couldn't be loaded because it has not been added to the build settings.");
				return;
			}
			foreach (GameObject root in PlayerHost.RootObjects())
				if (!root.m_dontDestroy) DestroyNow(root);
			s_currentScene = name;
			Suspend();
			try { build(); }
			catch (Exception e) { Debug.LogException(e); }
			finally { Resume(); }
		}

		internal static void Quit()
		{
			if (s_quit) return;
			s_quit = true;
			foreach (MonoBehaviour mb in s_behaviours.ToArray())
				if (!mb.m_destroyed && mb.m_awoken) CallMessage(mb, "OnApplicationQuit");
			PlayerPrefs.Save();
		}
	}
}
