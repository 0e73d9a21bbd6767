/*
 * Drives the game's pop-up and effect components on small UI hierarchies built in code, with the
 * child order each one expects. xUnit makes a new EffectTests for every test, so the constructor
 * resets Host before each one. Each test builds the objects, sets fields or calls Init, advances
 * time with EngineHost.RunSeconds, EngineHost.RunFrame, Host.Frames or Host.RunUntil, and then
 * checks texts, sprites, alphas, fill amounts, positions or the tab indices handed to a chooser.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using EVROVIA;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using UnityEngine.Video;
using Xunit;

namespace Tests
{
	// Pop-ups and effects on their prefab layouts.
	public class EffectTests
	{
		public EffectTests() { Host.Reset(); }

		/// <summary>
		/// Puts RectTransform ahead of the requested component types, so every UI object built here
		/// has one.
		/// </summary>
		static GameObject UI(Transform parent, string name, params Type[] components) =>
			Host.Child(parent, name, new[] { typeof(RectTransform) }.Concat(components).ToArray());

		/// <summary>
		/// Each call makes a new sprite on its own 4x4 texture, so the assertions can tell icons
		/// apart by reference.
		/// </summary>
		static Sprite Icon() => Sprite.Create(new Texture2D(4, 4), new Rect(0f, 0f, 4f, 4f), Vector2.zero);

		[Fact]
		public void EffectPackShowsTheItemContents()
		{
			var root = UI(null, "Pack");
			for (int i = 0; i < 7; i++)
			{
				var row = UI(root.transform, "Row" + i);
				UI(row.transform, "Icon");
				UI(row.transform, "Amount", typeof(Text));
			}
			// Left inactive so the assertions below can see Show turn the root on and Hide turn it
			// off again.
			root.SetActive(false);
			var pack = root.AddComponent<EffectPack>();
			var item = ScriptableObject.CreateInstance<IapItem>();
			(item.Ruby, item.OneBall, item.RaiseDam, item.OneCol, item.Lightning, item.Multi, item.Undo) = (100, 1, 2, 3, 4, 5, 6);

			pack.Show(item);
			Assert.True(root.activeSelf);
			// Child 1 of each row is its Amount text; the expected strings follow the tuple order
			// above, Ruby first through Undo last, each written as "X " and the amount.
			var texts = Enumerable.Range(0, 7).Select(i => root.transform.GetChild(i).GetChild(1).GetComponent<Text>().text);
			Assert.Equal(new[] { "X 100", "X 1", "X 2", "X 3", "X 4", "X 5", "X 6" }, texts);
			pack.Hide();
			Assert.False(root.activeSelf);
		}

		[Fact]
		public void EffectRewardShowsTheTypeIcon()
		{
			var root = UI(null, "Reward");
			var image = UI(root.transform, "Icon", typeof(Image)).GetComponent<Image>();
			var amount = UI(root.transform, "Amount", typeof(Text)).GetComponent<Text>();
			root.SetActive(false);
			Sprite ruby = Icon(), multi = Icon(), undo = Icon();
			var reward = Host.Add<EffectReward>(root, ("m_Ruby", ruby), ("m_Multi", multi), ("m_Undo", undo));

			reward.Show(RewardType.Multi, 5);
			Assert.True(root.activeSelf);
			Assert.Equal(("X 5", multi), (amount.text, image.sprite));
			reward.Show(RewardType.Undo, 2);
			Assert.Equal(undo, image.sprite);
			reward.Show(RewardType.AddBall, 1); // no icon of its own
			// With no icon of its own, AddBall falls back to the ruby sprite.
			Assert.Equal(ruby, image.sprite);
			reward.Hide();
			Assert.False(root.activeSelf);
		}

		[Fact]
		public void TreasureFxFadesAndRises()
		{
			var root = UI(null, "Treasure");
			root.GetComponent<RectTransform>().anchoredPosition = new Vector2(0f, 10f);
			var image = UI(root.transform, "Icon", typeof(Image)).GetComponent<Image>();
			var amount = UI(root.transform, "Amount", typeof(Text)).GetComponent<Text>();
			var fx = root.AddComponent<TreasureFx>();
			fx.m_Lightning = Icon();
			fx.Init(1f);
			Assert.Equal((0f, 0f), (image.color.a, amount.color.a));

			fx.ShowFx(new Reward { type = RewardType.Lightning, Amount = 3 });
			Assert.Equal(("x 3", fx.m_Lightning), (amount.text, image.sprite));
			Assert.Equal((1f, 1f), (image.color.a, amount.color.a));
			// Halfway through, the fade and the rise are both partway: the rect starts at y 10 and
			// ends 20 higher after about one second.
			EngineHost.RunSeconds(0.5f);
			Assert.InRange(amount.color.a, 0.1f, 0.9f);
			Assert.InRange(fx.Rect.anchoredPosition.y, 10.5f, 29.5f);
			EngineHost.RunSeconds(0.55f);
			Assert.Equal(0f, image.color.a, 3);
			Assert.Equal(30f, fx.Rect.anchoredPosition.y, 3);

			fx.ShowFx(new Reward { type = RewardType.AddBall, Amount = 1 }); // keeps the last icon
			Assert.Equal(fx.m_Lightning, image.sprite);
			EngineHost.RunSeconds(1.05f);
			// The second show rises from 30 to 50, so each show adds 20 to the current position
			// instead of starting again from 10.
			Assert.Equal(50f, fx.Rect.anchoredPosition.y, 3);
		}

		[Fact]
		public void WarningLightsTrianglesOneByOne()
		{
			var root = UI(null, "Warning");
			var triangles = UI(root.transform, "Triangles");
			var tri = Enumerable.Range(0, 3).Select(i => UI(triangles.transform, "T" + i, typeof(RawImage)).GetComponent<RawImage>()).ToArray();
			var bg = UI(root.transform, "Bg", typeof(RawImage)).GetComponent<RawImage>();
			root.SetActive(false);
			var warning = root.AddComponent<WarningEffect>();
			var config = ScriptableObject.CreateInstance<WarningConfig>();
			warning.Init(config);
			Assert.Equal(Color.red, tri[2].color);

			// Encodes a frame as one digit per triangle (1 when its alpha is over 0.5) and the
			// background alpha in thirds, so alpha 2/3 gives ":2".
			string State() => string.Concat(tri.Select(t => t.color.a > 0.5f ? "1" : "0")) + ":" + Mathf.RoundToInt(bg.color.a * 3);
			var states = new List<string>();
			warning.StartEffect();
			Assert.True(root.activeSelf);
			for (int i = 0; i < 90; i++)
			{
				// Only changes are recorded, so states holds the sequence of distinct steps across
				// the 90 frames.
				if (states.Count == 0 || states[^1] != State()) states.Add(State());
				EngineHost.RunFrame();
			}
			// The background climbs to full with all triangles lit, then the triangles go out left
			// to right as it falls, then light again one by one as it climbs.
			Assert.Equal(new[] { "111:1", "111:2", "111:3", "011:2", "001:1", "000:0", "100:1", "110:2", "111:3" }, states.Take(9));

			warning.StopEffect();
			Assert.False(root.activeSelf);
			warning.StartEffect();
			Assert.True(root.activeSelf);
			// A restart begins again at the first step, with the background at one third.
			Assert.Equal(1f / 3f, bg.color.a, 3);
		}

		[Fact]
		public void LightButtonShineSweepsAndStopsAtTheEnd()
		{
			var root = UI(null, "Button");
			root.GetComponent<RectTransform>().sizeDelta = new Vector2(200f, 50f);
			var light = UI(root.transform, "Light").GetComponent<RectTransform>();
			light.sizeDelta = new Vector2(40f, 50f);
			var effect = root.AddComponent<LightBtnEffect>();
			effect.Init();
			effect.StartEffect();
			// The start is -(200 / 2 + 40) = -140, half the button width plus the whole light
			// width; the end checked below is the mirror, +140.
			Assert.Equal(-140f, light.anchoredPosition.x, 3);
			EngineHost.RunSeconds(1.5f);
			Assert.InRange(light.anchoredPosition.x, -139f, 139f);
			// By 3.05 s in total the sweep has wrapped round and is back near its start.
			EngineHost.RunSeconds(1.55f);
			Assert.InRange(light.anchoredPosition.x, -140f, -100f); // loops from the start
			effect.StopEffect();
			// Stopping jumps the light to the end position, where it stays while time passes.
			Assert.Equal(140f, light.anchoredPosition.x, 3);
			EngineHost.RunSeconds(0.5f);
			Assert.Equal(140f, light.anchoredPosition.x, 3);
		}

		[Fact]
		public void TestEffectFillGoesUpThenBack()
		{
			var root = UI(null, "Fill");
			var img1 = UI(root.transform, "A", typeof(Image)).GetComponent<Image>();
			var img2 = UI(root.transform, "B", typeof(Image)).GetComponent<Image>();
			root.SetActive(false);
			var effect = root.AddComponent<TestEffect>();
			(effect.img1, effect.img2) = (img1, img2);
			// Activated only after both images are assigned to the effect.
			root.SetActive(true);

			EngineHost.RunSeconds(1f);
			Assert.True(img1.fillClockwise);
			// After one second img1 fills clockwise to about a third, checked to one decimal
			// place.
			Assert.Equal(1f / 3f, img1.fillAmount, 1);
			EngineHost.RunSeconds(1f);
			Assert.False(img2.fillClockwise);
			// By two seconds img2 runs counter-clockwise and both images show the same amount.
			Assert.InRange(img2.fillAmount, 0.25f, 0.45f);
			Assert.Equal(img1.fillAmount, img2.fillAmount);
			EngineHost.RunSeconds(1.2f);
			Assert.True(img1.fillClockwise);
			Assert.InRange(img1.fillAmount, 0f, 0.1f);
		}

		class Chooser : IChooseSwipeTab
		{
			public readonly List<int> Chosen = new List<int>();
			public void ChooseTabBySwipeIndex(int index) => Chosen.Add(index);
		}

		[Fact]
		public void SwipeMenuMovesTheTabOnALongSwipeOnly()
		{
			var content = UI(null, "Content").GetComponent<RectTransform>();
			var tabs = Enumerable.Range(0, 5).Select(i => UI(content, "Tab" + i).GetComponent<RectTransform>()).ToArray();
			foreach (var (tab, i) in tabs.Select((t, i) => (t, i)))
			{
				tab.sizeDelta = new Vector2(200f, 100f);
				tab.anchoredPosition = new Vector2(i * 250f, 0f);
			}
			var lines = Enumerable.Range(0, 2).Select(i => UI(null, "Line" + i).GetComponent<RectTransform>()).ToArray();
			var bigTab = UI(null, "BigTab").GetComponent<RectTransform>();
			var menu = Host.Add<SwipeMenu>(UI(null, "Menu"), ("m_ContentPanel", content), ("m_Tabs", tabs),
				("m_Center", UI(null, "Center").GetComponent<RectTransform>()), ("m_Lines", lines));
			var bigPos = Enumerable.Range(0, 5).Select(i => new Vector2(i * 100f, 0f)).ToArray();
			var linePos = new Vector2[5, 2];
			for (int i = 0; i < 5; i++) linePos[i, 0] = linePos[i, 1] = new Vector2(0f, i * 10f);
			menu.SetBotTab(bigTab, bigPos);
			menu.SetLine(lines, linePos);
			var chooser = new Chooser();
			menu.Init(chooser);
			// Init moves the tabs from their 250 spacing to 200 apart centred on tab 2, that is x
			// = (i - 2) * 200; the lines land at -300 and -100.
			Assert.Equal(new[] { -400f, -200f, 0f, 200f, 400f }, tabs.Select(t => t.anchoredPosition.x));
			Assert.Equal((-300f, -100f), (lines[0].anchoredPosition.x, lines[1].anchoredPosition.x));

			void Swipe(float fromX, float toX)
			{
				menu.StartDrag(new PointerEventData(null) { position = new Vector2(fromX, 500f) });
				menu.StopDrag(new PointerEventData(null) { position = new Vector2(toX, 500f) });
			}
			Swipe(700f, 100f); // left, over the threshold (15 of 159 units per screen width)
			Swipe(500f, 450f); // short
			Swipe(100f, 700f); // right
			Swipe(100f, 700f);
			Swipe(100f, 700f);
			Swipe(100f, 700f); // clamped at 0
			// The menu starts on tab 2: the left swipe gives 3, the short one reports 3 again, and
			// the right swipes step to 2, 1, 0 and then stay at 0.
			Assert.Equal(new[] { 3, 3, 2, 1, 0, 0 }, chooser.Chosen);
			Assert.False(menu.IsDragging);

			menu.SetMixTabIndex(4);
			Swipe(700f, 100f); // clamped at 4
			Assert.Equal(4, chooser.Chosen[^1]);
			// After settling, the content sits at -400 for tab 4, the big tab at bigPos[4].x = 400
			// and the second line at linePos[4, 1].y = 40.
			EngineHost.RunSeconds(1.5f);
			Assert.Equal(-400f, content.anchoredPosition.x, 0);
			Assert.Equal(400f, bigTab.anchoredPosition.x, 0);
			Assert.Equal(40f, lines[1].anchoredPosition.y, 0);
		}

		[Fact]
		public void VideoRawImageDownloadsSavesAndPlaysTheClip()
		{
			string clip = Path.Combine(Application.persistentDataPath, "source.mp4");
			// Written out here and later compared byte for byte with the saved copy.
			byte[] bytes = { 0, 0, 0, 24, 102, 116, 121, 112, 1, 2, 3 };
			File.WriteAllBytes(clip, bytes);
			VideoPlayer Video(string url)
			{
				var go = new GameObject("Video");
				go.AddComponent<RectTransform>();
				go.SetActive(false);
				go.AddComponent<VideoPlayer>();
				go.AddComponent<RawImage>();
				// VideoRawImage is added last and given its URL while the object is inactive, so
				// the URL is in place when the object is activated.
				go.AddComponent<VideoRawImage>().videoURL = url;
				go.SetActive(true);
				return go.GetComponent<VideoPlayer>();
			}

			var player = Video(new Uri(clip).AbsoluteUri);
			// Waits up to 5 seconds for playback to begin.
			Assert.True(Host.RunUntil(() => player.isPlaying, 5f));
			Host.Frames(1);
			string saved = Application.persistentDataPath + "/VideoAdsEVROVIA.mp4";
			Assert.Equal(bytes, File.ReadAllBytes(saved));
			// The player ends up on the local copy, not on the source URL.
			Assert.Equal(saved, player.url);
			Assert.NotNull(player.GetComponent<RawImage>().texture);
			Assert.Same(player.texture, player.GetComponent<RawImage>().texture);

			using (var console = new ConsoleCapture())
			{
				// A URL naming no file must leave the player stopped and write an error line to
				// the console.
				var missing = Video(new Uri(clip + ".none").AbsoluteUri);
				Host.Frames(10);
				Assert.False(missing.isPlaying);
				Assert.Contains("ERROR: ", console.Text);
			}
		}
	}
}
