using System.Collections.Generic;

namespace Root
{
	public interface ILeaderBoardView2
	{
		/// <summary>
		/// The entries of board with their scores on board and board2, and names by user id.
		/// </summary>
		void Show(string board, string board2, Dictionary<string, Score2> scores, Dictionary<string, string> names);

		/// <summary>
		/// The player's own place on board (0 when not on it) and scores on board and board2.
		/// </summary>
		void ShowRank2(string board, string board2, string userId, int rank, int score1, int score2);
	}
}
