/*
 * Exercise the save, store and ad-choice helpers directly, without scenes or clicks: each test
 * sets the shared static state in Globals or a manager, calls the helpers in a fixed order and
 * compares the static fields that result. Calls to Printed() whose result is ignored come just
 * before a check on printed text.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using UnityEngine.Advertisements;
using Xunit;

public class SavedProgressTests : GameTest
{
	[Fact]
	public void SavedValuesComeBack()
	{
		// Each value differs from its default, so a round trip that dropped any one of them would
		// change the tuple below.
		Globals.sensitivity = 0.75f;
		Globals.controlMode = Globals.ControlMode.TILT;
		Globals.clipSizeLevel = 3;
		Globals.hasLevel2 = true;
		Globals.yourBest = 4200;
		Globals.totalMoney = 1234;
		SaveManager.SaveSettings();
		SaveManager.SaveUpgrades();
		SaveManager.SaveScore();
		// Overwritten after saving, so the assertion only passes if the Load calls really read the
		// saved entries back.
		Globals.sensitivity = 0;
		Globals.controlMode = Globals.ControlMode.TOUCH;
		Globals.clipSizeLevel = 0;
		Globals.hasLevel2 = false;
		Globals.yourBest = Globals.totalMoney = 0;

		SaveManager.LoadSettings();
		SaveManager.LoadUpgrades();
		SaveManager.LoadScore();

		Assert.Equal((0.75f, Globals.ControlMode.TILT, 3, true, 4200, 1234),
			(Globals.sensitivity, Globals.controlMode, Globals.clipSizeLevel, Globals.hasLevel2, Globals.yourBest, Globals.totalMoney));
	}

	[Fact]
	public void AlteredValueLoadsAsDefaultAndResetClearsAll()
	{
		Globals.totalMoney = 500;
		Globals.yourBest = 900;
		SaveManager.SaveMoney();
		SaveManager.SaveScore();
		// Writes an encrypted "99999" under the encrypted money key directly, bypassing
		// SaveManager; the test expects LoadMoney to give 0 for this entry while the score saved
		// normally still loads as 900.
		PlayerPrefs.SetString(StringEncryptor.EncryptStr(SaveConstants.totalMoney), StringEncryptor.EncryptStr("99999"));

		SaveManager.LoadMoney();
		SaveManager.LoadScore();
		Assert.Equal((0, 900), (Globals.totalMoney, Globals.yourBest));

		// LoadScore returning 0 after the reset shows that the saved best score was removed too.
		SaveManager.ResetGameData();
		SaveManager.LoadScore();
		Assert.Equal(0, Globals.yourBest);
	}
}

public class StoreManagerTests : GameTest
{
	[Fact]
	public void FailedProductRequestCanBeAskedAgain()
	{
		// Private static callback for the store's product answer, called through reflection to act
		// as the store replying.
		MethodInfo answer = typeof(TPIAPManager).GetMethod("RequestProductDataResult", BindingFlags.NonPublic | BindingFlags.Static);
		// While a request is already waiting, a new RequestProductData is expected to leave the
		// state unchanged.
		TPIAPManager.requestState = IAPRequestState.RequestWaiting;
		TPIAPManager.RequestProductData();
		Assert.Equal(IAPRequestState.RequestWaiting, TPIAPManager.requestState);

		// A null product list marks the store NotAvailable, and the next RequestProductData is
		// still accepted.
		answer.Invoke(null, new object[] { null });
		Assert.Equal(IAPRequestState.NotAvailable, TPIAPManager.requestState);

		TPIAPManager.RequestProductData();
		// The price is kept as the given text "2,49", and the coin2x product becomes available.
		answer.Invoke(null, new object[] { new List<IAPProduct> { new IAPProduct { productId = TPIAPManager.coin2xStr, price = "2,49" } } });
		Assert.Equal((IAPRequestState.RequestSuccess, true, "2,49"), (TPIAPManager.requestState, TPIAPManager.coin2xIsAvailable, TPIAPManager.coin2xPrice));
	}

	[Fact]
	public void PendingPurchaseDropsTheNextAndUnpaidAnswerFreesTheStore()
	{
		int failed = 0;
		// Cleared first because the events are static and handlers from other tests would
		// otherwise be counted.
		TPIAPManager.ClearAllEvents();
		// Consumable failures add 1 and non-consumable ones add 10, so a total of 11 means each
		// event fired exactly once.
		TPIAPManager.iapPurchaseConsumableFailEvent += () => failed++;
		TPIAPManager.iapPurchaseNonconsumableFailEvent += () => failed += 10;

		// With a purchase pending, a new one is expected to print nothing.
		TPIAPManager.purchaseState = IAPPurchaseState.PurchaseWaiting;
		TPIAPManager.PurchaseConsumableProduct(TPIAPManager.coin1xStr);
		Assert.Equal("", Printed());

		TPIAPManager.purchaseState = IAPPurchaseState.PurchaseAvailable;
		TPIAPManager.PurchaseConsumableProduct(TPIAPManager.coin1xStr);
		TPIAPManager.PurchaseNonconsumableProduct(TPIAPManager.removeadsStr);
		// The second purchase still failing shows the unpaid answer to the first returned the
		// state to PurchaseAvailable.
		Assert.Equal((11, IAPPurchaseState.PurchaseAvailable), (failed, TPIAPManager.purchaseState));
	}

	[Fact]
	public void RestoreRaisesOneEventPerPurchasedItem()
	{
		List<string> restored = new List<string>();
		TPIAPManager.ClearAllEvents();
		TPIAPManager.iapPurchaseRestoreEvent += restored.Add;
		// The purchased list is static, so it is emptied in finally even if the restore throws.
		IAP.androidPurchasedItems.Add(new GooglePurchase { productId = TPIAPManager.nokickStr });
		IAP.androidPurchasedItems.Add(new GooglePurchase { productId = TPIAPManager.doublecoinsStr });
		try {
			TPIAPManager.RestoreCompletedTransactions();
		} finally {
			IAP.androidPurchasedItems.Clear();
		}
		// One restore event per purchased item, in the order the items were added.
		Assert.Equal(new[] { TPIAPManager.nokickStr, TPIAPManager.doublecoinsStr }, restored);
	}
}

public class AdChoiceTests : GameTest
{
	[Fact]
	public void RewardedVideoTakesChartboostFirstAlternatesAndFallsBackToUnityAds()
	{
		// Resets the private rotation index so the provider order starts from a known point.
		typeof(VideoAdManager).GetField("nextVideoAdProvider", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, 0);
		TPAdcolonyManager.Init();
		// Uses up any Chartboost video already cached, so the first show cannot come from
		// Chartboost.
		if (TPChartboostManager.HasCachedVideo()) {
			TPChartboostManager.DisplayVideo();
		}
		string shown = "";
		Action<int> chartboost = reward => shown += "C";
		Action<bool> adColony = watched => shown += "A";
		UnityAdsFinishedHandler unityAds = () => shown += "U";
		Chartboost.didCompleteRewardedVideoEvent += chartboost;
		AdColony.OnVideoFinished += adColony;
		VideoAdManager.unityAdsFinishedEvent += unityAds;
		// Every show first requires a video to be reported as available.
		Action show = () => {
			Assert.True(VideoAdManager.IsVideoAvailable());
			VideoAdManager.ShowVideo();
		};
		try {
			show();
			TPChartboostManager.CacheVideo();
			show();
			TPChartboostManager.CacheVideo();
			show();
			show();
			AdColony.Configure("", "", new string[0]);
			Advertisement.Initialize("", false);
			// Only after AdColony and Unity Ads are set up with empty arguments is the fifth show
			// expected to come from Unity Ads.
			show();
		} finally {
			// The events are static, so the handlers are removed even when an assertion fails.
			Chartboost.didCompleteRewardedVideoEvent -= chartboost;
			AdColony.OnVideoFinished -= adColony;
			VideoAdManager.unityAdsFinishedEvent -= unityAds;
		}
		// One letter per completed video: AdColony, then Chartboost once cached, alternating, then
		// Unity Ads.
		Assert.Equal("ACACU", shown);
	}

	[Fact]
	public void PopupAdSkipsTheCallAfterAShownAdPrefersChartboostAndStopsOnceAdsAreRemoved()
	{
		Globals.hasRemoveAds = false;
		Globals.shouldDisplayAd = true;
		TPAdmobManager.Init();
		TPAdmobManager.RequestInterstitial(false);
		TPChartboostManager.CacheInterstitial(true);
		Printed();

		// With both networks loaded, the first popup is expected from Chartboost and the call
		// right after it shows nothing.
		PopupAdManager.ShowPopupAd();
		Assert.Contains("[Chartboost] interstitial shown", Printed());
		PopupAdManager.ShowPopupAd();
		Assert.DoesNotContain("shown", Printed());

		// Displaying the cached Chartboost ad uses it up, so the next popup is expected to fall
		// back to AdMob.
		TPChartboostManager.DisplayAd();
		Printed();
		PopupAdManager.ShowPopupAd();
		Assert.Contains("[AdMob] interstitial shown", Printed());
		TPAdmobManager.RequestInterstitial(true);
		Assert.Contains("[AdMob] interstitial shown", Printed());

		// Once ads are removed, nothing is shown, even with an ad requested and Chartboost cached;
		// the flag is cleared again for later tests.
		Globals.hasRemoveAds = true;
		Globals.shouldDisplayAd = true;
		TPChartboostManager.CacheInterstitial(true);
		PopupAdManager.ShowPopupAd();
		Assert.DoesNotContain("shown", Printed());
		Globals.hasRemoveAds = false;
	}
}
