using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Builder;
using UnityEngine;
using Xunit;

// The engine stand-in is static: one test at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Tests
{
	/// <summary>The test's side of the engine: a fresh scene, frames, and scene layout by code.</summary>
	public static class Host
	{
		/// <summary>A fresh scene, an empty persistent data folder and empty PlayerPrefs.</summary>
		public static void Reset()
		{
			EngineHost.Reset();
			string dir = Path.Combine(Path.GetTempPath(), "game-tests", Guid.NewGuid().ToString("N"));
			Directory.CreateDirectory(dir);
			Application.SetPersistentDataPath(dir);
			Facebook.Unity.FB.StandInUserId = null;
			AppodealAds.Unity.Api.Appodeal.StandInRewardLoaded = false;
		}

		public static void Frames(int count)
		{
			for (int i = 0; i < count; i++) EngineHost.RunFrame();
		}

		/// <summary>Runs frames until the condition holds (true) or the game time runs out (false).</summary>
		public static bool RunUntil(Func<bool> done, float seconds = 10f)
		{
			for (float t = 0f; t < seconds; t += 1f / 60f)
			{
				if (done()) return true;
				EngineHost.RunFrame();
			}
			return done();
		}

		/// <summary>A new object under parent (or at the root) with the given components.</summary>
		public static GameObject Child(Transform parent, string name, params Type[] components)
		{
			var go = new GameObject(name);
			foreach (Type type in components) go.AddComponent(type);
			if (parent != null) go.transform.SetParent(parent, false);
			return go;
		}

		/// <summary>Adds T to an inactive go and sets its serialized fields before Awake, as a prefab would.</summary>
		public static T Add<T>(GameObject go, params (string field, object value)[] fields) where T : Component
		{
			bool active = go.activeSelf;
			go.SetActive(false);
			T c = go.AddComponent<T>();
			foreach (var (field, value) in fields) Set(c, field, value);
			go.SetActive(active);
			return c;
		}

		public static void Set(object target, string field, object value) => Field(target.GetType(), field).SetValue(target, value);

		public static T Get<T>(object target, string field) => (T)Field(target.GetType(), field).GetValue(target);

		static FieldInfo Field(Type type, string name)
		{
			for (; type != null; type = type.BaseType)
			{
				var f = type.GetField(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
				if (f != null) return f;
			}
			throw new MissingFieldException(name);
		}

		/// <summary>A behaviour that only runs coroutines (the services' coroutiner).</summary>
		public static MonoBehaviour Coroutiner() => new GameObject("Coroutiner").AddComponent<Runner>();

		public class Runner : MonoBehaviour { }

		public static int FreePort()
		{
			var l = new TcpListener(IPAddress.Loopback, 0);
			l.Start();
			int port = ((IPEndPoint)l.LocalEndpoint).Port;
			l.Stop();
			return port;
		}
	}

	/// <summary>The scoreboard server stand-in on a free local port, reached through HTTP_PROXY.</summary>
	public sealed class ScoreServerFixture : IAsyncLifetime
	{
		WebApplication m_App;
		string m_OldProxy;

		public string Proxy { get; private set; }

		public async Task InitializeAsync()
		{
			Proxy = "http://127.0.0.1:" + Host.FreePort();
			m_App = ScoreServer.ScoreServerApp.Build(Proxy);
			await m_App.StartAsync();
			m_OldProxy = Environment.GetEnvironmentVariable("HTTP_PROXY");
			Environment.SetEnvironmentVariable("HTTP_PROXY", Proxy);
		}

		public async Task DisposeAsync()
		{
			Environment.SetEnvironmentVariable("HTTP_PROXY", m_OldProxy);
			await m_App.StopAsync();
			await m_App.DisposeAsync();
		}
	}

	/// <summary>Collects what the stand-ins print (Debug.Log, alerts, analytics) until disposed.</summary>
	public sealed class ConsoleCapture : IDisposable
	{
		readonly TextWriter m_Old = Console.Out;
		readonly StringWriter m_Writer = new StringWriter();

		public ConsoleCapture() { Console.SetOut(m_Writer); }

		public string Text => m_Writer.ToString();

		public void Dispose() { Console.SetOut(m_Old); }
	}
}
