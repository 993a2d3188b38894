using UnityEngine;

namespace Bravivio
{
	/// <summary>
	/// Owned, selected and current backgrounds and balls and the best score, kept in PlayerPrefs;
	/// background 0 and ball 0 are owned from the start.
	/// </summary>
	public static class Utils
	{
		public static int GetBgCount()
		{
			return 4;
		}

		public static bool IsRandomBG()
		{
			return PlayerPrefs.GetInt("random_bg") == 1;
		}

		public static int GetCurrBg()
		{
			return PlayerPrefs.GetInt("curr_bg");
		}

		public static void SetCurrBg(int index)
		{
			PlayerPrefs.SetInt("curr_bg", index);
		}

		public static int GetSelectBgIndex()
		{
			return PlayerPrefs.GetInt("selected_bg");
		}

		public static void SetSelectedBgIndex(int index)
		{
			PlayerPrefs.SetInt("selected_bg", index);
		}

		public static bool IsBuyBg(int index)
		{
			return index == 0 || PlayerPrefs.GetInt("buy_bg_" + index) == 1;
		}

		public static void SetBuyBg(int index)
		{
			PlayerPrefs.SetInt("buy_bg_" + index, 1);
		}

		public static bool IsBuyedBall(int index)
		{
			return index == 0 || PlayerPrefs.GetInt("buy_ball_" + index) == 1;
		}

		public static void SetBuyedBall(int index)
		{
			PlayerPrefs.SetInt("buy_ball_" + index, 1);
		}

		public static int GetSelectedBallIndex()
		{
			return PlayerPrefs.GetInt("selected_ball");
		}

		public static void SetSelectedBallIndex(int index)
		{
			PlayerPrefs.SetInt("selected_ball", index);
		}

		public static int GetBestScore()
		{
			return PlayerPrefs.GetInt("best_score");
		}

		public static void SetBestScore(int score)
		{
			PlayerPrefs.SetInt("best_score", score);
		}
	}
}
