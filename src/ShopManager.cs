/*
 * Runs the shop screen, which sells weapon upgrades and extras for coins, sells real-money
 * purchases, and grants coins for rewarded videos. Every change follows the same path: update
 * Globals, persist through SaveManager, then call updateUpgradeCosts, which recomputes prices and
 * refreshes labels, buttons and check marks from Globals. Ad and purchase callbacks are attached
 * in OnEnable and detached in OnDisable. Video availability is polled every 3 seconds while the
 * watch button is off.
 */
using UnityEngine;
using System.Collections;

public class ShopManager : MonoBehaviour {
	

	public GameObject buyLevel2Button;
	public GameObject checkSprite;
	public GameObject checkSpriteNoKick;
	public GameObject noKickBuyButton;
	public GameObject semiAutoBuyButton;
	
	
	public GameObject clipSizeBuyButton;
	public GameObject fireRateBuyButton;
	
	public UIButton watchVideoButton;
	public UIButton buyCoinsButton;
	
	public GameObject freeButton;
	public GameObject buyRemoveAdsButton;
	public GameObject plusLabel;
	
	public UISprite[] clipSizeUpgrades;
	public UISprite[] fireRateUpgrades;
	
	public UILabel totalMoneyText;
	public UILabel totalGemsText;
	
	public UILabel clipSizeCostText;
	public UILabel fireRateCostText;				
	
	//Private members
	private int clipSizeCost;
	private int fireRateCost;
	
	private int clipSizeLevel;
	private int fireRateLevel;
	
	private MenuManager menuManager;
	
	/// <summary>
	/// These coin prices are fixed; clip size and fire rate prices instead grow with level in
	/// updateUpgradeCosts.
	/// </summary>
	private int semiAutoCost = 7500;
	private int level2Cost = 7500;
	
	// Use this for initialization
	void Start () {
		// Requires a scene object named MenuManager that carries this component; the
		// not-enough-coins messages go through it.
		menuManager = GameObject.Find("MenuManager").GetComponent<MenuManager>();
		
		// Loads upgrade levels, flags, money and gems into Globals before anything below reads
		// them.
		SaveManager.LoadUpgrades();
		
		if (Globals.hasRemoveAds) {
			buyRemoveAdsButton.SetActive(false);
		}
		
		buyLevel2Button.SetActive(!Globals.hasLevel2);
		
		updateUpgradeCosts();
		updateUpgradesUI(clipSizeUpgrades, Globals.clipSizeLevel);
		updateUpgradesUI(fireRateUpgrades, Globals.fireRateLevel);
		
		bool isAvailable = VideoAdManager.IsVideoAvailable();
		if (!isAvailable ) {
			updateWatchButtons(false);
			// Polls until a video is ready; checkVideoAvailable stops the repetition once it is.
			InvokeRepeating("checkVideoAvailable", 3.0f, 3.0f);
		} else {
			updateWatchButtons(true);
		}
		
		TPIAPManager.RestoreCompletedTransactions ();
	}
	
	void checkVideoAvailable() {
		if (VideoAdManager.IsVideoAvailable()) {
			updateWatchButtons(true);
			// CancelInvoke without arguments stops every Invoke on this behaviour, not only the
			// poll.
			CancelInvoke();			
		}
	}
	
	public void updateWatchButtons(bool isAvailable) {
		if (isAvailable) {		 		
			watchVideoButton.isEnabled = true;
			
			freeButton.SetActive(true);			
		} else {			
			watchVideoButton.isEnabled = false;			
			freeButton.SetActive(false);
		}
	}
	
	public void initPlusCoins() {
	
		if (!TPChartboostManager.HasCachedVideo()) {
			TPChartboostManager.CacheVideo();
		}
	}
	
	
	void OnEnable() {		
		// OnEnable runs before Start, so the purchase handlers are attached before Start asks for
		// a restore.
		TPIAPManager.ClearAllEvents();
		
		Chartboost.didFailToLoadRewardedVideoEvent += didFailToLoadRewardedVideoEvent;		
		Chartboost.didCacheRewardedVideoEvent += didCacheRewardedVideoEvent;
		Chartboost.didFinishRewardedVideoEvent += didFinishRewardedVideoEvent;
		Chartboost.didCompleteRewardedVideoEvent += didCompleteRewardedVideoEvent;
	
		//Adcolony
		AdColony.OnVideoFinished += didCompleteAdcolonyVideoEvent;
	
		//Unityads
		VideoAdManager.unityAdsFinishedEvent += didCompleteUnityAdsVideoEvent;
			
        TPIAPManager.iapPurchaseConsumableSuccessEvent += purchaseSuccess;
		TPIAPManager.iapPurchaseRestoreEvent += restoreSuccess;
		TPIAPManager.iapPurchaseNonconsumableSuccessEvent += purchaseSuccessNonConsumable;
	}
	
