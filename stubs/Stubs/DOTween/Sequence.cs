// Stand-in for DOTween: sequences, tweens and callbacks placed on one shared timeline.
using System;
using System.Collections.Generic;

namespace DG.Tweening
{
	/// <summary>
	/// Plays its children at their places on its timeline; the children do not run on their own.
	/// </summary>
	public sealed class Sequence : Tween
	{
		private sealed class Item
		{
			public float time;
			public Tween tween;
			public TweenCallback callback;
		}

		private readonly List<Item> m_Items = new List<Item>();
		private float m_LastInsertTime;
		private int m_CurrentLoop = -1;
		private float m_LastTime = -1f;

		internal Sequence()
		{
			ease = Ease.Linear;
		}

		public Sequence Append(Tween tween)
		{
			return Insert(duration, tween);
		}

		/// <summary>
		/// Starts together with the tween appended or inserted last.
		/// </summary>
		public Sequence Join(Tween tween)
		{
			return Insert(m_LastInsertTime, tween);
		}

		public Sequence Insert(float atPosition, Tween tween)
		{
			if (tween == null || !tween.active || tween.sequenceParent != null || tween == this)
				return this;
			tween.sequenceParent = this;
			tween.isPlaying = false;
			m_Items.Add(new Item { time = atPosition, tween = tween });
			m_LastInsertTime = atPosition;
			duration = Math.Max(duration, atPosition + tween.FullDuration);
			return this;
		}

		public Sequence AppendInterval(float interval)
		{
			duration += Math.Max(0f, interval);
			return this;
		}

		public Sequence AppendCallback(TweenCallback callback)
		{
			if (callback != null)
				m_Items.Add(new Item { time = duration, callback = callback });
			return this;
		}

		internal override void OnKilled()
		{
			foreach (Item item in m_Items) {
				if (item.tween != null)
					item.tween.Kill();
			}
		}

		/// <summary>
		/// A sequence goes with any of its tweens' targets.
		/// </summary>
		internal override bool IsTargetDestroyed()
		{
			foreach (Item item in m_Items) {
				if (item.tween != null && item.tween.active && item.tween.IsTargetDestroyed())
					return true;
			}
			return false;
		}

		internal override void Evaluate(int loopIndex, float cycle)
		{
			if (IsTargetDestroyed()) {
				Kill();
				return;
			}
			float t = EaseValue(cycle) * duration;
			if (loopType == LoopType.Yoyo && loopIndex % 2 == 1)
				t = duration - EaseValue(1f - cycle) * duration;

			if (loopIndex != m_CurrentLoop) {
				m_CurrentLoop = loopIndex;
				m_LastTime = -1f;
				foreach (Item item in m_Items) {
					if (item.tween != null)
						item.tween.isComplete = false;
				}
			}

			// Children not reached yet go back to their start values, the latest first, so where two
			// drive the same value the earlier one's start wins; then the reached ones in order.
			for (int i = m_Items.Count - 1; i >= 0; i--) {
				Item item = m_Items[i];
				if (t < item.time && item.tween != null && item.tween.active)
					item.tween.Goto(0f);
			}
			for (int i = 0; i < m_Items.Count; i++) {
				Item item = m_Items[i];
				if (t >= item.time && item.tween != null && item.tween.active)
					item.tween.Goto(Math.Min(t - item.time, item.tween.FullDuration));
			}
			for (int i = 0; i < m_Items.Count; i++) {
				Item item = m_Items[i];
				if (item.callback != null && m_LastTime < item.time && item.time <= t)
					item.callback();
			}
			m_LastTime = t;
		}
	}
}
