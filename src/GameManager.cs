/*
 * Runs one game session. It holds a READY, PLAYING or PAUSED state, and while playing it scrolls a
 * recycled ring of pipes and spawns bricks and gems in FixedUpdate. Score and Ruby setters refresh
 * their UI text, and Brick reads the static instance to check the score and playing state. On
 * death it saves gems to PlayerPrefs, shows the game over panel and offers a continue. That offer
 * is gated by the ResurrectionCount PlayerPrefs value, AdsSystem flags and rewarded video calls
 * made straight to the Android activity. Revival comes back through VideoComplete or give, which
 * set ResurrectionCount to 4 so no second offer appears.
 */
using System.Collections.Generic;
using UnityEngine;
using System;
using UnityEngine.UI;
using Bravivio;
using Ad;

public class GameManager : MonoBehaviour
{
	public enum GameState
	{
		READY,
		PLAYING,
		PAUSED
	}

	private GameManager.GameState gameState;

	public GameObject homePanel;

	public GameObject playPanel;

	public GameObject gameoverPanel;

	public GameObject settingsPanel;

	public GameObject pausePanel;

	public GameObject continuePanel;

	public GameObject removeAdsPanel;

	public ShopPanel shopPanel;

	public GameObject newBest;

	public GameObject removeAds1;

	public GameObject removeAds2;

	public GameObject leaderboardBtn;

	public GameObject rateBtn;

	public GameObject EvaluationPanel;

	public Button EvaluationBtn;
	public Button CloseBtn;

	public Pipe pipe1;

	public Pipe pipe2;

	public Material [] PipeMaterials;
	public Color [] PipeColors;

	private Material CurrPipeMat;

	private Pipe lastPipe;

	private List<Pipe> pipes = new List<Pipe>();

	public Brick[] brickPrefabs;

	public Ruby rubyPrefab;

	private int colorIndex;

	private static readonly int NUM_COLOR = 6;

	public TimerText continueTimer;

	public Transform pipeRegion;

	public Transform brickRegion;

	public Player player;

	public Text scoreTxt;

	public Text rubyTxt;

	public Text gameOverScoreTxt;

	public Text gameOverBestTxt;

	private int score;

	private int ruby;

    private bool rewarded;
	private bool secondChance;

	/// <summary>
	/// Assigned in Awake, so other components must not read it before this object wakes.
	/// </summary>
	public static GameManager instance;
	/// <summary>
	/// Static, so this death counter keeps counting across scene reloads. ShowRate and the video
	/// paths lower it on failures.
	/// </summary>
	public static int COUNT = 0;
	/// <summary>
	/// Setting this writes to scoreTxt, so scoreTxt must be assigned first.
	/// </summary>
	public int Score
	{
		get
		{
			return this.score;
		}
		set
		{
			this.score = value;
			this.scoreTxt.text = this.score.ToString();
		}
	}

	public int Ruby
	{
		get
		{
			return this.ruby;
		}
		set
		{
			this.ruby = value;
			this.rubyTxt.text = this.ruby.ToString();
		}
	}

    private bool ResurrectionVideo;
    /// <summary>
    /// Gems already credited to CurrencyController in this run. GameOver credits only the amount
    /// above it.
    /// </summary>
    private int creditedRuby;
    private bool InterFlag;
    public bool isShowInter = false;
    public TimerText tt;
    private void Awake()
	{
		GameManager.instance = this;
	}

	public void ShowSettings()
	{
		Sound.instance.PlayButton(Sound.Button.Default);
		this.settingsPanel.SetActive(true);
	}

	public void HideSettings()
	{
		Sound.instance.PlayButton(Sound.Button.Default);
		this.settingsPanel.SetActive(false);
	}

