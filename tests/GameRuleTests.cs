/*
 * Checks single game rules in the example scene, mostly by calling the obstacle handler directly
 * on a board laid out by Play.Board. It then reads hit points, groups and the level table. Board
 * cells use normal columns, which the level table stores shifted: the tests expect column 0 at
 * table column 4 and column 1 at 5. Other tests cover the end of a turn, continuing after a loss,
 * ball counting, shop prices, saving and per-mode bests. The last class covers the leaderboard's
 * nickname checks and per-mode answers, against the shared score server fixture.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;
using EVROVIA;
using Example;
using Root;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Tests
{
	// The rules the game's features rest on, through the example's scene.
	public class GameRuleTests
	{
		static int Hp(int id) => Play.Hp(id);

		/// <summary>
		/// Any ball will do as the hitter, so the first in the ball map is used.
		/// </summary>
		static int AnyBall() => Components.MapBall.GetArrayObjID()[0];

		[Fact]
		public void BallHitsLowerHitPointsAndZeroDisablesTheObstacle()
		{
			Scene s = Play.Start(out _);
			// Blocks of 3 and 21 points side by side on row 4.
			int[] ids = Play.Board(s, (4, 0, 3), (4, 1, 21));
			int a = ids[0], b = ids[1];
			Text label = Components.MapText.Get(a).Text;
			HitPointComponent hpB = Components.MapHitPoint.Get(b);

			// One normal hit takes one point, and the label follows.
			s.Obstacles.OnBallHit(a, AnyBall());
			Assert.Equal(2, Hp(a));
			Assert.Equal("2", label.text);
			Assert.True(Groups.IsLive(a));

			s.Raise("SKILL_RAISE_BALL_DAMAGE");
			// Before the raised-damage hit the 21-point block shows sprite 2; after a hit of 2, at
			// 19 points, it shows sprite 1.
			Assert.Same(hpB.SpriteHp.Sprites[2], hpB.Renderer.sprite);
			s.Obstacles.OnBallHit(b, AnyBall());
			Assert.Equal(19, Hp(b));
			Assert.Same(hpB.SpriteHp.Sprites[1], hpB.Renderer.sprite);

			// Damage is still raised, so a drops from 2 - 2 = 0: it is disabled and inactive, its
			// label is hidden and its cell emptied, while b stays registered.
			s.Obstacles.OnBallHit(a, AnyBall());
			Assert.Equal(0, Hp(a));
			Assert.True(Components.MapIsDisable.Get(a).Value);
			Assert.False(Components.MapIsActive.Get(a).Value);
			Assert.False(label.gameObject.activeSelf);
			Assert.False(Components.LevelTable.IsHasObj(4, 4));
			Assert.Equal(b, Components.LevelTable.GetObjID(4, 5));

			// A hit on what is not an obstacle (a wall) changes nothing.
			s.Obstacles.OnBallHit(GameObject.Find("WallTop").GetInstanceID(), AnyBall());
			Assert.Equal(19, Hp(b));
		}

		[Theory]
		[InlineData(Play.LaserH, true, false)]
		[InlineData(Play.LaserV, false, true)]
		[InlineData(Play.LaserVH, true, true)]
		public void ALaserHitStrikesTheLiveObstaclesOfItsLines(int laser, bool row, bool col)
		{
			Scene s = Play.Start(out _);
			// A laser at (4,0) with 3-point blocks on its row at columns -3 and 2 and on its
			// column at rows 7 and 1. Block (6,2) is off both lines, and block (4,3) is disabled
			// before the hit.
			int[] ids = Play.Board(s, (4, 0, laser), (4, -3, 3), (4, 2, 3), (7, 0, 3), (1, 0, 3), (6, 2, 3), (4, 3, 3));
			int l = ids[0], gone = ids[6];
			Components.MapObstacleGroup.Get(gone).DisableObstacle(gone);

			s.Obstacles.OnBallHit(l, AnyBall());
			// Struck blocks drop to 2 and the others keep 3; the disabled row block is never
			// struck. For example, LaserH gives {2,2,3,3,3,3}.
			int r = row ? 2 : 3, c = col ? 2 : 3;
			Assert.Equal(new[] { r, r, c, c, 3, 3 }, ids.Skip(1).Select(Hp));
			Assert.True(Components.MapLaser.Get(l).IsActivated);
			Assert.True(Groups.IsLive(l));

			// Each pass strikes again; the end of the turn takes the used laser away.
			s.Obstacles.OnBallHit(l, AnyBall());
			Assert.Equal(row ? 1 : 3, Hp(ids[1]));
			s.Raise("TEST_END_TURN", s.LaunchPoint);
			Assert.False(Groups.IsLive(l));
		}

		[Theory]
		[InlineData(LaserType.Horizontal, true, false, false)]
		[InlineData(LaserType.Vertical, false, true, false)]
		[InlineData(LaserType.Both, true, true, false)]
		[InlineData(LaserType.Around, false, false, true)]
		public void AnExplosiveAtZeroStrikesItsLinesOrArea(LaserType type, bool row, bool col, bool around)
		{
			Scene s = Play.Start(out _);
			// The explosive, then one block on its row, on its column, diagonal to it, right under
			// it, and far away.
			int[] ids = Play.Board(s, (4, 0, 2), (4, -3, 3), (7, 0, 3), (5, 1, 3), (3, 0, 3), (1, 3, 3));
			int e = ids[0];
			var main = new Dictionary<LaserType, IObstacleGroup> {
				{ LaserType.Vertical, Groups.ObstacleExploseV }, { LaserType.Horizontal, Groups.ObstacleExploseH },
				{ LaserType.Both, Groups.ObstacleExploseVH }, { LaserType.Around, Groups.ObstacleExploseA } };
			// Adding the explose component and a new group component turns the 2-point block into
			// an explosive of the given type; OnNewObstacle registers it with the effect group.
			Components.MapExplose.Add(e, new ExploseComponent(null, null, null, type));
			Components.MapObstacleGroup.Add(e, new ObstacleGroupComponent(main[type], Groups.ObstacleHitEffect, Groups.ExploseEffect));
			Groups.ExploseEffect.OnNewObstacle(e);

			// The first hit only lowers it to 1 and strikes nothing.
			s.Obstacles.OnBallHit(e, AnyBall());
			Assert.Equal(1, Hp(e));
			Assert.All(ids.Skip(1), id => Assert.Equal(3, Hp(id)));

			s.Obstacles.OnBallHit(e, AnyBall());
			Assert.Equal(0, Hp(e));
			Assert.False(Groups.IsLive(e));
			Assert.False(Components.LevelTable.IsHasObj(4, 4));
			int Struck(bool yes) => yes ? 2 : 3;
			// The block under the explosive is struck by column or area lines, the far one never.
			// For example, Around gives {3,3,2,2,3}.
			Assert.Equal(new[] { Struck(row), Struck(col), Struck(around), Struck(col || around), 3 }, ids.Skip(1).Select(Hp));
		}

		[Theory]
		[InlineData(4, 2, 5, "SHOW_WARNING")]
		[InlineData(2, 1, 5, "SHOW_CONTINUE")]
		[InlineData(4, 3, 1, "")]
		public void TheEndOfATurnMovesDownWarnsAndLoses(int rowA, int rowB, int itemRow, string raised)
		{
			Scene s = Play.Start(out var rec);
			// Cases: (4,2,5) moves to rows 3 and 1 and warns; (2,1,5) reaches row 0 and offers
			// continue. (4,3,1) raises nothing, and its item reaching row 0 is removed.
			int[] ids = Play.Board(s, (rowA, 0, 5), (rowB, 1, 5), (itemRow, 2, Play.AddBall));
			rec.Clear();

			s.Raise("TEST_END_TURN", s.LaunchPoint);
			Assert.Equal(raised == "SHOW_WARNING" ? 1 : 0, rec.Count(GameEvent.SHOW_WARNING));
			Assert.Equal(raised == "SHOW_CONTINUE" ? 1 : 0, rec.Count(GameEvent.SHOW_CONTINUE));
			Assert.Equal(new[] { rowA - 1, rowB - 1, itemRow - 1 }, ids.Select(Play.Row));
			Assert.Equal(itemRow > 1, Groups.IsLive(ids[2])); // an item reaching row 0 just goes
			Assert.Equal(ids[0], Components.LevelTable.GetObjID(rowA - 1, 4));
			Assert.Equal(ids[1], Components.LevelTable.GetObjID(rowB - 1, 5));
			Assert.False(Components.LevelTable.IsHasObj(rowA, 4));

			// The next turn waits for the move down (0.3 s) and the pause after it (0.2 s).
			s.Wait(0.45f);
			Assert.Equal(0, rec.Count(GameEvent.TEST_NEXT_TURN));
			s.Wait(0.1f);
			Assert.Equal(1, rec.Count(GameEvent.TEST_NEXT_TURN));
		}

		[Fact]
		public void ContinueAfterLoseClearsRowsZeroToTwoOnly()
		{
			Systems.ObsPos.Init(0.1f, Vector2.one, Vector3.zero); // an earlier game's grid: the system outlives a scene
			Scene s = Play.Start(out _);
			Vector3[] fx = GameObject.Find("ContinueEffect").transform.Cast<Transform>().Select(t => t.position).ToArray();
			Assert.All(fx, p => Assert.Equal(fx[0].y, p.y)); // on row 0, one per column
			Assert.Equal(fx.Length, fx.Select(p => p.x).Distinct().Count());
			// Nine-point blocks on rows 0 to 3; only the row 3 block survives the continue.
			int[] ids = Play.Board(s, (0, 0, 9), (1, 1, 9), (2, -2, 9), (3, 0, 9));
			s.Raise("CONTINUE_AFTER_LOSE");
			Assert.Equal(new[] { 0, 0, 0, 9 }, ids.Select(Hp));
			Assert.Equal(new[] { false, false, false, true }, ids.Select(Groups.IsLive));
			Assert.Equal(ids[3], Components.LevelTable.GetObjID(3, 4));
			Assert.All(GameObject.Find("ContinueEffect").transform.Cast<Transform>(), fx => Assert.True(fx.gameObject.activeSelf));
		}

		[Theory]
		[InlineData("")]
		[InlineData("TEST_BALLS_BACK")]
		[InlineData("SKILL_UNDO_SHOT")]
		public void TheBallCountFollowsTheBallsAndTheTurnEndsOnceAllAreBack(string early)
		{
			Scene s = Play.Start(out var rec);
			Play.Board(s);
			Vector3 launch = s.LaunchPoint;
			rec.Clear();

			// A slanted shot, so the first ball lands away from the launch point.
			Play.Shoot(s, new Vector3(0.3f, 1f, 0f));
			if (early != "")
			{
				s.Frames(10); // the first ball is out, the others wait
				s.Raise(early);
			}
			s.Wait(6f);

			var balls = Components.MapBall.GetArrayObjID();
			Assert.All(balls, id => Assert.False(Components.MapIsActive.Get(id).Value));
			Assert.True(s.BallCountText.gameObject.activeSelf);
			Assert.Equal("3", s.BallCountText.text);
			if (early == "SKILL_UNDO_SHOT")
			{
				Assert.Equal(0, rec.Count(GameEvent.TEST_END_TURN));
				// Undo returns the start to the launch point and never ends the turn.
				Assert.Equal(launch, (Vector3)rec.Last(GameEvent.RESET_STARTPOS_UNDO)[0]);
				return;
			}

			Assert.Equal(1, rec.Count(GameEvent.TEST_END_TURN));
			// The landing point is announced once, and it is where the turn ends and every ball
			// rests.
			Vector3 landing = (Vector3)rec.Last(GameEvent.UPDATE_NEXT_POS)[0];
			Assert.Equal(1, rec.Count(GameEvent.UPDATE_NEXT_POS));
			Assert.Equal(landing, (Vector3)rec.Last(GameEvent.TEST_END_TURN)[0]);
			Assert.All(balls, id => Assert.True((landing - Components.MapBall.Get(id).Position).magnitude < 0.001f));
			if (early == "TEST_BALLS_BACK")
			{
				Assert.Equal(launch, landing);
				Assert.Equal(new[] { "3", "2", "hidden", "3" }, rec.Labels); // called back, none is left to go
			}
			else
			{
				Assert.True(Mathf.Abs(landing.x - launch.x) > 0.5f, "landed at " + landing);
				Assert.Equal(launch.y, landing.y, 3);
				// The label counts down as each of the three balls leaves, hides while none are
				// left, then returns to 3.
				Assert.Equal(new[] { "3", "2", "1", "hidden", "3" }, rec.Labels);
			}
		}

		[Theory]
		[InlineData(100, 1, false, 1, 0, false)]
		[InlineData(99, 1, false, 0, 99, true)]
		[InlineData(0, 2, true, 2, 0, false)]
		public void TheShopSellsAtThePriceAndSelectsOwnedBalls(int rubies, int ball, bool owned, int selected, int left, bool toRubyShop)
		{
			// Cases: 100 rubies buy ball 1 exactly. 99 are one short: ball 0 stays selected and
			// the ruby shop opens. An owned ball 2 is selected for free with 0 rubies.
			Scene s = Play.Start(out var rec);
			s.UserData.Ruby = rubies;
			s.UserData.IsUnlockBalls[ball] = owned;
			rec.Clear();

			Assert.True(s.Click("ShopBall" + ball));
			Assert.Equal(selected, s.UserData.BallIndex);
			Assert.Equal(left, s.UserData.Ruby);
			Assert.Equal(selected == ball, s.UserData.IsUnlockBalls[ball]);
			Assert.Equal(toRubyShop ? 1 : 0, rec.Count(GameEvent.CLICK_TAB_SHOP));
			// Rubies change, and UPDATE_RUBY is raised, only on a real purchase.
			Assert.Equal(!owned && !toRubyShop ? 1 : 0, rec.Count(GameEvent.UPDATE_RUBY));
			Assert.Same(s.BallsPrefab.ballSprites[selected], s.BallsPrefab.currentSprite);
			for (int i = 0; i < s.BallRows.Length; i++)
			{
				Assert.Equal(i == selected, s.BallRows[i].transform.Find("Selected").gameObject.activeSelf);
			}
			// The lock stays shown only when the ball was not selected.
			Assert.Equal(selected != ball, s.BallRows[ball].transform.Find("Lock").gameObject.activeSelf);
		}

		[Fact]
		public void ProgressRoundTripsOnQuitAndBestsAreKeptPerMode()
		{
			Scene s = Play.Start(out _);
			s.UserData.Ruby = 77;
			EngineHost.SendApplicationPause(false); // resuming saves nothing
			s = Play.Start(out _, keepData: true);
			// 150 is the starting amount, so the 77 was not saved.
			Assert.Equal(150, s.UserData.Ruby);

			s.UserData.Ruby = 77;
			s.UserData.IsUnlockBalls[2] = true;

			// Level mode: a win stars the level, unlocks the next and keeps the bests.
			Components.GameMode = Mode.Level;
			// A level win with score 160 gives three stars.
			s.GameProgressData.NewScore = 160;
			s.Raise("TEST_WIN");
			Assert.Equal(3, s.ListLevelsData.levelStates[0].Star);
			Assert.True(s.ListLevelsData.levelStates[1].IsUnlock);

			// 100-balls mode: game over keeps the better score.
			Components.GameMode = Mode.OneHundred;
			s.GameProgressData.ScoreBalls100 = 42;
			// Two game overs, 42 then 10; the best stays 42.
			s.Raise("TEST_GAME_OVER");
			s.GameProgressData.ScoreBalls100 = 10;
			s.Raise("TEST_GAME_OVER");
			Assert.Equal(42, s.GameProgressData.BestScore100);

			// Classic: pause keeps the best turn and reads the kept one back.
			Components.GameMode = Mode.Classic;
			s.GameProgressData.BestTurnClassic = 17;
			s.Raise("CLICK_PAUSE");
			s.GameProgressData.BestTurnClassic = 5;
			s.Raise("CLICK_PAUSE");
			Assert.Equal(17, s.GameProgressData.BestTurnClassic);

			// Quitting saves; the next start leaves the tutorial state to the saved data.
			EngineHost.SendApplicationQuit();
			s = Play.Start(out var rec, tutorialDone: false, keepData: true);
			Assert.Equal(77, (int)rec.Last(GameEvent.UPDATE_RUBY)[0]);
			Assert.Equal(new[] { true, false, true }, s.UserData.IsUnlockBalls);
			Assert.Equal(3, s.ListLevelsData.levelStates[0].Star);
			Assert.True(s.ListLevelsData.levelStates[1].IsUnlock);
			Assert.False(s.ListLevelsData.levelStates[2].IsUnlock);
			Assert.True(Systems.Tutorial.IsDoneTutorial()); // the first level has a star
			Assert.Equal(42, s.GameProgressData.BestScore100);
			IScoreService score = ServicesManager.Score();
			LeaderBoardData boards = s.LeaderBoardData;
			// Score service bests per board: 1 for level best and 3 stars from the win, 42 for 100
			// balls, 17 classic turns.
			Assert.Equal(new[] { 1, 3, 42, 17 }, new[] { boards.levelBest, boards.levelStar, boards.balls100Score, boards.classicTurn }
				.Select(score.GetBestHighScore));
		}
	}

	// The leaderboard's rules: nicknames checked before the server, and answers kept per mode.
	public class LeaderBoardRuleTests : IClassFixture<ScoreServerFixture>
	{
		readonly ScoreServerFixture m_Server;

		public LeaderBoardRuleTests(ScoreServerFixture server) { m_Server = server; }

		[Theory]
		[InlineData("   ", "Sorry!: Nickname cannot be empty.")]
		[InlineData("abc12", "Invalid: Your nickname must be between 6 and 12 characters.")]
		[InlineData("abc_def", "Invalid: Your nickname must contain only letter or digit.")]
		[InlineData("taken", "Sorry!: Nickname has been used.")]
		public async Task ARefusedNicknameAlertsAndKeepsTheLogin(string nick, string alert)
		{
			// The taken case first registers a fresh random name, expecting "true", so it is taken
			// whatever earlier runs left.
			if (nick == "taken")
			{
				nick = "Taken" + Guid.NewGuid().ToString("N").Substring(0, 6);
				using var http = new HttpClient(new HttpClientHandler { UseProxy = false });
				var form = new FormUrlEncodedContent(new Dictionary<string, string> { { "fbId", nick } });
				var answer = await http.PostAsync(m_Server.Proxy + "/score/submit_nick_name", form);
				Assert.Equal("true", await answer.Content.ReadAsStringAsync());
			}
			Scene s = Play.Start(out _);
			s.Click("TabLeaderBoardButton");
			s.Click("GuestLoginButton");
			s.Type("NameInput", nick);
			using (var console = new ConsoleCapture())
			{
				s.Click("ConfirmNameButton");
				// Waits for the first alert, then a few more frames so that a second alert would
				// also be caught; exactly one is expected.
				Host.RunUntil(() => console.Text.Contains("[Alert]"), 5f);
				s.Frames(5);
				Assert.Equal(new[] { "[Alert] " + alert }, console.Text.Split('\n').Select(l => l.Trim()).Where(l => l.StartsWith("[Alert]")));
			}
			Assert.True(s.LBLogin.gameObject.activeSelf);
			Assert.True(s.Click("GuestLoginButton")); // usable again
			Assert.False(s.LBTable.gameObject.activeSelf);
			// A refused name leaves the player logged out, with the login still usable.
			Assert.False(ServicesManager.Instance.IsLoggedIn());
		}

		[Fact]
		public async Task AFacebookAccountNamesItselfOnceAndIsSignedInAtTheNextStart()
		{
			string taken = "Taken" + Guid.NewGuid().ToString("N").Substring(0, 6), name = "Face" + Guid.NewGuid().ToString("N").Substring(0, 6);
			using (var http = new HttpClient(new HttpClientHandler { UseProxy = false }))
			{
				// Registers the taken name directly; this answer is not checked.
				await http.PostAsync(m_Server.Proxy + "/score/submit_nick_name", new FormUrlEncodedContent(new Dictionary<string, string> { { "fbId", taken } }));
			}
			Scene s = Play.Start(out _);
			Button fbButton = s.LBLogin.transform.Find("FBLoginButton").GetComponent<Button>();
			s.Click("TabLeaderBoardButton");

			// No account signs in: the login is offered again.
			Assert.True(s.Click("FBLoginButton"));
			Assert.True(Host.RunUntil(() => fbButton.interactable, 5f));
			Assert.False(s.LBNameInputPanel.activeSelf);

			// A new account must pick a name that no one has.
			Facebook.Unity.FB.StandInUserId = "fb-" + name;
			Assert.True(s.Click("FBLoginButton"));
			Assert.True(Host.RunUntil(() => s.LBNameInputPanel.activeSelf, 5f));
			using (var console = new ConsoleCapture())
			{
				s.Type("NameInput", taken);
				s.Click("ConfirmNameButton");
				Assert.True(Host.RunUntil(() => console.Text.Contains("[Alert] Sorry!: Nickname has been used."), 5f));
			}
			Assert.False(s.LBTable.gameObject.activeSelf);
			s.Type("NameInput", name);
			s.Click("ConfirmNameButton");
			Assert.True(Host.RunUntil(() => Play.LBRows(s).Contains("1 " + name + " 0"), 5f));
			Assert.False(s.LBNameInputPanel.activeSelf);

			// On the same saved data the next start is already signed in, so the tab shows the
			// table directly.
			s = Play.Start(out _, keepData: true);
			s.Click("TabLeaderBoardButton");
			Assert.True(s.LBTable.gameObject.activeSelf);
			Assert.False(s.LBLogin.gameObject.activeSelf);
			Assert.True(Host.RunUntil(() => Play.LBRows(s).Contains("1 " + name + " 0"), 5f));
		}

		[Fact]
		public void BoardAnswersAreKeptButShownOnlyInTheirMode()
		{
			Scene s = Play.Start(out _);
			// Answers are passed in through the view interface instead of coming from the server.
			var view = (ILeaderBoardView)s.LeaderBoard;
			ServicesManager.Score().SetNewBestHighScore(33, s.LeaderBoardData.balls100Score);
			s.Raise("CLICK_100BALL_LB");
			Assert.False(s.LBOwnRank.gameObject.activeSelf);
			view.Show(s.LeaderBoardData.balls100Score, new Dictionary<string, int> { { "c", 7 } }, new Dictionary<string, string> { { "c", "Cid" } });
			// ShowRank for the mode on screen fills the own row.
			view.ShowRank(s.LeaderBoardData.balls100Score, "c", 1, 7);
			Assert.Equal(new[] { "1 Cid 7" }, Play.LBRows(s));
			Assert.Equal("1 Cid 7", Play.RowText(s.LBOwnRank));
			Assert.Equal(33, s.GameProgressData.BestScore100);

			// A classic answer while on 100 balls is kept, but neither the list (scrolled by the
			// player) nor the own row changes.
			s.LBScroller.ScrollRect.verticalNormalizedPosition = 0.3f;
			view.Show(s.LeaderBoardData.classicTurn, new Dictionary<string, int> { { "a", 5 }, { "b", 9 } },
				new Dictionary<string, string> { { "a", "Ann" }, { "b", "Bob" } });
			view.ShowRank(s.LeaderBoardData.classicTurn, "b", 1, 9);
			Assert.Equal(new[] { "1 Cid 7" }, Play.LBRows(s));
			Assert.Equal(0.3f, s.LBScroller.ScrollRect.verticalNormalizedPosition, 3);
			Assert.Equal("1 Cid 7", Play.RowText(s.LBOwnRank));

			// Switching to classic draws the kept answer, but the own row waits for a ShowRank.
			s.Raise("CLICK_CLASSIC_LB");
			Assert.Equal(new[] { "1 Bob 9", "2 Ann 5" }, Play.LBRows(s));
			Assert.False(s.LBOwnRank.gameObject.activeSelf);
			view.ShowRank(s.LeaderBoardData.classicTurn, "b", 1, 9);
			Assert.Equal("1 Bob 9", Play.RowText(s.LBOwnRank));

			// The friends' board only says "coming soon": a mode change neither fetches nor redraws.
			s.Raise("CLICK_FRIEND_LB");
			Assert.True(Host.Get<GameObject>(s.LeaderBoard, "m_ComingSoonFriend").activeSelf);
			s.Raise("CLICK_100BALL_LB");
			// Back on 100 balls the own row reappears, while the rows stay the ones last drawn.
			Assert.True(s.LBOwnRank.gameObject.activeSelf);
			Assert.Equal(new[] { "1 Bob 9", "2 Ann 5" }, Play.LBRows(s));
		}
	}
}
