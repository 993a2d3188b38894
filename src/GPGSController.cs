using UnityEngine;

public class GPGSController : MonoBehaviour
{
	public static GPGSController instance;

	public string leaderboardId = "best_score";

	private void Awake()
	{
		GPGSController.instance = this;
	}

	public void ReportScore(int score)
	{
		Social.ReportScore(score, this.leaderboardId, delegate(bool success)
		{
		});
	}
}
