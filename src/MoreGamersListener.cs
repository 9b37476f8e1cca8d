using UnityEngine;

using MG.Events;
using System;

public class MoreGamersListener : MonoBehaviour {

	/// <summary>
	/// Should show debug logs in console.
	/// </summary>
	[SerializeField]
	private bool m_debug = false;

	/// <summary>
	/// The URL received on click-event for when a banner is received.
	/// </summary>
	public static string m_URLToOpen = null;

	/// <summary>
	/// The banner texture received.
	/// </summary>
	public static Texture2D m_bannerTexture = null;

	private static bool instanceCreated = false;
	void Awake()
	{
		// Only the first listener survives scene loads. Later copies destroy their whole
		// GameObject.
		if (instanceCreated)
		{
			Destroy(gameObject);
			return;
		}
		DontDestroyOnLoad(gameObject);
		instanceCreated = true;
		
		//Reset
		m_URLToOpen = null;
		m_bannerTexture = null;
	}

	/// <summary>
	/// Registers eventhandlers when the behaviour is enabled.
	/// </summary>
	void OnEnable()
	{
		MoreGamers.OnBannerReceived += OnBannerReceivedHandler;
		MoreGamers.OnBannerFailedToLoad += OnBannerFailedToLoadHandler;
	}

	/// <summary>
	/// Unregisters eventhandlers when the behaviour is disabled (destroyed).
	/// </summary>
	void OnDisable()
	{

		MoreGamers.OnBannerReceived -= OnBannerReceivedHandler;
		MoreGamers.OnBannerFailedToLoad -= OnBannerFailedToLoadHandler;

	}

	void OnGUI(){
	}

	void OnBannerReceivedHandler(object sender, EventBannerArgs args){
		
		if(m_debug){
			Debug.Log("Banner received: "+args.ClickURL);	
		}

		// The last banner received replaces any earlier one. Other code reads these statics.
		m_URLToOpen = args.ClickURL;	
		m_bannerTexture = args.Image;
	}
	/// <summary>
	/// A failed load leaves the previous banner and URL in place.
	/// </summary>
	void OnBannerFailedToLoadHandler(object sender, EventArgs args){
		if (m_debug) {
			Debug.Log ("Banner failed to load");
		}
	}
}
