// Stand-in for DOTween: the tween base, its timeline (loops, callbacks) and value tweeners.
using System;

namespace DG.Tweening
{
	public delegate void TweenCallback();

	public delegate T DOGetter<out T>();

	public delegate void DOSetter<in T>(T newValue);

	public enum LoopType
	{
		Restart,
		Yoyo,
		Incremental
	}

	/// <summary>
	/// Anything that plays over time: a value tweener or a sequence. Its own timeline is
	/// `loops` cycles of `duration` seconds.
	/// </summary>
	public abstract class Tween
	{
		internal object target;
		internal float duration;
		internal int loops = 1;
		internal LoopType loopType = LoopType.Restart;
		internal Ease ease = Ease.Unset;
		internal UnityEngine.AnimationCurve easeCurve;
		internal bool isIndependentUpdate;
		internal bool autoKill = true;
		internal TweenCallback onComplete;
		internal Sequence sequenceParent;

		internal bool active = true;
		internal bool isPlaying = true;
		internal bool isComplete;
		internal bool started;
		internal float elapsed;

		private bool m_Applied;
		private float m_Position;
		private int m_LoopIndex;

		internal bool IsEndless
		{
			get { return loops < 0 || loops == int.MaxValue; }
		}

		/// <summary>
		/// Every cycle; an endless tween counts one cycle where a sequence places it.
		/// </summary>
		internal float FullDuration
		{
			get { return duration * (IsEndless ? 1 : Math.Max(loops, 1)); }
		}

		public void Kill(bool complete = false)
		{
			if (!active)
				return;
			if (complete)
				Complete();
			if (!active)
				return;
			active = false;
			isPlaying = false;
			OnKilled();
		}

		public void Play()
		{
			if (active && !isComplete)
				isPlaying = true;
		}

		public void Pause()
		{
			isPlaying = false;
		}

		/// <summary>
		/// Jumps to the end value (an endless tween to the end of a cycle), calls OnComplete and,
		/// with auto kill, kills it.
		/// </summary>
		public void Complete()
		{
			if (!active || isComplete)
				return;
			EnsureStarted();
			if (IsEndless) {
				Evaluate(loopType == LoopType.Incremental ? m_LoopIndex : 0, 1f);
				isComplete = true;
				if (onComplete != null)
					onComplete();
			} else {
				elapsed = FullDuration;
				Goto(elapsed);
			}
			isPlaying = false;
			if (autoKill && sequenceParent == null)
				Kill();
		}

		public bool IsActive()
		{
			return active;
		}

		/// <summary>
		/// Moves this tween to time t of its own timeline, applying its value, and calling
		/// OnComplete when the last cycle ends.
		/// </summary>
		internal void Goto(float t)
		{
			float p = t;
			if (p < 0f) {
				if (!started)
					return;
				p = 0f;
			}
			EnsureStarted();

			int loopCount = IsEndless ? int.MaxValue : Math.Max(loops, 1);
			float full = IsEndless ? float.PositiveInfinity : duration * loopCount;
			if (p > full)
				p = full;
			if (m_Applied && p == m_Position)
				return;

			int index;
			float cycle;
			if (duration <= 0f) {
				index = IsEndless ? 0 : loopCount - 1;
				cycle = 1f;
			} else {
				index = (int)Math.Min(Math.Floor(p / duration), loopCount - 1);
				cycle = Math.Min(1f, (p - index * duration) / duration);
			}
			// A frame that crosses into a later cycle first finishes the cycle it leaves.
			if (m_Applied && index > m_LoopIndex)
				Evaluate(m_LoopIndex, 1f);
			Evaluate(index, cycle);
			m_Applied = true;
			m_Position = p;
			m_LoopIndex = index;

			if (p >= full && !isComplete) {
				isComplete = true;
				if (onComplete != null)
					onComplete();
			}
		}

		internal void EnsureStarted()
		{
			if (started)
				return;
			started = true;
			OnStartup();
		}

		/// <summary>
		/// True when the target is a Unity object that has been destroyed.
		/// </summary>
		internal virtual bool IsTargetDestroyed()
		{
			UnityEngine.Object unityTarget = target as UnityEngine.Object;
			return !ReferenceEquals(unityTarget, null) && unityTarget == null;
		}

		internal float EaseValue(float t)
		{
			if (easeCurve != null)
				return easeCurve.Evaluate(t);
			return EaseFormula.Evaluate(ease, t);
		}

		internal virtual void OnStartup()
		{
		}

		internal virtual void OnKilled()
		{
		}

		/// <summary>
		/// Applies the state at `cycle` (0..1) of cycle number `loopIndex`.
		/// </summary>
		internal abstract void Evaluate(int loopIndex, float cycle);
	}

	/// <summary>
	/// A tween that drives one value from its value at start to an end value.
	/// </summary>
	public abstract class Tweener : Tween
	{
	}

	/// <summary>
	/// The value tweener for one value type. `evaluate(start, end, t)` gives the value at eased
	/// time t (t may leave 0..1 for back and elastic eases, and counts whole cycles for
	/// incremental loops); `prepareEnd`, when given, adjusts the end value once the start is known.
	/// </summary>
	internal sealed class TweenerCore<T> : Tweener
	{
		private readonly DOGetter<T> m_Getter;
		private readonly DOSetter<T> m_Setter;
		private readonly Func<T, T, float, T> m_Evaluate;
		private readonly Func<T, T, T> m_PrepareEnd;
		private T m_Start;
		private T m_End;

		public TweenerCore(DOGetter<T> getter, DOSetter<T> setter, T endValue, float duration,
			Func<T, T, float, T> evaluate, Func<T, T, T> prepareEnd = null)
		{
			m_Getter = getter;
			m_Setter = setter;
			m_End = endValue;
			m_Evaluate = evaluate;
			m_PrepareEnd = prepareEnd;
			this.duration = duration;
		}

		internal override void OnStartup()
		{
			m_Start = m_Getter();
			if (m_PrepareEnd != null)
				m_End = m_PrepareEnd(m_Start, m_End);
		}

		internal override void Evaluate(int loopIndex, float cycle)
		{
			bool backwards = loopType == LoopType.Yoyo && loopIndex % 2 == 1;
			float eased = EaseValue(backwards ? 1f - cycle : cycle);
			if (loopType == LoopType.Incremental)
				eased += loopIndex;
			m_Setter(m_Evaluate(m_Start, m_End, eased));
		}
	}
}
