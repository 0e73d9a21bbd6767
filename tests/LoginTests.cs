/*
 * Tests the guest and Facebook login modules against a local scoreboard server reached through
 * HTTP_PROXY. Each test's constructor resets the engine host, points the proxy at the fixture's
 * server and makes a coroutine runner that the modules share. Logins answer through callbacks, and
 * Await turns them into lists by running frames. Saved logins live in PlayerPrefs under a key
 * prefix, so modules built with the same prefix share a login while a new prefix starts logged
 * out.
 */
using System;
using System.Collections.Generic;
using Facebook.Unity;
using Root;
using UnityEngine;
using Xunit;

namespace Tests
{
	// Guest and Facebook login modules against the scoreboard server stand-in.
	public class LoginTests : IClassFixture<ScoreServerFixture>
	{
		readonly ScoreServerFixture m_Server;
		readonly MonoBehaviour m_Runner;
		readonly IJsonService m_Json = new UnityJsonModule();

		public LoginTests(ScoreServerFixture server)
		{
			m_Server = server;
			// Clears the scene and PlayerPrefs, so every test starts with no saved login.
			Host.Reset();
			// Resets the proxy per test, since a test may point it at a dead port.
			Environment.SetEnvironmentVariable("HTTP_PROXY", server.Proxy);
			m_Runner = Host.Coroutiner();
		}

		IDataService Data(string prefix = "Normal_") => new PlayerPrefsDataModule(prefix, m_Json);

		// Every answer the callback got, after frames until the first one.
		List<bool> Await(Action<Action<bool>> call)
		{
			var got = new List<bool>();
			call(got.Add);
			Assert.True(Host.RunUntil(() => got.Count > 0), "no answer");
			// Two extra frames let a second, duplicate callback land in the list, so asserts can
			// check for exactly one answer.
			Host.Frames(2);
			return got;
		}

		[Fact]
		public void GuestNicknameLogsInIsSavedAndATakenOneIsRefused()
		{
			IDataService data = Data();
			var guest = new LoginGuestModule(m_Runner, data);
			Assert.False(guest.IsLoggedIn());

			// The nickname is sent with spaces and comes back trimmed as the user id.
			Assert.Equal(new[] { true }, Await(cb => guest.Login(" Guest01 ", cb)));
			Assert.True(guest.IsLoggedIn());
			Assert.Equal("Guest01", guest.GetUserId());

			// A new module over the same data reads the saved nickname without a request.
			var again = new LoginGuestModule(m_Runner, data);
			Assert.True(again.IsLoggedIn());
			Assert.Equal("Guest01", again.GetUserId());

			// A different prefix has no saved login, and the server already holds Guest01, so the
			// login is refused and the id stays empty.
			var other = new LoginGuestModule(m_Runner, Data("Other_"));
			Assert.Equal(new[] { false }, Await(cb => other.Login("Guest01", cb)));
			Assert.False(other.IsLoggedIn());
			Assert.Equal("", other.GetUserId());
		}

		[Fact]
		public void FacebookLoginThenNameOnTheServer()
		{
			// A new id on each run means the server holds no name for it yet.
			FB.StandInUserId = "fb-" + Guid.NewGuid().ToString("N");
			FB.Init(); // as ServicesManager.Awake does first
			IDataService data = Data();
			var fb = new LoginFacebookModule(m_Runner, data, m_Json);
			Assert.Equal(new[] { true }, Await(cb => fb.Login(string.Empty, cb)));
			string id = fb.GetUserId();
			Assert.False(string.IsNullOrEmpty(id));
			Assert.False(fb.IsLoggedIn()); // no name yet

			Assert.Equal(new[] { false }, Await(fb.IsHaveServerName));
			Assert.Equal(new[] { true }, Await(cb => fb.SubmitName(" Alice ", cb)));
			Assert.True(fb.IsLoggedIn());

			// Before its own login, this module already reads the name saved under the same
			// prefix.
			var later = new LoginFacebookModule(m_Runner, data, m_Json);
			Assert.Equal("Alice", later.GetUserName());
			Assert.Equal(new[] { true }, Await(cb => later.Login(string.Empty, cb)));
			Assert.Equal(new[] { true }, Await(later.IsHaveServerName));
			Assert.Equal("Alice", later.GetUserName());
			Assert.Equal(id, later.GetUserId());

			// A name another id holds (a guest nickname registers id = name = nick).
			var guest = new LoginGuestModule(m_Runner, Data("Guest_"));
			Assert.Equal(new[] { true }, Await(cb => guest.Login("BobbyG", cb)));
			Assert.Equal(new[] { false }, Await(cb => later.SubmitName("BobbyG", cb)));
			Assert.Equal("Alice", later.GetUserName()); // a refused name is not kept
			Assert.Equal(new[] { false }, Await(cb => later.SubmitName("   ", cb)));
		}

		[Fact]
		public void LoginRepliesEmptyNameAndServerDown()
		{
			var guest = new LoginGuestModule(m_Runner, Data());
			var got = new List<bool>();
			// The callback fires synchronously here, so no frames are run.
			guest.Login("   ", got.Add); // refused at once, no request
			Assert.Equal(new[] { false }, got);

			// An old nickname is taken as it is, without the server.
			Assert.Equal(new[] { true }, Await(cb => guest.Login("Kept01", cb, true)));
			Assert.Equal("Kept01", new LoginGuestModule(m_Runner, Data()).GetUserId());

			// Nothing listens on a fresh free port, so every request fails.
			Environment.SetEnvironmentVariable("HTTP_PROXY", "http://127.0.0.1:" + Host.FreePort());
			try
			{
				using (var console = new ConsoleCapture())
				{
					var fresh = new LoginGuestModule(m_Runner, Data("Down_"));
					Assert.Equal(new[] { false }, Await(cb => fresh.Login("Nobody1", cb)));
					Assert.False(fresh.IsLoggedIn());
					Assert.Equal(new[] { false }, Await(cb => new LoginFacebookModule(m_Runner, Data("Down_"), m_Json).IsHaveServerName(cb)));
					Assert.Contains("ERROR: ", console.Text);
				}
				// The failed login left nothing under the prefixed key.
				Assert.Equal("", PlayerPrefs.GetString("Down_LoggedNickName", ""));
			}
			finally
			{
				Environment.SetEnvironmentVariable("HTTP_PROXY", m_Server.Proxy);
			}

			// Facebook login before the SDK is initialized answers once.
			typeof(FB).GetProperty("IsInitialized").SetValue(null, false);
			FB.StandInUserId = "fb-early";
			// Checks that there is exactly one answer, whatever its value.
			Assert.Single(Await(cb => new LoginFacebookModule(m_Runner, Data(), m_Json).Login(string.Empty, cb)));
		}
	}
}
