/*
 * Holds the shop's items and the icons of its categories.
 */
using UnityEngine;
using System.Collections.Generic;

public class ShopManager : MonoBehaviour {
	
	public Texture2D hatsIcon;
	public Texture2D glassesIcon;
	public Texture2D trailIcon;
	public List<ShopItem> shopItems;
	
	void Awake() {
		Master.instance.shopManager = this;
	}
	
	public List<ShopItem> GetShopItems(ShopItem.Category category) {
		return shopItems.FindAll(delegate(ShopItem item) { return item.category == category; });
	}
}
