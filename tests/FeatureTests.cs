/*
 * Drives the example scene through its event bus and input helpers to check whole features: wave
 * spawning, shots, aiming and the tutorial, skills, the ball shop, the settings panel's code
 * entry, saving, analytics logging and the leaderboard tab. Play.Start builds the scene and
 * attaches an EventRecorder. Later assertions read that recorder for raised events and for the
 * sequence of ball count labels. Play.Board turns a classic game into a hand-placed board: it
 * spawns waves until enough obstacles of each kind exist, then moves, disables and re-registers
 * them. The leaderboard tests reach a score server through a shared class fixture, both from the
 * UI and by posting to it directly.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using EVROVIA;
using Example;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Tests
{
	/// <summary>Listens on the scene's event bus (appended to its behaviours) and notes the ball count label each frame.</summary>
	public class EventRecorder : MonoBehaviour, IEventListener
	{
		/// <summary>
		/// Holds each raised event with its parameters, in raise order. Count and Last filter this
		/// list by event, and Last throws when the event was never raised.
		/// </summary>
		public readonly List<(GameEvent Event, object[] Param)> Seen = new List<(GameEvent, object[])>();
		/// <summary>
		/// Holds successive distinct label states only: a value is added when it differs from the
		/// previous one, so a label held for many frames counts once.
		/// </summary>
		public readonly List<string> Labels = new List<string>();
		public Text Label;

		public void OnEventRaise(GameEvent gameEvent, object sender, params object[] param) => Seen.Add((gameEvent, param));

		public int Count(GameEvent gameEvent) => Seen.Count(e => e.Event == gameEvent);

		public object[] Last(GameEvent gameEvent) => Seen.Last(e => e.Event == gameEvent).Param;

		/// <summary>
		/// Re-reads the label at once so the list starts with the state at the time of clearing,
		/// for example "3" before a shot.
		/// </summary>
		public void Clear()
		{
			Seen.Clear();
			Labels.Clear();
			Update();
		}

		void Update()
		{
			// The state is null with no label attached, "hidden" when the label's object is
			// inactive, and the label's text otherwise.
			string label = Label == null ? null : Label.gameObject.activeSelf ? Label.text : "hidden";
			if (Labels.Count == 0 || Labels[Labels.Count - 1] != label) Labels.Add(label);
		}
	}

	/// <summary>Playing the example's scene from a test.</summary>
	public static class Play
	{
		/// <summary>Board cell kinds besides a block's hit points: an add-ball item, lasers by type id.</summary>
		public const int AddBall = -1, LaserV = -100, LaserH = -101, LaserVH = -102;

		/// <summary>The scene after its first frame, with a recorder on its bus; fresh player data unless keepData.</summary>
		public static Scene Start(out EventRecorder rec, bool tutorialDone = true, bool keepData = false)
		{
			// keepData skips the reset, so a second scene starts from what the first one saved.
			if (!keepData)
			{
				Host.Reset();
				// No Facebook session from an earlier test: a fresh device.
				typeof(Facebook.Unity.AccessToken).GetProperty("CurrentAccessToken").SetValue(null, null);
			}
			Scene scene = Scene.Build();
			// What a fresh run starts from: these statics outlive a scene.
			Components.GameMode = Mode.Classic;
			// A new LeaderBoardSystem each time, so no board state carries over between tests.
			Systems.LeaderBoard = new LeaderBoardSystem();
			rec = new GameObject("EventRecorder").AddComponent<EventRecorder>();
			rec.Label = scene.BallCountText;
			// The bus's private m_Behaviours array is read and written back by reflection with the
			// recorder appended. The existing listeners keep their order, and the recorder hears
			// events from the first frame on.
			var behaviours = new List<MonoBehaviour>(Host.Get<MonoBehaviour[]>(scene.Events, "m_Behaviours")) { rec };
			Host.Set(scene.Events, "m_Behaviours", behaviours.ToArray());
			scene.Frames(1);
			// The tutorial is marked done only after the first frame has run.
			if (tutorialDone) Systems.Tutorial.SetDone();
			return scene;
		}

		/// <summary>
		/// Returns the ids of obstacles that Groups.IsLive accepts, in the obstacle map's order;
		/// Board picks obstacles in this order.
		/// </summary>
		public static int[] Live() => Components.MapObstacle.GetArrayObjID().Where(Groups.IsLive).ToArray();

		public static int[] LiveBlocks() => Live().Where(Components.MapHitPoint.IsContain).ToArray();

		public static int Hp(int id) => Components.MapHitPoint.Get(id).Value;

		public static int Row(int id) => Components.MapObstacle.Get(id).Row;

		/// <summary>
		/// Any positive kind is a block, whatever its points. For lasers the type id is -kind -
		/// 100, so LaserV gives 0, LaserH 1 and LaserVH 2.
		/// </summary>
		static bool IsKind(int id, int kind) => kind > 0 ? Components.MapHitPoint.IsContain(id)
			: kind == AddBall ? Components.MapAddBall.IsContain(id)
			: Components.MapLaser.IsContain(id) && (int)Components.MapLaser.Get(id).Type == -kind - 100;

		/// <summary>
		/// A classic game laid out by hand: waves are spawned (TEST_START_NEW, TEST_END_TURN) until
		/// there are obstacles of each kind asked for; those are moved to the cells (row, normal
		/// column) with the hit points given, every other obstacle is disabled through its groups and
		/// the grid is rebuilt, as ClassicController keeps them. Returns the ids in the cells' order.
		/// </summary>
		public static int[] Board(Scene s, params (int row, int col, int kind)[] cells)
		{
			// All positive kinds fold into one key, since any block can take the points asked for.
			// For example, cells with kinds 5, 3 and AddBall need two live blocks and one
			// add-ball.
			bool Missing() => cells.GroupBy(c => c.kind > 0 ? 1 : c.kind).Any(g => Live().Count(id => IsKind(id, g.Key)) < g.Count());
			s.Raise("TEST_START_NEW");
			// Every fourth turn starts a new game instead of ending a turn; the test fails if no
			// such board appears within 400 turns.
			for (int turn = 1; Missing(); turn++)
			{
				Assert.True(turn < 400, "no board with those obstacles");
				if (turn % 4 == 0) s.Raise("TEST_START_NEW");
				else s.Raise("TEST_END_TURN", s.LaunchPoint);
			}
			s.Wait(0.6f); // move-down tweens and TEST_NEXT_TURN

			// With no cells nothing is picked, and every live obstacle is disabled below, giving
			// an empty board.
			var ids = new List<int>();
			foreach (var (row, col, kind) in cells)
			{
				// Takes the first live obstacle of the kind that is not already taken, so two
				// cells of one kind get two distinct obstacles. First throws if none remain.
				int id = Live().First(x => IsKind(x, kind) && !ids.Contains(x));
				ids.Add(id);
				ObstacleComponent o = Components.MapObstacle.Get(id);
				o.Row = row;
				o.Col = col;
				// The view is moved straight to the cell's position; no tween runs here.
				Components.MapTransform.Get(id).Value.localPosition = Systems.ObsPos.GetObstaclePosition(row, col, o.Width, o.Height);
				if (kind > 0) Systems.HitPoint.SetHP(id, kind);
			}
			// Anything not placed is disabled through its own group, so it stops counting as live.
			foreach (int id in Live().Except(ids)) Components.MapObstacleGroup.Get(id).DisableObstacle(id);
			LevelTableComponent table = Components.LevelTable;
			// The level table is emptied and refilled from the placed obstacles, with normal
			// columns converted to table columns.
			table.SetEmptyAll();
			foreach (int id in ids)
			{
				ObstacleComponent o = Components.MapObstacle.Get(id);
				table.SetObjID(id, o.Row, table.ConvertTrueColumn(o.Col), o.Width, o.Height);
			}
			return ids.ToArray();
		}

		/// <summary>Fires a shot as the aiming preview does.</summary>
		public static void Shoot(Scene s, Vector3 direct)
		{
			// Normalized once, so the raised direction and the one-line list hold the same unit
			// vector.
			direct = direct.normalized;
			s.Raise("TEST_SHOT_BALL", s.LaunchPoint, direct, new List<Vector3> { direct });
		}

		/// <summary>Presses at an offset from the launch point, holds for two frames and lets go.</summary>
		public static void Aim(Scene s, Vector2 offset)
		{
			s.PressAt((Vector2)s.LaunchPoint + offset);
			s.Frames(2);
			s.Release();
			s.Frames(1);
		}

		/// <summary>
		/// Polls until the recorder has a TEST_END_TURN or the time runs out; false means the turn
		/// never ended.
		/// </summary>
		public static bool TurnEnded(EventRecorder rec, float seconds = 15f) => Host.RunUntil(() => rec.Count(GameEvent.TEST_END_TURN) > 0, seconds);

		public static int ShownDots() => Components.MapPreviewBall.GetArrayObjID().Count(id => Components.MapIsActive.Get(id).Value);

		/// <summary>The leaderboard rows shown, "rank name score", top first.</summary>
		public static string[] LBRows(Scene s) => s.LBScroller.ScrollRect.content.Cast<Transform>().Select(t => t.GetComponent<LBUserUI>())
			.Where(c => c.gameObject.activeSelf).OrderByDescending(c => c.GetComponent<RectTransform>().anchoredPosition.y).Select(RowText).ToArray();

		/// <summary>
		/// Joins rank, name and score with spaces, for example "1 Bob 9". A row lacking any of the
		/// three children fails.
		/// </summary>
		public static string RowText(LBUserUI row)
		{
			string Text(string name) => row.transform.Find(name).GetComponent<Text>().text;
			return Text("Rank") + " " + Text("Name") + " " + Text("Score");
		}
	}

	// The game's features, one test each, through the example's scene.
	public class FeatureTests
	{
		[Fact]
		public void ClassicSpawnsAWaveMovesItDownAndClearsOnMenu()
		{
			Scene s = Play.Start(out var rec);
			s.Raise("TEST_START_NEW");
			int[] first = Play.Live();
			// The first wave sits on row 8 with exactly one add-ball, and every block has one
			// point.
			Assert.InRange(first.Length, 4, 8);
			Assert.All(first, id => Assert.Equal(8, Play.Row(id)));
			Assert.Single(first, Components.MapAddBall.IsContain);
			Assert.All(Play.LiveBlocks(), id => Assert.Equal(1, Play.Hp(id)));

			// Ending a turn moves the first wave to row 7 in the data at once and spawns a second
			// wave on row 8 with two points. The views catch up within 0.6 s.
			s.Raise("TEST_END_TURN", s.LaunchPoint);
			int[] second = Play.Live().Except(first).ToArray();
			Assert.NotEmpty(second);
			Assert.All(first, id => Assert.Equal(7, Play.Row(id)));
			Assert.All(second, id => Assert.Equal(8, Play.Row(id)));
			Assert.All(second.Where(Components.MapHitPoint.IsContain), id => Assert.Equal(2, Play.Hp(id)));
			s.Wait(0.6f);
			Assert.Equal(1, rec.Count(GameEvent.TEST_NEXT_TURN));
			foreach (int id in first)
			{
				ObstacleComponent o = Components.MapObstacle.Get(id);
				Vector3 at = Components.MapTransform.Get(id).Value.localPosition;
				Assert.True((Systems.ObsPos.GetObstaclePosition(7, o.Col, 1, 1) - at).magnitude < 0.01f, "not moved down: " + at);
			}

			var objects = Play.Live().Select(id => Components.MapTransform.Get(id).Value.gameObject).ToArray();
			// Leaving for the menu removes every obstacle and destroys its object, which Unity's
			// overloaded == then reports as null.
			s.Raise("CLICK_MENU");
			s.Frames(1);
			Assert.Empty(Components.MapObstacle.GetArrayObjID());
			Assert.All(objects, go => Assert.True(go == null));

			// A new game after the menu shoots the base count again.
			s.Raise("TEST_START_NEW");
			rec.Clear();
			Play.Shoot(s, Vector3.up);
			Assert.True(Play.TurnEnded(rec));
			Assert.Equal(3, s.BallData.NumberBalls);
		}

		[Fact]
		public void AShotDamagesPicksUpAndEndsTheTurn()
		{
			Scene s = Play.Start(out var rec);
			// A five-point block on row 5 and an add-ball on row 2, both in column 0, in the path
			// of a straight-up shot.
			int[] ids = Play.Board(s, (5, 0, 5), (2, 0, Play.AddBall));
			rec.Clear();

			Play.Shoot(s, Vector3.up);
			Assert.True(Play.TurnEnded(rec));
			Assert.Equal(2, Play.Hp(ids[0])); // three balls, one hit each
			Assert.True(Components.MapAddBall.Get(ids[1]).IsActivated);
			Assert.Equal(1, rec.Count(GameEvent.TEST_END_TURN));
			// All balls land back at x 0 after a vertical shot.
			Assert.Equal(0f, ((Vector3)rec.Last(GameEvent.TEST_END_TURN)[0]).x, 2);

			s.Wait(0.6f);
			Assert.Equal(1, rec.Count(GameEvent.TEST_NEXT_TURN));
			Assert.False(Groups.IsLive(ids[1])); // the collected item goes at the end of the turn
			Assert.Equal(4, Play.Row(ids[0]));
			Assert.Equal("4", s.BallCountText.text); // the item's ball joined
			Assert.True(s.BallCountText.gameObject.activeSelf);
		}

		[Fact]
		public void AimingShowsThePreviewAndTheTutorialOnlyLetsTheTargetShotGo()
		{
			Scene s = Play.Start(out var rec, tutorialDone: false);
			Play.Board(s);
			GameObject hand = GameObject.Find("TutorialHand"), aimHand = GameObject.Find("AimHand");
			Assert.NotNull(hand);
			Assert.NotNull(aimHand);
			rec.Clear();

			// Straight up: every dot of the line, no bounce.
			s.PressAt((Vector2)s.LaunchPoint + new Vector2(0f, 3f));
			s.Frames(2);
			// The dots are preview balls; a straight line shows all of them but one.
			Assert.Equal(s.PreviewData.NumberBalls - 1, Play.ShownDots());
			Assert.False(aimHand.activeSelf);
			Assert.True(Systems.Tutorial.IsDoneTutorialHand());
			Transform arrow = GameObject.Find("TutorialArrow").transform;
			Assert.True(arrow.Find("On").gameObject.activeSelf);

			// Still pressed, the nav bar takes over and aims 30 degrees right: the line stops 5 dots
			// after its bounce on the wall, and off the tutorial's target the release shoots nothing.
			s.DragNavBar(Mathf.Cos(30f * Mathf.Deg2Rad));
			s.Frames(2);
			// At least six dots are shown, but fewer than the straight line's.
			Assert.InRange(Play.ShownDots(), 6, s.PreviewData.NumberBalls - 2);
			Assert.True(arrow.Find("Off").gameObject.activeSelf);
			s.Release();
			s.Frames(2);
			// Off the tutorial's target, the release fires no shot and clears the preview.
			Assert.Equal(0, rec.Count(GameEvent.TEST_SHOT_BALL));
			Assert.Equal(0, Play.ShownDots());

			// The target shot fires one straight-up line and hides the hand, and the tutorial
			// counts as done once its turn ends.
			Play.Aim(s, new Vector2(0f, 3f));
			Assert.Equal(1, rec.Count(GameEvent.TEST_SHOT_BALL));
			var directs = (List<Vector3>)rec.Last(GameEvent.TEST_SHOT_BALL)[2];
			Assert.True(Vector3.Angle(Vector3.up, directs.Single()) < 0.5f);
			Assert.False(hand.activeSelf);
			Assert.True(Play.TurnEnded(rec));
			Assert.True(Systems.Tutorial.IsDoneTutorial());

			// Tutorial done, the nav bar aims: the value dragged to before still aims there.
			s.Wait(0.6f);
			rec.Clear();
			s.DragNavBar(Mathf.Cos(30f * Mathf.Deg2Rad));
			s.Frames(2);
			s.Release();
			s.Frames(1);
			// The shot's direction x equals the nav bar value, cos 30° ≈ 0.866.
			Assert.Equal(Mathf.Cos(30f * Mathf.Deg2Rad), ((Vector3)rec.Last(GameEvent.TEST_SHOT_BALL)[1]).x, 2);
		}

		[Theory]
		[InlineData("SKILL_RAISE_BALL_DAMAGE", "3", 1, 4)]
		[InlineData("SKILL_1_BALL_DESTROY", "1", 1, 0)]
		[InlineData("SKILL_ADD_BALLS", "5", 1, 5)]
		[InlineData("SKILL_MULTI_SHOT", "3", 2, 4)]
		public void SkillsChangeTheShot(string skill, string label, int lines, int hpAfter)
		{
			Scene s = Play.Start(out var rec);
			// A ten-point block. hpAfter follows from the hits, for example raised damage: three
			// balls at 2 each leave 10 - 6 = 4. Added balls: five hits leave 5. The destroying
			// ball takes the block to 0.
			int block = Play.Board(s, (5, 0, 10))[0];
			if (skill == "SKILL_ADD_BALLS") s.BallData.NumberBallsSkill = 2; // what the skill button adds
			s.Raise(skill);
			rec.Clear();
			// Before aiming, the label shows the shot's ball count: 3 normally, 1 for the
			// destroying ball, 3 + 2 with added balls.
			Assert.Equal(label, s.BallCountText.text);

			Play.Aim(s, new Vector2(0f, 3f));
			var directs = (List<Vector3>)rec.Last(GameEvent.TEST_SHOT_BALL)[2];
			Assert.Equal(lines, directs.Count);
			if (lines == 2) Assert.Equal(s.PreviewData.AngleMultiShot, Vector3.Angle(directs[0], directs[1]), 1);
			Assert.True(Play.TurnEnded(rec));
			Assert.Equal(hpAfter, Play.Hp(block));
			Assert.Equal(hpAfter > 0, Groups.IsLive(block));
			// After the next turn every skill effect is off and the count is back to three.
			s.Wait(0.6f);
			Assert.False(s.BallData.IsActiveRaiseDamage);
			Assert.False(s.BallData.IsOneBallDestroy);
			Assert.Equal(3, s.BallData.NumberBalls);
		}

		[Fact]
		public void TheShopBuysALockedBallAndEquipsIt()
		{
			Scene s = Play.Start(out var rec);
			rec.Clear();
			// Ball 1 costs 100 of the 150 starting rubies.
			Assert.True(s.Click("ShopBall1"));
			Assert.Equal(50, s.UserData.Ruby);
			Assert.True(s.UserData.IsUnlockBalls[1]);
			Assert.Equal(1, s.UserData.BallIndex);
			Assert.Equal(50, (int)rec.Last(GameEvent.UPDATE_RUBY)[0]);
			Assert.Equal(1, (int)rec.Last(GameEvent.LOG_BUY_BALL)[0]);
			Assert.Same(s.BallsPrefab.ballSprites[1], s.BallsPrefab.ballPrefab.GetComponent<SpriteRenderer>().sprite);
			Transform row1 = s.BallRows[1].transform;
			Assert.True(row1.Find("Selected").gameObject.activeSelf);
			Assert.False(row1.Find("Lock").gameObject.activeSelf);
			Assert.False(s.BallRows[0].transform.Find("Selected").gameObject.activeSelf);

			s.Raise("TEST_START_NEW");
			// A new game's start ball uses the equipped sprite.
			Assert.Same(s.BallsPrefab.ballSprites[1], GameObject.Find("Fake Start Ball").GetComponent<SpriteRenderer>().sprite);
		}

		[Fact]
		public void EightSoundClicksOpenTheCheatPanelAndTheCodeUnlocksAll()
		{
			Scene s = Play.Start(out var rec);
			// Seven clicks before a close do not open the panel; eight do.
			for (int i = 0; i < 7; i++) Assert.True(s.Click("SoundButton"));
			Assert.True(s.Click("CloseSettingButton"));
			Assert.False(s.CheatPanel.activeSelf);

			for (int i = 0; i < 8; i++) s.Click("SoundButton");
			s.Click("CloseSettingButton");
			Assert.True(s.CheatPanel.activeSelf);
			// Typing the code and closing unlocks every level and skill, raises CHEAT_ACTIVE once
			// and stores IsActiveCheat.
			Assert.True(s.Type("CheatInput", "cocacola"));
			Assert.True(s.Click("CheatCloseButton"));
			Assert.False(s.CheatPanel.activeSelf);
			Assert.All(s.ListLevelsData.levelStates, state => Assert.True(state.IsUnlock));
			Assert.All(s.UserData.IsUnlockSkills, Assert.True);
			Assert.Equal(1, rec.Count(GameEvent.CHEAT_ACTIVE));
			Assert.True(ServicesManager.DataNormal().GetObject("IsActiveCheat", false));
		}

		[Fact]
		public void ProgressIsSavedOnPauseAndLoadedAtTheNextStart()
		{
			Scene s = Play.Start(out var rec);
			Assert.Equal(150, (int)rec.Last(GameEvent.UPDATE_RUBY)[0]);
			s.Click("ShopBall1");
			// Pausing saves; the next Start keeps the host data and reads it back.
			EngineHost.SendApplicationPause(true);

			Scene next = Play.Start(out var rec2, keepData: true);
			Assert.Equal(50, (int)rec2.Last(GameEvent.UPDATE_RUBY)[0]);
			Assert.Equal(50, next.UserData.Ruby);
			// Only ball 1 was bought, so ball 2 stays locked.
			Assert.Equal(new[] { true, true, false }, next.UserData.IsUnlockBalls);
			Assert.Equal(1, next.UserData.BallIndex);
			Assert.True(next.BallRows[1].transform.Find("Selected").gameObject.activeSelf);
		}

		[Fact]
		public void AnalyticsAndKochavaGetTheGameEvents()
		{
			Scene s = Play.Start(out var rec);
			var iap = ScriptableObject.CreateInstance<IapItem>();
			iap.Name = "Gems";
			iap.Price = 10f;
			// Console output is captured across the whole run so the log lines can be matched.
			using (var console = new ConsoleCapture())
			{
				s.Raise("TEST_START_NEW");
				// Raised directly because the item is not in the scene; the logs expect a price of
				// 10 to be reported as 7.
				s.Events.RaiseEvent(GameEvent.LOG_BUY_IAP, iap);
				s.Raise("SKILL_RAISE_BALL_DAMAGE");
				s.Raise("LOG_SHOW_FULL_AD");
				s.Raise("CLICK_TAB_SHOP");
				// The clock runs in 0.5 s steps. The play event must not be logged within the
				// first 297 s, and must appear exactly once by 302 s.
				EngineHost.RunSeconds(297f, 0.5f);
				string before = console.Text;
				EngineHost.RunSeconds(5f, 0.5f);
				string text = console.Text;

				Assert.Contains("[Analytics] Play Classic 1 Level=1", text);
				Assert.Contains("[Analytics] Buy Gems 7 Level=0", text);
				Assert.Contains("[Kochava] event: Purchase name=Gems price=7 currency=USD", text);
				Assert.Contains("[Analytics] Use Power Up 1 Classic=1", text);
				Assert.Contains("[Analytics] Use Skill Total 1", text);
				Assert.Contains("[Analytics] Show Full Ads 1 Mode=Classic", text);
				Assert.Contains("[Kochava] event: Show Full Ads", text);
				Assert.Contains("[Analytics] Go Shop 1", text);
				Assert.DoesNotContain("[Kochava] event: Play", before);
				Assert.Single(text.Split('\n'), line => line.Trim() == "[Kochava] event: Play");
			}
		}
	}

	// The leaderboard tab against the scoreboard server stand-in.
	public class LeaderBoardTests : IClassFixture<ScoreServerFixture>
	{
		/// <summary>
		/// One fixture instance is shared by the class's tests; Proxy is the base address the
		/// direct requests use.
		/// </summary>
		readonly ScoreServerFixture m_Server;

		public LeaderBoardTests(ScoreServerFixture server) { m_Server = server; }

		[Fact]
		public void GuestLoginShowsTheBoardsAndPauseSubmitsTheBests()
		{
			Scene s = Play.Start(out var rec);
			// Bests of 4 and 9 on the level-best and level-star boards, set before any login.
			ServicesManager.Score().SetNewBestHighScore(4, s.LeaderBoardData.levelBest);
			ServicesManager.Score().SetNewBestHighScore(9, s.LeaderBoardData.levelStar);
			// A random six-character suffix keeps runs apart on the shared server.
			string nick = "Guest" + Guid.NewGuid().ToString("N").Substring(0, 6);

			// The finally restores reachability, so a failed assert cannot leave later steps
			// offline.
			Application.SetInternetReachability(NetworkReachability.NotReachable);
			try
			{
				s.Click("TabLeaderBoardButton");
				Assert.True(s.LBNoInternet.activeSelf);
				Assert.False(s.LBLogin.gameObject.activeSelf);
			}
			finally
			{
				Application.SetInternetReachability(NetworkReachability.ReachableViaLocalAreaNetwork);
			}
			// Leaving the tab and coming back re-checks the connection.
			s.Click("TabShopButton");
			s.Click("TabLeaderBoardButton");
			Assert.False(s.LBNoInternet.activeSelf);
			Assert.True(s.LBLogin.gameObject.activeSelf);
			Assert.False(s.LBTable.gameObject.activeSelf);

			Assert.True(s.Click("GuestLoginButton"));
			Assert.True(s.LBNameInputPanel.activeSelf);
			Assert.True(s.Type("NameInput", nick));
			Assert.True(s.Click("ConfirmNameButton"));
			// The board is fetched at once and again once the bests are in: wait for the second.
			Text ownStars = s.LBOwnRank.transform.Find("StarObj/Star").GetComponent<Text>();
			Assert.True(Host.RunUntil(() => s.LBOwnRank.gameObject.activeSelf && ownStars.text == "9"));
			Assert.True(s.LBTable.gameObject.activeSelf);
			Assert.False(s.LBNameInputPanel.activeSelf);
			Assert.Equal(new[] { "1 " + nick + " 4" }, Play.LBRows(s));
			Assert.Equal("1 " + nick + " 4", Play.RowText(s.LBOwnRank));

			// A classic game of three turns, then a shorter one: pause sends the best of them.
			s.Raise("TEST_START_NEW");
			for (int turn = 0; turn < 3; turn++) s.Raise("TEST_END_TURN", s.LaunchPoint);
			s.Raise("TEST_START_NEW");
			s.Raise("TEST_END_TURN", s.LaunchPoint);
			s.Click("PauseButton");
			string board = null;
			// Polls the server directly until the classic board shows 3, the better of the two
			// games; the last answer becomes the failure message.
			Assert.True(Host.RunUntil(() => (board = Fetch(s.LeaderBoardData.classicTurn, nick)).Contains("\"score\":3")), board);

			Assert.True(s.Click("LBClassicButton"));
			Assert.True(Host.RunUntil(() => Play.LBRows(s).Contains("1 " + nick + " 3") && s.LBOwnRank.gameObject.activeSelf));
			// The classic board's own row has no star part.
			Assert.False(s.LBOwnRank.transform.Find("StarObj").gameObject.activeSelf);
		}

		/// <summary>
		/// Posts the board and user id as a form and blocks on the answer; the client skips any
		/// system proxy.
		/// </summary>
		string Fetch(string board, string userId)
		{
			using var http = new HttpClient(new HttpClientHandler { UseProxy = false });
			var form = new FormUrlEncodedContent(new Dictionary<string, string> { { "board", board }, { "userId", userId } });
			return http.PostAsync(m_Server.Proxy + "/score/leaderboard", form).Result.Content.ReadAsStringAsync().Result;
		}
	}
}
