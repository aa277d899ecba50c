/*
 * Buys a configured shop item through the Android product table: unlockLevel is bought as
 * consumable, every other item as non-consumable. A successful purchase passes the product string
 * from the callback to the shop controller.
 */
using UnityEngine;

public class ShopButtons : MonoBehaviour {

	public PluginsConfiguration.ShopItems product;

	void OnPress(bool pressed){

	}

	void BuyProduct(){
		
		if(product == PluginsConfiguration.ShopItems.unlockLevel){
			IAP.purchaseConsumableProduct(PluginsConfiguration.shopProductsAndroid[product], OnPurchaseCompleted);	
		}else{
			IAP.purchaseNonconsumableProduct(PluginsConfiguration.shopProductsAndroid[product], OnPurchaseCompleted);
		}
				

	}

	void OnPurchaseCompleted(bool succeded, string product){
		if(succeded){
			SingletonBehaviour<ShopController>.instance.ConsumeProduct(product);
		}

	}

}
