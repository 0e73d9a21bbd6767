using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Root
{
	/// <summary>
	/// Fetches boards from the scoreboard server and hands them to a view.
	/// </summary>
	public class LeaderBoardModule : ILeaderBoardService
	{
		/// <summary>
		/// The server's answer: the top entries and the player's own place and scores.
		/// </summary>
		[Serializable]
		private class BoardAnswer
		{
			public BoardEntry[] entries;
			public int rank;
			public int score;
			public int score2;
		}

		/// <summary>
		/// One row of the server's answer; score2 is the score on the second board.
		/// </summary>
		[Serializable]
		private class BoardEntry
		{
			public string userId;
			public string name;
			public int score;
			public int score2;
		}

		/// <summary>
		/// The leaderboard URL.
		/// </summary>
		private const string LeaderBoardUrl = "http://apigame.scoreboard.example/score/leaderboard";

		private MonoBehaviour m_Coroutiner;

		private IJsonService m_Json;

		/// <summary>
		/// Initializes a new instance of the <see cref="Root.LeaderBoardModule"/> class.
		/// </summary>
		/// <param name="coroutiner">Coroutiner.</param>
		/// <param name="json">Json.</param>
		public LeaderBoardModule(MonoBehaviour coroutiner, IJsonService json)
		{
			m_Coroutiner = coroutiner;
			m_Json = json;
		}

		/// <summary>
		/// Shows a board: view.Show with the entries, then view.ShowRank with the player's place.
		/// </summary>
		/// <param name="board">Board.</param>
		/// <param name="view">View.</param>
		public void ShowLeaderBoard(string board, ILeaderBoardView view)
		{
			string userId = ServicesManager.Login().GetUserId();

			m_Coroutiner.StartCoroutine(IEFetchBoard(board, null, userId, answer => {
				var scores = new Dictionary<string, int>();
				var names = new Dictionary<string, string>();
				for (int i = 0; i < answer.entries.Length; i++) {
					BoardEntry entry = answer.entries[i];
					if (entry == null || entry.userId == null) {
						continue;
					}
					scores[entry.userId] = entry.score;
					names[entry.userId] = entry.name;
				}

				view.Show(board, scores, names);
				view.ShowRank(board, userId, answer.rank, answer.score);
			}));
		}

		/// <summary>
		/// Shows two boards together: view.Show with the entries of board1 and their scores on
		/// both, then view.ShowRank2 with the player's place on board1 and own scores.
		/// </summary>
		/// <param name="board1">Board1.</param>
		/// <param name="board2">Board2.</param>
		/// <param name="view">View.</param>
		public void ShowLeaderBoard(string board1, string board2, ILeaderBoardView2 view)
		{
			string userId = ServicesManager.Login().GetUserId();

			m_Coroutiner.StartCoroutine(IEFetchBoard(board1, board2, userId, answer => {
				var scores = new Dictionary<string, Score2>();
				var names = new Dictionary<string, string>();
				for (int i = 0; i < answer.entries.Length; i++) {
					BoardEntry entry = answer.entries[i];
					if (entry == null || entry.userId == null) {
						continue;
					}
					scores[entry.userId] = new Score2(entry.score, entry.score2);
					names[entry.userId] = entry.name;
				}

				view.Show(board1, board2, scores, names);
				view.ShowRank2(board1, board2, userId, answer.rank, answer.score, answer.score2);
			}));
		}

		/// <summary>
		/// Posts the board request and hands a readable answer on; errors are logged and end it.
		/// </summary>
		/// <returns>The fetch.</returns>
		/// <param name="board">Board.</param>
		/// <param name="board2">Second board, or null.</param>
		/// <param name="userId">User identifier.</param>
		/// <param name="onAnswer">On answer.</param>
		private IEnumerator IEFetchBoard(string board, string board2, string userId, Action<BoardAnswer> onAnswer)
		{
			WWWForm form = new WWWForm();
			form.AddField("board", board);
			form.AddField("userId", userId ?? string.Empty);
			if (board2 != null) {
				form.AddField("board2", board2);
			}

			WWW www = new WWW(LeaderBoardUrl, form);

			yield return www;

			if (www.error != null) {
				Debug.LogError(www.error);
				yield break;
			}

			BoardAnswer answer = null;
			try {
				answer = m_Json.FromJson<BoardAnswer>(www.text);
			} catch (Exception) {
				answer = null;
			}
			if (answer == null) {
				Debug.LogError("leaderboard response: " + www.text);
				yield break;
			}
			if (answer.entries == null) {
				answer.entries = new BoardEntry[0];
			}

			onAnswer(answer);
		}
	}
}
