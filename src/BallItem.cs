/*
 * Drives one ball tile in the shop. Its lock and check icons follow the stored purchase and
 * selection for ballIndex, and its price is chosen from that index.
 */
using Bravivio;
using UnityEngine;
using UnityEngine.UI;

public class BallItem : MonoBehaviour
{
	public GameObject checkImg;
	public GameObject lockImg;
	public GameObject price;
	public Text priceTxt;

    public int ballIndex;

	/// <summary>
	/// The price label is hidden on wake, and the icons are refreshed here rather than in Start.
	/// </summary>
	void Awake()
	{
		price.SetActive(false);
		UpdateItemState();
	}

	public void UpdateItemState()
	{
		bool unlocked = Utils.IsBuyedBall(ballIndex);

		lockImg.SetActive(!unlocked);
		checkImg.SetActive(unlocked && Utils.GetSelectedBallIndex() == this.ballIndex);
	}

	public void UnLock()
	{
		checkImg.SetActive(true);
		lockImg.SetActive(false);
	}

	/// <summary>
	/// Balls with index 8 and up cost 100; all lower indexes cost 50.
	/// </summary>
	public int GetPrice()
	{
		if(ballIndex >= 8)
		{
			return 100;
		}
		return 50;
	}
}