	void OnDisable() {		
		Chartboost.didFailToLoadRewardedVideoEvent -= didFailToLoadRewardedVideoEvent;	
		Chartboost.didCacheRewardedVideoEvent -= didCacheRewardedVideoEvent;
		Chartboost.didFinishRewardedVideoEvent -= didFinishRewardedVideoEvent;
		Chartboost.didCompleteRewardedVideoEvent -= didCompleteRewardedVideoEvent;
		
		//Adcolony
		AdColony.OnVideoFinished -= didCompleteAdcolonyVideoEvent;
	
		//Unityads
		VideoAdManager.unityAdsFinishedEvent -= didCompleteUnityAdsVideoEvent;
			
		TPIAPManager.iapPurchaseConsumableSuccessEvent -= purchaseSuccess;
		TPIAPManager.iapPurchaseRestoreEvent -= restoreSuccess;
		TPIAPManager.iapPurchaseNonconsumableSuccessEvent -= purchaseSuccessNonConsumable;
	}
	 
	// button event function 
	public void buyLevel2Pressed() {
		
		// Shows the level-specific message, unlike the other coin purchases.
		if (Globals.totalMoney < level2Cost) {
			menuManager.notEnoughCoinsForLevel();
		} else {
			//dusuyor paraları
			Globals.totalMoney -= level2Cost;
			
			// enable edıyoruz playerprefste
			Globals.hasLevel2 = true;
			buyLevel2Button.SetActive(!Globals.hasLevel2);
		
			updateUpgradeCosts();
		
			// dataları kaydediyoruz playerprefste
            SaveManager.SaveUpgrades();
		}	
	}
		
	
	// button event function 
	public void upgradeClipSizePressed() {
		if (Globals.totalMoney < clipSizeCost) {					
			menuManager.notEnoughCoins();			
		} else {		
			Globals.totalMoney -= clipSizeCost;
			
			// The level is raised before the UI call, so the new level's sprites are lit; going
			// from 1 to 2 colours two sprites.
			updateUpgradesUI(clipSizeUpgrades, ++Globals.clipSizeLevel);
			
			updateUpgradeCosts();
			
			SaveManager.SaveUpgrades();
		}		
	}
	
	// button event function 
	public void upgradeFireRatePressed() {
		if (Globals.totalMoney < fireRateCost) {					
			menuManager.notEnoughCoins();			
		} else {		
			Globals.totalMoney -= fireRateCost;
			
			updateUpgradesUI(fireRateUpgrades, ++Globals.fireRateLevel);
			
			updateUpgradeCosts();
			
			SaveManager.SaveUpgrades();
		}		
	}
	
	// button event function 
	public void buySemiAutoPressed() {
		if (Globals.totalMoney < semiAutoCost) {					
			menuManager.notEnoughCoins();			
		} else {		
			Globals.totalMoney -= semiAutoCost;
			
			Globals.hasSemiAuto = true;
			
			updateUpgradeCosts();
			
			SaveManager.SaveUpgrades();
		}		
	}
	
	// button event function 
	public void buyNoKickPressed() {
		// No-kick costs real money, and the flag is set only when purchaseSuccessNonConsumable
		// receives its product id.
		TPIAPManager.PurchaseNonconsumableProduct(TPIAPManager.nokickStr );
	}
	
	// private functions
	private void updateUpgradesUI(UISprite[] upgrades, int toLevel) {
		disableAllUpgrades(upgrades);
		
		for (int i = 0; i < toLevel; i++) {
			upgrades[i].color = new Color(0.4f, 0.97f, 0f, 1f);
		}
	}
	
	
	private void disableAllUpgrades(UISprite[] upgrades) {
		for (int i = 0; i < upgrades.Length; i++) {
			upgrades[i].color = new Color(0.5f, 0.5f, 0.5f, 1f);
		}
	}
	

	/// <summary>
	/// Price is 250 times the next level: 250 at level 0 and 1000 at level 3. The buy buttons are
	/// hidden at level 4, which caps both upgrades there.
	/// </summary>
	private void updateUpgradeCosts() {
		// calculate costs
		clipSizeCost = 250 * (Globals.clipSizeLevel + 1);
		fireRateCost = 250 * (Globals.fireRateLevel + 1);
		
		// update cost texts
		clipSizeCostText.text = clipSizeCost.ToString();
		fireRateCostText.text = fireRateCost.ToString();
		
		// disable buy buttons if need
		if (Globals.clipSizeLevel == 4) {
			clipSizeBuyButton.SetActive(false);
		}
		
		if (Globals.fireRateLevel == 4) {
			fireRateBuyButton.SetActive(false);
		}
	
		// update totals texts
		totalMoneyText.text = Globals.totalMoney.ToString();
		totalGemsText.text = Globals.totalGems.ToString();
		
		// update semiauto button
		if (Globals.hasSemiAuto) {
			semiAutoBuyButton.SetActive(false);
			checkSprite.SetActive(true);
		} else {
			checkSprite.SetActive(false);
		}
		
		//update nokick
		if (Globals.hasNoKick) {
			noKickBuyButton.SetActive(false);
			checkSpriteNoKick.SetActive(true);
		} else {
			checkSpriteNoKick.SetActive(false);
		}
	}
	
