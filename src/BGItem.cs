/*
 * Drives one background tile in the shop. It shows the lock icon while the background is not
 * bought, and the check icon only when it is bought and also the selected one.
 */
using Bravivio;
using UnityEngine;

public class BGItem : MonoBehaviour
{
	public GameObject checkImg;
	public GameObject lockImg;

	public int BgIndex = 0;

	void Start()
	{
		UpdateItemState();
	}

	public void UpdateItemState()
	{
		bool unlocked = Utils.IsBuyBg(BgIndex);

		lockImg.SetActive(!unlocked);
		checkImg.SetActive(unlocked && Utils.GetSelectBgIndex() == this.BgIndex);
	}

	/// <summary>
	/// Sets the visuals directly without reading stored purchase state.
	/// </summary>
	public void UnLock()
	{
		checkImg.SetActive(true);
		lockImg.SetActive(false);
	}

	void Update()
	{

	}
}