	/// <summary>
	/// In random mode, one owned background is picked at random. At least one must be owned, or
	/// indexing the empty list throws. The chosen index is then stored as both selected and
	/// current, and drives the pipe material and camera colour.
	/// </summary>
	public void Start()
	{
		this.EvaluationPanel.SetActive(false);
		this.leaderboardBtn.SetActive(false);
		this.rateBtn.SetActive(false);
		int bg = Utils.GetCurrBg();
		if(Utils.IsRandomBG())
		{
			List<int> ownedBgIndexes = new List<int>();
			for (int i = 0; i < Utils.GetBgCount(); i++)
			{
				if (Utils.IsBuyBg(i))
				{
					ownedBgIndexes.Add(i);
				}
			}
			bg = ownedBgIndexes[UnityEngine.Random.Range(0, ownedBgIndexes.Count)];
		}
		Utils.SetSelectedBgIndex(bg);
        Utils.SetCurrBg(bg);
		CurrPipeMat = PipeMaterials [bg];
		Camera.main.backgroundColor = PipeColors [bg];
		// Subscribing here makes a countdown that runs out on the continue panel end the game
		// through OnTimeUp.
		this.continueTimer.onCountDownComplete += this.OnTimeUp;
		this.SpawnPipes();
		this.SetPipeMaterial(0);
		this.EvaluationBtn.onClick.AddListener(delegate() {
			this.ShowEvaluationBtn();
		});
		this.CloseBtn.onClick.AddListener(delegate() {
			this.CloseEvaluation();
		});
	}

	public void OnTimeUp()
	{
		this.GameOver(true);
	}

	public void UpdateRemoveBtns()
	{
		this.removeAds1.SetActive(!CUtils.IsAdsRemoved());
		this.removeAds2.SetActive(!CUtils.IsAdsRemoved());
	}

	/// <summary>
	/// Six pipes alternate between the two prefabs at z of -20, 0, 20 and so on up to 80. The last
	/// pipe, at 80, becomes the anchor that FixedUpdate recycles pipes behind.
	/// </summary>
	private void SpawnPipes()
	{
		for (int i = 0; i < 6; i++)
		{
			this.SpawnAPipe(i);
		}
		this.lastPipe = this.pipes[this.pipes.Count - 1];
	}

	/// <summary>
	/// Gems saved by OnPlayerBreak survive the scene reload through RePlayRuby and are restored
	/// here. creditedRuby starts at that amount so only gems earned after this point are credited.
	/// </summary>
	public void StartGame()
	{
		AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
		AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity");
		jo.Call<string>("showBanner", new object[] { 0 });
		this.Ruby = PlayerPrefs.GetInt("RePlayRuby");
		this.creditedRuby = this.ruby;
		this.Score = 0;

        this.rewarded = false;
		this.secondChance = false;
		this.gameState = GameManager.GameState.PLAYING;
		this.homePanel.SetActive(false);
		this.playPanel.SetActive(true);
		this.colorIndex = UnityEngine.Random.Range(0, NUM_COLOR);

		PlayerPrefs.SetInt("ResurrectionCount", 1);
	}

	public void PauseGame()
	{
		AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
		AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity");
		jo.Call<string>("showBanner", new object[] { 0 });
		Sound.instance.PlayButton(Sound.Button.Default);
		this.gameState = GameManager.GameState.PAUSED;
		this.pausePanel.SetActive(true);
	}

	public void ResumeGame()
	{
		Sound.instance.PlayButton(Sound.Button.Default);
		this.gameState = GameManager.GameState.PLAYING;
		this.pausePanel.SetActive(false);
	}

	/// <summary>
	/// Clears bricks closer than local z 30 so the revived player is not hit at once. Play resumes
	/// after a 0.5 s delay.
	/// </summary>
	public void ContinueGame()
	{
		foreach (Transform child in CUtils.GetChildren(this.brickRegion))
		{
			if (child.localPosition.z < 30f)
			{
				UnityEngine.Object.Destroy(child.gameObject);
			}
		}
		this.player.gameObject.SetActive(true);
		Timer.Schedule(this, 0.5f, delegate
		{
			this.gameState = GameManager.GameState.PLAYING;
		});
	}

