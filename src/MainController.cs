/*
 * Home menu controller. Its button handlers play the click sound. DoShare waits for the end of the
 * frame so the screenshot captures the fully rendered frame, then shares it and shows a toast.
 */
using System.Collections;
using UnityEngine;

public class MainController : BaseController
{
	private double lastTime;

	public void ShowLeaderboard()
	{
		Sound.instance.PlayButton(Sound.Button.Default);
	}

	public void OnRemoveAds()
	{
	}

	public void OnShare()
	{
		Sound.instance.PlayButton(Sound.Button.Default);
	}

	private IEnumerator DoShare()
	{
		yield return new WaitForEndOfFrame();
		EasyMobile.MobileNativeShare.ShareScreenshot("screenshot", "", "");
		Toast.instance.ShowMessage("Press back again to quit", 2f);
	}

	public void Update()
	{
	}
}
