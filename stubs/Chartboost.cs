// Stand-in for the Chartboost ad plugin: it shows no ads, and each call prints what it did.
using System;

namespace Chartboost
{
	public static class CBBinding
	{
		public static void init (string appId, string appSignature)
		{
			Console.WriteLine ("Chartboost: init " + appId);
		}

		public static void cacheInterstitial (string location)
		{
			Console.WriteLine ("Chartboost: interstitial cached for " + location);
		}

		public static void showInterstitial (string location)
		{
			Console.WriteLine ("Chartboost: interstitial shown for " + location);
		}

		public static void pause (bool paused)
		{
			Console.WriteLine (paused ? "Chartboost: paused" : "Chartboost: resumed");
		}

		public static void destroy ()
		{
			Console.WriteLine ("Chartboost: destroyed");
		}
	}
}
