using System;
using System.Collections;
using Facebook.Unity;
using UnityEngine;

namespace Root
{
	/// <summary>
	/// Facebook-backed login. The player counts as logged in only while the SDK reports a session
	/// and a server-confirmed name is cached under LoggedInSaveKey.
	/// </summary>
	public class LoginFacebookModule : ILoginService
	{
		/// <summary>
		/// The fb name request.
		/// </summary>
		private const string FB_NAME_REQUEST = "first_name";

		/// <summary>
		/// The submit name URL.
		/// </summary>
		private const string SubmitNameUrl = "http://apigame.scoreboard.example/score/submit_name";

		/// <summary>
		/// The check has name URL.
		/// </summary>
		private const string CheckHasNameUrl = "http://apigame.scoreboard.example/score/check_facebook";

		/// <summary>
		/// The logged in key.
		/// </summary>
		private const string LoggedInSaveKey = "LoggedInFB";

		private MonoBehaviour m_Coroutiner;

		private IDataService m_Data;

		private IJsonService m_Json;

		/// <summary>
		/// The m_ login user fb identifier.
		/// </summary>
		private string m_LoginUserFbId = string.Empty;

		/// <summary>
		/// The m_ login user name.
		/// </summary>
		private string m_LoginUserName = string.Empty;

		/// <summary>
		/// Initializes a new instance of the <see cref="Root.LoginFacebookModule"/> class.
		/// </summary>
		/// <param name="coroutiner">Coroutiner.</param>
		/// <param name="data">Data.</param>
		/// <param name="json">Json.</param>
		public LoginFacebookModule(MonoBehaviour coroutiner, IDataService data, IJsonService json)
		{
			m_Coroutiner = coroutiner;
			m_Data = data;
			m_Json = json;
			// Restores the name saved by an earlier successful check or submit. A missing key
			// gives empty, which means not logged in.
			m_LoginUserName = data.GetString(LoggedInSaveKey, string.Empty);

			// Trimmed so a whitespace-only saved value also counts as not logged in.
			m_LoginUserName = m_LoginUserName.Trim();
		}

		/// <summary>
		/// Login the specified inputName, callback and isOldNick.
		/// </summary>
		/// <param name="inputName">Input name.</param>
		/// <param name="callback">Callback.</param>
		/// <param name="isOldNick">If set to <c>true</c> is old nick.</param>
		public void Login(string inputName, Action<bool> callback, bool isOldNick = false)
		{
			// Cleared first so a failed or declined login leaves no id from an earlier session.
			m_LoginUserFbId = string.Empty;

			if (!FB.IsInitialized) {
				Invoke(callback, false);
				return;
			}
                            
			FB.Init(null, null, null);

			if (!FB.IsLoggedIn)
				FBLogin.PromptForLogin(isSuccess => {
					if (isSuccess) {
						// The id is read only on success. On failure it stays empty.
						m_LoginUserFbId = AccessToken.CurrentAccessToken.UserId;
					}
					Invoke(callback, isSuccess);
				});
			else {
				m_LoginUserFbId = AccessToken.CurrentAccessToken.UserId;
				Invoke(callback, true);
			}
		}

		/// <summary>
		/// Determines whether this instance is have server name.
		/// </summary>
		/// <param name="callback">Callback.</param>
		public void IsHaveServerName(Action<bool> callback)
		{
			RunCoroutine(IECheckHasServerName(callback));
		}

		/// <summary>
		/// Gets the user identifier.
		/// </summary>
		/// <returns>The user identifier.</returns>
		public string GetUserId()
		{
			// Fills the id lazily when a session exists but Login has not set it in this run.
			if (FB.IsInitialized && FB.IsLoggedIn && string.IsNullOrEmpty(m_LoginUserFbId)) {
				m_LoginUserFbId = AccessToken.CurrentAccessToken.UserId;
			}
            
			return m_LoginUserFbId;
		}

		/// <summary>
		/// Determines whether this instance is logged in.
		/// </summary>
		/// <returns><c>true</c> if this instance is logged in; otherwise, <c>false</c>.</returns>
		public bool IsLoggedIn()
		{
			// A Facebook session alone is not enough. A non-empty name from the server is also
			// required.
			return FB.IsInitialized && FB.IsLoggedIn && m_LoginUserName.Length > 0;
		}

		/// <summary>
		/// Gets the name of the user.
		/// </summary>
		/// <returns>The user name.</returns>
		public string GetUserName()
		{
			return m_LoginUserName;
		}

		/// <summary>
		/// Submits the name.
		/// </summary>
		/// <param name="name">Name.</param>
		/// <param name="callback">Callback.</param>
		public void SubmitName(string name, Action<bool> callback)
		{
			// Blank names fail locally with false, and no request is sent.
			name = name.Trim();
			if (name.Length == 0) {
				Invoke(callback, false);
				return;
			}
			RunCoroutine(IESubmitUserName(name, callback));
		}

		/// <summary>
		/// Invoke the specified callback and result.
		/// </summary>
		/// <param name="callback">Callback.</param>
		/// <param name="result">If set to <c>true</c> result.</param>
		private void Invoke(Action<bool> callback, bool result)
		{
			if (callback != null) {
				callback(result);
			}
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
		/// Checks the has server name.
		/// </summary>
		/// <returns>The has server name.</returns>
		/// <param name="callback">Callback.</param>
		private IEnumerator IECheckHasServerName(Action<bool> callback)
		{	
			WWWForm form = new WWWForm();

			// Sends the id captured by Login or GetUserId. It is empty if neither has run.
			form.AddField("fbId", m_LoginUserFbId);

			WWW www = new WWW(CheckHasNameUrl, form);

			yield return www;

			if (www.error == null) {
                
				// The literal body "false" means no name is stored for this id. Any other body is
				// parsed as UserInfo.
				if (www.text == "false") {
					Invoke(callback, false);
					yield break;
				} else {
					UserInfo user = null;
					// Malformed JSON is handled the same as no user.
					try {
						user = m_Json.FromJson<UserInfo>(www.text);
					} catch (Exception) {
						user = null;
					}
					if (user == null) {
						Debug.Log(www.text);
						Invoke(callback, false);
					} else {
						user.name = user.name.Trim();
						
						// A name that is blank after trimming counts as no name, and the cached
						// name is left unchanged.
						if (string.IsNullOrEmpty(user.name)) {
							Invoke(callback, false);
							yield break;
						}

						m_LoginUserName = user.name;

						// Persisted so the constructor restores it on the next launch.
						m_Data.SetString(LoggedInSaveKey, m_LoginUserName);
						Invoke(callback, true);
					}
				}
			} else {
				Debug.LogError(www.error);
				Invoke(callback, false);
			}
		}

		/// <summary>
		/// IESubmits the name of the user.
		/// </summary>
		/// <returns>The sub user name.</returns>
		/// <param name="inputName">Input name.</param>
		/// <param name="callback">Callback.</param>
		private IEnumerator IESubmitUserName(string inputName, Action<bool> callback)
		{
			WWWForm form = new WWWForm();
			form.AddField("fbId", m_LoginUserFbId);
			form.AddField("name", inputName);

			WWW www = new WWW(SubmitNameUrl, form);

			yield return www;

			if (www.error == null) {
				Debug.Log("submit_name response: " + www.text);
				// Only the exact body "true" counts as accepted. Any other text fails.
				if (www.text == "true") {
					m_LoginUserName = inputName;
					m_Data.SetString(LoggedInSaveKey, m_LoginUserName);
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
