using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

public static class CUtils
{
	public static bool IsAdsRemoved()
	{
		return PlayerPrefs.GetInt("remove_ads") == 1;
	}

	/// <summary>
	/// A copy of the children, so that the caller may destroy them while it walks the list.
	/// </summary>
	public static List<Transform> GetChildren(Transform parent)
	{
		List<Transform> children = new List<Transform>();
		for (int i = 0; i < parent.childCount; i++)
		{
			children.Add(parent.GetChild(i));
		}
		return children;
	}

	public static void LoadScene(int index, bool useFader)
	{
		SceneManager.LoadScene(index);
	}

	public static double GetCurrentTimeInMills()
	{
		return (DateTime.UtcNow - DateTime.UnixEpoch).TotalMilliseconds;
	}

	public static void MoveLocalZ(this Transform transform, float delta)
	{
		transform.localPosition += new Vector3(0f, 0f, delta);
	}
}
