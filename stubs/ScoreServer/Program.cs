// Stand-in for the game's scoreboard server: nick names, names and best scores kept in memory.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Hosting;
using Microsoft.Extensions.Hosting;
using Microsoft.Extensions.Logging;

namespace ScoreServer
{
	public static class ScoreServerApp
	{
		private const string DefaultUrl = "http://127.0.0.1:5080";

		public static void Main(string[] args)
		{
			string url = DefaultUrl;
			for (int i = 0; i < args.Length; i++) {
				if (args[i] == "--urls" && i + 1 < args.Length)
					url = args[++i];
			}

			WebApplication app = Build(url);
			app.Start();
			Console.WriteLine("Score server listening on " + string.Join(", ", app.Urls));
			app.WaitForShutdown();
		}

		/// <summary>
		/// A server on the given address with its own empty store; the caller starts and stops it.
		/// </summary>
		public static WebApplication Build(string url)
		{
			WebApplicationBuilder builder = WebApplication.CreateBuilder();
			builder.WebHost.UseUrls(url);
			builder.Logging.SetMinimumLevel(LogLevel.Warning);
			WebApplication app = builder.Build();

			var store = new ScoreStore();
			// Every path takes form fields and answers plain text; the game reaches them through
			// an HTTP proxy setting, so the request target may be absolute, which Kestrel routes
			// by its path.
			Map(app, "/score/submit_nick_name", store.SubmitNickName);
			Map(app, "/score/check_facebook", store.CheckFacebook);
			Map(app, "/score/submit_name", store.SubmitName);
			Map(app, "/score/submit_score", store.SubmitScore);
			Map(app, "/score/leaderboard", store.Leaderboard);
			return app;
		}

		private static void Map(WebApplication app, string path, Func<IFormCollection, string> handler)
		{
			app.MapPost(path, async (HttpRequest request) => {
				IFormCollection form = request.HasFormContentType
					? await request.ReadFormAsync()
					: FormCollection.Empty;
				return Results.Text(handler(form), "text/plain; charset=utf-8");
			});
		}
	}

	/// <summary>
	/// Users (id to name) and, per board, each user's best score.
	/// </summary>
	internal class ScoreStore
	{
		private const int MaxEntries = 100;

		private readonly object m_Lock = new object();
		private readonly Dictionary<string, string> m_Names = new Dictionary<string, string>();
		private readonly Dictionary<string, Dictionary<string, int>> m_Boards = new Dictionary<string, Dictionary<string, int>>();

		public string SubmitNickName(IFormCollection form)
		{
			string nick = Field(form, "fbId");
			if (nick == null)
				return "false";
			lock (m_Lock) {
				if (IsNameTaken(nick, null))
					return "false";
				m_Names[nick] = nick;
				return "true";
			}
		}

		public string CheckFacebook(IFormCollection form)
		{
			string id = Field(form, "fbId");
			lock (m_Lock) {
				string name;
				if (id == null || !m_Names.TryGetValue(id, out name) || string.IsNullOrEmpty(name))
					return "false";
				return JsonSerializer.Serialize(new Dictionary<string, string> { { "name", name } });
			}
		}

		public string SubmitName(IFormCollection form)
		{
			string id = Field(form, "fbId");
			string name = Field(form, "name");
			if (id == null || name == null)
				return "false";
			lock (m_Lock) {
				if (IsNameTaken(name, id))
					return "false";
				m_Names[id] = name;
				return "true";
			}
		}

		public string SubmitScore(IFormCollection form)
		{
			string id = Field(form, "userId");
			string board = Field(form, "board");
			int score;
			if (id == null || board == null || !int.TryParse(Field(form, "score"), out score))
				return "false";
			lock (m_Lock) {
				Dictionary<string, int> scores;
				if (!m_Boards.TryGetValue(board, out scores))
					m_Boards[board] = scores = new Dictionary<string, int>();
				int best;
				if (!scores.TryGetValue(id, out best) || score > best)
					scores[id] = score;
				return "true";
			}
		}

		public string Leaderboard(IFormCollection form)
		{
			string board = Field(form, "board") ?? string.Empty;
			string board2 = Field(form, "board2");
			string userId = Field(form, "userId") ?? string.Empty;
			lock (m_Lock) {
				Dictionary<string, int> scores = ScoresOf(board);
				Dictionary<string, int> scores2 = ScoresOf(board2);
				// Score desc, then second board desc, then id, so equal scores keep a fixed order.
				var ranked = scores
					.Select(pair => new { userId = pair.Key, score = pair.Value, score2 = ScoreIn(scores2, pair.Key) })
					.OrderByDescending(e => e.score)
					.ThenByDescending(e => e.score2)
					.ThenBy(e => e.userId, StringComparer.Ordinal)
					.ToList();
				int rank = ranked.FindIndex(e => e.userId == userId) + 1;
				var result = new {
					entries = ranked.Take(MaxEntries).Select(e => new { e.userId, name = NameOf(e.userId), e.score, e.score2 }),
					rank,
					score = ScoreIn(scores, userId),
					score2 = ScoreIn(scores2, userId)
				};
				return JsonSerializer.Serialize(result);
			}
		}

		private bool IsNameTaken(string name, string exceptId)
		{
			foreach (KeyValuePair<string, string> pair in m_Names) {
				if (pair.Value == name && pair.Key != exceptId)
					return true;
			}
			return false;
		}

		/// <summary>
		/// The registered name, or the id itself for a user who scored without one.
		/// </summary>
		private string NameOf(string id)
		{
			string name;
			return m_Names.TryGetValue(id, out name) && !string.IsNullOrEmpty(name) ? name : id;
		}

		private Dictionary<string, int> ScoresOf(string board)
		{
			Dictionary<string, int> scores;
			if (board != null && m_Boards.TryGetValue(board, out scores))
				return scores;
			return new Dictionary<string, int>();
		}

		private static int ScoreIn(Dictionary<string, int> scores, string id)
		{
			int score;
			return scores.TryGetValue(id, out score) ? score : 0;
		}

		/// <summary>
		/// A trimmed, non-empty form field, or null.
		/// </summary>
		private static string Field(IFormCollection form, string key)
		{
			string value = form[key].ToString().Trim();
			return value.Length > 0 ? value : null;
		}
	}
}