	/// <summary>
	/// Zeroes the carried gems before reloading scene 0, so the next StartGame begins with none.
	/// </summary>
	public void BackHome()
	{
		PlayerPrefs.SetInt("RePlayRuby", 0);
		Sound.instance.PlayButton(Sound.Button.Default);
		CUtils.LoadScene(0, false);
	}

	/// <summary>
	/// Gems are zeroed without being saved, and play resumes after a 1.5 s delay.
	/// </summary>
	public void RePlayGame()
	{
		AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
		AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity");
		jo.Call<string>("showBanner", new object[] { 0 });
		this.Ruby = 0;
		this.creditedRuby = 0;
		this.player.SuperStatus();
		this.gameoverPanel.SetActive(false);
		this.continuePanel.SetActive(false);
		this.playPanel.SetActive(true);
		this.player.gameObject.SetActive(true);
		this.Score = 0;
		Timer.Schedule(this, 1.5f, delegate
		{
			this.gameState = GameManager.GameState.PLAYING;
		});
	}

	public void GameOver(bool showAds = true)
	{
		this.gameState = GameManager.GameState.PAUSED;
		this.gameoverPanel.SetActive (true);
		// The continue offer needs ResurrectionCount below 2, ads open, no interstitial flagged as
		// showing, and a video available. Any revival sets the count to 4, which closes the offer
		// for the rest of the run.
		if (PlayerPrefs.GetInt("ResurrectionCount", 1) < 2)
		{
			if (AdsSystem.GetInstance().IsOpen && !isShowInter)
			{
				this.continuePanel.SetActive(AdsSystem.GetInstance().IsVideoFlag);
			}
			else
			{
				this.continuePanel.SetActive(false);
			}
		}
		else
		{
			this.continuePanel.SetActive(false);
		}
		this.playPanel.SetActive (false);
		this.gameOverScoreTxt.text = this.score.ToString ();
		int bestScore = Utils.GetBestScore();
		this.newBest.SetActive(score > bestScore);
		if(score > bestScore)
		{
			Utils.SetBestScore(score);
		}
		GPGSController.instance.ReportScore(Utils.GetBestScore());
		// Only gems not yet credited are added, so a second game over in the same run adds none twice.
		CurrencyController.CreditBalance(this.ruby - this.creditedRuby);
		this.creditedRuby = this.ruby;
		this.gameOverBestTxt.text = "最高分 " + Bravivio.Utils.GetBestScore();
	}

    /// <summary>
    /// If a video is available, it stops the continue timer and asks the Android activity for a
    /// reward. Otherwise the first call resets ResurrectionCount to 1 and goes home. A later call
    /// sets it to 4 instead, then also goes home.
    /// </summary>
    public void ResurrectionPlay()
    {
		if (Ad.AdsSystem.GetInstance().IsVideoFlag)
        {
			Debug.Log("111");
			tt.Stop ();
			Debug.Log("gddqq------:" + gameObject.name);
			AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
			AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity");
			jo.Call<string>("showReward", new object[] { 1 });
        }
        else
        {
			if (!ResurrectionVideo)
			{
				Debug.Log("222");
				this.continuePanel.SetActive(false);
				PlayerPrefs.SetInt ("ResurrectionCount", 1);
				ResurrectionVideo = true;
				BackHome();
			}
            else
            {
				Debug.Log("333");
				PlayerPrefs.SetInt("ResurrectionCount", 4);
                this.continuePanel.SetActive(false);
                BackHome();
            }
        }
    }

	public void ShowRemoveAdsPanel()
	{
		this.removeAdsPanel.SetActive(true);
	}

	public void RestorePurchase()
	{
		this.removeAdsPanel.SetActive(false);
		Sound.instance.PlayButton(Sound.Button.Default);
	}

