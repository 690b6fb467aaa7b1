/*
 * Gives the level's materials the weird-dimension look, and gives back the normal one.
 */
using UnityEngine;
using System.Collections.Generic;

public class MaterialSwitcher : MonoBehaviour {
	
	public List<Material> materials;
	public Color weirdColor = new Color(0.7f, 0.5f, 1.0f);
	
	/// <summary>
	/// Awake stores the colours by index and Reset restores them by index, so the materials list
	/// must keep its order and length in between.
	/// </summary>
	private List<Color> normalColors = new List<Color>();
	
	void Awake() {
		Master.instance.materialSwitcher = this;
		foreach (Material material in materials) {
			normalColors.Add(material.color);
		}
	}
	
	/// <summary>
	/// All materials get the same colour and lose their own until Reset.
	/// </summary>
	public void Switch() {
		foreach (Material material in materials) {
			material.color = weirdColor;
		}
	}
	
	public void Reset() {
		for (int i = 0; i < materials.Count; i++) {
			materials[i].color = normalColors[i];
		}
	}
}
