/*
 * Wraps the IAP plugin in static calls and events for loading product data, buying consumable and
 * non-consumable products, and replaying owned purchases. Init passes the license key and starts
 * the product-data request, whose callback records which coin packs came back and their prices.
 * Both purchase kinds share purchaseState, so only one purchase is in flight. The result callback
 * resets that state before it raises the success or failure event. The product id is stored when a
 * purchase starts because the result callback gets only a flag and an error.
 */
using System.Collections.Generic;

using UnityEngine;

public delegate void IAPPurchaseConsumableSuccessHandler(string productId);
public delegate void IAPPurchaseConsumableFailHandler();
public delegate void IAPPurchaseNonconsumableSuccessHandler(string productId);
public delegate void IAPPurchaseNonconsumableFailHandler();
public delegate void IAPPurchaseRestoreHandler(string productId);

public enum IAPPurchaseState {
	PurchaseAvailable = 0,
	PurchaseWaiting = 1,
}

/// <summary>
/// NotAvailable is both the initial state and the state after a failed request, and a request can
/// start only from it.
/// </summary>
public enum IAPRequestState {
	RequestSuccess = 0,
	RequestWaiting = 1,
	NotAvailable = 2,
}

public class TPIAPManager {
	private const string IAP_ANDROID_PUBLIC_KEY = "YOUR_GOOGLE_PLAY_LICENSE_PUBLIC_KEY";
	
	public static string coin1xStr = "coin1x";
	public static string coin2xStr = "coin2x";
	public static string coin3xStr = "coin3x";
	public static string gems1xStr = "gems1x";
	public static string doublecoinsStr = "doublecoins";
	public static string removeadsStr = "removeads";
	public static string nokickStr = "nokick";

	public static event IAPPurchaseConsumableSuccessHandler iapPurchaseConsumableSuccessEvent = null;
	public static event IAPPurchaseConsumableFailHandler iapPurchaseConsumableFailEvent = null;
	public static event IAPPurchaseNonconsumableSuccessHandler iapPurchaseNonconsumableSuccessEvent = null;
	public static event IAPPurchaseNonconsumableFailHandler iapPurchaseNonconsumableFailEvent = null;
	public static event IAPPurchaseRestoreHandler iapPurchaseRestoreEvent = null;

	public static IAPRequestState requestState = IAPRequestState.NotAvailable;
	public static IAPPurchaseState purchaseState = IAPPurchaseState.PurchaseAvailable;
	
	public static bool coin1xIsAvailable = false;
	public static string coin1xPrice = "0,99";
	
	public static bool coin2xIsAvailable = false;
	public static string coin2xPrice = "1,99";
	
	public static bool coin3xIsAvailable = false;
	public static string coin3xPrice = "4,99";
	
	/// <summary>
	/// Both arrays hold the same seven ids; the plugin receives them as the iOS identifiers and the
	/// Android SKUs.
	/// </summary>
	private static string [] iosProductIdentifiers = {coin1xStr, coin2xStr, coin3xStr, gems1xStr, removeadsStr, doublecoinsStr, nokickStr};
	private static string [] androidSkus = new string [] {coin1xStr, coin2xStr, coin3xStr, gems1xStr, removeadsStr, doublecoinsStr, nokickStr};
	
	// Temp fields
	private static string lastConsumablePurchaseProductId = string.Empty;
	/// <summary>
	/// Set when a purchase starts and read by its result callback to name the product in the
	/// success event.
	/// </summary>
	private static string lastNonconsumablePurchaseProductId = string.Empty;
	//~ Temp fields

	public static void Init() {
		IAP.init(IAP_ANDROID_PUBLIC_KEY);
		RequestProductData();
	}
	
	public static void ClearAllEvents() {
		iapPurchaseConsumableSuccessEvent = null;
		iapPurchaseConsumableFailEvent = null;
		
		iapPurchaseNonconsumableSuccessEvent = null;
		iapPurchaseNonconsumableFailEvent = null;
		
		iapPurchaseRestoreEvent = null;
	}