	public void RemoveAds()
	{
		this.removeAdsPanel.SetActive(false);
		Sound.instance.PlayButton(Sound.Button.Default);
	}

	/// <summary>
	/// Saves the current gems before ending the game, because BackHome or a scene reload would
	/// otherwise lose them.
	/// </summary>
	public void OnPlayerBreak()
	{
		PlayerPrefs.SetInt("RePlayRuby", this.Ruby);
        COUNT++;
        Debug.Log("死亡次数： " + COUNT);
        if (Ad.AdsSystem.GetInstance().IsOpen)
		{
			AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
			AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity");
			jo.Call<string>("showChap", new object[] { 0 });
		}
		this.GameOver(true);
	}

	/// <summary>
	/// -1 means no rating failure has been logged yet; it becomes 1 after the first one.
	/// </summary>
	private int RateFlag = -1;

	private void ShowRate()
	{
		if(!AdsSystem.GetInstance().IsOpen)
		{
			return;
		}
		if (AdsSystem.GetInstance().IsRateFlag)
		{
			this.EvaluationPanel.SetActive(true);
		}
		else
		{
			if (RateFlag == -1)
			{
				Ad.AdsSystem.GetInstance().ADLog("第一次调用评价失败");
				RateFlag = 1;
				COUNT--;
			}
			else
			{
				Ad.AdsSystem.GetInstance().ADLog("第两次调用评价失败");
			}
			this.EvaluationPanel.SetActive(false);
		}
    }

    private void ShowInter()
	{
		if (AdsSystem.GetInstance().IsInterFlag)
		{
			Ad.AdsSystem.GetInstance().ShowInter();
		}
	}

    private bool VideoFlag;

	/// <summary>
	/// A failed first attempt only marks VideoFlag and lowers COUNT. A second failure shows an
	/// interstitial and goes home, if an interstitial is available.
	/// </summary>
	private void ShowVideo()
	{
		if (Ad.AdsSystem.GetInstance().IsVideoFlag)
		{
			VideoFlag = false;
			EventManager.Instance.AddEventListener("VIDEO_INFO", GameOverVideo);
			Ad.AdsSystem.GetInstance().ShowVideo();
		}
		else
		{
			if (!VideoFlag)
			{
				VideoFlag = true;
				COUNT--;
				Debug.Log("视频失败" + COUNT);
			}
			else
			{
                if (Ad.AdsSystem.GetInstance().IsInterFlag)
                {
                    Ad.AdsSystem.GetInstance().ShowInter();
                    this.BackHome();
                }
			}
		}
	}

	/// <summary>
	/// Removes itself on the first callback, so each ShowVideo call handles exactly one result.
	/// </summary>
	private void GameOverVideo(object param)
	{
		EventManager.Instance.RemoveEventListener("VIDEO_INFO", GameOverVideo);
		string str = param.ToString();
		if(str != null )
		{
			if(str == "SUCCEED")
			{
			}
			else if(str == "FAILURE")
			{
				VideoFlag = true;
				COUNT--;
			}
		}
	}

	/// <summary>
	/// A success while ResurrectionCount is at most 2 revives the player and locks further
	/// continues by setting the count to 4. A failure resets the count to 1 and restarts the timer
	/// so the offer stays open.
	/// </summary>
	private void VideoComplete(object param)
	{
		EventManager.Instance.RemoveEventListener("VIDEO_INFO", VideoComplete);
		string str = param.ToString();
		if (str != null)
		{
			if (str == "SUCCEED")
			{
				if (PlayerPrefs.GetInt("ResurrectionCount", 1) <= 2)
				{
					PlayerPrefs.SetInt("ResurrectionCount", 4);
					this.player.SuperStatus();
					this.continuePanel.SetActive(false);
					this.gameoverPanel.SetActive(false);
					this.playPanel.SetActive(true);
					Timer.Schedule(this, 0.5f, delegate
						{
							this.gameState = GameManager.GameState.PLAYING;
						});
				}
				else
				{
					this.continuePanel.SetActive(false);
				}
			} else if (str == "FAILURE") {
				PlayerPrefs.SetInt("ResurrectionCount", 1);
				this.tt.ReStart();
			}
		}
	}

