// Stand-in for the DOTween plug-in (see README): tweens and sequences that move their values over the frames of their
// duration (eased, looped, with callbacks), advanced every frame by a hidden runner object (DontDestroyOnLoad).
using System;
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening
{
	public delegate void TweenCallback();
	public delegate T DOGetter<out T>();
	public delegate void DOSetter<in T>(T pNewValue);

	public enum Ease { Unset, Linear, InSine, OutSine, InOutSine, InQuad, OutQuad, InOutQuad, InCubic, OutCubic, InOutCubic,
		InQuart, OutQuart, InOutQuart, InQuint, OutQuint, InOutQuint, InExpo, OutExpo, InOutExpo, InCirc, OutCirc, InOutCirc,
		InElastic, OutElastic, InOutElastic, InBack, OutBack, InOutBack, InBounce, OutBounce, InOutBounce }

	public enum LoopType { Restart, Yoyo }

	public abstract class Tween
	{
		internal object id;
		internal UnityEngine.Object target;
		internal bool hasTarget;
		internal Ease ease = Ease.OutQuad;
		internal int loops = 1;
		internal LoopType loopType;
		internal bool autoKill = true;
		internal TweenCallback onComplete, onUpdate;
		internal float duration, pos;
		internal int completedLoops;
		internal bool playing = true, backwards, complete, killed, isSequenced;
		bool m_nestedDone;

		internal abstract void Render(float at, bool callbacks);

		internal bool TargetDead { get { return hasTarget && target == null; } }

		public void PlayForward()
		{
			if (killed) return;
			backwards = false;
			if (!complete) playing = true;
		}

		public void PlayBackwards()
		{
			if (killed) return;
			backwards = true;
			if (complete) { complete = false; completedLoops = Math.Max(loops, 1) - 1; }
			if (pos > 0f || completedLoops > 0) playing = true;
		}

		internal void Goto(float p, bool callbacks)
		{
			pos = p;
			Render(loopType == LoopType.Yoyo && completedLoops % 2 == 1 ? duration - p : p, callbacks);
		}

		internal void Tick(float dt)
		{
			if (killed || !playing || dt <= 0f) return;
			if (TargetDead) { killed = true; return; }
			if (backwards)
			{
				float b = Math.Max(0f, pos - dt);
				Goto(b, true);
				if (b <= 0f) { playing = false; completedLoops = 0; }
				if (onUpdate != null && !killed) onUpdate();
				return;
			}
			float p = pos + dt;
			while (p >= duration)
			{
				Goto(duration, true);
				if (killed) return;
				completedLoops++;
				if (duration <= 0f || (loops >= 0 && completedLoops >= loops)) { Finish(); return; }
				p -= duration;
				if (loopType == LoopType.Restart) Goto(0f, false);
			}
			Goto(p, true);
			if (onUpdate != null && !killed) onUpdate();
		}

		internal void DoComplete()
		{
			if (killed || complete) return;
			completedLoops = Math.Max(loops, 1) - 1;
			Goto(duration, false);
			completedLoops++;
			Finish();
		}

		void Finish()
		{
			complete = true;
			playing = false;
			if (onUpdate != null) onUpdate();
			if (onComplete != null) onComplete();
			if (autoKill) killed = true;
		}

		internal void Nested(float t, bool callbacks)
		{
			if (TargetDead) return;
			int n = Math.Max(loops, 1);
			int cycle = duration > 0f ? Math.Min((int)(t / duration), n - 1) : n - 1;
			float local = duration > 0f ? t - cycle * duration : 0f;
			Render(loopType == LoopType.Yoyo && cycle % 2 == 1 ? duration - local : local, callbacks);
			bool wasDone = m_nestedDone;
			m_nestedDone = t >= duration * n;
			if (!callbacks) return;
			if (onUpdate != null) onUpdate();
			if (m_nestedDone && !wasDone && onComplete != null) onComplete();
		}
	}

	public sealed class Tweener : Tween
	{
		readonly TweenCallback m_startup;
		readonly Action<float> m_apply;
		bool m_started;

		internal Tweener(UnityEngine.Object target, float duration, TweenCallback startup, Action<float> apply)
		{
			this.target = target;
			hasTarget = target != null;
			this.duration = Math.Max(0f, duration);
			m_startup = startup;
			m_apply = apply;
			DOTween.Register(this);
		}

		public Tweener SetEase(Ease ease) { return TweenSettingsExtensions.SetEase(this, ease); }
		public Tweener SetId(object id) { return TweenSettingsExtensions.SetId(this, id); }

		internal override void Render(float at, bool callbacks)
		{
			if (!m_started) { m_started = true; m_startup(); }
			m_apply(Eases.Evaluate(ease, duration > 0f ? at / duration : 1f));
		}
	}

	public sealed class Sequence : Tween
	{
		sealed class Item { public Tween tween; public TweenCallback callback; public float start, length; }
		readonly List<Item> m_items = new List<Item>();
		float m_lastInsert, m_at;

		internal Sequence() { ease = Ease.Linear; DOTween.Register(this); }

		public Sequence Append(Tween t) { return Insert(duration, t); }
		public Sequence Join(Tween t) { return Insert(m_lastInsert, t); }
		public Sequence AppendInterval(float interval) { m_lastInsert = duration; duration += interval; return this; }
		public Sequence AppendCallback(TweenCallback callback) { return InsertCallback(duration, callback); }

		public Sequence Insert(float atPosition, Tween t)
		{
			t.isSequenced = true;
			t.autoKill = false;
			float length = t.duration * Math.Max(t.loops, 1);
			m_items.Add(new Item { tween = t, start = atPosition, length = length });
			m_lastInsert = atPosition;
			duration = Math.Max(duration, atPosition + length);
			return this;
		}

		public Sequence InsertCallback(float atPosition, TweenCallback callback)
		{
			m_items.Add(new Item { callback = callback, start = atPosition });
			m_lastInsert = atPosition;
			duration = Math.Max(duration, atPosition);
			return this;
		}

		/// <summary>
		/// The sequence's own ease is never applied, because items are rendered at the raw
		/// position; DOTween eases the whole sequence timeline when SetEase is called on a
		/// Sequence.
		/// </summary>
		internal override void Render(float at, bool callbacks)
		{
			float from = m_at;
			m_at = at;
			bool forward = at >= from;
			for (int n = 0; n < m_items.Count; n++)
			{
				Item it = m_items[forward ? n : m_items.Count - 1 - n];
				if (it.callback != null)
				{
					bool crossed = forward ? (it.start > from || (from == 0f && it.start == 0f)) && it.start <= at : it.start < from && it.start >= at;
					if (callbacks && crossed) { it.callback(); if (killed) return; }
				}
				else if (forward ? it.start <= at && it.start + it.length >= from : it.start <= from && it.start + it.length >= at)
					it.tween.Nested(Math.Min(Math.Max(at - it.start, 0f), it.length), callbacks);
			}
		}
	}

	public static class DOTween
	{
		static readonly List<Tween> s_active = new List<Tween>();
		static GameObject s_runner;

		internal static void Register(Tween t)
		{
			if (s_runner == null)
			{
				s_runner = new GameObject("[DOTween]");
				s_runner.AddComponent<Core.DOTweenComponent>();
				UnityEngine.Object.DontDestroyOnLoad(s_runner);
			}
			s_active.Add(t);
		}

		internal static void Update(float dt)
		{
			foreach (Tween t in s_active.ToArray())
			{
				if (t.isSequenced || t.killed) continue;
				try { t.Tick(dt); }
				catch (Exception e) { t.killed = true; Debug.LogWarning("DOTween: a tween failed and was killed: " + e); }
			}
			s_active.RemoveAll(t => t.killed || t.isSequenced);
		}

		public static Tweener To(DOGetter<float> getter, DOSetter<float> setter, float endValue, float duration)
		{
			return ShortcutExtensions.FloatTween(null, () => getter(), x => setter(x), endValue, duration);
		}

		public static Sequence Sequence() { return new Sequence(); }

		public static int Kill(object targetOrId, bool complete = false)
		{
			int n = 0;
			foreach (Tween t in Matching(targetOrId)) { if (complete) t.DoComplete(); t.killed = true; n++; }
			return n;
		}

		public static int Complete(object targetOrId)
		{
			int n = 0;
			foreach (Tween t in Matching(targetOrId)) if (!t.complete) { t.DoComplete(); n++; }
			return n;
		}

		static List<Tween> Matching(object targetOrId)
		{
			return s_active.FindAll(t => !t.killed && !t.isSequenced && targetOrId != null
				&& (Equals(t.id, targetOrId) || ReferenceEquals(t.target, targetOrId)));
		}
	}

	public static class TweenSettingsExtensions
	{
		public static T SetEase<T>(this T t, Ease ease) where T : Tween { t.ease = ease == Ease.Unset ? Ease.OutQuad : ease; return t; }
		public static T SetId<T>(this T t, object id) where T : Tween { t.id = id; return t; }
		public static T SetLoops<T>(this T t, int loops) where T : Tween { return t.SetLoops(loops, LoopType.Restart); }
		public static T SetLoops<T>(this T t, int loops, LoopType loopType) where T : Tween { t.loops = loops == 0 ? 1 : loops; t.loopType = loopType; return t; }
		public static T SetAutoKill<T>(this T t, bool autoKillOnCompletion) where T : Tween { t.autoKill = autoKillOnCompletion; return t; }
		public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween { t.onComplete = action; return t; }
		public static T OnUpdate<T>(this T t, TweenCallback action) where T : Tween { t.onUpdate = action; return t; }
	}

	static class Eases
	{
		internal static float Evaluate(Ease e, float t)
		{
			if (e <= Ease.Linear) return t;
			int k = (int)e - 2, family = k / 3;
			switch (k % 3)
			{
				case 0: return In(family, t);
				case 1: return 1f - In(family, 1f - t);
				default: return t < 0.5f ? In(family, t * 2f) / 2f : 1f - In(family, 2f - t * 2f) / 2f;
			}
		}

		static float In(int family, float t)
		{
			switch (family)
			{
				case 0: return 1f - (float)Math.Cos(t * Math.PI / 2);
				case 1: return t * t;
				case 2: return t * t * t;
				case 3: return t * t * t * t;
				case 4: return t * t * t * t * t;
				case 5: return t <= 0f ? 0f : (float)Math.Pow(2, 10 * (t - 1));
				case 6: return 1f - (float)Math.Sqrt(Math.Max(0f, 1f - t * t));
				case 7: return t <= 0f || t >= 1f ? t : -(float)(Math.Pow(2, 10 * (t - 1)) * Math.Sin((t - 1.075) * 2 * Math.PI / 0.3));
				case 8: return t * t * (2.70158f * t - 1.70158f);
				default: return 1f - OutBounce(1f - t);
			}
		}

		static float OutBounce(float t)
		{
			if (t < 1 / 2.75f) return 7.5625f * t * t;
			if (t < 2 / 2.75f) { t -= 1.5f / 2.75f; return 7.5625f * t * t + 0.75f; }
			if (t < 2.5f / 2.75f) { t -= 2.25f / 2.75f; return 7.5625f * t * t + 0.9375f; }
			t -= 2.625f / 2.75f;
			return 7.5625f * t * t + 0.984375f;
		}
	}
}

namespace DG.Tweening.Core
{
	public class DOTweenComponent : MonoBehaviour
	{
		/// <summary>
		/// Only the per-frame Update drives tweens in this stub, while DOTween's component also
		/// runs tweens set to late or fixed update.
		/// </summary>
		void Update() { DOTween.Update(Time.deltaTime); }
	}
}
