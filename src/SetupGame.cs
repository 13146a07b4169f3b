/*
 * Until one-time setup is marked complete, starts a background lookup of the country code, then
 * runs GameGlobals.Setup without waiting for it.
 */
using UnityEngine;
using System.Collections;

public class SetupGame : MonoBehaviour
{
	// Use this for initialization
	void Start ()
	{		
		if (!GameGlobals.isOneTimeSetupCompleted) {
			StartCoroutine ("GetCountryCo");
		}
		GameGlobals.Setup ();
	}

	IEnumerator GetCountryCo ()
	{
		WWW wwwRequest = new WWW ("http://ip-api.com/json");
		yield return wwwRequest;
		if (string.IsNullOrEmpty (wwwRequest.error)) {
			CGUtils.DebugLog ("Returned:" + wwwRequest.text);
			// Takes the two characters starting 14 past the key, skipping the key, its closing
			// quote, the colon and the opening quote.
			string countryCodeTrim = wwwRequest.text.Substring (wwwRequest.text.IndexOf ("countryCode") + 14, 2);
			CGUtils.DebugLog ("parse:" + countryCodeTrim);
			// An existing stored code is never overwritten, on success or on error.
			if (!PlayerPrefs.HasKey ("CountryCode")) {
				PlayerPrefs.SetString ("CountryCode", countryCodeTrim.ToLower ());
			}
		} else {
			CGUtils.DebugLogError ("WWW GetCountryCo Error:" + wwwRequest.error);
			if (!PlayerPrefs.HasKey ("CountryCode")) {
				PlayerPrefs.SetString ("CountryCode", "us");
			}
		}
	}
	
}
