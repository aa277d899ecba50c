/*
 * Static shop catalog: an enum of purchasable items plus dictionaries keyed by it that hold dialog
 * titles, descriptions and store product IDs per platform. iOS IDs end in prefixIAP, while Android
 * IDs have no suffix. ShopController turns a product ID string back into an item by searching the
 * Android table and then the iOS table.
 */
using UnityEngine;
using System.Collections.Generic;

public class PluginsConfiguration {

	public enum ShopItems{ modeBaby, modeFun, modeKids, removeAds, protection, unlockLevel, modeAll };

	public static readonly string googleIAPKey = string.Empty;

	/// <summary>
	/// Static fields initialize in textual order, so this is set before shopProductsIOS reads it.
	/// Changing it later does not alter IDs already stored.
	/// </summary>
	public static string prefixIAP = "_mb_paid";

	public static readonly Dictionary<ShopItems, string> shopProductsDescription = new Dictionary<ShopItems, string>() 
	{{ ShopItems.modeBaby, "Crash all you want! In this game mode, you are invincible! " }, 
		{ ShopItems.modeFun, "Get more time, plus 15 crash and game over protections!" },
		{ ShopItems.modeKids, "Get 20 Crash Protections and more time! " },
		{ ShopItems.modeAll, "Unlock both INVINCIBLE, KIDS and FUN game modes." },
		{ ShopItems.removeAds, "Remove ADS" }, 
		{ ShopItems.protection, "Get a pack of 5 Crash Protections, so you can drive a bit crazier and not worry about crashing!"},
		{ ShopItems.unlockLevel, "Unlock all levels!"} };

	/// <summary>
	/// Every ID must be unique across both ID tables, because ConsumeProduct takes the first
	/// matching value.
	/// </summary>
	public static readonly Dictionary<ShopItems, string> shopProductsIOS = new Dictionary<ShopItems, string>() {
		{ ShopItems.modeBaby, "invincible_mode" + prefixIAP},
		{ ShopItems.modeFun, "mode_fun" + prefixIAP},
		{ ShopItems.modeKids, "mode_kids" + prefixIAP},
		{ ShopItems.modeAll, "all_mode" + prefixIAP},
		{ ShopItems.removeAds, "remove_ads" + prefixIAP},
		{ ShopItems.protection, "crash_protection" + prefixIAP},
		{ ShopItems.unlockLevel, "unlock_levels" + prefixIAP}};

	public static readonly Dictionary<ShopItems, string> shopProductsTitle = new Dictionary<ShopItems, string>() {
		{ ShopItems.modeBaby, "Do you want to unlock Invincible Mode?"},
		{ ShopItems.modeFun, "Do you want to unlock Fun Mode?"},
		{ ShopItems.modeKids, "Do you want to unlock Kids Mode?"},
		{ ShopItems.modeAll, "Do you want to unlock Ultimate Mode?"},
		{ ShopItems.removeAds, "Do you want to remove ads?"},
		{ ShopItems.protection, "Do you want to purchase Crash Protection?"},
		{ ShopItems.unlockLevel, "Do you want to UNLOCK ALL LEVELS?"}};
	
	public static readonly Dictionary<ShopItems, string> shopProductsAndroid = new Dictionary<ShopItems, string>() {
		{ ShopItems.modeBaby, "mode_baby"},
		{ ShopItems.modeFun, "mode_fun"},
		{ ShopItems.modeKids, "mode_kids"},
		{ ShopItems.modeAll, "mode_all"},
		{ ShopItems.removeAds, "removeAds"},
		{ ShopItems.protection, "protection"},
		{ ShopItems.unlockLevel, "unlock_level"}};
}
