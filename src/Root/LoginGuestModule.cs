using System;
using System.Collections;
using UnityEngine;

namespace Root
{
	/// <summary>
	/// Guest login keyed by a nickname. The nickname serves as both the user id and the display
	/// name, and is persisted under LoggedInSaveKey.
	/// </summary>
	public class LoginGuestModule : ILoginService
	{
		/// <summary>
		/// The submit nick name URL.
		/// </summary>
		private const string SubmitNickNameUrl = "http://apigame.scoreboard.example/score/submit_nick_name";

		/// <summary>
		/// The logged in key.
		/// </summary>
		private const string LoggedInSaveKey = "LoggedNickName";

		private MonoBehaviour m_Coroutiner;

		private IDataService m_Data;

		private bool m_IsLoggedIn;

		/// <summary>
		/// The m_ login user identifier.
		/// </summary>
		private string m_LoginUserId = string.Empty;

		/// <summary>
		/// Initializes a new instance of the <see cref="Root.LoginGuestModule"/> class.
		/// </summary>
		/// <param name="coroutiner">Coroutiner.</param>
		/// <param name="data">Data.</param>
		public LoginGuestModule(MonoBehaviour coroutiner, IDataService data)
		{
			m_Coroutiner = coroutiner;
			m_Data = data;

			m_LoginUserId = m_Data.GetString(LoggedInSaveKey, string.Empty);

			// Any saved nickname means logged in from the start, without contacting the server.
			if (!string.IsNullOrEmpty(m_LoginUserId)) {
				m_IsLoggedIn = true;
			} else {
				m_IsLoggedIn = false;
			}
		}

		/// <summary>
		/// Login the specified name, callback and isOldNick.
		/// </summary>
		/// <param name="inputName">Input name.</param>
		/// <param name="callback">Callback.</param>
		/// <param name="isOldNick">If set to <c>true</c> is old nick.</param>
		public void Login(string inputName, Action<bool> callback, bool isOldNick = false)
		{
			// A nickname that is empty after trimming fails without a request.
			inputName = inputName.Trim();
			if (inputName.Length == 0) {
				Invoke(callback, false);
				return;
			}

			// An old nick is reused locally and persisted without asking the server.
			if (isOldNick) {
				m_LoginUserId = inputName;
				m_IsLoggedIn = true;

				m_Data.SetString(LoggedInSaveKey, m_LoginUserId);
				Invoke(callback, true);
				return;
			}

			RunCoroutine(IESubmitUserNickName(inputName, callback));
		}

		/// <summary>
		/// Determines whether this instance is have server name.
		/// </summary>
		/// <param name="callback">Callback.</param>
		public void IsHaveServerName(Action<bool> callback)
		{
			// Guest don't have server name
			callback(false);
		}

		/// <summary>
		/// Gets the user identifier.
		/// </summary>
		/// <returns>The user identifier.</returns>
		public string GetUserId()
		{
			return m_LoginUserId;
		}

		/// <summary>
		/// Determines whether this instance is logged in.
		/// </summary>
		/// <returns><c>true</c> if this instance is logged in; otherwise, <c>false</c>.</returns>
		public bool IsLoggedIn()
		{
			return m_IsLoggedIn;
		}

		/// <summary>
		/// Gets the name of the user.
		/// </summary>
		/// <returns>The user name.</returns>
		public string GetUserName()
		{
			return m_LoginUserId;
		}

		/// <summary>
		/// Submits the name.
		/// </summary>
		/// <param name="name">Name.</param>
		/// <param name="callback">Callback.</param>
		public void SubmitName(string name, Action<bool> callback)
		{
			// The name is passed to the server as given, with no trim or empty check.
			RunCoroutine(IESubmitUserNickName(name, callback));
		}

		/// <summary>
		/// Runs the coroutine.
		/// </summary>
		/// <param name="ienum">Ienum.</param>
		private void RunCoroutine(IEnumerator ienum)
		{
			m_Coroutiner.StartCoroutine(ienum);
		}
	
		/// <summary>
		/// Invoke the specified result and callback.
		/// </summary>
		/// <param name="result">Result.</param>
		/// <param name="callback">Callback.</param>
		private void Invoke(Action<bool> callback, bool result)
		{
			if (callback != null) {
				callback(result);
			}
		}

		/// <summary>
		/// IESubmits the name of the user nick.
		/// </summary>
		/// <returns>The sub user nick name.</returns>
		/// <param name="inputName">Input name.</param>
		/// <param name="callback">Callback.</param>
		private IEnumerator IESubmitUserNickName(string inputName, Action<bool> callback)
		{
			// Cleared before the request, so the player counts as logged out until the server
			// accepts. After a failure GetUserId still returns the previous nickname.
			m_IsLoggedIn = false;

			WWWForm form = new WWWForm();
			// The nickname is sent in the fbId field.
			form.AddField("fbId", inputName);

			WWW www = new WWW(SubmitNickNameUrl, form);

			yield return www;

			if (www.error == null) {
				Debug.Log("response: " + www.text);
				// Only the exact body "true" is accepted. The id and saved value change only then.
				if (www.text == "true") {
					m_LoginUserId = inputName;
					m_IsLoggedIn = true;

					m_Data.SetString(LoggedInSaveKey, m_LoginUserId);
					Invoke(callback, true);
				} else {
					Invoke(callback, false);
				}
			} else {
				Debug.LogError(www.error);
				Invoke(callback, false);
			}
		}
	}
}
