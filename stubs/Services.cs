// Stand-ins for the in-app store plug-in and Google Play Games. The store answers every purchase
// unpaid and lists nothing as bought; it has no paid mode. Play Games signs in a local player and
// keeps the scores submitted during the run.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class IAPProduct
{
	public string productId, price, currencyCode;
}

public class GooglePurchase
{
	public string productId;
}

public static class IAP
{
	public static readonly List<GooglePurchase> androidPurchasedItems = new List<GooglePurchase>();

	public static void init(string androidPublicKey) { }

	public static void requestProductData(string[] iosProductIdentifiers, string[] androidSkus, Action<List<IAPProduct>> completionHandler) =>
		completionHandler(new List<IAPProduct>());

	public static void purchaseConsumableProduct(string productId, Action<bool, string> completionHandler) => Unpaid(productId, completionHandler);

	public static void purchaseNonconsumableProduct(string productId, Action<bool, string> completionHandler) => Unpaid(productId, completionHandler);

	static void Unpaid(string productId, Action<bool, string> completionHandler)
	{
		Debug.Log("[Store] " + productId + ": not paid");
		completionHandler(false, "not paid");
	}
}

public static class GPGManager
{
	public static event Action<string> authenticationSucceededEvent, authenticationFailedEvent;
	public static event Action userSignedOutEvent;

	internal static void SignedIn(string player) => authenticationSucceededEvent?.Invoke(player);

	internal static void SignedOut() => userSignedOutEvent?.Invoke();
}

public static class PlayGameServices
{
	static bool signedIn;
	static readonly Dictionary<string, List<long>> leaderboards = new Dictionary<string, List<long>>();

	/// <summary>No player was signed in before, so nobody is signed in silently.</summary>
	public static void attemptSilentAuthentication() { }

	public static void authenticate()
	{
		signedIn = true;
		Debug.Log("[Play Games] signed in");
		GPGManager.SignedIn("local player");
	}

	public static void signOut()
	{
		signedIn = false;
		Debug.Log("[Play Games] signed out");
		GPGManager.SignedOut();
	}

	public static bool isSignedIn() => signedIn;

	public static void submitScore(string leaderboardId, long score)
	{
		if (!leaderboards.ContainsKey(leaderboardId)) {
			leaderboards[leaderboardId] = new List<long>();
		}
		leaderboards[leaderboardId].Add(score);
	}

	public static void showLeaderboard(string leaderboardId)
	{
		IEnumerable<long> scores = leaderboards.ContainsKey(leaderboardId) ? leaderboards[leaderboardId].OrderByDescending(s => s) : new long[0];
		Debug.Log("[Play Games] leaderboard " + leaderboardId + ": " + string.Join(", ", scores));
	}
}