	public static void RequestProductData() {
		// Returns early while a request is waiting or has already succeeded, so at most one
		// request is outstanding and a successful load is not requested again.
		if (requestState != IAPRequestState.NotAvailable) {
			return;
		}
		
		requestState = IAPRequestState.RequestWaiting;
		IAP.requestProductData(iosProductIdentifiers, androidSkus, RequestProductDataResult);
	}
	
	private static void RequestProductDataResult(List<IAPProduct> products) {
		// A null list is treated as failure; going back to NotAvailable lets a later
		// RequestProductData call try again.
		if (products == null) {
			requestState = IAPRequestState.NotAvailable;
			return;
		}

		requestState = IAPRequestState.RequestSuccess;
		
		// Only the three coin packs are recorded. For example, a list holding only coin2x sets
		// coin2xIsAvailable and coin2xPrice, and the other packs keep their defaults.
		foreach (IAPProduct product in products) {
			string tempCode = product.currencyCode + " ";
			tempCode = string.Empty;
			
			if (product.productId == coin1xStr) {
				coin1xIsAvailable = true;
				coin1xPrice = tempCode + product.price;
			} else if (product.productId == coin2xStr) {
				coin2xIsAvailable = true;
				coin2xPrice = tempCode + product.price;
			} else if (product.productId == coin3xStr) {
				coin3xIsAvailable = true;
				coin3xPrice = tempCode + product.price;
			}
		}
	}
	
	public static void PurchaseConsumableProduct(string productId) {
		// A pending purchase of either kind makes this call return at once, with no event raised,
		// because both paths share purchaseState.
		if (purchaseState != IAPPurchaseState.PurchaseAvailable) {
			return;
		}
		
		lastConsumablePurchaseProductId = productId;
		purchaseState = IAPPurchaseState.PurchaseWaiting;
		IAP.purchaseConsumableProduct(productId, PurchaseConsumableProductResult);
	}
	
	private static void PurchaseConsumableProductResult(bool success, string error) {
		// The state is reset before the events run, so a handler can start another purchase.
		purchaseState = IAPPurchaseState.PurchaseAvailable;
		if (success) {
			if (iapPurchaseConsumableSuccessEvent != null) {
				iapPurchaseConsumableSuccessEvent(lastConsumablePurchaseProductId);
			}
		} else {
			if (iapPurchaseConsumableFailEvent != null) {
				iapPurchaseConsumableFailEvent();
			}
		}
	}

	public static void PurchaseNonconsumableProduct(string productId) {
		if (purchaseState != IAPPurchaseState.PurchaseAvailable) {
			return;
		}

		lastNonconsumablePurchaseProductId = productId;
		purchaseState = IAPPurchaseState.PurchaseWaiting;
		IAP.purchaseNonconsumableProduct(productId, PurchaseNonconsumableProductResult);
	}
	
	private static void PurchaseNonconsumableProductResult(bool success, string error) {
		purchaseState = IAPPurchaseState.PurchaseAvailable;
		if (success) {
			if (iapPurchaseNonconsumableSuccessEvent != null) {
				iapPurchaseNonconsumableSuccessEvent(lastNonconsumablePurchaseProductId);
			}
		} else {
			if (iapPurchaseNonconsumableFailEvent != null) {
				iapPurchaseNonconsumableFailEvent();
			}
		}
	}

	public static void RestoreCompletedTransactions() {
		// Raises the restore event once for each item in IAP.androidPurchasedItems, in that list's
		// order.
		foreach (GooglePurchase purchasedItem in IAP.androidPurchasedItems) {
			if (iapPurchaseRestoreEvent != null) {
				iapPurchaseRestoreEvent(purchasedItem.productId);
			}
		}
		
	}
	
	private static void RestoreCompletedTransactionsResult(string productId) {
		if (iapPurchaseRestoreEvent != null) {
			iapPurchaseRestoreEvent(productId);
		}
	}
}
