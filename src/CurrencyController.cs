using UnityEngine;

/// <summary>
/// The gem balance, kept in PlayerPrefs.
/// </summary>
public static class CurrencyController
{
	public static int GetBalance()
	{
		return PlayerPrefs.GetInt("balance");
	}

	public static void CreditBalance(int value)
	{
		PlayerPrefs.SetInt("balance", CurrencyController.GetBalance() + value);
	}

	public static void DebitBalance(int value)
	{
		CurrencyController.CreditBalance(-value);
	}
}
