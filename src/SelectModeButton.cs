/*
 * Handles a game-mode button. An unlocked mode is stored as the selection and level selection
 * opens, while a locked mode is mapped to its shop item. BuyProduct buys that item as a
 * non-consumable through the Android product table, and a successful purchase unlocks the mode in
 * the game manager.
 */
using UnityEngine;

public class SelectModeButton : MonoBehaviour {

	public GameManager.GameModes mode;
	

	void OnPress(bool pressed){

		
		if(pressed){
			if(!SingletonBehaviour<GameManager>.instance.settings.muteFX){
				GetComponent<UIPlaySound>().Play();
			}
			if(SingletonBehaviour<GameManager>.instance.IsModeUnlocked(mode)){
				SingletonBehaviour<GameManager>.instance.selectedMode = mode;
				SingletonBehaviour<GUIController>.instance.EnterLevels();
			}else{
				// Only the fun, kids and baby modes have shop items; any other mode leaves this
				// null and nothing follows.
				PluginsConfiguration.ShopItems? productName = null;
				switch (mode) {
				case GameManager.GameModes.fun: productName = PluginsConfiguration.ShopItems.modeFun; break;
				case GameManager.GameModes.kids: productName = PluginsConfiguration.ShopItems.modeKids; break;
				case GameManager.GameModes.baby: productName = PluginsConfiguration.ShopItems.modeBaby; break;
				}
				
				if(productName.HasValue){
					Debug.Log("Show Unlock dialog");
				}
				
			}
		}
		
	}
	
	void BuyProduct(){
		
		PluginsConfiguration.ShopItems? productName = null;
		switch (mode) {
		case GameManager.GameModes.fun: productName = PluginsConfiguration.ShopItems.modeFun; break;
		case GameManager.GameModes.kids: productName = PluginsConfiguration.ShopItems.modeKids; break;
		case GameManager.GameModes.baby: productName = PluginsConfiguration.ShopItems.modeBaby; break;
		}
		
		if(productName.HasValue){
			IAP.purchaseNonconsumableProduct(PluginsConfiguration.shopProductsAndroid[productName.Value], OnModePurchaseSucceded);
		}
		
	}
	
	/// <summary>
	/// A failed purchase leaves the mode locked.
	/// </summary>
	void OnModePurchaseSucceded(bool succeded, string product){
		if(succeded){
			SingletonBehaviour<GameManager>.instance.UnlockMode(mode);
		}
	}		
		
	
}
