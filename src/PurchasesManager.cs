using UnityEngine;
using UnityEngine.Purchasing;

/// <summary>
/// Hub side of the store: purchases and restores go to the StoreBackend, and a failed purchase is
/// shown as an error dialog.
/// </summary>
public class PurchasesManager : MonoBehaviour
{
	[SerializeField] private string[] m_Ids = { "NoAds" };
	[SerializeField] private string[] m_IosIds = { "noads" };
	[SerializeField] private string[] m_AndroidIds = { "noads" };

	public event System.Action<string> ProductPurchased;

	private StoreBackend backend { get; set; }

	private void Awake()
	{
		backend = new StoreBackend(m_Ids, m_IosIds, m_AndroidIds);
		backend.ProductPurchased += OnProductPurchased;
		backend.PurchaseFailed += OnPurchaseFailed;
	}

	public void Purchase(string productId)
	{
		backend.Purchase(productId);
	}

	public void RestorePurchases()
	{
		backend.RestorePurchases();
	}

	private void OnProductPurchased(string productId)
	{
		ProductPurchased?.Invoke(productId);
	}

	private void OnPurchaseFailed(PurchaseFailureReason reason)
	{
		Drakesio.Dialog.Error($"The purchase failed: {reason}", "Close");
	}
}