    public void ShowShopPanel()
	{
		this.shopPanel.gameObject.SetActive(true);
	}

	public void HideShopPanel()
	{
		this.shopPanel.gameObject.SetActive(false);
	}

	public void ShowContinuePanel()
	{
		this.gameState = GameManager.GameState.PAUSED;
		this.continuePanel.SetActive(true);
		this.continueTimer.Run();
	}

	/// <summary>
	/// Also requires the player to be active, so pipes and bricks freeze while the player object is
	/// hidden.
	/// </summary>
	public bool IsPlaying()
	{
		return this.gameState == GameManager.GameState.PLAYING && this.player.gameObject.activeSelf;
	}

	/// <summary>
	/// Reapplies the current background's material and camera colour from stored settings.
	/// </summary>
	public void SetPipeMaterial(int _index)
	{
		_index = Mathf.Clamp (_index, 0, this.PipeMaterials.Length - 1);
		this.CurrPipeMat = this.PipeMaterials [Utils.GetCurrBg()];
		Camera.main.backgroundColor = this.PipeColors [Utils.GetCurrBg ()];
	}

	private void SpawnAPipe(int index)
	{
		// Even indexes use pipe1 and odd ones use pipe2, spaced 20 units apart.
		Pipe pipe = UnityEngine.Object.Instantiate<Pipe>((index % 2 == 0) ? this.pipe1 : this.pipe2, this.pipeRegion);
		pipe.transform.localPosition = new Vector3(0f, 0f, index * 20 - 20);
		pipe.transform.Find("ChildPipe").GetComponent<Renderer>().material = this.CurrPipeMat;
		this.pipes.Add(pipe);
	}

	private int colorBrickCount;
	private double lastSpawnTime;
	private void SpawnABrick()
	{
		int index = UnityEngine.Random.Range(0, this.brickPrefabs.Length);
		Brick brick = UnityEngine.Object.Instantiate<Brick>(this.brickPrefabs[index], this.brickRegion);
		brick.colorIndex = this.colorIndex;
		brick.onPassed = this.OnScored;
		// The first brick goes to z 50, and each later one 16 units past the previous brick.
		brick.transform.localPosition = new Vector3(0f, 0f, (this.lastBrick == null) ? 50f : (this.lastBrick.transform.localPosition.z + 16f));
		brick.transform.localScale = Vector3.one * 1.2f;
		iTween.ScaleTo(brick.gameObject, Vector3.one, 0.5f);
		this.lastBrick = brick;
		// Range(0, 4) returns 0 to 3, so about one brick in four gets a gem, placed 8 units past
		// it and 1.6 units down.
		if (UnityEngine.Random.Range(0, 4) == 1)
		{
			Ruby ruby = UnityEngine.Object.Instantiate<Ruby>(this.rubyPrefab, this.brickRegion);
			ruby.transform.localPosition = new Vector3(0f, -1.6f, this.lastBrick.transform.localPosition.z + 8f);
		}
	}
	
	private void OnScored()
	{
		Sound.instance.Play(Sound.Others.Scored, 1f);
		this.Score++;
	}

	public void OnCollectRuby()
	{
		Sound.instance.Play(Sound.Others.Collect, 1f);
		this.Ruby++;
	}

	private Brick lastBrick;

