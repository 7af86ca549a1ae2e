// Stand-in for the app store service: answers unpaid. No purchase ever completes, nothing is restored, no price is known.
using System;
using UnityEngine;

public class StoreKitCustomManager : MonoBehaviour
{
	/// <summary>A product of the store; its price is never known here.</summary>
	public class PRODUCT
	{
		public string GetPrice() { return ""; }
	}

	public static StoreKitCustomManager manager { get; private set; }

	/// <summary>Raised with (product code, quantity) when a purchase succeeds: never here, except from a test.</summary>
	public event Action<string, int> onSuccessfulPurchaseEvent;

	/// <summary>The first one is kept across scenes, as the levels manager is; a later copy removes itself.</summary>
	void Awake()
	{
		if (manager != null)
		{
			Destroy(this);
			return;
		}
		manager = this;
		DontDestroyOnLoad(gameObject);
	}

	public void StartPurchasing(string productCode)
	{
		Debug.Log("StoreKitCustomManager: purchase of " + productCode + " not completed (no store here).");
	}

	public void RestoreAllTransactions()
	{
		Debug.Log("StoreKitCustomManager: nothing to restore (no store here).");
	}

	/// <summary>Always null: no product and no price is known.</summary>
	public PRODUCT GetProdFromCode(string productCode)
	{
		return null;
	}

	/// <summary>For tests only: raises onSuccessfulPurchaseEvent as the store would after a successful purchase.</summary>
	public void RaiseSuccessfulPurchaseForTest(string productCode, int number)
	{
		if (onSuccessfulPurchaseEvent != null) onSuccessfulPurchaseEvent(productCode, number);
	}
}
