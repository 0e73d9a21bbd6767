// Stand-in for the Unity engine: the frame loop the host drives (EngineHost), coroutines, Time, Input, Screen, Application, Debug and Resources.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
	// The host's handle on the engine: it runs frames, feeds the pointer and registers assets.
	public static class EngineHost
	{
		// (scaled delta, unscaled delta), raised each frame after Update and the coroutine step.
		public static event Action<float, float> Ticked;

		// One frame: Awake/OnEnable for active behaviours that have not had them, Start before the
		// first Update, FixedUpdate steps of Time.fixedDeltaTime, Update, coroutines, Ticked,
		// LateUpdate, end-of-frame coroutines, then the deferred Destroy calls.
		public static void RunFrame(float deltaTime = 1f / 60f)
		{
			Time.BeginFrame(deltaTime);

			foreach (Behaviour b in Engine.s_Behaviours.ToArray())
			{
				if (b.m_Destroyed || !b.m_GameObject.activeInHierarchy) continue;
				if (!b.m_Awoken || (b.m_Enabled && !b.m_EnabledSent)) Engine.ActivateBehaviour(b);
			}

			foreach (Behaviour b in Engine.s_Behaviours.ToArray())
			{
				if (b is MonoBehaviour && !b.m_Started && b.isActiveAndEnabled)
				{
					b.m_Started = true;
					object result = Engine.SendMessage(b, "Start");
					if (result is IEnumerator routine && b.isActiveAndEnabled) ((MonoBehaviour)b).StartCoroutine(routine);
				}
			}

			while (Time.TakeFixedStep())
			{
				Call("FixedUpdate");
				Time.EndFixedStep();
			}

			Call("Update");
			Coroutines.Step(false);
			Ticked?.Invoke(Time.deltaTime, Time.unscaledDeltaTime);
			Call("LateUpdate");
			Coroutines.Step(true);
			Engine.RunPendingDestroys();
			Engine.Compact();
		}

		private static void Call(string message)
		{
			foreach (Behaviour b in Engine.s_Behaviours.ToArray())
			{
				if (b.m_Started && b is MonoBehaviour && b.isActiveAndEnabled) Engine.SendMessage(b, message);
			}
		}

		public static void RunSeconds(float seconds, float deltaTime = 1f / 60f)
		{
			double elapsed = 0;
			while (elapsed < seconds - 1e-6)
			{
				RunFrame(deltaTime);
				elapsed += deltaTime;
			}
		}

		// The pointer position in screen pixels and whether the primary button is held.
		public static void SetPointer(Vector3 screenPosition, bool pressed)
		{
			Input.SetPointer(screenPosition, pressed);
		}

		public static void RegisterResource(string path, Object asset)
		{
			Resources.Register(path, asset);
		}

		// OnApplicationPause(bool) to every behaviour on an active object.
		public static void SendApplicationPause(bool paused)
		{
			Broadcast("OnApplicationPause", paused);
		}

		public static void SendApplicationQuit()
		{
			Broadcast("OnApplicationQuit");
		}

		private static void Broadcast(string message, params object[] args)
		{
			foreach (Behaviour b in Engine.s_Behaviours.ToArray())
			{
				if (!b.m_Destroyed && b is MonoBehaviour && b.m_GameObject.activeInHierarchy) Engine.SendMessage(b, message, args);
			}
		}

		// A fresh scene: every object destroyed, resources, Ticked handlers, time and input cleared.
		public static void Reset()
		{
			Engine.DestroyEverything();
			Coroutines.Clear();
			Resources.Clear();
			Ticked = null;
			Time.Reset();
			Input.Reset();
		}
	}

	public class YieldInstruction
	{
	}

	public sealed class WaitForSeconds : YieldInstruction
	{
		internal readonly float m_Seconds;

		public WaitForSeconds(float seconds) { m_Seconds = seconds; }
	}

	public sealed class WaitForEndOfFrame : YieldInstruction
	{
	}

	// A wait whose keepWaiting is asked once per frame; usable as a nested IEnumerator too.
	public abstract class CustomYieldInstruction : IEnumerator
	{
		public abstract bool keepWaiting { get; }

		public object Current { get { return null; } }
		public bool MoveNext() { return keepWaiting; }
		public virtual void Reset() { }
	}

	public sealed class Coroutine : YieldInstruction
	{
		internal enum WaitKind
		{
			None,
			NextFrame,
			Seconds,
			EndOfFrame,
			Custom,
			Web,
			Routine
		}

		internal readonly MonoBehaviour m_Owner;
		internal readonly Stack<IEnumerator> m_Stack = new Stack<IEnumerator>();
		internal bool m_Done;
		internal WaitKind m_Kind;
		internal object m_WaitOn;
		internal double m_Until;
		internal int m_Frame;

		internal Coroutine(MonoBehaviour owner, IEnumerator root)
		{
			m_Owner = owner;
			m_Stack.Push(root);
		}
	}

	// Steps every running coroutine: null waits a frame, WaitForSeconds scaled time,
	// WaitForEndOfFrame the end of the frame, CustomYieldInstruction
	// until keepWaiting is false, WWW until it is done, a Coroutine until it ends; a yielded
	// IEnumerator runs nested at once.
	internal static class Coroutines
	{
		private static readonly List<Coroutine> s_All = new List<Coroutine>();

		internal static Coroutine Start(MonoBehaviour owner, IEnumerator routine)
		{
			Coroutine co = new Coroutine(owner, routine);
			s_All.Add(co);
			owner.m_Coroutines.Add(co);
			Advance(co);
			return co;
		}

		internal static void Stop(Coroutine co)
		{
			if (co.m_Done) return;
			co.m_Done = true;
			co.m_Owner.m_Coroutines.Remove(co);
		}

		internal static void StopAll(MonoBehaviour owner)
		{
			foreach (Coroutine co in owner.m_Coroutines.ToArray())
			{
				Stop(co);
			}
		}

		internal static void Compact() { s_All.RemoveAll(co => co.m_Done); }

		internal static void Clear()
		{
			foreach (Coroutine co in s_All.ToArray())
			{
				Stop(co);
			}
			s_All.Clear();
		}

		private static void Advance(Coroutine co)
		{
			while (!co.m_Done)
			{
				IEnumerator top = co.m_Stack.Peek();
				bool moved;
				try
				{
					moved = top.MoveNext();
				}
				catch (Exception e)
				{
					Debug.LogException(e);
					Stop(co);
					return;
				}
				if (co.m_Done) return;
				if (!moved)
				{
					co.m_Stack.Pop();
					if (co.m_Stack.Count == 0)
					{
						Stop(co);
						ResumeWaitersOf(co);
						return;
					}
					continue;
				}
				if (SetWait(co, top.Current)) return;
			}
		}

		// A routine that waited on co carries on in the same frame co ends.
		private static void ResumeWaitersOf(Coroutine co)
		{
			foreach (Coroutine waiter in s_All.ToArray())
			{
				if (!waiter.m_Done && waiter.m_Kind == Coroutine.WaitKind.Routine && waiter.m_WaitOn == co)
				{
					waiter.m_Kind = Coroutine.WaitKind.None;
					waiter.m_WaitOn = null;
					Advance(waiter);
				}
			}
		}

		// Returns false when the yielded value is a nested routine to run at once.
		private static bool SetWait(Coroutine co, object yielded)
		{
			co.m_Frame = Time.frameCount;
			co.m_WaitOn = yielded;
			switch (yielded)
			{
				case null:
					co.m_Kind = Coroutine.WaitKind.NextFrame;
					return true;
				case WaitForSeconds wait:
					co.m_Kind = Coroutine.WaitKind.Seconds;
					co.m_Until = Time.s_Time + wait.m_Seconds;
					return true;
				case WaitForEndOfFrame _:
					co.m_Kind = Coroutine.WaitKind.EndOfFrame;
					return true;
				case Coroutine other:
					co.m_Kind = Coroutine.WaitKind.Routine;
					return true;
				case WWW _:
					co.m_Kind = Coroutine.WaitKind.Web;
					return true;
				case CustomYieldInstruction custom:
					if (!custom.keepWaiting)
					{
						co.m_Kind = Coroutine.WaitKind.None;
						return false;
					}
					co.m_Kind = Coroutine.WaitKind.Custom;
					return true;
				case IEnumerator nested:
					co.m_Kind = Coroutine.WaitKind.None;
					co.m_Stack.Push(nested);
					return false;
				default:
					co.m_Kind = Coroutine.WaitKind.NextFrame;
					return true;
			}
		}

		private static bool IsReady(Coroutine co, bool endOfFrame)
		{
			if (endOfFrame) return co.m_Kind == Coroutine.WaitKind.EndOfFrame;
			bool nextFrame = Time.frameCount > co.m_Frame;
			switch (co.m_Kind)
			{
				case Coroutine.WaitKind.NextFrame:
					return nextFrame;
				case Coroutine.WaitKind.Seconds:
					return nextFrame && Time.s_Time >= co.m_Until - 1e-9;
				case Coroutine.WaitKind.Custom:
					return !((CustomYieldInstruction)co.m_WaitOn).keepWaiting;
				case Coroutine.WaitKind.Web:
					// The frame waits for the response here, so runs are repeatable.
					if (!nextFrame) return false;
					((WWW)co.m_WaitOn).WaitUntilDone();
					return true;
				case Coroutine.WaitKind.Routine:
					return ((Coroutine)co.m_WaitOn).m_Done;
				default:
					return false;
			}
		}

		internal static void Step(bool endOfFrame)
		{
			foreach (Coroutine co in s_All.ToArray())
			{
				if (co.m_Done) continue;
				if (co.m_Owner.m_Destroyed)
				{
					Stop(co);
					continue;
				}
				if (!IsReady(co, endOfFrame)) continue;
				co.m_Kind = Coroutine.WaitKind.None;
				co.m_WaitOn = null;
				Advance(co);
			}
		}
	}

	public static class Time
	{
		internal static double s_Time;
		internal static double s_UnscaledTime;
		internal static double s_FixedTime;
		private static double s_FixedAccumulator;
		private static float s_DeltaTime;
		private static float s_UnscaledDeltaTime;
		private static float s_TimeScale = 1f;
		private static float s_FixedDeltaTime = 0.02f;
		private static int s_FrameCount;
		private static bool s_InFixedStep;

		// Inside FixedUpdate, deltaTime reports the fixed clock, as in the engine.
		public static float deltaTime { get { return s_InFixedStep ? s_FixedDeltaTime : s_DeltaTime; } }
		public static float unscaledDeltaTime { get { return s_UnscaledDeltaTime; } }
		public static float unscaledTime { get { return (float)s_UnscaledTime; } }
		public static float fixedDeltaTime { get { return s_FixedDeltaTime; } set { s_FixedDeltaTime = Math.Max(0.0001f, value); } }
		public static float timeScale { get { return s_TimeScale; } set { s_TimeScale = Math.Max(0f, value); } }
		public static int frameCount { get { return s_FrameCount; } }

		internal static void BeginFrame(float dt)
		{
			s_FrameCount++;
			s_UnscaledDeltaTime = dt;
			s_DeltaTime = dt * s_TimeScale;
			s_UnscaledTime += dt;
			s_Time += s_DeltaTime;
			s_FixedAccumulator += s_DeltaTime;
		}

		internal static bool TakeFixedStep()
		{
			if (s_FixedAccumulator + 1e-7 < s_FixedDeltaTime) return false;
			s_FixedAccumulator -= s_FixedDeltaTime;
			s_FixedTime += s_FixedDeltaTime;
			s_InFixedStep = true;
			return true;
		}

		internal static void EndFixedStep() { s_InFixedStep = false; }

		internal static void Reset()
		{
			s_Time = s_UnscaledTime = s_FixedTime = s_FixedAccumulator = 0;
			s_DeltaTime = s_UnscaledDeltaTime = 0f;
			s_TimeScale = 1f;
			s_FixedDeltaTime = 0.02f;
			s_FrameCount = 0;
			s_InFixedStep = false;
		}
	}

	public struct Touch
	{
		public Vector2 position { get; set; }
	}

	// The pointer the host sets with EngineHost.SetPointer; button 0 only, no touches.
	public static class Input
	{
		private static Vector3 s_Position;
		private static bool s_Pressed;

		public static Vector3 mousePosition { get { return s_Position; } }
		/// <summary>
		/// Always 0 in this stub, so touch input never appears; Unity reports the touches currently
		/// on the device.
		/// </summary>
		public static int touchCount { get { return 0; } }

		public static bool GetMouseButton(int button) { return button == 0 && s_Pressed; }

		public static Touch GetTouch(int index)
		{
			throw new ArgumentException("Index out of bounds.");
		}

		internal static void SetPointer(Vector3 position, bool pressed)
		{
			s_Position = position;
			s_Pressed = pressed;
		}

		internal static void Reset()
		{
			s_Position = Vector3.zero;
			s_Pressed = false;
		}
	}

	public static class Screen
	{
		/// <summary>
		/// Fixed at 1080 by 1920 until SetResolution changes them, unlike Unity, which reports the
		/// real screen or window size.
		/// </summary>
		private static int s_Width = 1080;
		private static int s_Height = 1920;

		public static int width { get { return s_Width; } }
		public static int height { get { return s_Height; } }

		public static void SetResolution(int width, int height, bool fullscreen)
		{
			// The fullscreen argument is ignored here, unlike Unity, which applies the requested
			// fullscreen mode.
			s_Width = width;
			s_Height = height;
		}
	}

	public enum NetworkReachability
	{
		NotReachable = 0,
		ReachableViaLocalAreaNetwork = 2
	}

	public static class Application
	{
		private static string s_PersistentDataPath;
		/// <summary>
		/// Reports ReachableViaLocalAreaNetwork until SetInternetReachability changes it, unlike
		/// Unity, which reports the device's actual connection.
		/// </summary>
		private static NetworkReachability s_Reachability = NetworkReachability.ReachableViaLocalAreaNetwork;

		/// <summary>
		/// Always false in this stub, even where Unity would report true because the game is
		/// running inside the editor.
		/// </summary>
		public static bool isEditor { get { return false; } }

		// Default: <temp>/unity-persistent; created on use.
		public static string persistentDataPath
		{
			get
			{
				if (s_PersistentDataPath == null)
				{
					s_PersistentDataPath = Path.Combine(Path.GetTempPath(), "unity-persistent");
				}
				Directory.CreateDirectory(s_PersistentDataPath);
				return s_PersistentDataPath;
			}
		}

		public static void SetPersistentDataPath(string path) { s_PersistentDataPath = path; }

		public static NetworkReachability internetReachability { get { return s_Reachability; } }

		public static void SetInternetReachability(NetworkReachability reachability) { s_Reachability = reachability; }
	}

	// Messages go to the console; warnings start with "WARNING: " and errors with "ERROR: ".
	public static class Debug
	{
		private static readonly object s_Lock = new object();

		private static void Write(string prefix, object message)
		{
			string text = message == null ? "Null" : message.ToString();
			lock (s_Lock)
			{
				Console.Out.WriteLine(prefix + text);
			}
		}

		public static void Log(object message) { Write(string.Empty, message); }
		/// <summary>
		/// The context object is ignored here, unlike Unity, which uses it to highlight that object
		/// when the message is selected in the editor console.
		/// </summary>
		public static void Log(object message, Object context) { Write(string.Empty, message); }
		public static void LogWarning(object message) { Write("WARNING: ", message); }
		public static void LogError(object message) { Write("ERROR: ", message); }
		public static void LogException(Exception exception) { Write("ERROR: ", exception); }

		// Nothing is drawn without a scene view.
		public static void DrawRay(Vector3 start, Vector3 dir, Color color, float duration = 0f) { }
	}

	// Assets the host registered under a path (no extension, '/' separated).
	public static class Resources
	{
		private static readonly List<KeyValuePair<string, Object>> s_Assets = new List<KeyValuePair<string, Object>>();

		internal static void Register(string path, Object asset) { s_Assets.Add(new KeyValuePair<string, Object>(path, asset)); }

		internal static void Clear() { s_Assets.Clear(); }

		private static Object Match(Object asset, Type type)
		{
			if (asset == null) return null;
			if (type.IsInstanceOfType(asset)) return asset;
			if (asset is GameObject go && typeof(Component).IsAssignableFrom(type)) return go.GetComponent(type);
			return null;
		}

		public static T Load<T>(string path) where T : Object { return (T)Load(path, typeof(T)); }

		public static Object Load(string path, Type systemTypeInstance)
		{
			foreach (var entry in s_Assets)
			{
				if (entry.Key != path) continue;
				Object found = Match(entry.Value, systemTypeInstance);
				if (found != null) return found;
			}
			return null;
		}

		// Everything at path or below it (path + "/..."), in registration order.
		public static Object[] LoadAll(string path, Type systemTypeInstance)
		{
			string prefix = path.TrimEnd('/');
			List<Object> found = new List<Object>();
			foreach (var entry in s_Assets)
			{
				if (prefix.Length > 0 && entry.Key != prefix && !entry.Key.StartsWith(prefix + "/", StringComparison.Ordinal)) continue;
				Object match = Match(entry.Value, systemTypeInstance);
				if (match != null) found.Add(match);
			}
			return found.ToArray();
		}

		public static T[] LoadAll<T>(string path) where T : Object
		{
			Object[] all = LoadAll(path, typeof(T));
			T[] typed = new T[all.Length];
			for (int i = 0; i < all.Length; i++) typed[i] = (T)all[i];
			return typed;
		}
	}
}
