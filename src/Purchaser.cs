/*
 * Buys or restores the one product through the billing service; a paid answer stores NoADS as 1 in
 * PlayerPrefs, and an unpaid one changes nothing.
 */
using UnityEngine;

namespace CompleteProject
{
	public class Purchaser : MonoBehaviour
	{
		// The one non-consumable product: it removes the ads.
		public string Product_NoADS = "noads";

		public void BuyNonConsumable ()
		{
			Billing.Purchase (Product_NoADS, Product_Paid);
		}

		public void RestorePurchases ()
		{
			Billing.Restore (Product_NoADS, Product_Paid);
		}

		void Product_Paid (bool paid)
		{
			if (paid == true)
				PlayerPrefs.SetInt ("NoADS", 1);
		}
	}
}
