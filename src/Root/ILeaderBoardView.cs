using System.Collections.Generic;

namespace Root
{
	public interface ILeaderBoardView
	{
		/// <summary>
		/// The board's entries: scores and names by user id.
		/// </summary>
		void Show(string board, Dictionary<string, int> scores, Dictionary<string, string> names);

		/// <summary>
		/// The player's own place (0 when not on the board) and score.
		/// </summary>
		void ShowRank(string board, string userId, int rank, int score);
	}
}
