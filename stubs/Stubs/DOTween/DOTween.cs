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

		public static Tweener To(DOGetter<int> getter, DOSetter<int> setter, int endValue, float duration)
		{
			return Add(new TweenerCore<int>(getter, setter, endValue, duration, TweenMath.Lerp));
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
	}
}
