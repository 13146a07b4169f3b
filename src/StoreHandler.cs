/*
 * Connects the game to Unity IAP for one non-consumable remove-ads product, shows its price or
 * ownership on the store page and the main menu, and sends purchase and initialization outcomes to
 * a logging server. The store controller and its extensions are kept in static fields, so only the
 * first handler starts initialization and later handlers just refresh their labels from the
 * existing controller. Store callbacks go to whichever handler was registered, and purchase
 * results are then forwarded to `current`, the handler that ran Awake most recently. Ownership is
 * written into GameGlobals flags that other code reads.
 */
using UnityEngine;
using System.Collections;
using System;
using UnityEngine.Purchasing;
using UnityEngine.Purchasing.Security;

public class StoreHandler : MonoBehaviour, IStoreListener {
	/// <summary>
	/// Static and shared by every StoreHandler; while it is non-null, Awake skips initialization
	/// and only calls UpdatePurchaseInfo.
	/// </summary>
	public static IStoreController m_StoreController;
	public static IExtensionProvider m_StoreExtensionProvider;
	public static IAppleExtensions m_AppleExtensions;
	private static StoreHandler current; //the store keeps the first StoreHandler as its listener, its answers go on to the one on screen

	[Header("Button from main menu")]
	public UIButton uiButtonRemoveAds;

	[Header("Grid from main menu")]
	public UIGrid uiGridMainButtons;

	[Header("For the store page")]
	public UILabel uiLabelPrice;
	public UIButton uiButtonBuy;
	public UIButton uiButtonRestore;
	public UILabel uiLabelRestore;
	public UILabel uiLabelFailedPurchase;
	public UILabel uiLabelThanksForPurchase;

	/// <summary>
	/// Set by UpdatePurchaseInfo once the "noads" product is found.
	/// </summary>
	public bool isPurchasingReady;
	public bool isPurchaseCompleted;

	/// <summary>
	/// Initialization is retried while this is below 2, but it only counts failures that
	/// OnInitializeFailed actually reports.
	/// </summary>
	private int retryCounter = 0;
	/// <summary>
	/// Header and data are passed through fields because the coroutine is started by name;
	/// LogToServerCo copies them into its form before its first yield, so each call sends its own
	/// values.
	/// </summary>
	private string logToServerHeader = string.Empty;
	private string logToServerData = string.Empty;

	/// <summary>
	/// Buy and the main-menu button stay hidden or disabled until product info arrives, so OnBuy
	/// cannot run before the controller exists.
	/// </summary>
	private void Awake(){
		current = this;
		uiLabelFailedPurchase.gameObject.SetActive (false);
		this.uiButtonBuy.isEnabled = false;
		this.uiButtonRemoveAds.gameObject.SetActive (false);
		this.uiLabelPrice.text = "Preparing IAP";

		if (m_StoreController == null) {
			InitializePurchasing();
		}else{
			UpdatePurchaseInfo();
		}

		CGUtils.DebugLog ("StoreHandler IAP Awake done");
	}

	/// <summary>
	/// Only the "noads" entry changes the UI; a non-null receipt counts as owned. The Buy button is
	/// enabled even when the product is already owned.
	/// </summary>
	private void UpdatePurchaseInfo(){
		for (int i = 0; i < m_StoreController.products.all.Length; i++) {

			CGUtils.DebugLog("Found products: " + m_StoreController.products.all[i].definition.id);
			CGUtils.DebugLog("product owned: " + m_StoreController.products.all[i].receipt);
			CGUtils.DebugLog("product availableToPurchase: " + m_StoreController.products.all[i].availableToPurchase);
			CGUtils.DebugLog("product localizedPrice: " + m_StoreController.products.all[i].metadata.localizedPrice);
			CGUtils.DebugLog("product localizedPriceString: " + m_StoreController.products.all[i].metadata.localizedPriceString);

			if( m_StoreController.products.all[i].definition.id == "noads" ){
				this.uiLabelPrice.text = "REMOVE ADS = " + m_StoreController.products.all[i].metadata.localizedPriceString;
				if( m_StoreController.products.all[i].receipt != null ){
					GameGlobals.isNoAdsIAPowned = true;
					GameGlobals.showAds = false;  //THIS DISABLES ADS FROM SHOWING!
					this.uiLabelPrice.text = "REMOVE ADS = OWNED";
				}
				this.uiButtonBuy.isEnabled = true;
				this.isPurchasingReady=true; //indicate that the user can buy
				GameGlobals.isIAPsAvailable = true; //global flag to check later

				this.uiButtonRemoveAds.gameObject.SetActive (true);
				this.uiGridMainButtons.Reposition(); //since we disable the Button object, we need the Grid to reposition the buttons

			}
			
			
			CGUtils.DebugLog( "Found IAP: " +  m_StoreController.products.all[i].definition.id + " " + m_StoreController.products.all[i].receipt + " " + m_StoreController.products.all[i].metadata.localizedPriceString );	
		}
	}
	
	/// <summary>
	/// The outcome arrives later through ProcessPurchase or OnPurchaseFailed.
	/// </summary>
	public void OnBuy(){
		this.uiLabelFailedPurchase.gameObject.SetActive(false);
		m_StoreController.InitiatePurchase ("noads");
	}

	/// <summary>
	/// Restored purchases arrive through ProcessPurchase; this callback only shows the label when
	/// the restore call itself fails.
	/// </summary>
	public void OnRestore(){
		m_AppleExtensions.RestoreTransactions((bool result) => {
			if( result ){
				CGUtils.DebugLog("Restore called OK");
			}else{
				CGUtils.DebugLog("Restore FAILED");
				this.uiLabelRestore.text = "FAILED, TRY AGAIN!";
			}
		});
	}

