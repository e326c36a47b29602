// Stand-in for Google Play billing: it reaches no store, and makes and checks no key.
// A purchase is always refused as unpaid; only the tests may hand in a store that has been paid.
using System;
using System.Runtime.CompilerServices;

[assembly: InternalsVisibleTo ("Tests")]

public class IABAndroid
{
	internal static Func<string, bool> paid = delegate { return false; };

	public static void init (string key)
	{
		Console.WriteLine ("IABAndroid: billing set up");
	}

	// True once the product is bought.
	public static bool purchaseProduct (string productId)
	{
		bool bought = paid (productId);
		Console.WriteLine (bought ? "IABAndroid: bought " + productId : "IABAndroid: purchase of " + productId + " refused, unpaid");
		return bought;
	}
}
