using Bravivio;
using UnityEngine;

/// <summary>
/// Ball and background tiles, tapped by index: an owned one is selected, another is bought first
/// when the gem balance covers its price.
/// </summary>
public class ShopPanel : MonoBehaviour
{
	public BallItem[] ballItems;

	public BGItem[] bgItems;

	public int bgPrice = 100;

	public void OnBallClick(int index)
	{
		if (!Utils.IsBuyedBall(index))
		{
			if (!this.Pay(this.ballItems[index].GetPrice()))
			{
				return;
			}
			Utils.SetBuyedBall(index);
			this.ballItems[index].UnLock();
		}
		Utils.SetSelectedBallIndex(index);
		GameManager.instance.player.ShowBall();
		this.UpdateItems();
	}

	public void OnBgClick(int index)
	{
		if (!Utils.IsBuyBg(index))
		{
			if (!this.Pay(this.bgPrice))
			{
				return;
			}
			Utils.SetBuyBg(index);
			this.bgItems[index].UnLock();
		}
		Utils.SetSelectedBgIndex(index);
		Utils.SetCurrBg(index);
		GameManager.instance.UpdateBgMaterial();
		this.UpdateItems();
	}

	private bool Pay(int price)
	{
		if (CurrencyController.GetBalance() < price)
		{
			return false;
		}
		CurrencyController.DebitBalance(price);
		return true;
	}

	private void UpdateItems()
	{
		foreach (BallItem item in this.ballItems)
		{
			item.UpdateItemState();
		}
		foreach (BGItem item in this.bgItems)
		{
			item.UpdateItemState();
		}
	}
}
