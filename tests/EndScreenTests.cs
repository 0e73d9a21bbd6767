/*
 * Builds the end-of-level screen hierarchy by hand, putting children at the indexes LevelClearUI
 * and LevelFailUI read, then drives both components through Init, Show and the engine clock.
 * Screen stores the Main transform in m_Main, which Main and Label index, so Screen must run
 * before either helper. The assertions check labels, star sprites, scales and positions after set
 * amounts of simulated time. They also check that the reward panels switch once a rewarded video
 * is reported loaded.
 */
using System;
using AppodealAds.Unity.Api;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Tests
{
	// The win and lose screens on their prefab layout (children read by index in Init).
	public class EndScreenTests
	{
		/// <summary>
		/// Two distinct 8x8 sprites passed to Init as the locked and unlocked star images. Every
		/// star starts on m_Lock, so a switch to m_Unlock shows that the star was earned.
		/// </summary>
		readonly Sprite m_Lock = Sprite.Create(new Texture2D(8, 8), new Rect(0f, 0f, 8f, 8f), Vector2.zero);
		readonly Sprite m_Unlock = Sprite.Create(new Texture2D(8, 8), new Rect(0f, 0f, 8f, 8f), Vector2.zero);
		Transform m_Main;

		/// <summary>
		/// xUnit builds a new instance for each test, so every test starts from a reset host with a
		/// fresh Services object carrying ServicesManager.
		/// </summary>
		public EndScreenTests()
		{
			Host.Reset();
			Host.Child(null, "Services", typeof(ServicesManager));
		}

		/// <summary>
		/// Every node gets RectTransform as its first component type, followed by the types asked
		/// for, so each child is a UI element. With no extra types the array holds just
		/// RectTransform.
		/// </summary>
		static GameObject UI(Transform parent, string name, params Type[] components)
		{
			var all = new Type[components.Length + 1];
			all[0] = typeof(RectTransform);
			components.CopyTo(all, 1);
			return Host.Child(parent, name, all);
		}

		Transform Main(int i) => m_Main.GetChild(i);

		/// <summary>
		/// With child left at -1 the Text is read from Main(i) itself; otherwise it is read from
		/// that child of Main(i). For example, Label(6, 1) is the score's Value label.
		/// </summary>
		Text Label(int i, int child = -1) => (child < 0 ? Main(i) : Main(i).GetChild(child)).GetComponent<Text>();

		// Main children: 2 stage, 3 ruby (label 1), 4 title, 5 stars (image + particle), 6 score
		// (label 1), 7 reward (panel 1), 9 next/retry, 11 remove-ads, 12/13 loaded/not-loaded reward.
		GameObject Screen()
		{
			var root = UI(null, "Screen");
			m_Main = UI(root.transform, "Main").transform;
			// Fourteen children, C0 to C13, so that every index up to 13 resolves; only C2, the
			// stage label, carries a Text directly.
			for (int i = 0; i < 14; i++) UI(m_Main, "C" + i, i == 2 ? new[] { typeof(Text) } : new Type[0]);
			// Ruby, score and reward each get an Icon at index 0 and a Value Text at index 1.
			foreach (int i in new[] { 3, 6, 7 })
			{
				UI(Main(i), "Icon");
				UI(Main(i), "Value", typeof(Text));
			}
			// The reward value rests at y 100; the lose test expects Show to drop it to -50 and
			// tween it back here.
			Main(7).GetChild(1).GetComponent<RectTransform>().anchoredPosition = new Vector2(0f, 100f);
			for (int i = 0; i < 3; i++)
			{
				var star = UI(Main(5), "Star" + i, typeof(Image));
				star.GetComponent<Image>().sprite = m_Lock;
				Host.Child(star.transform, "Fx", typeof(ParticleSystem));
			}
			var item = ScriptableObject.CreateInstance<IapItem>();
			item.Price = 2.99f;
			// The remove-ads button's price label becomes its child 0, which both tests read as
			// "$2.99" after Init.
			Host.Add<IapNoAdsUI>(Main(11).gameObject, ("m_Item", item), ("m_Price", UI(Main(11), "Price", typeof(Text)).GetComponent<Text>()));

			UI(Main(12), "Bg");
			var button = UI(Main(12), "RewardButton");
			var shine = UI(button.transform, "Shine");
			// These sizes set the track of the light sweep; the win test expects the light's x at
			// 140 once StopAllTween completes the sweep.
			shine.GetComponent<RectTransform>().sizeDelta = new Vector2(200f, 80f);
			UI(shine.transform, "Light").GetComponent<RectTransform>().sizeDelta = new Vector2(40f, 80f);
			Host.Add<RewardGOUI>(button, ("m_RewardIcons", new Sprite[8]), ("m_Icon", UI(button.transform, "Icon", typeof(Image)).GetComponent<Image>()),
				("m_Amount", UI(button.transform, "Amount", typeof(Text)).GetComponent<Text>()), ("m_LightEffect", shine.AddComponent<LightBtnEffect>()));
			UI(Main(13), "Bg");
			// Loading is the spinner whose z rotation the win test watches.
			UI(UI(Main(13), "VideoButton").transform, "Loading");
			return root;
		}

		[Fact]
		public void WinScreenShowsScoreStarsAndWaitsForTheRewardVideo()
		{
			var clear = Screen().AddComponent<LevelClearUI>();
			// Ruby formatting already works before Init and groups thousands with commas.
			clear.UpdateRuby(12345); // before Init
			Assert.Equal("12,345", Label(3, 1).text);
			// Init fills in the price and hides the next button until the reward choice is
			// settled.
			clear.Init(m_Lock, m_Unlock);
			Assert.Equal("$2.99", Main(11).GetChild(0).GetComponent<Text>().text);
			Assert.False(Main(9).gameObject.activeSelf);

			// Stage 3, score 1000, two stars: the score label starts from 750, three quarters of
			// 1000, and only the first star is unlocked at once.
			clear.Show(3, 1000, 2);
			Assert.Equal("3", Label(2).text);
			Assert.Equal("750", Label(6, 1).text);
			Image Star(int i) => Main(5).GetChild(i).GetComponent<Image>();
			Assert.Equal((m_Unlock, m_Lock), (Star(0).sprite, Star(1).sprite));
			Assert.True(Main(13).gameObject.activeSelf);
			Assert.False(Main(12).gameObject.activeSelf);

			// A quarter second in, the count is between 751 and 999 and star two is still locked.
			// By 0.75 s the count reaches 1000 and star two is unlocked, while star three stays
			// locked.
			EngineHost.RunSeconds(0.25f);
			Assert.InRange(int.Parse(Label(6, 1).text), 751, 999);
			Assert.Equal(m_Lock, Star(1).sprite);
			EngineHost.RunSeconds(0.5f);
			Assert.Equal("1000", Label(6, 1).text);
			Assert.Equal((m_Unlock, m_Lock), (Star(1).sprite, Star(2).sprite));
			Assert.Equal(Vector3.one, Main(4).localScale);
			Assert.Equal(100f, Main(7).GetChild(1).GetComponent<RectTransform>().anchoredPosition.y, 3);
			Assert.NotEqual(0f, Main(13).GetChild(1).GetChild(0).eulerAngles.z); // loading spinner turns

			EngineHost.RunSeconds(2f);
			Assert.True(Main(13).gameObject.activeSelf); // still no video
			// The video flag is set after two idle seconds; within 1.1 s of that, the loaded panel
			// replaces the waiting one.
			Appodeal.StandInRewardLoaded = true;
			EngineHost.RunSeconds(1.1f);
			Assert.True(Main(12).gameObject.activeSelf);
			Assert.False(Main(13).gameObject.activeSelf);

			clear.AfterShowRewardGO();
			Assert.False(Main(12).gameObject.activeSelf || Main(13).gameObject.activeSelf);
			Assert.True(Main(9).gameObject.activeSelf);

			var button = Main(12).GetChild(1);
			// Stopping freezes the button's pulse at its current scale and jumps the shine to its
			// end.
			clear.StopAllTween();
			Vector3 scale = button.localScale;
			EngineHost.RunSeconds(0.3f);
			Assert.Equal(scale, button.localScale);
			Assert.Equal(140f, button.GetChild(0).GetChild(0).GetComponent<RectTransform>().anchoredPosition.x, 3); // shine completed

			// The trailing true shows final values at once, with no count-up: score 500 and the
			// third star.
			clear.Show(4, 500, 3, true);
			Assert.Equal(("4", "500"), (Label(2).text, Label(6, 1).text));
			Assert.Equal(m_Unlock, Star(2).sprite);
			Assert.False(Main(9).gameObject.activeSelf);
			Assert.True(Main(12).gameObject.activeSelf); // video already loaded
		}

		[Fact]
		public void LoseScreenShowsScoreAndStopsItsTweens()
		{
			var fail = Screen().AddComponent<LevelFailUI>();
			fail.Init();
			fail.UpdateRuby(1000000);
			Assert.Equal("1,000,000", Label(3, 1).text);
			Assert.Equal("$2.99", Main(11).GetChild(0).GetComponent<Text>().text);

			var reward = Main(7).GetChild(1).GetComponent<RectTransform>();
			// Score 400 starts at 300 with the title at scale zero and the reward dropped to -50;
			// 0.6 s brings all three to their final values.
			fail.Show(2, 400);
			Assert.Equal(("2", "300"), (Label(2).text, Label(6, 1).text));
			Assert.Equal(Vector3.zero, Main(4).localScale);
			Assert.Equal(-50f, reward.anchoredPosition.y, 3);
			EngineHost.RunSeconds(0.6f);
			Assert.Equal("400", Label(6, 1).text);
			Assert.Equal(Vector3.one, Main(4).localScale);
			Assert.Equal(100f, reward.anchoredPosition.y, 3);

			// With true the score is shown at once and the title is already at full scale.
			fail.Show(2, 80, true);
			Assert.Equal("80", Label(6, 1).text);
			Assert.Equal(Vector3.one, Main(4).localScale);
			EngineHost.RunSeconds(0.6f);

			fail.Show(5, 40);
			EngineHost.RunSeconds(0.1f);
			// Stopping 0.1 s into a new Show freezes the reward and title mid-tween, short of
			// their end values.
			fail.StopAllTween();
			float y = reward.anchoredPosition.y;
			Vector3 title = Main(4).localScale;
			EngineHost.RunSeconds(0.5f);
			Assert.Equal(y, reward.anchoredPosition.y);
			Assert.Equal(title, Main(4).localScale);
			Assert.True(y < 100f);
		}
	}
}
