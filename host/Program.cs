// The start: it does Unity's part. It builds scene 0 as the scene file would and loads it, then
// turns typed lines into taps, frames, touches and key presses, and prints what the screen shows.
using System;
using System.Collections.Generic;
using System.Linq;
using Ad;
using Bravivio;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Object = UnityEngine.Object;

public static class Program
{
	// Panels, buttons and images whose visibility the printout reports.
	static List<GameObject> shown = new List<GameObject>();

	public static void Main()
	{
		Program.Launch();
		Program.Print();
		string line;
		while (!EngineHost.quit && (line = Console.ReadLine()) != null)
		{
			Console.WriteLine("> " + line);
			Program.Do(line);
			Program.Print();
		}
	}

	public static void Launch()
	{
		EngineHost.Reset();
		EngineHost.RegisterScene(0, Program.Build);
		SceneManager.LoadScene(0);
		EngineHost.Frame();
	}

	// OBJECT METHOD [ARGUMENT] taps, wait N, hit, gem, back.
	public static void Do(string line)
	{
		string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
		if (words.Length == 0)
		{
			return;
		}
		if (words[0] == "wait")
		{
			for (int i = 0; i < int.Parse(words[1]); i++)
			{
				EngineHost.Frame();
			}
			return;
		}
		if (words[0] == "hit" || words[0] == "gem")
		{
			MonoBehaviour target = Object.FindObjectsOfType<MonoBehaviour>().Where(b => (words[0] == "hit" ? b is Brick : b is Ruby) && b.transform.position.z > -1f).OrderBy(b => b.transform.position.z).FirstOrDefault();
			if (target != null)
			{
				GameManager.instance.player.gameObject.SendMessage("OnTriggerEnter", target.GetComponent<Collider>());
			}
		}
		else if (words[0] == "back")
		{
			EngineHost.PressKey(KeyCode.Escape);
		}
		else if (words.Length > 1 && GameObject.Find(words[0]) is GameObject tapped)
		{
			object argument = null;
			if (words.Length > 2)
			{
				argument = int.TryParse(words[2], out int n) ? n : bool.TryParse(words[2], out bool b) ? b : words[2];
			}
			tapped.SendMessage(words[1], argument);
		}
		else
		{
			Console.WriteLine("nothing to tap: " + line);
		}
		EngineHost.Frame();
	}

	public static void Print()
	{
		Console.WriteLine("  shown: " + string.Join(", ", Program.shown.Where(g => g.activeInHierarchy).Select(g => g.name)));
		Console.WriteLine("  texts: " + string.Join(", ", Object.FindObjectsOfType<Text>().Select(t => t.gameObject.name + " " + t.text)));
		Console.WriteLine("  track: " + string.Join(", ", Object.FindObjectsOfType<MonoBehaviour>().Where(b => b is Brick || b is Ruby).OrderBy(b => b.transform.position.z).Select(b => (b is Brick ? "brick " : "gem ") + b.transform.position.z.ToString("F1"))));
		Console.WriteLine("  pipes: " + string.Join(", ", Object.FindObjectsOfType<Pipe>().Select(p => p.transform.Find("ChildPipe").GetComponent<Renderer>().material.name).Distinct()) + ", camera " + Camera.main.backgroundColor + ", gem balance " + CurrencyController.GetBalance());
	}

