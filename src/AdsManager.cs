/*
 * Keeps one persistent AdsManager and forwards ad requests to AdManager.Instance, sending the ad
 * point as its integer value. The one-argument overload first checks GameManager's removeAds,
 * inGame and currentLevel.
 */
using UnityEngine;
using System;
using TioSdk;

public class AdsManager : SingletonBehaviour<AdsManager> {

	public bool isPaid;
	private bool canShowAds = false;
	/// <summary>
	/// Static, so every AdsManager shares it. The first one to run Start sets it and survives scene
	/// loads; later ones destroy themselves.
	/// </summary>
	private static bool objCreated;
	
	public enum AdPoint{
		GameLaunch  = 0,
		GameReplay  = 1,
		GameAbort   = 2,
		GamePause   = 3,
	}

    public enum AdsPos{
		GameLaunch  = AdPoint.GameLaunch,
		GameRetry   = AdPoint.GameReplay,
		MainMenu    = AdPoint.GameAbort,
		GamePause   = AdPoint.GamePause,
	}
	
	private void Start (){
		if(!objCreated){
			objCreated = true;
			DontDestroyOnLoad(this);
            // Device info is uploaded only when SDK_INT is below 29.
            if (new Android.BuildVersion().SDK_INT < 29)    StartCoroutine(Analysis.UploadDeviceInfo());
		}else{
			DestroyImmediate(this);
		}
    }

    public void AppResume(){

    }

    public void showAds(AdsPos pos){
    }
	
	public void showAds(AdPoint point){
		// Ads are skipped once removed, and while in game on level 0, the tutorial.
		if(SingletonBehaviour<GameManager>.instance.removeAds) return;
		if(!SingletonBehaviour<GameManager>.instance.inGame || SingletonBehaviour<GameManager>.instance.currentLevel != 0){
			AdManager.Instance.showAd((int)point, null);
		}else{
			Debug.Log("No ads in tutorial mode.");
		}
	}

	/// <summary>
	/// Unlike the overload above, this one skips the removeAds and tutorial checks and passes
	/// onResult through to the ad call.
	/// </summary>
	public void showAds(AdPoint point, Action<bool> onResult){
		AdManager.Instance.showAd((int)point, onResult);
	}
}
