using System;

namespace Root
{
	/// <summary>
	/// A way to sign in to the scoreboard server. Every callback gets true on success.
	/// </summary>
	public interface ILoginService
	{
		/// <summary>
		/// Signs in; isOldNick takes inputName as an account already known without asking the server.
		/// </summary>
		void Login(string inputName, Action<bool> callback, bool isOldNick = false);

		/// <summary>
		/// Asks the server whether the signed-in account already has a name.
		/// </summary>
		void IsHaveServerName(Action<bool> callback);

		/// <summary>
		/// The id the server knows the player by.
		/// </summary>
		string GetUserId();

		bool IsLoggedIn();

		/// <summary>
		/// The name shown on the boards.
		/// </summary>
		string GetUserName();

		/// <summary>
		/// Sends a name for the signed-in account.
		/// </summary>
		void SubmitName(string name, Action<bool> callback);
	}
}
