// The jobs from the start, with the scene host/ builds and its typed lines, then the rules they
// rest on.
using System;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using Ad;
using Bravivio;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using Object = UnityEngine.Object;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// xUnit builds a new instance for each test, so the constructor runs once per test. The tests
/// share static state such as the console writer, Pipe.MOVE_SPEED, PlayerPrefs and
/// GameManager.instance, so the assembly turns off parallel runs.
/// </summary>
public class GameTests
{
	/// <summary>
	/// Collects everything written to the console during one test, so asserts can look for logged
	/// SDK, ad and sound lines.
	/// </summary>
	StringWriter output = new StringWriter();

	public GameTests()
	{
		// Redirect before Launch so that start-up lines, such as the SDK initialisation checked in
		// the first test, land in this test's writer.
		Console.SetOut(this.output);
		// A fixed seed makes spawning and random picks repeat on every run, so the frame counts
		// and positions in the asserts hold.
		UnityEngine.Random.InitState(1);
		// Reset the static speed each time, because SpeedChange_At50 raises it to 0.6 and a later
		// test would otherwise scroll faster.
		Pipe.MOVE_SPEED = 0.5f;
		Program.Launch();
	}

	/// <summary>
	/// Read on each use instead of cached, because BackHome replaces the instance, as
	/// Replay_StartsOverAndHomeReloadsScene shows.
	/// </summary>
	GameManager Gm => GameManager.instance;

	string Printed => this.output.ToString();

	/// <summary>
	/// Feeds each command line to Program.Do in order, such as "GameManager StartGame", "wait 60",
	/// "hit" or "gem".
	/// </summary>
	void Do(params string[] lines)
	{
		foreach (string line in lines)
		{
			Program.Do(line);
		}
	}

	/// <summary>
	/// GameObject.Find returns only active objects, so this tells whether a panel or button with
	/// that name is visible now.
	/// </summary>
	static bool Shown(string name) => GameObject.Find(name) != null;

	/// <summary>
	/// Sorted by z, so index 0 is the brick with the lowest z, which is the one furthest along
	/// because bricks move toward lower z.
	/// </summary>
	static Brick[] Bricks() => Object.FindObjectsOfType<Brick>().OrderBy(b => b.transform.position.z).ToArray();

	/// <summary>
	/// A single entry such as "Bg2" means every pipe shows the same background material.
	/// </summary>
	static string[] PipeMaterials() => Object.FindObjectsOfType<Pipe>().Select(p => p.transform.Find("ChildPipe").GetComponent<Renderer>().material.name).Distinct().ToArray();

	[Fact]
	public void Launch_ShowsHomeAndTunnelInCurrentBackground()
	{
		Assert.True(Shown("HomePanel"));
		Assert.False(Shown("LeaderboardBtn") || Shown("RateBtn") || Shown("EvaluationPanel"));
		Assert.Contains("SDK: initialised", this.Printed);
		// At launch the tunnel has six pipes, 20 apart, from -20 to 80.
		Assert.Equal(new[] { -20f, 0, 20, 40, 60, 80 }, Object.FindObjectsOfType<Pipe>().Select(p => p.transform.localPosition.z));
		// The pipes are checked only after BackHome, which rebuilds the home screen with the
		// stored background.
		Utils.SetCurrBg(2);
		this.Do("GameManager BackHome");
		Assert.Equal(new[] { "Bg2" }, PipeMaterials());
		Assert.Equal(this.Gm.PipeColors[2], Camera.main.backgroundColor);
	}

	[Fact]
	public void StartGame_CarriesGemsOfLastDeath()
	{
		// StartGame shows the gems carried over in RePlayRuby as the starting gem count.
		PlayerPrefs.SetInt("RePlayRuby", 3);
		this.Do("GameManager StartGame");
		Assert.Contains("activity.showBanner(0)", this.Printed);
		Assert.Equal("3", this.Gm.rubyTxt.text);
		Assert.Equal("0", this.Gm.scoreTxt.text);
		Assert.True(Shown("PlayPanel") && !Shown("HomePanel"));
	}

