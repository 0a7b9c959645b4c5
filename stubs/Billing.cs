// Stand-in for the store's billing service: it answers unpaid, so a purchase fails and a restore
// finds nothing. Only a test's own call may add a product to Paid_Products.
using System;
using System.Collections.Generic;

public static class Billing
{
	public static HashSet<string> Paid_Products = new HashSet<string> ();

	public static void Purchase (string productId, Action<bool> paid)
	{
		Console.WriteLine ("Billing: purchase " + productId + (Paid_Products.Contains (productId) ? " paid" : " failed"));
		paid (Paid_Products.Contains (productId));
	}

	public static void Restore (string productId, Action<bool> paid)
	{
		Console.WriteLine ("Billing: restore " + productId + (Paid_Products.Contains (productId) ? " found" : " found nothing"));
		paid (Paid_Products.Contains (productId));
	}
}
