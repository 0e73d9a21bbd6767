using System;

namespace Root
{
	/// <summary>
	/// Best scores per board, kept on the device and sent to the scoreboard server.
	/// </summary>
	public interface IScoreService
	{
		/// <summary>
		/// Sends the kept best of board for the signed-in player; callback (may be null) gets
		/// true when the server took it.
		/// </summary>
		void SubmitBestHighScore(string board, Action<bool> callback);

		/// <summary>
		/// Sends the kept bests of both boards; callback gets true when the server took both.
		/// </summary>
		void SubmitBestHighScore2(string board1, string board2, Action<bool> callback);

		/// <summary>
		/// Keeps score as the best of board when it beats the kept one.
		/// </summary>
		void SetNewBestHighScore(int score, string board);

		/// <summary>
		/// The kept best of board, 0 when there is none.
		/// </summary>
		int GetBestHighScore(string board);
	}
}
