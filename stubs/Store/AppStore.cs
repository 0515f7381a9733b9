// Stand-in for the app store that the game buys through (not the store): it takes a purchase
// request for a product id and a restore request, and answers each through its callbacks, as a
// store does. It answers unpaid, always: a purchase is refused and a restore finds nothing. Only
// a test's own call (AnswerPaidForTest, internal to the tests) makes it answer paid.
using System;
using System.Collections.Generic;

namespace Store
{
	public static class AppStore
	{
		/// <summary>The product was bought.</summary>
		public static event Action<string> purchaseSucceeded;
		/// <summary>The purchase of the product did not go through, and why.</summary>
		public static event Action<string, string> purchaseFailed;
		/// <summary>The products bought before, found again by a restore.</summary>
		public static event Action<string[]> restoreFinished;

		static readonly List<string> _paid = new List<string>();

		public static void RequestPurchase(string productId)
		{
			if (_paid.Contains(productId)) purchaseSucceeded?.Invoke(productId);
			else purchaseFailed?.Invoke(productId, "Payment declined");
		}

		public static void RestoreCompletedTransactions()
		{
			restoreFinished?.Invoke(_paid.ToArray());
		}

		/// <summary>From now on the store answers paid for this product: for tests only.</summary>
		internal static void AnswerPaidForTest(string productId)
		{
			_paid.Add(productId);
		}

		internal static void AnswerUnpaidForTest()
		{
			_paid.Clear();
		}
	}
}
