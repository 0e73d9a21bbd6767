// Stand-in for DOTween: the shortcut tweens on transforms, rect transforms, UI graphics and sprites.
using System;
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening
{
	/// <summary>
	/// Only these shortcuts exist in this stub. DOTween also offers others, such as DOMoveY,
	/// DORotate and DOScale with one float for all axes.
	/// </summary>
	public static class ShortcutExtensions
	{
		// Transform

		public static Tweener DOMove(this Transform target, Vector3 endValue, float duration, bool snapping = false)
		{
			return Make(target, () => target.position, v => target.position = v, endValue, duration, Lerp(snapping));
		}

		public static Tweener DOMoveX(this Transform target, float endValue, float duration, bool snapping = false)
		{
			return Make(target, () => target.position.x, x => {
				Vector3 p = target.position;
				p.x = x;
				target.position = p;
			}, endValue, duration, LerpFloat(snapping));
		}

		public static Tweener DOLocalMove(this Transform target, Vector3 endValue, float duration, bool snapping = false)
		{
			return Make(target, () => target.localPosition, v => target.localPosition = v, endValue, duration, Lerp(snapping));
		}

		public static Tweener DOScale(this Transform target, Vector3 endValue, float duration)
		{
			return Make(target, () => target.localScale, v => target.localScale = v, endValue, duration, Lerp(false));
		}

		/// <summary>
		/// Scale kicks out by `punch`, then swings back and forth around its start `vibrato` times,
		/// shrinking to rest at the start; `elasticity` (0..1) is how far the swings go past it.
		/// </summary>
		public static Tweener DOPunchScale(this Transform target, Vector3 punch, float duration, int vibrato = 10, float elasticity = 1f)
		{
			int swings = Math.Max(1, vibrato);
			float back = Math.Clamp(elasticity, 0f, 1f);
			Func<Vector3, Vector3, float, Vector3> evaluate = (start, unused, t) => {
				float wave = (float)Math.Sin(Math.PI * swings * t);
				if (wave < 0f)
					wave *= back;
				float amount = wave * (1f - Math.Clamp(t, 0f, 1f));
				return new Vector3(start.x + punch.x * amount, start.y + punch.y * amount, start.z + punch.z * amount);
			};
			var tween = new TweenerCore<Vector3>(() => target.localScale, v => target.localScale = v, target.localScale, duration, evaluate);
			tween.ease = Ease.Linear;
			return DOTween.AddWithTarget(tween, target);
		}

		// RectTransform

		public static Tweener DOAnchorPos(this RectTransform target, Vector2 endValue, float duration, bool snapping = false)
		{
			Func<Vector2, Vector2, float, Vector2> evaluate = (a, b, t) => {
				Vector2 v = TweenMath.Lerp(a, b, t);
				return snapping ? new Vector2((float)Math.Round(v.x), (float)Math.Round(v.y)) : v;
			};
			return Make(target, () => target.anchoredPosition, v => target.anchoredPosition = v, endValue, duration, evaluate);
		}

		public static Tweener DOAnchorPosX(this RectTransform target, float endValue, float duration, bool snapping = false)
		{
			return Make(target, () => target.anchoredPosition.x, x => {
				Vector2 p = target.anchoredPosition;
				p.x = x;
				target.anchoredPosition = p;
			}, endValue, duration, LerpFloat(snapping));
		}

		public static Tweener DOAnchorPosY(this RectTransform target, float endValue, float duration, bool snapping = false)
		{
			return Make(target, () => target.anchoredPosition.y, y => {
				Vector2 p = target.anchoredPosition;
				p.y = y;
				target.anchoredPosition = p;
			}, endValue, duration, LerpFloat(snapping));
		}

		// UI graphics (Text, Image, RawImage)

		public static Tweener DOFade(this Graphic target, float endValue, float duration)
		{
			return Make(target, () => target.color.a, a => {
				Color c = target.color;
				c.a = a;
				target.color = c;
			}, endValue, duration, LerpFloat(false));
		}

		// Sprites

		public static Tweener DOFade(this SpriteRenderer target, float endValue, float duration)
		{
			return Make(target, () => target.color.a, a => {
				Color c = target.color;
				c.a = a;
				target.color = c;
			}, endValue, duration, LerpFloat(false));
		}

		private static Tweener Make<T>(object target, DOGetter<T> getter, DOSetter<T> setter, T endValue, float duration,
			Func<T, T, float, T> evaluate)
		{
			return DOTween.AddWithTarget(new TweenerCore<T>(getter, setter, endValue, duration, evaluate), target);
		}

		private static Func<float, float, float, float> LerpFloat(bool snapping)
		{
			if (!snapping)
				return TweenMath.Lerp;
			return (a, b, t) => (float)Math.Round(TweenMath.Lerp(a, b, t));
		}

		private static Func<Vector3, Vector3, float, Vector3> Lerp(bool snapping)
		{
			if (!snapping)
				return TweenMath.Lerp;
			return (a, b, t) => {
				Vector3 v = TweenMath.Lerp(a, b, t);
				return new Vector3((float)Math.Round(v.x), (float)Math.Round(v.y), (float)Math.Round(v.z));
			};
		}
	}
}
