/*
 * Tags a wearable item with a shop category and name, and shows or hides it by turning its
 * renderer on or off.
 */
using UnityEngine;

public class Apparel : MonoBehaviour {
	
	public ShopItem.Category category = ShopItem.Category.Hats;
	public string itemName = string.Empty;
	
	void Start() {
		int w = renderer.sharedMaterial.mainTexture.width;
	}

	// Update is called once per frame
	void Update () {
		
	}
	
	public void Enable(bool enable) {
		if(enable) {
			renderer.enabled = true;
		} else {
			renderer.enabled = false;
		}
	}
}
