// Stand-in for the Facebook Unity SDK: sign-in with no real account, answered by a test or host.
using System;
using UnityEngine;

namespace Facebook.Unity
{
	public delegate void InitDelegate();

	public delegate void HideUnityDelegate(bool isUnityShown);

	public static class FB
	{
		/// <summary>
		/// The account id a sign-in prompt answers with; null (the default) declines every prompt.
		/// Only a test or the host sets it.
		/// </summary>
		public static string StandInUserId;

		public static bool IsInitialized { get; private set; }

		public static bool IsLoggedIn
		{
			get { return IsInitialized && AccessToken.CurrentAccessToken != null; }
		}

		public static void Init(InitDelegate onInitComplete = null, HideUnityDelegate onHideUnity = null, string authResponse = null)
		{
			IsInitialized = true;
			if (onInitComplete != null)
				onInitComplete();
		}
	}

	public class AccessToken
	{
		/// <summary>
		/// The token of the signed-in account, or null.
		/// </summary>
		public static AccessToken CurrentAccessToken { get; internal set; }

		public string UserId { get; private set; }

		internal AccessToken(string userId)
		{
			UserId = userId;
		}
	}

	public static class FBLogin
	{
		/// <summary>
		/// Signs in as FB.StandInUserId and answers true, or answers false when none is set or the
		/// SDK is not initialized.
		/// </summary>
		public static void PromptForLogin(Action<bool> callback)
		{
			bool success = FB.IsInitialized && !string.IsNullOrEmpty(FB.StandInUserId);
			if (success)
				AccessToken.CurrentAccessToken = new AccessToken(FB.StandInUserId);
			Debug.Log("[Facebook] login prompt: " + (success ? "signed in as " + FB.StandInUserId : "declined"));
			if (callback != null)
				callback(success);
		}
	}
}
