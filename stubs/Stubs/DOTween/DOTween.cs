// Stand-in for DOTween: the static entry point and the list of running tweens stepped every frame.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening
{
	public static class DOTween
	{
		private static readonly List<Tween> s_Running = new List<Tween>();
		private static float s_LastSeenTime;

		public static Sequence Sequence()
		{
			return Add(new Sequence());
		}

		public static Tweener To(DOGetter<float> getter, DOSetter<float> setter, float endValue, float duration)
		{
			return Add(new TweenerCore<float>(getter, setter, endValue, duration, TweenMath.Lerp));
		}

		public static Tweener To(DOGetter<int> getter, DOSetter<int> setter, int endValue, float duration)
		{
			return Add(new TweenerCore<int>(getter, setter, endValue, duration, TweenMath.Lerp));
		}

		public static Tweener To(DOGetter<Vector2> getter, DOSetter<Vector2> setter, Vector2 endValue, float duration)
		{
			return Add(new TweenerCore<Vector2>(getter, setter, endValue, duration, TweenMath.Lerp));
		}

		public static Tweener To(DOGetter<Vector3> getter, DOSetter<Vector3> setter, Vector3 endValue, float duration)
		{
			return Add(new TweenerCore<Vector3>(getter, setter, endValue, duration, TweenMath.Lerp));
		}

		public static Tweener To(DOGetter<Color> getter, DOSetter<Color> setter, Color endValue, float duration)
		{
			return Add(new TweenerCore<Color>(getter, setter, endValue, duration, TweenMath.Lerp));
		}

		/// <summary>
		/// Kills every running tween made on the target (completing it first if asked) and returns
		/// how many there were.
		/// </summary>
		public static int Kill(object target, bool complete = false)
		{
			if (target == null)
				return 0;
			int count = 0;
			foreach (Tween tween in s_Running.ToArray()) {
				if (tween.active && tween.sequenceParent == null && ReferenceEquals(tween.target, target)) {
					tween.Kill(complete);
					count++;
				}
			}
			return count;
		}

		/// <summary>
		/// Registers a new tween, which plays from the next frame. EngineHost.Reset (a fresh scene)
		/// drops the frame hook and sets the clock back: the tweens of the old scene go with it, and
		/// the hook is made again.
		/// </summary>
		internal static T Add<T>(T tween) where T : Tween
		{
			if (Time.unscaledTime < s_LastSeenTime) {
				foreach (Tween old in s_Running)
					old.Kill();
				s_Running.Clear();
			}
			s_LastSeenTime = Time.unscaledTime;
			s_Running.Add(tween);
			EngineHost.Ticked -= Step;
			EngineHost.Ticked += Step;
			return tween;
		}

		internal static T AddWithTarget<T>(T tween, object target) where T : Tween
		{
			tween.target = target;
			return Add(tween);
		}

		private static void Step(float scaledDelta, float unscaledDelta)
		{
			s_LastSeenTime = Time.unscaledTime;
			foreach (Tween tween in s_Running.ToArray()) {
				if (!tween.active || tween.sequenceParent != null)
					continue;
				try {
					if (tween.IsTargetDestroyed()) {
						tween.Kill();
						continue;
					}
					if (!tween.isPlaying)
						continue;
					tween.elapsed += tween.isIndependentUpdate ? unscaledDelta : scaledDelta;
					tween.Goto(tween.elapsed);
					// OnComplete may have restarted it, which clears isComplete.
					if (tween.isComplete && tween.active) {
						tween.isPlaying = false;
						if (tween.autoKill)
							tween.Kill();
					}
				} catch (Exception e) {
					// Like a tween whose target went away: reported and killed, the others go on.
					Debug.LogError("DOTween: tween killed after an error: " + e);
					tween.Kill();
				}
			}
			s_Running.RemoveAll(tween => !tween.active || tween.sequenceParent != null);
		}
	}

	internal static class TweenMath
	{
		public static float Lerp(float a, float b, float t)
		{
			return a + (b - a) * t;
		}

		public static int Lerp(int a, int b, float t)
		{
			return (int)Math.Round(a + (b - a) * (double)t);
		}

		public static Vector2 Lerp(Vector2 a, Vector2 b, float t)
		{
			return new Vector2(Lerp(a.x, b.x, t), Lerp(a.y, b.y, t));
		}

		public static Vector3 Lerp(Vector3 a, Vector3 b, float t)
		{
			return new Vector3(Lerp(a.x, b.x, t), Lerp(a.y, b.y, t), Lerp(a.z, b.z, t));
		}

		public static Color Lerp(Color a, Color b, float t)
		{
			return new Color(Lerp(a.r, b.r, t), Lerp(a.g, b.g, t), Lerp(a.b, b.b, t), Lerp(a.a, b.a, t));
		}
	}
}
