namespace EVROVIA
{
	using System.Collections.Generic;
	using UnityEngine;
	using DG.Tweening;

	/// <summary>
	/// One live tween per key (an object's instance ID); a new tween for a key kills the old one.
	/// </summary>
	public class TweenSystem
	{
		readonly Dictionary<int, Tween> m_Tweens = new Dictionary<int, Tween>();
		readonly Dictionary<int, float> m_FullAlpha = new Dictionary<int, float>();

		public void SetTween(int id, Tween tween)
		{
			Tween old;
			if (m_Tweens.TryGetValue(id, out old) && old != null && old != tween && old.IsActive())
			{
				old.Kill();
			}
			m_Tweens[id] = tween;
		}

		public void Kill(int id)
		{
			Tween old;
			if (m_Tweens.TryGetValue(id, out old))
			{
				if (old != null && old.IsActive())
				{
					old.Kill();
				}
				m_Tweens.Remove(id);
			}
			m_FullAlpha.Remove(id);
		}

		/// <summary>
		/// Fades the object's sprite renderers from alpha 0 up to their own alpha. Each renderer's
		/// fade is kept under the renderer's ID, so it does not stop a move of the object itself.
		/// </summary>
		public void TweenFadeIn(int id, float time, Ease ease)
		{
			if (!Components.MapListRenders.IsContain(id))
			{
				return;
			}

			foreach (var renderer in Components.MapListRenders.Get(id).Renderers)
			{
				var sprite = renderer as SpriteRenderer;
				if (sprite == null)
				{
					continue;
				}

				int key = sprite.GetInstanceID();
				float fullAlpha;
				// The first alpha seen is the renderer's own; a fade cut short must not lower it.
				if (!m_FullAlpha.TryGetValue(key, out fullAlpha))
				{
					fullAlpha = sprite.color.a;
					m_FullAlpha[key] = fullAlpha;
				}

				Color color = sprite.color;
				color.a = 0f;
				sprite.color = color;

				SetTween(key, sprite.DOFade(fullAlpha, time).SetEase(ease));
			}
		}
	}
}