	public void InitializePurchasing() {
		if (IsInitialized()){
			return;
		}
		
		// All store IDs map to the one product "noads", and the Apple store uses its own ID.
		var builder = ConfigurationBuilder.Instance (StandardPurchasingModule.Instance());
		
		builder.AddProduct("noads", ProductType.NonConsumable, new IDs(){
			{ "noads", GooglePlay.Name },//non-consumable
			{ "noads", WinRT.Name },//non-consumable
			{ "noadsfixed", AppleAppStore.Name },//non-consumable
			{ "noads", AmazonApps.Name },//non-consumable
		});
		
		CGUtils.DebugLog ("UnityPurchasing.Initialize");
		// Asynchronous; the answer comes back to this handler through OnInitialized or
		// OnInitializeFailed.
		UnityPurchasing.Initialize (this, builder);
	}

	private bool IsInitialized() {
		return m_StoreController != null && m_StoreExtensionProvider != null;
	}
	
	public void OnInitialized(IStoreController controller, IExtensionProvider extensions) {
		CGUtils.DebugLog ("OnInitialized: PASS");
		m_StoreController = controller;
		m_StoreExtensionProvider = extensions;
		// Needed by OnRestore.
		m_AppleExtensions = extensions.GetExtension<IAppleExtensions> ();

		UpdatePurchaseInfo();
	}
	
	/// <summary>
	/// Example: on the first failure the flag is false and retryCounter is 0, so the failure is
	/// logged, the flag is set, initialization is retried and the counter becomes 1. Any later
	/// failure finds the flag set and only changes the label.
	/// </summary>
	public void OnInitializeFailed(InitializationFailureReason error) {
		CGUtils.DebugLog ("OnInitializeFailed InitializationFailureReason:" + error);
		this.uiLabelPrice.text = "IAP not available";
		if (!GameGlobals.isIAPFailureAlreadyReported) {
			this.LogToServer ("IAP_INIT_FAILED", error.ToString ());
			GameGlobals.isIAPFailureAlreadyReported = true;
			if( retryCounter < 2 ){
				InitializePurchasing();
			}else{
				this.uiLabelPrice.text = "IAP not available";
			}
			retryCounter++;
		}
	}
	
	/// <summary>
	/// No product ID is checked, so any purchased product grants no-ads. Returning Complete tells
	/// the store that the purchase has been fully handled.
	/// </summary>
	public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs args) {
		if (current != this) {
			return current.ProcessPurchase (args);
		}
		CGUtils.DebugLog ("PurchaseProcessingResult : " + args.purchasedProduct.receipt);
		
		GameGlobals.isNoAdsIAPowned = true;
		GameGlobals.showAds = false;  //THIS DISABLES ADS FROM SHOWING!
		
		this.isPurchaseCompleted = true;
		UpdatePurchaseInfo ();
		this.uiLabelThanksForPurchase.gameObject.SetActive (true);
		this.LogToServer ("IAP_PURCHASE_OK", "OK");
		return PurchaseProcessingResult.Complete;
	}
	
	public void OnPurchaseFailed(Product product, PurchaseFailureReason failureReason) {
		if (current != this) {
			current.OnPurchaseFailed (product, failureReason);
			return;
		}
		// The failure label is shown on every failure, but the server report goes out only while
		// the global flag is unset.
		CGUtils.DebugLog (string.Format("OnPurchaseFailed: FAIL. Product: '{0}', PurchaseFailureReason: {1}", product.definition.storeSpecificId, failureReason));	
		this.uiLabelFailedPurchase.gameObject.SetActive(true);
		this.uiLabelFailedPurchase.text = "PURCHASE FAILED, TRY AGAIN OR EMAIL SUPPORT@GAMESTUDIO.EXAMPLE";
		if (!GameGlobals.isIAPFailureAlreadyReported) {
			this.LogToServer ("IAP_PURCHASE_FAILED", failureReason.ToString()+";"+PlayerPrefs.GetString("CountryCode"));
			GameGlobals.isIAPFailureAlreadyReported = true;
		}
	}

	public void LogToServer(string header, string data){
		this.logToServerHeader = header;
		this.logToServerData = data;

		StartCoroutine("LogToServerCo");
	}
	
	/// <summary>
	/// The coroutine waits for the request to finish, and the reply or error is only written to the
	/// debug log.
	/// </summary>
	IEnumerator LogToServerCo(){
		WWWForm form = new WWWForm ();
		form.AddField("gameName", GameGlobals.gameName);
		form.AddField("gameVersion", GameGlobals.gameVersion);
		form.AddField("platform", Application.platform.ToString());
		form.AddField("logHeader", this.logToServerHeader);
		form.AddField("logData", this.logToServerData);
		form.AddField("numberOfTimesPlayed", PlayerPrefs.GetInt("numberOfTimesPlayed"));
		form.AddField("playerUniqueID", PlayerPrefs.GetString("playerUniqueID"));
		form.AddField("countryCode", PlayerPrefs.GetString("CountryCode"));
		
		// The random query value lies between 0 and 9999, so request URLs vary from one call to
		// the next.
		WWW wwwRequest = new WWW ("http://www.gamestudio.example/API_General.asmx/SetLogger?randValue="+UnityEngine.Random.Range(0,10000), form);
		yield return wwwRequest;
		
		if( string.IsNullOrEmpty(wwwRequest.error) ){
			CGUtils.DebugLog ("WWW LogToServerCo Result:"+wwwRequest.text);
		}else{
			CGUtils.DebugLog ("WWW LogToServerCo Error:"+wwwRequest.error);
		}
	}
}
