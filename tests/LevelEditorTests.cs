/*
 * Tests for the level editor controller on a scene built in code. The constructor resets the host
 * and adds a camera. It registers three obstacle types as resources, then builds the editor with
 * its serialized fields set by name. Each test spawns a LevelData and calls editor methods. It
 * then checks the data and the spawned children under m_Obstacles, plus the hit point labels under
 * m_Labels. Helpers render obstacle data as "type:row,col" strings so whole arrays can be compared
 * in one assertion.
 */
using System.Collections.Generic;
using System.Linq;
using EVROVIA;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Tests
{
	// The level editor tool on its scene. Grid: 13 columns (-6..6) x 12 rows, space 0.1,
	// border 0.5, play area 15.2 x 14.1 at the origin, so a cell is 1 x 1 and cell (row, col)
	// sits at (1.1 col, -6.55 + 1.1 row).
	public class LevelEditorTests
	{
		/// <summary>
		/// Only the editor and the spawned children are checked; m_Obstacles and m_Labels are the
		/// parents the editor is given, so their child counts measure spawned obstacles and labels.
		/// </summary>
		LevelEditorController m_Editor;
		Transform m_Obstacles;
		Transform m_Labels;
		LevelController m_Level;

		public LevelEditorTests()
		{
			Host.Reset();
			var cam = Host.Child(null, "Main Camera", typeof(Camera));
			cam.tag = "MainCamera";
			cam.transform.position = new Vector3(0f, 0f, -10f);
			var sprite = Sprite.Create(new Texture2D(100, 100), new Rect(0f, 0f, 100f, 100f), new Vector2(0.5f, 0.5f), 100f);
			Type(1, "Normal", sprite, false);
			Type(150, "Laser", sprite, false);
			Type(300, "Wall", sprite, true);
			m_Editor = Build(cam.GetComponent<Camera>());
		}

		/// <summary>
		/// Each prefab gets an "Anchor" child at index 0. Sliced types also get a box collider and
		/// a "Shadow" renderer at index 1, which EditsALevel reads through GetChild(1). The data is
		/// registered under "ObstacleType/" plus the name.
		/// </summary>
		static void Type(int id, string name, Sprite sprite, bool sliced)
		{
			var prefab = Host.Child(null, name + "Prefab", typeof(SpriteRenderer));
			var renderer = prefab.GetComponent<SpriteRenderer>();
			renderer.sprite = sprite;
			Host.Child(prefab.transform, "Anchor");
			if (sliced)
			{
				renderer.drawMode = SpriteDrawMode.Sliced;
				prefab.AddComponent<BoxCollider2D>();
				Host.Child(prefab.transform, "Shadow", typeof(SpriteRenderer));
			}
			var data = ScriptableObject.CreateInstance<ObstacleTypeData>();
			data.name = name;
			data.Id = id;
			data.Prefab = prefab;
			data.Shadow.IsContain = sliced;
			EngineHost.RegisterResource("ObstacleType/" + name, data);
		}

		LevelEditorController Build(Camera cam)
		{
			var area = Host.Child(null, "PlayArea", typeof(BoxCollider2D)).GetComponent<BoxCollider2D>();
			area.size = new Vector2(15.2f, 14.1f);
			m_Obstacles = Host.Child(null, "Obstacles").transform;
			m_Labels = Host.Child(null, "Canvas", typeof(RectTransform)).transform;
			var hp = Host.Child(null, "HpLabel", typeof(RectTransform), typeof(Text));
			m_Level = Host.Child(null, "Level", typeof(LevelController)).GetComponent<LevelController>();
			// Fields are injected by name before the frame advances; anchors and canvas objects
			// are empty arrays, so nothing besides the grid and play area positions obstacles.
			var editor = Host.Add<LevelEditorController>(new GameObject("Editor"),
				("m_Camera", cam), ("m_ParentObj", m_Obstacles), ("m_ParentHP", m_Labels), ("m_HitPointPrefab", hp),
				("m_TotalRow", 12), ("m_TotalColumn", 13), ("m_Space", 0.1f), ("m_SpaceAtBorder", 0.5f),
				("m_PlayArea", area), ("m_AnchorsPlayArea", new AnchorByPlayArea[0]), ("m_LevelController", m_Level),
				("m_CanvasObjects", new GameObject[0]));
			Host.Frames(1);
			return editor;
		}

		static ObstacleData O(int type, int row, int col, int hp = 1) => new ObstacleData { TypeID = type, Row = row, Col = col, HitPoint = hp };

		static LevelData Level(params ObstacleData[] obs)
		{
			var level = ScriptableObject.CreateInstance<LevelData>();
			level.ObsData = obs;
			return level;
		}

		/// <summary>
		/// For example O(1, 2, -4) becomes "1:2,-4"; sort orders the strings ordinally so a check
		/// does not depend on the order the editor stores entries in.
		/// </summary>
		static string[] Cells(IEnumerable<ObstacleData> obs, bool sort = false)
		{
			var cells = obs.Select(o => o.TypeID + ":" + o.Row + "," + o.Col);
			return (sort ? cells.OrderBy(c => c) : cells).ToArray();
		}

		List<ObstacleBehaviour> Spawned() =>
			Enumerable.Range(0, m_Obstacles.childCount).Select(i => m_Obstacles.GetChild(i).GetComponent<ObstacleBehaviour>()).ToList();

		ObstacleBehaviour Named(string name) => Spawned().Single(b => b.name == name);

		/// <summary>
		/// Positions come from float sums like -6.55 + 1.1 * row, so exact equality would fail;
		/// 1e-3 absorbs rounding.
		/// </summary>
		static void Near(Vector3 expected, Vector3 actual) => Assert.True((expected - actual).magnitude < 1e-3f, expected + " != " + actual);

		[Fact]
		public void EditsALevel()
		{
			var level = Level(O(1, 2, 0, 5), O(1, 0, -6, 3), O(150, 4, 3), O(300, 1, 5));
			m_Editor.SpawnLevel(level);
			Assert.Same(level, m_Level.CurrentLevel);
			Assert.Equal(4, m_Obstacles.childCount);
			Assert.Equal(2, m_Labels.childCount); // labels for ids below 100 and 200-299 only

			var normal = Named("Normal (2, 0)");
			// Cell (2, 0): x = 1.1 * 0 = 0, y = -6.55 + 1.1 * 2 = -4.35.
			Near(new Vector3(0f, -4.35f, 0f), normal.transform.localPosition);
			Assert.Equal("5", normal.HitPointObj.GetComponent<Text>().text);
			// The label sits at the screen point of the obstacle's Anchor child, child 0.
			Assert.Equal((Vector2)Camera.main.WorldToScreenPoint(normal.transform.GetChild(0).position),
				normal.HitPointObj.GetComponent<RectTransform>().anchoredPosition);
			Assert.Null(Named("Laser (4, 3)").HitPointObj);
			var wall = Named("Wall (1, 5)"); // sliced: half scale, doubled size, shadow undoubled
			Assert.Equal(Vector3.one * 0.5f, wall.transform.localScale);
			Assert.Equal(new Vector2(2f, 2f), wall.GetComponent<BoxCollider2D>().size);
			Assert.Equal(new Vector2(1f, 1f), wall.transform.GetChild(1).GetComponent<SpriteRenderer>().size);

			// The first overload moves the obstacle to row 3, column 1, giving y = -6.55 + 3.3 =
			// -3.25; the second sets hit points to 9. Both also rewrite the matching entry in
			// level.ObsData.
			m_Editor.UpdateObstacle(normal.gameObject, normal.HitPointObj, 3, 1, true);
			m_Editor.UpdateObstacle(normal.gameObject, normal.HitPointObj, 9, true);
			Assert.Equal("Normal (3, 1)", normal.name);
			Near(new Vector3(1.1f, -3.25f, 0f), normal.transform.localPosition);
			Assert.Equal("9", normal.HitPointObj.GetComponent<Text>().text);
			Assert.Contains(level.ObsData, o => o.Row == 3 && o.Col == 1 && o.HitPoint == 9);

			m_Editor.NewOne(1, 4, 5, 0);
			m_Editor.NewRow(1, 2, 6, -1, 1);
			m_Editor.NewRow(1, 2, 6, 1, -1); // empty range
			m_Editor.NewCol(1, 2, 6, 7, 8);
			m_Editor.NewArea(1, 1, 9, 10, -1, 0);
			// 4 at spawn, plus 1, plus 3 (columns -1..1), 0 for the reversed range, plus 2 (rows
			// 7..8), plus 4 (rows 9..10 by columns -1..0), makes 14.
			Assert.Equal(14, level.ObsData.Length);
			Assert.Equal(14, m_Obstacles.childCount);
			Assert.Equal("4", Named("Normal (5, 0)").HitPointObj.GetComponent<Text>().text);

			var label = normal.HitPointObj;
			m_Editor.DeleteObstacle(normal.gameObject, label);
			// Unity's overloaded == reports destroyed objects as null, so both the obstacle and
			// its label are gone.
			Assert.True(normal == null && label == null);
			var row6 = Spawned().Where(b => b.name.StartsWith("Normal (6,")).ToArray();
			Assert.Equal(3, row6.Length);
			m_Editor.DeleteObstacles(row6.Select(b => b.gameObject).ToArray());
			Assert.Equal(10, level.ObsData.Length);
			Assert.DoesNotContain(level.ObsData, o => o.Row == 6 || (o.Row == 3 && o.Col == 1));
			Assert.Equal(10, m_Obstacles.childCount);
			// Labels: 2 at spawn plus 10 new Normal obstacles gives 12; the four deleted Normal
			// ones leave 8.
			Assert.Equal(8, m_Labels.childCount);

			m_Editor.UnspawnLevel();
			Assert.Equal(0, m_Obstacles.childCount);
			Assert.Equal(0, m_Labels.childCount);
			m_Editor.NewOne(1, 1, 0, 0); // blocked until the next spawn
			Assert.Equal(10, level.ObsData.Length);
		}

		[Fact]
		public void SortsAndRowShiftsRewriteTheLevelAndRespawnIt()
		{
			var level = Level(O(1, 2, 0), O(150, 0, 3), O(1, 0, -2), O(300, 1, 5), O(1, 2, -4));
			m_Editor.SpawnLevel(level);

			m_Editor.SortLevelByRow(level);
			Assert.Equal(new[] { "1:0,-2", "150:0,3", "300:1,5", "1:2,-4", "1:2,0" }, Cells(level.ObsData));
			m_Editor.SortLevelByCol(level);
			Assert.Equal(new[] { "1:2,-4", "1:0,-2", "1:2,0", "150:0,3", "300:1,5" }, Cells(level.ObsData));
			m_Editor.SortLevelByType(level);
			// The ties among type 1 come out by row, then column, not in the column order left by
			// the previous sort.
			Assert.Equal(new[] { "1:0,-2", "1:2,-4", "1:2,0", "150:0,3", "300:1,5" }, Cells(level.ObsData));
			// The sorts only reorder data; the spawned objects stay at five.
			Assert.Equal(5, m_Obstacles.childCount);

			m_Editor.AllRowUp(level);
			Assert.Equal(new[] { "1:1,-2", "1:3,-4", "1:3,0", "150:1,3", "300:2,5" }, Cells(level.ObsData));
			// The obstacle spawned at (2, 0) is now named and placed at row 3, showing the shift
			// respawns the level.
			Near(new Vector3(0f, -3.25f, 0f), Named("Normal (3, 0)").transform.localPosition);
			m_Editor.AllRowDown(level);
			m_Editor.AllRowDown(level);
			// Two shifts down after one up give a net -1, and rows may go below 0.
			Assert.Equal(new[] { "1:-1,-2", "1:1,-4", "1:1,0", "150:-1,3", "300:0,5" }, Cells(level.ObsData));
			Assert.Equal(5, m_Obstacles.childCount);
			// Only the three type 1 obstacles carry labels.
			Assert.Equal(3, m_Labels.childCount);
		}

		[Fact]
		public void PatternsAreCutRebasedAndEdited()
		{
			var level = Level(O(1, 0, -6), O(1, 2, -3), O(1, 1, -2, 7), O(150, 2, 2), O(1, 3, 0), O(1, 0, 3), O(1, 5, 6), O(1, 6, 0));
			m_Editor.SpawnLevel(level);

			var middle = ScriptableObject.CreateInstance<PatternTypeData>();
			m_Editor.SaveToPattern(middle, new Vector2Int(1, 3), new Vector2Int(-2, 2));
			// Rows 1..3 by columns -2..2 catch three obstacles, rebased by subtracting row 1 and
			// column -2; (2, 2) becomes (1, 4).
			Assert.Equal(new[] { "1:0,0", "150:1,4", "1:2,2" }, Cells(middle.ObsData));
			// Width 2 - (-2) + 1 = 5, height 3 - 1 + 1 = 3.
			Assert.Equal((5, 3), (middle.Width, middle.Height));
			Assert.Equal(7, middle.ObsData[0].HitPoint);
			Assert.Equal(new[] { "1:1,-2", "150:2,2", "1:3,0" }, Cells(level.ObsData.Skip(2).Take(3))); // copies were rebased

			var bands = Enumerable.Range(0, 6).Select(_ => ScriptableObject.CreateInstance<PatternTypeData>()).ToArray();
			m_Editor.SaveAllToPattern(bands, 0);
			// Bands are three column ranges, first for rows 0-2 (bands 0-2) and then for rows 3-5
			// (bands 3-5). Band 3 is empty, and (6, 0) falls in no band.
			Assert.Equal(new[] { "1:0,0", "1:2,3" }, Cells(bands[0].ObsData));   // rows 0-2, cols -6..-3
			Assert.Equal(new[] { "1:1,0", "150:2,4" }, Cells(bands[1].ObsData)); // cols -2..2
			Assert.Equal(new[] { "1:0,0" }, Cells(bands[2].ObsData));             // cols 3..6
			Assert.Equal(new[] { "1:0,2" }, Cells(bands[4].ObsData));             // rows 3-5
			Assert.Equal(new[] { "1:2,3" }, Cells(bands[5].ObsData));
			Assert.Equal((4, 5, 4, 3), (bands[0].Width, bands[1].Width, bands[2].Width, bands[3].Height));
			Assert.Equal(new[] { PatternDifficult.D1, PatternDifficult.D1, PatternDifficult.D1, PatternDifficult.D2, PatternDifficult.D2, PatternDifficult.D2 },
				bands.Select(p => p.Difficult));

			// Pattern mode after the level: placed at rows.x/cols.x, edits go to the pattern, not the level.
			string[] levelCells = Cells(level.ObsData);
			var rows = new Vector2Int(3, 5);
			var cols = new Vector2Int(-6, -3);
			// Band 0 cell (0, 0) is placed at (3, -6), giving x = -6.6 and y = -3.25; the level's
			// obstacles are replaced by the pattern's two.
			m_Editor.SpawnPattern(bands[0], rows, cols);
			Host.Frames(1);
			Assert.Equal(2, m_Obstacles.childCount);
			Near(new Vector3(-6.6f, -3.25f, 0f), Named("Normal (3, -6)").transform.localPosition);
			// Cell (4, -5) is stored in the pattern as (4 - 3, -5 + 6) = (1, 1).
			m_Editor.NewOne(1, 4, 4, -5);
			Assert.Equal(new[] { "1:0,0", "1:1,1", "1:2,3" }, Cells(bands[0].ObsData, true));
			var first = Named("Normal (3, -6)");
			m_Editor.DeleteObstacle(first.gameObject, first.HitPointObj);
			Assert.Equal(new[] { "1:1,1", "1:2,3" }, Cells(bands[0].ObsData, true));
			// Deleting the cell at (0, 0) leaves the pattern's width and height unchanged.
			Assert.Equal((4, 3), (bands[0].Width, bands[0].Height));
			Assert.Equal(levelCells, Cells(level.ObsData));
		}
	}
}
