/*
 * A coin pattern for LevelManager's pattern blocks: its size and the elements it places.
 */
using System;
using System.Collections.Generic;

[Serializable]
public class CoinPattern {
	public float size;
	public List<CoinPatternElement> elements = new List<CoinPatternElement>();
}
