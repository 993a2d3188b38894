/*
 * Wraps the ASCSDKInterface ad SDK in a single persistent component that the game reaches through
 * GetInstance. The three flag properties report whether an interstitial, video or rating prompt
 * can be shown. Off Android, interstitial and video report true and rating reports false. On
 * Android each flag also needs IsOpen and the SDK's own flag. Start initialises the SDK on Android
 * and routes video results into VideoDelegate, which rebroadcasts them as a "VIDEO_INFO" event for
 * GameManager's listeners. The Show methods log on every platform but call the SDK only on
 * Android, and Escape asks the SDK to exit.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

namespace Ad
{
	public class AdsSystem : MonoBehaviour
	{
		/// <summary>
		/// Set true in Awake; every ad call and flag on Android is gated on it.
		/// </summary>
		public bool IsOpen;

		public bool IsInterFlag
		{
			get
			{
				if (Application.platform != RuntimePlatform.Android)
				{
					return true;
				}
				if (IsOpen && ASCSDKInterface.Instance.GetIntersFlag())
				{
					return true;
				}
				return false;
			}
		}

		public bool IsVideoFlag
		{
			get
			{
				if (Application.platform != RuntimePlatform.Android)
				{
					return true;
				}
				if (IsOpen && ASCSDKInterface.Instance.GetVideoFlag())
				{
					return true;
				}
				return false;
			}
		}

		public bool IsRateFlag
		{
			get
			{
				if (Application.platform == RuntimePlatform.Android)
				{
					return IsOpen && ASCSDKInterface.Instance.GetRateFlag();
				}
				return false;
			}
		}

		protected static AdsSystem Instance;

		private int InterNum;

		private int VideoNum;

		private int SplashNum;

		public int Inter_index = 3;

		/// <summary>
		/// Lazily finds or creates the single instance. If more than one AdsSystem is already in
		/// the scene, it returns the first one found and creates nothing. If none exists, it adds
		/// the component to a GameObject named after the type, creating that object if needed, and
		/// marks it to survive scene loads.
		/// </summary>
		public static AdsSystem GetInstance()
		{
			if (Instance == null)
			{
				Instance = UnityEngine.Object.FindObjectOfType<AdsSystem>();
				if (UnityEngine.Object.FindObjectsOfType<AdsSystem>().Length > 1)
				{
					return Instance;
				}
				if (Instance == null)
				{
					string name = typeof(AdsSystem).Name;
					GameObject gameObject = GameObject.Find(name);
					if (gameObject == null)
					{
						gameObject = new GameObject(name);
					}
					Instance = gameObject.AddComponent<AdsSystem>();
					UnityEngine.Object.DontDestroyOnLoad(gameObject);
				}
			}
			return Instance;
		}

		/// <summary>
		/// Clears the static reference so the next GetInstance call searches the scene again
		/// instead of returning a destroyed object.
		/// </summary>
		protected virtual void OnDestroy()
		{
			Instance = null;
		}

		private void Awake()
		{
			IsOpen = true;
		}

		/// <summary>
		/// Awake has already set IsOpen, so on Android the SDK is initialised here.
		/// ResurrectionCount is reset to 1 on every platform, which reopens the continue offer
		/// checked in GameManager.GameOver.
		/// </summary>
		private void Start()
		{
			if (Application.platform == RuntimePlatform.Android && IsOpen)
			{
				InitAdsSystem();
			}
			PlayerPrefs.SetInt("ResurrectionCount", 1);
		}

		public void InitAdsSystem()
		{
			Debug.Log("InitAds...");
			ASCSDKInterface.Instance.Init();
			// The callback is wired only after Init, so SDK video results reach VideoDelegate from
			// here on.
			ASCSDKInterface.Instance.OnVideoCallBack = VideoDelegate;
		}

		public void InitAds()
		{
		}

		public void InitBanner()
		{
		}

		public void OnBannerClick(bool isOn)
		{
			if (isOn)
			{
				ASCSDKInterface.Instance.ShowBanner();
			}
			else
			{
				ASCSDKInterface.Instance.HideBanner();
			}
		}

		public void ShowInter()
		{
			if (IsOpen)
			{
				Debug.Log("插屏展示");
				if (Application.platform == RuntimePlatform.Android)
				{
					ASCSDKInterface.Instance.ShowInters();
				}
			}
		}

		public void ShowSplash()
		{
		}

		/// <summary>
		/// Maps the SDK status to the strings GameManager compares against. Any other status sends
		/// an empty string, which matches neither of GameManager's branches.
		/// </summary>
		private void VideoDelegate(CallBackStatus status)
		{
			Debug.Log(status);
			string value = string.Empty;
            switch (status)
            {
                case CallBackStatus.SUCCEED:
                    value = "SUCCEED";
                    break;
                case CallBackStatus.FAILURE:
                    value = "FAILURE";
                    break;
            }
			EventManager.Instance.DispatchEvent("VIDEO_INFO", value);
		}

		public void ShowVideo()
		{
			if (IsOpen)
			{
				Debug.Log("视频展示");
				if (Application.platform == RuntimePlatform.Android)
				{
					ASCSDKInterface.Instance.ShowVideo();
				}
			}
		}

		public void Share()
		{
		}

		/// <summary>
		/// Off Android this only writes two log lines.
		/// </summary>
		public void Evaluation()
		{
			if (IsOpen)
			{
				ADLog("Evaluation SUCCEED");
				if (Application.platform == RuntimePlatform.Android)
				{
					ASCSDKInterface.Instance.Evaluation();
				}
				else
				{
					ADLog("Call Evaluation");
				}
			}
		}

		private void LoginOutDelegate()
		{
		}

		/// <summary>
		/// Returns the seconds elapsed since the fixed reference date in the code, measured in
		/// local time and formatted as text with a fractional part.
		/// </summary>
		public string GetTimeStampSeconds()
		{
			return (DateTime.Now - new DateTime(1997, 1, 1)).TotalSeconds.ToString();
		}

		public void ADLog(string str)
		{
			Debug.Log(str);
		}

		/// <summary>
		/// Checked every frame on all platforms, so Escape always asks the SDK to exit.
		/// </summary>
		private void Update()
		{
			if (Input.GetKeyUp(KeyCode.Escape))
			{
				ASCSDKInterface.Instance.SDKExit();
			}
		}
	}
}
