using System;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Counts whole seconds down on its Text whenever it is enabled, then calls onCountDownComplete.
/// </summary>
public class TimerText : MonoBehaviour
{
	public int seconds = 5;

	public Action onCountDownComplete;

	private void OnEnable()
	{
		this.Run();
	}

	public void Run()
	{
		this.StopAllCoroutines();
		this.StartCoroutine(this.CountDown());
	}

	public void Stop()
	{
		this.StopAllCoroutines();
	}

	public void ReStart()
	{
		this.Run();
	}

	private IEnumerator CountDown()
	{
		Text text = this.GetComponent<Text>();
		for (int left = this.seconds; left > 0; left--)
		{
			text.text = left.ToString();
			yield return new WaitForSeconds(1f);
		}
		text.text = "0";
		if (this.onCountDownComplete != null)
		{
			this.onCountDownComplete();
		}
	}
}