	// chartboost delegates
	void didFinishRewardedVideoEvent(string location, string reason) { 
    }
	
	//Adcolony
	void didCompleteAdcolonyVideoEvent(bool watchedFull) { 
		// AdColony and Unity Ads completions both pay 50 coins through the same path.
		didCompleteRewardedVideoEvent(50);
    }
	
	//UnityAds
	void didCompleteUnityAdsVideoEvent() {
		Debug.Log(".............didCompleteUnityAdsVideoEvent........... ");
		didCompleteRewardedVideoEvent(50);		
    }
	
	/// <summary>
	/// Credits and saves the reward and refreshes the totals. Then it turns the watch button off
	/// and restarts the 3-second availability poll.
	/// </summary>
	void didCompleteRewardedVideoEvent(int reward) {
       	Globals.totalMoney +=reward;				
		SaveManager.SaveMoney();
		
		updateUpgradeCosts();
		
		
      	updateWatchButtons(false);		   	
		InvokeRepeating("checkVideoAvailable", 3.0f, 3.0f);
    }
		
	void didCacheRewardedVideoEvent(string location) {		
    }

	void didFailToLoadRewardedVideoEvent(string location, string error) {			
		// Retries Chartboost caching 3.5 seconds after a failure, through waitAndCacheVideo.
		StartCoroutine("waitAndCacheVideo");
    }

	IEnumerator waitAndCacheVideo() {
		yield return new WaitForSeconds(3.5f);
		TPChartboostManager.CacheVideo();
    }
	
	
	//Button Event functions
	public void watchVideoPressed() {			
		VideoAdManager.ShowVideo();
		
		TPChartboostManager.CacheVideo();
	}
	
	public void buy1xPressed() {
		TPIAPManager.PurchaseConsumableProduct(TPIAPManager.coin1xStr );
	}
	
	public void buy2xPressed() {
		TPIAPManager.PurchaseConsumableProduct(TPIAPManager.coin2xStr );
	}
	
	public void buy3xPressed() {
		TPIAPManager.PurchaseConsumableProduct(TPIAPManager.coin3xStr );
	}
	
	public void buyRemoveAdsPressed() {
		TPIAPManager.PurchaseNonconsumableProduct(TPIAPManager.removeadsStr );
	}
	
	public void restorePurchasesPressed() {
		TPIAPManager.RestoreCompletedTransactions();
	}
	
	/// <summary>
	/// Coin packs add 1000, 2500 or 7500 coins. Any other id adds nothing but still saves and
	/// refreshes.
	/// </summary>
	public void purchaseSuccess(string id) {
        if (id == TPIAPManager.coin1xStr) {
            Globals.totalMoney +=1000;				
		} else if (id == TPIAPManager.coin2xStr) {
			Globals.totalMoney +=2500;			
		} else if (id == TPIAPManager.coin3xStr) {
			Globals.totalMoney +=7500;
		} 		
		SaveManager.SaveMoney();
		
		updateUpgradeCosts();
    }
	
	public void restoreSuccess(string id) {
		// Restores go through the non-consumable handler, so only double coins, remove ads and
		// no-kick are restored; coin pack ids match no branch there.
		purchaseSuccessNonConsumable(id);
    }
	
	public void purchaseSuccessNonConsumable(string id) {
        // Double coins and remove ads belong to the settings group, so SaveSettings persists them;
        // no-kick belongs to the upgrades group.
        if (id == TPIAPManager.doublecoinsStr) {
            Globals.hasDoubleCoins = true;
			SaveManager.SaveSettings();
		} else if (id == TPIAPManager.removeadsStr) {
			Globals.hasRemoveAds = true;				
			SaveManager.SaveSettings();
			// Hides any banner already on screen.
			TPAdmobManager.HideBanner();
			// get button and set disable, hardcoded
			buyRemoveAdsButton.SetActive(false);
		} else if (id == TPIAPManager.nokickStr){
			Globals.hasNoKick = true;
			updateUpgradeCosts();
			SaveManager.SaveUpgrades();
		}
    }
	
}
