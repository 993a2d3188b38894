using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A short message on screen that hides itself after the given seconds.
/// </summary>
public class Toast : MonoBehaviour
{
	public static Toast instance;

	public Text messageText;

	private void Awake()
	{
		Toast.instance = this;
	}

	public void ShowMessage(string message, float seconds)
	{
		this.messageText.text = message;
		this.messageText.gameObject.SetActive(true);
		Timer.Schedule(this, seconds, delegate
		{
			this.messageText.gameObject.SetActive(false);
		});
	}
}
