// Stand-in for the ad SDK behind AdsSystem: its ads are loaded once Init has run, a video plays
// through and reports SUCCEED, the rest prints what it would show.
using System;
using UnityEngine;

public enum CallBackStatus
{
	SUCCEED,
	FAILURE
}

public class ASCSDKInterface
{
	public static readonly ASCSDKInterface Instance = new ASCSDKInterface();
	public Action<CallBackStatus> OnVideoCallBack;
	bool loaded;

	public void Init()
	{
		loaded = true;
		Debug.Log("SDK: initialised");
	}

	public bool GetIntersFlag() => loaded;

	public bool GetVideoFlag() => loaded;

	public bool GetRateFlag() => loaded;

	public void ShowInters() => Debug.Log("SDK: interstitial");

	public void ShowBanner() => Debug.Log("SDK: banner shown");

	public void HideBanner() => Debug.Log("SDK: banner hidden");

	public void Evaluation() => Debug.Log("SDK: rating");

	public void ShowVideo()
	{
		Debug.Log("SDK: video played");
		OnVideoCallBack(CallBackStatus.SUCCEED);
	}

	public void SDKExit()
	{
		Debug.Log("SDK: exit");
		Application.Quit();
	}
}