	static void Build()
	{
		Program.shown.Clear();
		Program.New("Main Camera").AddComponent<Camera>();
		Program.New("AdsSystem").AddComponent<AdsSystem>();
		GameObject sound = Program.New("Sound");
		Sound clips = sound.AddComponent<Sound>();
		clips.audioSource = sound.AddComponent<AudioSource>();
		clips.buttonClips = new[] { new AudioClip { name = "click" } };
		clips.otherClips = new[] { new AudioClip { name = "scored" }, new AudioClip { name = "collect" } };
		Program.New("GPGSController").AddComponent<GPGSController>();
		Program.New("MainController").AddComponent<MainController>();
		GameManager gm = Program.New("GameManager").AddComponent<GameManager>();

		Transform canvas = Program.New("Canvas").transform;
		gm.homePanel = Program.Shown("HomePanel", canvas, true);
		gm.playPanel = Program.Shown("PlayPanel", canvas);
		gm.gameoverPanel = Program.Shown("GameOverPanel", canvas);
		gm.settingsPanel = Program.Shown("SettingsPanel", canvas);
		gm.pausePanel = Program.Shown("PausePanel", canvas);
		gm.continuePanel = Program.Shown("ContinuePanel", canvas);
		gm.removeAdsPanel = Program.Shown("RemoveAdsPanel", canvas);
		gm.EvaluationPanel = Program.Shown("EvaluationPanel", canvas);
		gm.newBest = Program.Shown("NewBest", gm.gameoverPanel.transform, true);
		gm.removeAds1 = Program.Shown("RemoveAdsBtn1", gm.homePanel.transform, true);
		gm.removeAds2 = Program.Shown("RemoveAdsBtn2", gm.settingsPanel.transform, true);
		gm.leaderboardBtn = Program.Shown("LeaderboardBtn", gm.homePanel.transform, true);
		gm.rateBtn = Program.Shown("RateBtn", gm.homePanel.transform, true);
		gm.EvaluationBtn = Program.New("EvaluationBtn", gm.EvaluationPanel.transform).AddComponent<Button>();
		gm.CloseBtn = Program.New("CloseBtn", gm.EvaluationPanel.transform).AddComponent<Button>();
		gm.scoreTxt = Program.New("Score", gm.playPanel.transform).AddComponent<Text>();
		gm.rubyTxt = Program.New("Gems", gm.playPanel.transform).AddComponent<Text>();
		gm.gameOverScoreTxt = Program.New("GameOverScore", gm.gameoverPanel.transform).AddComponent<Text>();
		gm.gameOverBestTxt = Program.New("GameOverBest", gm.gameoverPanel.transform).AddComponent<Text>();
		GameObject countdown = Program.New("Countdown", gm.continuePanel.transform);
		countdown.AddComponent<Text>();
		gm.continueTimer = gm.tt = countdown.AddComponent<TimerText>();

		GameObject shop = Program.Shown("ShopPanel", canvas);
		gm.shopPanel = shop.AddComponent<ShopPanel>();
		gm.shopPanel.ballItems = new BallItem[10];
		for (int i = 0; i < gm.shopPanel.ballItems.Length; i++)
		{
			BallItem ball = Program.New("Ball" + i, shop.transform).AddComponent<BallItem>();
			ball.ballIndex = i;
			ball.checkImg = Program.Shown("Ball" + i + " check", ball.transform, true);
			ball.lockImg = Program.Shown("Ball" + i + " lock", ball.transform, true);
			ball.price = Program.New("Ball" + i + " price", ball.transform);
			gm.shopPanel.ballItems[i] = ball;
		}
		gm.shopPanel.bgItems = new BGItem[Utils.GetBgCount()];
		for (int i = 0; i < gm.shopPanel.bgItems.Length; i++)
		{
			BGItem bg = Program.New("Bg" + i, shop.transform).AddComponent<BGItem>();
			bg.BgIndex = i;
			bg.checkImg = Program.Shown("Bg" + i + " check", bg.transform, true);
			bg.lockImg = Program.Shown("Bg" + i + " lock", bg.transform, true);
			gm.shopPanel.bgItems[i] = bg;
		}

		// Prefabs wait under an inactive holder, as assets do.
		Transform prefabs = Program.New("Prefabs").transform;
		prefabs.gameObject.SetActive(false);
		gm.pipe1 = Program.PipePrefab("Pipe1", prefabs);
		gm.pipe2 = Program.PipePrefab("Pipe2", prefabs);
		gm.brickPrefabs = new[] { Program.BrickPrefab("Brick", prefabs, false), Program.BrickPrefab("BrickTwoWay", prefabs, true) };
		GameObject gem = Program.New("Gem", prefabs);
		gem.AddComponent<Collider>();
		gm.rubyPrefab = gem.AddComponent<Ruby>();
		gm.pipeRegion = Program.New("PipeRegion").transform;
		gm.brickRegion = Program.New("BrickRegion").transform;
		gm.PipeMaterials = Program.Materials("Bg", Utils.GetBgCount());
		gm.PipeColors = Enumerable.Range(0, Utils.GetBgCount()).Select(i => new Color(0.2f * i, 0.1f, 0.3f)).ToArray();

		GameObject player = Program.New("Player");
		player.AddComponent<Collider>();
		player.AddComponent<Renderer>();
		gm.player = player.AddComponent<Player>();
		gm.player.ballMaterials = Program.Materials("Ball", gm.shopPanel.ballItems.Length);
	}

	static GameObject New(string name, Transform parent = null)
	{
		GameObject g = new GameObject(name);
		g.transform.parent = parent;
		return g;
	}

	static GameObject Shown(string name, Transform parent, bool active = false)
	{
		GameObject g = Program.New(name, parent);
		g.SetActive(active);
		Program.shown.Add(g);
		return g;
	}

	static Pipe PipePrefab(string name, Transform parent)
	{
		GameObject pipe = Program.New(name, parent);
		Program.New("ChildPipe", pipe.transform).AddComponent<Renderer>();
		return pipe.AddComponent<Pipe>();
	}

	static Brick BrickPrefab(string name, Transform parent, bool noOneWay)
	{
		GameObject go = Program.New(name, parent);
		go.AddComponent<Collider>();
		Brick brick = go.AddComponent<Brick>();
		brick.noOneWay = noOneWay;
		brick.materials = Program.Materials("Brick", 6);
		brick.renderers = new[] { Program.New("Left", go.transform).AddComponent<Renderer>(), Program.New("Right", go.transform).AddComponent<Renderer>() };
		return brick;
	}

	static Material[] Materials(string name, int count)
	{
		return Enumerable.Range(0, count).Select(i => new Material { name = name + i }).ToArray();
	}
}
