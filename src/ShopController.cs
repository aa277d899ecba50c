/*
 * Singleton that initializes IAP on Awake and turns purchased or restored products into in-game
 * rewards on GameManager. A product ID string is mapped back to a ShopItems value through
 * PluginsConfiguration's ID tables, and the enum overload grants the reward. Unlocking a mode also
 * removes ads; protections add five and persist per mode; modeAll unlocks every mode and all
 * levels.
 */
using UnityEngine;
using System.Linq;

public class ShopController : SingletonBehaviour<ShopController> {

	public int levelToUnlock = -1;

	// Use this for initialization
	void Awake () {
		IAP.init(PluginsConfiguration.googleIAPKey);
	}
	void Start () {
		
	}

	public void RestorePurchases(){
		// RestorePurchasesCompleted receives a product ID and passes it through the same consume
		// path as a new purchase.
		IAP.restoreCompletedTransactions(RestorePurchasesCompleted);
	}

	private void RestorePurchasesCompleted(string productId){
		ConsumeProduct(productId);
	}

	public void ConsumeProduct(string productId){
		// Android IDs are searched before iOS IDs and the first equal value wins; an unknown ID is
		// ignored.
		var matches = PluginsConfiguration.shopProductsAndroid.Concat(PluginsConfiguration.shopProductsIOS).Where(item => item.Value == productId).Select(a => a.Key).Take(1).ToList();
		if(matches.Count == 0){
			return;
		}
		ConsumeProduct(matches[0]);
	}

	public void ConsumeProduct(PluginsConfiguration.ShopItems shopItem){
		switch(shopItem)
		{
		case (PluginsConfiguration.ShopItems.modeBaby)://baby
			SingletonBehaviour<GameManager>.instance.removeAds = true;
			SingletonBehaviour<GameManager>.instance.UnlockMode(GameManager.GameModes.baby);
			break;
		case (PluginsConfiguration.ShopItems.modeFun):
			SingletonBehaviour<GameManager>.instance.removeAds = true;
			SingletonBehaviour<GameManager>.instance.UnlockMode(GameManager.GameModes.fun);
			break;
		case (PluginsConfiguration.ShopItems.modeKids):
			SingletonBehaviour<GameManager>.instance.removeAds = true;
			SingletonBehaviour<GameManager>.instance.UnlockMode(GameManager.GameModes.kids);
			break;
		case (PluginsConfiguration.ShopItems.removeAds):
			SingletonBehaviour<GameManager>.instance.removeAds = true;
			break;
		case (PluginsConfiguration.ShopItems.protection):
			// Adds five protections and saves them under a key that includes the selected mode, so
			// each mode keeps its own count. During a game, the buy dialog closes and the continue
			// prompt reopens.
			SingletonBehaviour<GameManager>.instance.crashProtectionsFromMode += 5;
			PlayerPrefs.SetInt("ProtectionFromMode" + SingletonBehaviour<GameManager>.instance.selectedMode, SingletonBehaviour<GameManager>.instance.crashProtectionsFromMode);
			if(SingletonBehaviour<GameManager>.instance.inGame){
				SingletonBehaviour<GUIController>.instance.CloseBuyProtections();
				SingletonBehaviour<GUIController>.instance.ShowContinue();
			}
			break;
		case (PluginsConfiguration.ShopItems.unlockLevel):
			UnlockLevel();
			break;
		case (PluginsConfiguration.ShopItems.modeAll)://all
			SingletonBehaviour<GameManager>.instance.removeAds = true;
			SingletonBehaviour<GameManager>.instance.UnlockMode(GameManager.GameModes.baby);
			SingletonBehaviour<GameManager>.instance.UnlockMode(GameManager.GameModes.kids);
			SingletonBehaviour<GameManager>.instance.UnlockMode(GameManager.GameModes.fun);
			// Unlike modeBaby, modeFun and modeKids, the bundle also unlocks all levels.
			SingletonBehaviour<GameManager>.instance.UnlockAllLevels();
			break;
		}
	}

	private void UnlockLevel(){
		SingletonBehaviour<GameManager>.instance.UnlockAllLevels();
	}

}
