// Stand-in for the app store's record of non-consumable purchases: answers unpaid, nothing is owned unless a test marks it.
using System.Collections.Generic;

public class NonConsumableProductsManager
{
	static NonConsumableProductsManager s_Manager;

	readonly HashSet<string> purchasedCodes = new HashSet<string>();

	/// <summary>Never null: created on first use.</summary>
	public static NonConsumableProductsManager manager
	{
		get
		{
			if (s_Manager == null) s_Manager = new NonConsumableProductsManager();
			return s_Manager;
		}
	}

	public bool IsNonConsumableProductPurchased(string productCode)
	{
		return purchasedCodes.Contains(productCode);
	}

	/// <summary>For tests only: makes IsNonConsumableProductPurchased(code) true until ResetForTest.</summary>
	public void MarkPurchasedForTest(string code)
	{
		purchasedCodes.Add(code);
	}

	/// <summary>For tests only: drops the manager, and every mark with it.</summary>
	public static void ResetForTest()
	{
		s_Manager = null;
	}
}
