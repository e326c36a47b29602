// Stand-in for Google Play billing: it reaches no store, and makes and checks no key.
using System;

public class IABAndroid
{
	public static void init (string key)
	{
		Console.WriteLine ("IABAndroid: billing set up");
	}
}
