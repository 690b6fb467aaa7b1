/*
 * A promoted game: its image, its package name and whether it is on Google Play.
 */
using System;
using UnityEngine;

[Serializable]
public class Promotion {
	public Texture2D image;
	public string link = string.Empty;
	public bool googlePlay;
}
