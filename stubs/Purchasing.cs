// Stand-in for Unity IAP (UnityEngine.Purchasing). The billing service is not rebuilt: every purchase fails.
using UnityEngine.Events;

namespace UnityEngine.Purchasing
{
	public class ProductDefinition
	{
		public string storeSpecificId;
	}

	public class Product
	{
		public ProductDefinition definition;

		public Product (string storeSpecificId) => definition = new ProductDefinition { storeSpecificId = storeSpecificId };
	}

	public enum PurchaseFailureReason { PurchasingUnavailable }

	// The store's buy button: with no billing service, its purchase always fails.
	public class IAPButton : MonoBehaviour
	{
		public string productId;
		public UnityEvent<Product, PurchaseFailureReason> onPurchaseFailed = new UnityEvent<Product, PurchaseFailureReason> ();

		public void PurchaseProduct () => onPurchaseFailed.Invoke (new Product (productId), PurchaseFailureReason.PurchasingUnavailable);
	}
}
