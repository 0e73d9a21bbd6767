namespace Root
{
	public interface ILeaderBoardService
	{
		/// <summary>
		/// Fetches board and the player's place on it, then hands both to view.
		/// </summary>
		void ShowLeaderBoard(string board, ILeaderBoardView view);

		/// <summary>
		/// Fetches board1 with each player's score on board2 too, then hands it to view.
		/// </summary>
		void ShowLeaderBoard(string board1, string board2, ILeaderBoardView2 view);
	}
}
