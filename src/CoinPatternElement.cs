/*
 * Serializable prefab entry with the position and rotation to place it.
 */
using System;
using UnityEngine;

[Serializable]
public class CoinPatternElement {
    public GameObject prefab;
	public Vector3 pos = new Vector3();
	public Quaternion rot;
}
