/*
 * Placeholder component with empty lifecycle methods and refresh hook.
 */
using DG.Tweening;
using UnityEngine;

public class Background : MonoBehaviour
{
	void Start()
	{

	}

	void Update()
	{

	}

	public void UpdateBgMaterial()
	{
	}
}
