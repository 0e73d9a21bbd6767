// Stand-in for DOTween: the chainable settings of a tween; each returns the tween it was given.
using UnityEngine;

namespace DG.Tweening
{
	public static class TweenSettingsExtensions
	{
		public static T SetEase<T>(this T tween, Ease ease) where T : Tween
		{
			tween.ease = ease;
			tween.easeCurve = null;
			return tween;
		}

		/// <summary>
		/// The curve maps progress (0..1) to eased progress.
		/// </summary>
		public static T SetEase<T>(this T tween, AnimationCurve curve) where T : Tween
		{
			tween.easeCurve = curve;
			return tween;
		}

		/// <summary>
		/// Number of cycles; -1 (or int.MaxValue) loops until killed.
		/// </summary>
		public static T SetLoops<T>(this T tween, int loops, LoopType loopType = LoopType.Restart) where T : Tween
		{
			tween.loops = loops == 0 ? 1 : loops;
			tween.loopType = loopType;
			return tween;
		}

		/// <summary>
		/// Tweens are never pooled here, so a kept reference always stays valid.
		/// </summary>
		public static T SetRecyclable<T>(this T tween, bool recyclable = true) where T : Tween
		{
			return tween;
		}

		/// <summary>
		/// True: advances with unscaled time, ignoring Time.timeScale.
		/// </summary>
		public static T SetUpdate<T>(this T tween, bool isIndependentUpdate) where T : Tween
		{
			tween.isIndependentUpdate = isIndependentUpdate;
			return tween;
		}

		public static T OnComplete<T>(this T tween, TweenCallback action) where T : Tween
		{
			tween.onComplete = action;
			return tween;
		}
	}
}
