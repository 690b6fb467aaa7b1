/*
 * The shop's list. Tapping an owned item makes it the selected one of its category and puts it on
 * the jumper; tapping the selected one again takes it off. The player is saved either way.
 */
using UnityEngine;

public class ShopTouchList : TouchList {
	
	public ShopTouchList(Rect area, float itemHeight) : base(area, itemHeight) {
	}
	
	protected override void SetSelectedItem() {
		if (selected < 0 || selected >= items.Count) {
			return;
		}
		ShopItem item = (ShopItem)items[selected];
		if (!Master.instance.boughtItems.Contains(item.name)) {
			return;
		}
		if (Master.instance.selectedItem[item.category] == item.name) {
			Master.instance.selectedItem[item.category] = string.Empty;
			Master.instance.jumper.DisableApparel(item.category);
		} else {
			Master.instance.selectedItem[item.category] = item.name;
			Master.instance.jumper.EnableApparel(item.category, item.name);
		}
		Master.instance.SavePlayer();
	}
}