	private void FixedUpdate()
	{
		if (this.IsPlaying())
		{
			foreach (Pipe p in this.pipes)
			{
				p.transform.MoveLocalZ(-Pipe.MOVE_SPEED);
				if (p.transform.localPosition.z < -40f)
				{
					// A pipe that falls behind -40 is moved 20 units past the current last pipe,
					// less one step of movement. It then becomes the new last pipe, so the ring
					// keeps extending.
					p.transform.localPosition = this.lastPipe.transform.localPosition + new Vector3(0f, 0f, 20f - Pipe.MOVE_SPEED);
					this.lastPipe = p;
				}
			}
			float nextBrickZ = (this.lastBrick != null) ? (this.lastBrick.transform.localPosition.z + 16f) : 0f;
			// Gems also count as children of brickRegion. A new brick needs fewer than 4 children,
			// a next position under 40, and more than 100 ms since the last spawn.
			if (this.brickRegion.childCount < 4 && nextBrickZ < 40f)
			{
				if (CUtils.GetCurrentTimeInMills() - lastSpawnTime > 100)
				{
					// After 10 bricks of one colour, a new colour is drawn for the following ones.
					if (colorBrickCount == 10)
					{
						colorBrickCount = 0;
						this.colorIndex = UnityEngine.Random.Range(0, NUM_COLOR);
					}
					this.SpawnABrick();
					lastSpawnTime = CUtils.GetCurrentTimeInMills();
					colorBrickCount++;
				}
			}
			this.SpeedChange();
		}
	}

	//游戏过程中改变速度
	private void SpeedChange()
	{
		// At a nonzero multiple of 50, the score is pushed up by one so the next step does not
		// match again, and pipe speed rises by 0.1. For example, score 50 becomes 51. MOVE_SPEED
		// is static, so the increase persists for as long as it is not reset.
		if (instance.Score != 0 && instance.Score % 50 == 0)
		{
            instance.Score++;
			Pipe.MOVE_SPEED += 0.1f;
		}
	}

	public void HandleRewardBasedVideoClosed(object sender, EventArgs args)
	{
		if (!this.rewarded)
		{
			this.GameOver(false);
		}
	}

	/// <summary>
	/// Reapplies the current background to every existing pipe's ChildPipe renderer and to the
	/// camera colour.
	/// </summary>
	public void UpdateBgMaterial()
	{
		int bgIndex = Utils.GetCurrBg();
		this.CurrPipeMat = this.PipeMaterials [bgIndex];
		Camera.main.backgroundColor = this.PipeColors [Utils.GetCurrBg()];
		for (int i = 0; i < this.pipeRegion.childCount; i++)
		{
			Transform pipe = this.pipeRegion.GetChild(i).Find("ChildPipe");
			pipe.GetComponent<Renderer>().material = this.CurrPipeMat;
		}
	}

	void ShowEvaluationBtn()
	{
		if (AdsSystem.GetInstance().IsRateFlag)
		{
			AdsSystem.GetInstance().Evaluation();
		}
		else
		{
			Ad.AdsSystem.GetInstance().ADLog("IsRateFlag is False!!!!");
		}
		this.EvaluationPanel.SetActive(false);
	}

	void CloseEvaluation()
	{
		this.EvaluationPanel.SetActive(false);
	}

	private void OnDestroy()
	{
	}

    public void Quit()
	{
		Application.Quit();
	}

	/// <summary>
	/// Resets the stored continue state so the next launch starts with the offer available.
	/// </summary>
	private void OnApplicationQuit()
	{
        Debug.Log("ResurrectionCount.............................,");
		PlayerPrefs.SetInt("ResurrectionCount", 1);
	}

	/// <summary>
	/// Performs the same revival as a successful VideoComplete, but without checking
	/// ResurrectionCount first.
	/// </summary>
	public void give(string message)
	{
		PlayerPrefs.SetInt("ResurrectionCount", 4);
		player.SuperStatus();
		continuePanel.SetActive(false);
		gameoverPanel.SetActive(false);
		playPanel.SetActive(true);
		Timer.Schedule(this, 0.5f, () =>
			{
				gameState = GameState.PLAYING;
			});
	}

	private void StartPlaying()
	{
		gameState = GameState.PLAYING;
	}


}
