// Stand-in for SwissArmyLib's BetterCoroutines: coroutines run by id, apart from any MonoBehaviour.
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Archon.SwissArmyLib.Coroutines
{
	/// <summary>
	/// Runs coroutines that belong to no object, stepped once a frame on the engine's tick. A
	/// coroutine may yield null (next frame), its own waits or any CustomYieldInstruction (until it
	/// stops waiting), or an IEnumerator (run nested until it ends).
	/// </summary>
	public static class BetterCoroutines
	{
		private sealed class Routine
		{
			public int id;
			public readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
			public CustomYieldInstruction waitingFor;
		}

		/// <summary>
		/// Waits for a span of game time (or real time) measured by the engine ticks from the
		/// moment it is made; it also works when yielded from a MonoBehaviour coroutine.
		/// </summary>
		private sealed class Wait : CustomYieldInstruction
		{
			private readonly double m_Until;
			private readonly bool m_RealTime;

			public Wait(float seconds, bool realTime)
			{
				m_RealTime = realTime;
				m_Until = (realTime ? s_RealClock : s_GameClock) + seconds;
			}

			public override bool keepWaiting
			{
				// A hair of slack so a sum of frame times that rounds just short still counts.
				get { return (m_RealTime ? s_RealClock : s_GameClock) < m_Until - 1e-6; }
			}
		}

		private static readonly Dictionary<int, Routine> s_Routines = new Dictionary<int, Routine>();
		private static readonly List<int> s_Order = new List<int>();
		private static int s_LastId;
		private static double s_GameClock;
		private static double s_RealClock;
		private static float s_LastSeenTime;

		/// <summary>
		/// Starts the coroutine, running it up to its first yield now, and returns its id.
		/// </summary>
		public static int Start(IEnumerator enumerator)
		{
			Hook();
			var routine = new Routine { id = ++s_LastId };
			if (enumerator == null)
				return routine.id;
			routine.stack.Push(enumerator);
			s_Routines.Add(routine.id, routine);
			s_Order.Add(routine.id);
			Step(routine);
			return routine.id;
		}

		/// <summary>
		/// Stops the coroutine with that id; false if it was not running.
		/// </summary>
		public static bool Stop(int id)
		{
			if (!s_Routines.Remove(id))
				return false;
			s_Order.Remove(id);
			return true;
		}

		public static IEnumerator WaitForSeconds(float seconds, bool realTime = false)
		{
			Hook();
			return new Wait(seconds, realTime);
		}

		public static IEnumerator WaitForSecondsRealtime(float seconds)
		{
			return WaitForSeconds(seconds, true);
		}

		/// <summary>
		/// EngineHost.Reset (a fresh scene) drops the frame hook and sets the clock back: the
		/// coroutines of the old scene go with it, and the hook is made again.
		/// </summary>
		private static void Hook()
		{
			if (Time.unscaledTime < s_LastSeenTime) {
				s_Routines.Clear();
				s_Order.Clear();
			}
			s_LastSeenTime = Time.unscaledTime;
			EngineHost.Ticked -= Tick;
			EngineHost.Ticked += Tick;
		}

		private static void Tick(float scaledDelta, float unscaledDelta)
		{
			s_LastSeenTime = Time.unscaledTime;
			s_GameClock += scaledDelta;
			s_RealClock += unscaledDelta;
			foreach (int id in s_Order.ToArray()) {
				Routine routine;
				if (s_Routines.TryGetValue(id, out routine))
					Step(routine);
			}
		}

		/// <summary>
		/// Resumes the routine unless it is still waiting, until its next yield or its end.
		/// </summary>
		private static void Step(Routine routine)
		{
			if (routine.waitingFor != null) {
				if (routine.waitingFor.keepWaiting)
					return;
				routine.waitingFor = null;
			}
			try {
				while (routine.stack.Count > 0 && s_Routines.ContainsKey(routine.id)) {
					IEnumerator current = routine.stack.Peek();
					if (!current.MoveNext()) {
						// A finished nested routine hands control back to its parent in this frame.
						routine.stack.Pop();
						continue;
					}
					object yielded = current.Current;
					CustomYieldInstruction wait = yielded as CustomYieldInstruction;
					if (wait != null) {
						routine.waitingFor = wait;
						return;
					}
					IEnumerator nested = yielded as IEnumerator;
					if (nested != null) {
						routine.stack.Push(nested);
						continue;
					}
					return;
				}
			} catch (Exception e) {
				Debug.LogError("BetterCoroutines: coroutine " + routine.id + " stopped after an error: " + e);
			}
			Stop(routine.id);
		}
	}
}
