using System;
using System.Collections.Generic;
using EVROVIA;
using Root;
using UnityEngine;
using Xunit;

namespace Tests
{
	// Tenjin, the JSON and resource modules, the level table, and the data round trip the services rest on.
	public class LibraryTests
	{
		public LibraryTests() { Host.Reset(); }

		[Fact]
		public void TenjinKeepsOneAttributionObjectPerKey()
		{
			string key = "key-" + Guid.NewGuid().ToString("N");
			BaseTenjin first = Tenjin.getInstance(key);
			Assert.Same(first, Tenjin.getInstance(key));
			Assert.IsType<StandaloneTenjin>(first);

			BaseTenjin withSecret = Tenjin.getInstance(key, "secret");
			Assert.NotSame(first, withSecret);
			Assert.Same(withSecret, Tenjin.getInstance(key, "secret"));
		}

		[Fact]
		public void JsonModuleRoundTripAndResourceLoader()
		{
			IJsonService json = new UnityJsonModule();
			var data = new ObstacleData { TypeID = 201, Row = 3, Col = -2, HitPoint = 40 };
			var back = json.FromJson<ObstacleData>(json.ToJson(data));
			Assert.Equal((201, 3, -2, 40), (back.TypeID, back.Row, back.Col, back.HitPoint));
			Assert.Equal("Ann", json.FromJson<UserInfo>("{\"name\":\"Ann\"}").name);

			var texture = new Texture2D(4, 4);
			EngineHost.RegisterResource("Textures/Bg", texture);
			ILoadResourceService loader = new UnityLoadResource();
			Assert.Same(texture, loader.LoadTexture2D("Textures/Bg"));
			Assert.Null(loader.LoadTexture2D("Textures/None"));
			Assert.Null(loader.LoadTexture2D(""));
			Assert.Null(loader.LoadTexture2D(null));
		}

		[Serializable]
		public class Saved
		{
			public string Name;
			public int[] Scores;
		}

		[Fact]
		public void DataModuleRoundTripThroughThePrefsFile()
		{
			IJsonService json = new UnityJsonModule();
			IDataService data = new PlayerPrefsDataModule("Secure_", json);
			data.SetString("Nick", "Zed");
			data.SetObject("User", new Saved { Name = "Zed", Scores = new[] { 3, 1 } });
			data.SetObject("Levels", new[] { 5, 7, 9 });
			data.SetObject("Cheat", true);
			data.SetObject("Ruby", 1250);
			var asset = ScriptableObject.CreateInstance<IapItem>();
			asset.Ruby = 99;
			data.SetObject("Item", asset);

			// Another folder, then back: the values are read again from the file.
			string path = Application.persistentDataPath;
			Application.SetPersistentDataPath(path + "-other");
			Application.SetPersistentDataPath(path);

			IDataService again = new PlayerPrefsDataModule("Secure_", json);
			Assert.Equal("Zed", again.GetString("Nick", "none"));
			Saved user = again.GetObject<Saved>("User", null);
			Assert.Equal("Zed", user.Name);
			Assert.Equal(new[] { 3, 1 }, user.Scores);
			Assert.Equal(new[] { 5, 7, 9 }, again.GetObject<int[]>("Levels", null));
			Assert.True(again.GetObject("Cheat", false));
			Assert.Equal(1250, again.GetObject("Ruby", 0));
			var defaults = ScriptableObject.CreateInstance<IapItem>();
			defaults.Price = 2.99f;
			IapItem item = again.GetObject("Item", defaults);
			Assert.Equal(99, item.Ruby);
			Assert.Equal(0f, item.Price); // the saved value wins over the default's

			// Missing keys, another prefix, unreadable data and a removed key give the default.
			Assert.Equal("none", again.GetString("Missing", "none"));
			Assert.Equal(7, again.GetObject("Missing", 7));
			Assert.Equal("none", new PlayerPrefsDataModule("Normal_", json).GetString("Nick", "none"));
			PlayerPrefs.SetString("Secure_Broken", "{not json");
			using (new ConsoleCapture())
				Assert.Equal(4, again.GetObject("Broken", 4));
			again.SetObject("Ruby", null);
			Assert.Equal(-1, again.GetObject("Ruby", -1));
		}

		[Fact]
		public void LevelTableDropsObstaclesAroundStaticOnes()
		{
			// 6 rows, 7 true columns (normal columns -3..3); ids as ClassicController fills them.
			var table = new LevelTableComponent(6, 7);
			Components.LevelTable = table;
			foreach (int id in Components.MapObstacle.GetArrayObjID()) Components.Remove(id); // an earlier game's
			var ids = new List<int>();
			void Put(int id, int row, int col, bool isStatic = false, bool goThrough = false, bool disabled = false, int hp = -1)
			{
				Components.Remove(id);
				ids.Add(id);
				Components.MapObstacle.Add(id, new ObstacleComponent(row, col, 1, 1));
				Components.MapIsDisable.Add(id, new IsDisableComponent(disabled));
				if (isStatic) Components.MapStaticObs.Add(id, new StaticObsComponent(goThrough));
				if (hp >= 0) Components.MapHitPoint.Add(id, new HitPointComponent(hp, null, null));
				if (!disabled) table.SetObjID(id, row, table.ConvertTrueColumn(col), 1, 1);
			}
			try
			{
				Assert.Equal(0, table.ConvertTrueColumn(-3));
				Assert.Equal(6, table.ConvertTrueColumn(3));
				Assert.Equal(-3, table.ConvertNormalColumn(0));

				Put(9001, 1, -3, isStatic: true);        // solid static
				Put(9002, 2, -3);                        // rests on it
				Put(9003, 3, -3);                        // rests on that one
				Put(9004, 4, -1);                        // free: drops a row
				Put(9005, 2, 1, isStatic: true, goThrough: true);
				Put(9006, 3, 1);                         // above a go-through static: passes below it
				Put(9007, 1, 1);                         // and pushes the one below it down
				Put(9008, 3, 2, disabled: true);
				Put(9009, 4, 2);                         // disabled one below does not hold it
				Put(9012, 0, -2);                        // on row 0: drops out below the grid

				table.SetUpBeforeCalculate();
				table.CalculateTopDown();
				ObstacleComponent O(int id) => Components.MapObstacle.Get(id);

				Assert.False(O(9001).IsMoveDown);
				Assert.Equal((false, 2), (O(9002).IsMoveDown, O(9002).NextRow));
				Assert.Equal((false, 3), (O(9003).IsMoveDown, O(9003).NextRow));
				Assert.Equal((true, 3), (O(9004).IsMoveDown, O(9004).NextRow));
				Assert.Equal(1, O(9006).NextRow);
				Assert.Equal(0, O(9007).NextRow);
				Assert.Equal(3, O(9009).NextRow);
				Assert.Equal(-1, O(9012).NextRow);

				// Warning: an obstacle with hit points above 0 on row 1.
				Assert.False(table.IsNeedShowWarning()); // row 1 holds only static ones without hit points
				Put(9010, 1, 0, hp: 0);
				Assert.False(table.IsNeedShowWarning());
				Put(9011, 1, 3, hp: 2);
				Assert.True(table.IsNeedShowWarning());
			}
			finally
			{
				foreach (int id in ids) Components.Remove(id);
				Components.LevelTable = null;
			}
		}
	}
}
