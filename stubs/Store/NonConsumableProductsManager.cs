// Stand-in for the app store's record of non-consumable purchases: answers unpaid, nothing is owned.
public class NonConsumableProductsManager
{
	static NonConsumableProductsManager s_Manager;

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
		return false;
	}
}
