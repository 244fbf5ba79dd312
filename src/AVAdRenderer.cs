/*
 * Shows a house ad on a RawImage. On enable it fetches the ad for slotName, and hides itself when
 * there is none or the ad URL equals the app's package name; otherwise it sets the ad texture.
 * Click forwards to the ad, or falls back to defaultLocationAndroid when no ad was set.
 */
using UnityEngine.UI;
using UnityEngine;

[RequireComponent (typeof (RawImage))]
public class AVAdRenderer : MonoBehaviour
{
	public string
		defaultLocationAndroid;

	public string 
		defaultLocationAmazon;

	public string
		defaultLocationWP8;

	public string
		defaultLocationW8;
	
	public string
		defaultLocationWeb;

	public string
		defaultLocationIos;
	
	public string
		slotName;

	public Texture
		Default;

	AVHouseAd
		advert;

	void Start ()
	{
	}

	void OnEnable ()
	{
		string packageName = PluginInterface.GetPackageName();

		AVHouseAd ad = PluginInterface.HouseAdInstance.GetAdFromSlot (slotName);
		if (ad == null || ad.adURL.Equals(packageName)) 
		{
			gameObject.SetActive(false);
			return;
		}

		SetAdvert(ad);
	}

	internal void SetAdvert (AVHouseAd _advert)
	{
		Debug.Log ("Setting image " +_advert.image +" , " +_advert.slotId);
		advert = _advert;

		if (advert != null && advert.image != null)
		{
			Debug.Log ("Setting image " +advert.image);
			// GetComponentInChildren searches this object first and then its children, so the
			// RawImage required on this object satisfies it.
			GetComponentInChildren<RawImage> ().texture = advert.image;
		}
	}

	public void Close ()
	{
		gameObject.SetActive (false);
	}

	public void Click ()
	{
		Debug.Log ("Advert clicked");
		if (advert != null) 
		{
			advert.AdvertPressed ();
		} 
		else 
		{
			Debug.Log ("open default Ad");
			Magic.Wand.OpenGmg(defaultLocationAndroid);
		}
	}
}
