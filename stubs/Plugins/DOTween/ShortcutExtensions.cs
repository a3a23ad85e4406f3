// Stand-in for the DOTween plug-in (see README): the shortcut tweens the game starts on transforms, cameras and sprites.
// Punches and shakes are a decaying wobble that ends on the start value.
using System;
using UnityEngine;

namespace DG.Tweening
{
	public static class ShortcutExtensions
	{
		/// <summary>
		/// The snapping flag is ignored in this stub, and in DOMove, DOLocalMove, DOLocalMoveX and
		/// DOLocalMoveY alike; DOTween rounds the moved values to integers when it is true.
		/// </summary>
		public static Tweener DOMove(this Transform target, Vector3 endValue, float duration, bool snapping = false)
		{ return Vector3Tween(target, () => target.position, v => target.position = v, endValue, duration); }

		public static Tweener DOLocalMove(this Transform target, Vector3 endValue, float duration, bool snapping = false)
		{ return Vector3Tween(target, () => target.localPosition, v => target.localPosition = v, endValue, duration); }

		public static Tweener DOLocalMoveX(this Transform target, float endValue, float duration, bool snapping = false)
		{ return FloatTween(target, () => target.localPosition.x, x => { Vector3 p = target.localPosition; p.x = x; target.localPosition = p; }, endValue, duration); }

		public static Tweener DOLocalMoveY(this Transform target, float endValue, float duration, bool snapping = false)
		{ return FloatTween(target, () => target.localPosition.y, y => { Vector3 p = target.localPosition; p.y = y; target.localPosition = p; }, endValue, duration); }

		public static Tweener DOScale(this Transform target, Vector3 endValue, float duration)
		{ return Vector3Tween(target, () => target.localScale, v => target.localScale = v, endValue, duration); }

		public static Tweener DOLocalRotate(this Transform target, Vector3 endValue, float duration)
		{
			Vector3 from = Vector3.zero, delta = Vector3.zero;
			return new Tweener(target, duration,
				() => { from = target.localEulerAngles; delta = new Vector3(Turn(from.x, endValue.x), Turn(from.y, endValue.y), Turn(from.z, endValue.z)); },
				e => target.localEulerAngles = from + delta * e);
		}

		/// <summary>
		/// DOTween returns a Sequence for a jump, but this stub returns a single Tweener that draws
		/// one parabola per jump on top of a straight move.
		/// </summary>
		public static Tweener DOJump(this Transform target, Vector3 endValue, float jumpPower, int numJumps, float duration, bool snapping = false)
		{
			Vector3 from = Vector3.zero;
			int jumps = Math.Max(1, numJumps);
			return new Tweener(target, duration, () => from = target.position, e =>
			{
				float s = e * jumps % 1f;
				Vector3 p = from + (endValue - from) * e;
				p.y += jumpPower * 4f * s * (1f - s);
				target.position = p;
			});
		}

		/// <summary>
		/// Elasticity is ignored here, unlike DOTween, where it controls how far the punch swings
		/// back past the start value.
		/// </summary>
		public static Tweener DOPunchScale(this Transform target, Vector3 punch, float duration, int vibrato = 10, float elasticity = 1)
		{ return Wobble(target, () => target.localScale, v => target.localScale = v, punch, duration, vibrato); }

		public static Tweener DOPunchPosition(this Transform target, Vector3 punch, float duration, int vibrato = 10, float elasticity = 1, bool snapping = false)
		{ return Wobble(target, () => target.localPosition, v => target.localPosition = v, punch, duration, vibrato); }

		public static Tweener DOPunchRotation(this Transform target, Vector3 punch, float duration, int vibrato = 10, float elasticity = 1)
		{ return Wobble(target, () => target.localEulerAngles, v => target.localEulerAngles = v, punch, duration, vibrato); }

		/// <summary>
		/// Randomness and fadeOut are ignored. The shake here is a fixed sine wobble on all three
		/// axes, while DOTween shakes in random directions.
		/// </summary>
		public static Tweener DOShakeRotation(this Transform target, float duration, float strength = 90, int vibrato = 10, float randomness = 90, bool fadeOut = true)
		{ return Wobble(target, () => target.localEulerAngles, v => target.localEulerAngles = v, new Vector3(strength, strength, strength), duration, vibrato); }

		public static Tweener DOShakeRotation(this Camera target, float duration, Vector3 strength, int vibrato = 10, float randomness = 90, bool fadeOut = true)
		{
			Transform t = target.transform;
			return Wobble(target, () => t.localEulerAngles, v => t.localEulerAngles = v, strength, duration, vibrato);
		}

		public static Tweener DOOrthoSize(this Camera target, float endValue, float duration)
		{ return FloatTween(target, () => target.orthographicSize, x => target.orthographicSize = x, endValue, duration); }

		internal static Tweener FloatTween(UnityEngine.Object target, Func<float> get, Action<float> set, float endValue, float duration)
		{
			float from = 0f;
			return new Tweener(target, duration, () => from = get(), e => set(from + (endValue - from) * e));
		}

		static Tweener Vector3Tween(UnityEngine.Object target, Func<Vector3> get, Action<Vector3> set, Vector3 endValue, float duration)
		{
			Vector3 from = Vector3.zero;
			return new Tweener(target, duration, () => from = get(), e => set(from + (endValue - from) * e));
		}

		static Tweener Wobble(UnityEngine.Object target, Func<Vector3> get, Action<Vector3> set, Vector3 amount, float duration, int vibrato)
		{
			Vector3 from = Vector3.zero;
			Tweener t = new Tweener(target, duration, () => from = get(),
				e => set(from + amount * ((float)Math.Sin(e * Math.PI * Math.Max(1, vibrato)) * (1f - e))));
			t.ease = Ease.Linear;
			return t;
		}

		static float Turn(float from, float to) { return ((to - from) % 360f + 540f) % 360f - 180f; }
	}

	public static class ShortcutExtensions43
	{
		public static Tweener DOFade(this SpriteRenderer target, float endValue, float duration)
		{
			return ShortcutExtensions.FloatTween(target, () => target.color.a, a => { Color c = target.color; c.a = a; target.color = c; }, endValue, duration);
		}
	}
}
