/*
 * Offers the player a choice between buying and continuing with ads. Start hides ads and takes the
 * StoreHandler on the same object. Once the store reports a completed purchase, Update swaps the
 * question panel for the done panel; the activeInHierarchy check makes that swap happen once. Both
 * callbacks store the same preference and load the next level.
 */
using UnityEngine;

public class AdsOrBuyGuiHandler : MonoBehaviour 
{
	StoreHandler storeHandler;

	public UIPanel panelQuestion;
	public UIPanel panelPurchaseDone;

	void Start ()
	{
		GoogleAdsHandler.HideAds();
		storeHandler = GetComponent<StoreHandler>();
	}

	// Update is called once per frame
	void Update ()
	{
		if (storeHandler.isPurchaseCompleted && !panelPurchaseDone.gameObject.activeInHierarchy)
		{
			panelQuestion.gameObject.SetActive(false);
			panelPurchaseDone.gameObject.SetActive(true);
		}	
	}

	public void OnBuy()
	{
		storeHandler.OnBuy();
	}
	public void OnPurchaseSuccessful()
	{
		PlayerPrefs.SetInt("paymentMethodSelected", 1);
		PlayerPrefs.Save();
		
		Levels.LoadNextLevel();
	}

	public void OnContiuneWithAds()
	{
		PlayerPrefs.SetInt("paymentMethodSelected", 1);
		PlayerPrefs.Save();
		
		Levels.LoadNextLevel();
	}
}
