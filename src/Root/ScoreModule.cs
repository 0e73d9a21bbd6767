using System;
using System.Collections;
using System.Globalization;
using UnityEngine;

namespace Root
{
	/// <summary>
	/// Keeps the best score of each board in the data service and sends it for the signed-in
	/// player to the scoreboard server.
	/// </summary>
	public class ScoreModule : IScoreService
	{
		/// <summary>
		/// The submit score URL.
		/// </summary>
		private const string SubmitScoreUrl = "http://apigame.scoreboard.example/score/submit_score";

		/// <summary>
		/// Put before the board id when saving its best.
		/// </summary>
		private const string BestSaveKeyPrefix = "BestHighScore_";

		private MonoBehaviour m_Coroutiner;

		private IDataService m_Data;

		/// <summary>
		/// Initializes a new instance of the <see cref="Root.ScoreModule"/> class.
		/// </summary>
		/// <param name="coroutiner">Coroutiner.</param>
		/// <param name="data">Data.</param>
		public ScoreModule(MonoBehaviour coroutiner, IDataService data)
		{
			m_Coroutiner = coroutiner;
			m_Data = data;
		}

		/// <summary>
		/// Submits the best high score of a board.
		/// </summary>
		/// <param name="board">Board.</param>
		/// <param name="callback">Callback, may be null.</param>
		public void SubmitBestHighScore(string board, Action<bool> callback)
		{
			if (!ServicesManager.Login().IsLoggedIn()) {
				Invoke(callback, false);
				return;
			}
			m_Coroutiner.StartCoroutine(IESubmitBests(new string[] { board }, callback));
		}

		/// <summary>
		/// Submits the best high scores of two boards.
		/// </summary>
		/// <param name="board1">Board1.</param>
		/// <param name="board2">Board2.</param>
		/// <param name="callback">Callback, may be null.</param>
		public void SubmitBestHighScore2(string board1, string board2, Action<bool> callback)
		{
			if (!ServicesManager.Login().IsLoggedIn()) {
				Invoke(callback, false);
				return;
			}
			m_Coroutiner.StartCoroutine(IESubmitBests(new string[] { board1, board2 }, callback));
		}

		/// <summary>
		/// Keeps score as the best of board when it is higher than the kept one.
		/// </summary>
		/// <param name="score">Score.</param>
		/// <param name="board">Board.</param>
		public void SetNewBestHighScore(int score, string board)
		{
			if (score > GetBestHighScore(board)) {
				m_Data.SetObject(BestSaveKeyPrefix + board, score);
			}
		}

		/// <summary>
		/// Gets the best high score of a board.
		/// </summary>
		/// <returns>The kept best, 0 when there is none.</returns>
		/// <param name="board">Board.</param>
		public int GetBestHighScore(string board)
		{
			return m_Data.GetObject(BestSaveKeyPrefix + board, 0);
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
		/// Sends the kept best of each board in turn; stops at the first refusal or error.
		/// </summary>
		/// <returns>The submit.</returns>
		/// <param name="boards">Boards.</param>
		/// <param name="callback">Callback.</param>
		private IEnumerator IESubmitBests(string[] boards, Action<bool> callback)
		{
			string userId = ServicesManager.Login().GetUserId();

			for (int i = 0; i < boards.Length; i++) {
				WWWForm form = new WWWForm();
				form.AddField("userId", userId);
				form.AddField("board", boards[i]);
				form.AddField("score", GetBestHighScore(boards[i]).ToString(CultureInfo.InvariantCulture));

				WWW www = new WWW(SubmitScoreUrl, form);

				yield return www;

				if (www.error != null) {
					Debug.LogError(www.error);
					Invoke(callback, false);
					yield break;
				}
				if (www.text != "true") {
					Debug.Log("submit_score response: " + www.text);
					Invoke(callback, false);
					yield break;
				}
			}

			Invoke(callback, true);
		}
	}
}