	[Fact]
	public void Play_ScrollsRecyclesAndScoresEachBrickOnce()
	{
		this.Do("GameManager StartGame", "wait 110");
		// The first brick went past z -1 seven frames ago.
		Assert.Equal(1, this.Gm.Score);
		float[] z = Object.FindObjectsOfType<Pipe>().Select(p => p.transform.localPosition.z).OrderBy(v => v).ToArray();
		// Recycled pipes stay in the window: none is below -40 and there are still six.
		Assert.True(z[0] >= -40f && z.Length == 6);
		// Pairs each z with the one before it; every gap stays within 0.6 of 20, so recycling does
		// not let the spacing drift.
		Assert.All(z.Skip(1).Zip(z, (b, a) => b - a), d => Assert.InRange(d, 19.4f, 20.6f));
	}

	[Fact]
	public void Gem_TouchedAddsOne()
	{
		this.Do("GameManager StartGame");
		// Waits in steps of 20 frames until a gem exists and gives up after 30 steps; the gem
		// command then collects it.
		for (int i = 0; i < 30 && Object.FindObjectOfType<Ruby>() == null; i++)
		{
			this.Do("wait 20");
		}
		this.Do("gem");
		Assert.Equal(1, this.Gm.Ruby);
		Assert.Null(Object.FindObjectOfType<Ruby>());
	}

	[Fact]
	public void Crash_EndsRunCreditsGemsAndOffersRevive()
	{
		this.Do("GameManager StartGame");
		// Set directly, so the crash has a score to report and two gems to credit.
		this.Gm.Score = 7;
		this.Gm.Ruby = 2;
		this.Do("hit");
		Assert.Contains("activity.showChap(0)", this.Printed);
		Assert.True(Shown("GameOverPanel") && Shown("NewBest") && Shown("ContinuePanel"));
		Assert.Equal("7", this.Gm.gameOverScoreTxt.text);
		Assert.Contains("leaderboard best_score: 7", this.Printed);
		// The run's two gems are credited to the wallet at the crash.
		Assert.Equal(2, CurrencyController.GetBalance());
		// The revive offer counts down from 5.
		Assert.Equal("5", GameObject.Find("Countdown").GetComponent<Text>().text);
	}

	[Fact]
	public void Revive_ByVideoPlaysAgainWithNoSecondOffer()
	{
		this.Do("GameManager StartGame", "hit", "GameManager ResurrectionPlay");
		Assert.Contains("activity.showReward(1)", this.Printed);
		Assert.False(this.Gm.IsPlaying());
		// The video reward does not resume play at once; play is back after 30 frames.
		this.Do("wait 30");
		Assert.True(this.Gm.IsPlaying() && Shown("PlayPanel"));
		// Super status passes bricks for two seconds.
		this.Do("wait 100", "hit");
		// A second crash in the same run shows no ContinuePanel, so only one revive is offered.
		Assert.True(Shown("GameOverPanel") && !Shown("ContinuePanel"));
	}

	[Fact]
	public void Revive_ContinueClearsNearBricks_CountdownEndsRun_NoVideoGoesHome()
	{
		// ContinueGame clears nearby bricks, so every brick left is at z 30 or more.
		this.Do("GameManager StartGame", "wait 60", "GameManager ContinueGame");
		Assert.NotEmpty(Bricks());
		Assert.All(Bricks(), b => Assert.True(b.transform.localPosition.z >= 30f));
		this.Gm.Ruby = 2;
		this.Do("hit");
		// Changed after the hit, yet the game-over text shows 9, so the score is read when the
		// countdown runs out.
		this.Gm.Score = 9;
		this.Do("wait 250");
		Assert.Equal("0", GameObject.Find("Countdown").GetComponent<Text>().text);
		Assert.Equal("9", this.Gm.gameOverScoreTxt.text);
		Assert.Equal(2, CurrencyController.GetBalance());
		// With no video open, ResurrectionPlay goes home and clears the carried gems.
		AdsSystem.GetInstance().IsOpen = false;
		this.Do("GameManager ResurrectionPlay");
		Assert.True(Shown("HomePanel"));
		Assert.Equal(0, PlayerPrefs.GetInt("RePlayRuby"));
	}

	[Fact]
	public void Pause_FreezesAndResumeGoesOn()
	{
		this.Do("GameManager StartGame", "GameManager PauseGame", "wait 10");
		Assert.True(Shown("PausePanel"));
		// While paused, the first brick stays at its spawn z of 50 for all ten frames.
		Assert.Equal(50f, Bricks()[0].transform.localPosition.z);
		this.Do("GameManager ResumeGame", "wait 10");
		Assert.False(Shown("PausePanel"));
		Assert.True(Bricks()[0].transform.localPosition.z < 50f);
	}

