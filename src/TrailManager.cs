/*
 * The jumper's trail: its normal or boost look, and the image of the trail item that the player
 * wears, picked by name from the trail descriptions.
 */
using UnityEngine;
using System.Collections.Generic;

public class TrailManager : MonoBehaviour {
	
	public enum TrailType {
		Normal,
		Boost
	}
	
	public Color normalColor = Color.white;
	public Color boostColor = new Color(1.0f, 0.7f, 0.2f);
	public List<TrailDescription> trails;
	
	public void Start() {
		SetTrail(TrailType.Normal);
	}
	
	public void SetTrail(TrailType type) {
		if (type == TrailType.Boost) {
			renderer.material.color = boostColor;
		} else {
			renderer.material.color = normalColor;
		}
	}
	
	public void SetImage(string itemName) {
		foreach (TrailDescription trail in trails) {
			if (trail.name == itemName) {
				renderer.material.mainTexture = trail.image;
			}
		}
	}
}
