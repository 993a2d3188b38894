// Stand-ins for the plug-ins: iTween (ScaleTo eases localScale), EasyMobile's native share
// (prints) and DG.Tweening (the namespace only).
using System.Collections;
using UnityEngine;

public class iTween : MonoBehaviour
{
	public static void ScaleTo(GameObject target, Vector3 scale, float time)
	{
		iTween tween = target.AddComponent<iTween>();
		tween.StartCoroutine(tween.Ease(scale, time));
	}

	IEnumerator Ease(Vector3 scale, float time)
	{
		Vector3 from = transform.localScale;
		for (float t = 0; t < time; t += Time.deltaTime)
		{
			transform.localScale = from + (scale - from) * (t / time);
			yield return null;
		}
		transform.localScale = scale;
		Destroy(this);
	}
}

namespace EasyMobile
{
	public static class MobileNativeShare
	{
		public static void ShareScreenshot(string filename, string title, string message) => Debug.Log("share: " + filename);
	}
}

namespace DG.Tweening
{
	public static class DOTween
	{
	}
}