	[Fact]
	public void Replay_StartsOverAndHomeReloadsScene()
	{
		this.Do("GameManager StartGame");
		this.Gm.Score = 3;
		this.Gm.Ruby = 4;
		this.Do("hit", "GameManager RePlayGame");
		Assert.True(this.Gm.Score == 0 && this.Gm.Ruby == 0 && Shown("PlayPanel") && !Shown("GameOverPanel"));
		this.Do("wait 80");
		Assert.True(this.Gm.IsPlaying());
		GameManager first = this.Gm;
		this.Do("GameManager BackHome");
		// A destroyed Unity object compares equal to null, so this shows that BackHome destroyed
		// the old GameManager.
		Assert.True(first == null && Shown("HomePanel"));
		Assert.Equal(0, PlayerPrefs.GetInt("RePlayRuby"));
	}

	[Fact]
	public void Shop_BuysAndSelectsBallsAndBackgrounds()
	{
		// 150 gems buy ball 9 and leave nothing, so ball 8 stays unbought, and ball 3 ends up
		// selected with no charge.
		CurrencyController.CreditBalance(150);
		this.Do("GameManager ShowShopPanel", "ShopPanel OnBallClick 9", "ShopPanel OnBallClick 8", "ShopPanel OnBallClick 3");
		Assert.Equal(0, CurrencyController.GetBalance());
		Assert.False(Utils.IsBuyedBall(8));
		Assert.True(Utils.IsBuyedBall(9) && Shown("Ball3 check") && !Shown("Ball9 check") && !Shown("Ball9 lock"));
		Assert.Equal("Ball3", this.Gm.player.GetComponent<Renderer>().material.name);
		// 100 gems buy background 2, which is applied to the pipes and camera at once.
		CurrencyController.CreditBalance(100);
		this.Do("ShopPanel OnBgClick 2");
		Assert.True(Utils.GetCurrBg() == 2 && Shown("Bg2 check") && !Shown("Bg0 check"));
		Assert.Equal(new[] { "Bg2" }, PipeMaterials());
		Assert.Equal(this.Gm.PipeColors[2], Camera.main.backgroundColor);
		// Clicking a ball already bought selects it and leaves the balance at 0.
		this.Do("ShopPanel OnBallClick 9", "GameManager HideShopPanel");
		Assert.True(Utils.GetSelectedBallIndex() == 9 && CurrencyController.GetBalance() == 0 && !Shown("ShopPanel"));
	}

	[Fact]
	public void Panels_OpenCloseAndQuit()
	{
		this.Do("GameManager ShowSettings");
		Assert.True(Shown("SettingsPanel") && Shown("RemoveAdsBtn2"));
		this.Do("GameManager HideSettings", "GameManager ShowRemoveAdsPanel");
		Assert.True(!Shown("SettingsPanel") && Shown("RemoveAdsPanel"));
		// RestorePurchase and RemoveAds each close the remove-ads panel.
		this.Do("GameManager RestorePurchase");
		Assert.False(Shown("RemoveAdsPanel"));
		this.Do("GameManager ShowRemoveAdsPanel", "GameManager RemoveAds");
		Assert.False(Shown("RemoveAdsPanel"));
		// With remove_ads set, UpdateRemoveBtns hides the remove-ads button.
		PlayerPrefs.SetInt("remove_ads", 1);
		this.Do("GameManager UpdateRemoveBtns", "GameManager Quit");
		Assert.False(Shown("RemoveAdsBtn1"));
		Assert.True(EngineHost.quit);
	}

	[Fact]
	public void AdsSystem_ShowsAdsBroadcastsVideoAndExitsOnBack()
	{
		object result = null;
		// The listener keeps the payload sent with VIDEO_INFO; ShowVideo sends SUCCEED.
		EventManager.Instance.AddEventListener("VIDEO_INFO", r => result = r);
		this.Do("AdsSystem OnBannerClick true", "AdsSystem OnBannerClick false", "AdsSystem ShowInter", "AdsSystem ShowVideo", "GameManager ShowRate");
		Assert.Equal("SUCCEED", result);
		Assert.True(Shown("EvaluationPanel"));
		this.Gm.EvaluationBtn.onClick.Invoke();
		Assert.False(Shown("EvaluationPanel"));
		Assert.All(new[] { "banner shown", "banner hidden", "interstitial", "rating" }, s => Assert.Contains("SDK: " + s, this.Printed));
		// The back key quits from the home screen.
		this.Do("back");
		Assert.True(EngineHost.quit);
	}

	[Fact]
	public void HomeButtons_PlayTheClickSound()
	{
		this.Do("MainController ShowLeaderboard", "MainController OnShare");
		// Each of the two home buttons logs the click sound once.
		Assert.Equal(2, Regex.Matches(this.Printed, "sound: click").Count);
	}

	[Fact]
	public void Brick_RotatesOnlyFromScore15()
	{
		// Below score 15, rotations stay the same across five frames.
		this.Do("GameManager StartGame", "wait 60");
		Quaternion[] before = Bricks().Select(b => b.transform.localRotation).ToArray();
		this.Do("wait 5");
		Assert.Equal(before, Bricks().Select(b => b.transform.localRotation));
		// After 40 frames at score 17, the bricks' rotations change within five frames.
		this.Gm.Score = 17;
		this.Do("wait 40");
		before = Bricks().Select(b => b.transform.localRotation).ToArray();
		this.Do("wait 5");
		Assert.NotEqual(before, Bricks().Select(b => b.transform.localRotation));
	}

	[Fact]
	public void Spawning_From50_16Apart_AtMost4InRegion()
	{
		this.Do("GameManager StartGame");
		Assert.Equal(50f, Bricks()[0].transform.localPosition.z);
		this.Do("wait 60");
		Assert.InRange(Bricks()[1].transform.localPosition.z - Bricks()[0].transform.localPosition.z, 16f, 16.5f);
		foreach (Transform child in CUtils.GetChildren(this.Gm.brickRegion))
		{
			// Object.Destroy takes effect at the end of the frame, so the old bricks are gone
			// before the wait ends.
			Object.Destroy(child.gameObject);
		}
		// Four placeholder children fill the region, so no brick spawns; after one is removed,
		// exactly one brick spawns.
		for (int i = 0; i < 4; i++)
		{
			new GameObject("filler").transform.parent = this.Gm.brickRegion;
		}
		this.Do("wait 10");
		Assert.Empty(Bricks());
		Object.Destroy(this.Gm.brickRegion.GetChild(0).gameObject);
		this.Do("wait 10");
		Assert.Single(Bricks());
	}

	[Fact]
	public void SpeedChange_At50()
	{
		this.Do("GameManager StartGame");
		this.Gm.Score = 50;
		// One frame later the score is 51 and the speed has risen from 0.5 to 0.6, checked to 4
		// decimal places.
		this.Do("wait 1");
		Assert.Equal(51, this.Gm.Score);
		Assert.Equal(0.6f, Pipe.MOVE_SPEED, 4);
	}

	[Fact]
	public void BestScore_OnlyWhenStrictlyHigher()
	{
		// A score that only ties the stored best does not count as new and leaves the best at 7.
		Utils.SetBestScore(7);
		this.Do("GameManager StartGame");
		this.Gm.Score = 7;
		this.Do("hit");
		Assert.False(Shown("NewBest"));
		Assert.Equal(7, Utils.GetBestScore());
	}

	[Fact]
	public void RandomBackground_OnlyAmongOwned()
	{
		// With random_bg on and background 3 bought, eight trips home pick only 0 and 3, and the
		// fixed seed makes both appear.
		PlayerPrefs.SetInt("random_bg", 1);
		Utils.SetBuyBg(3);
		int[] picked = new int[8];
		for (int i = 0; i < picked.Length; i++)
		{
			this.Do("GameManager BackHome");
			picked[i] = Utils.GetCurrBg();
		}
		Assert.Equal(new[] { 0, 3 }, picked.Distinct().OrderBy(i => i));
	}

	[Fact]
	public void EventManager_ListenerMayRemoveItselfWhileCalled()
	{
		int calls = 0;
		int others = 0;
		Action<object> once = null;
		// Removes itself during the first dispatch; the other listener still runs both times, so a
		// removal during a dispatch neither skips the next listener nor calls the removed one
		// again.
		once = p =>
		{
			calls++;
			EventManager.Instance.RemoveEventListener("TEST", once);
		};
		EventManager.Instance.AddEventListener("TEST", once);
		EventManager.Instance.AddEventListener("TEST", p => others++);
		EventManager.Instance.DispatchEvent("TEST", null);
		EventManager.Instance.DispatchEvent("TEST", null);
		Assert.Equal(1, calls);
		Assert.Equal(2, others);
	}
}
