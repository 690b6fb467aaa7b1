/*
 * The game's state that outlives a level reload: the parts of the current level register here in
 * their Awake, and what the player earns and sets is kept here and saved through PlayerPrefs. When
 * no quality has been saved yet, the frame rate is measured over a couple of seconds of real time
 * once the level is up, and the quality is picked from it; a saved one is read as the level comes up.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class Master : MonoBehaviour {
	
	public enum GameState {
		Title,
		Instructions,
		Play,
		Store,
		Settings
	}
	
	public enum Quality {
		VeryLow,
		Low,
		Medium,
		High
	}
	
	private static Master master;
	
	/// <summary>
	/// The game's single Master is made on first access, on its own object kept across scene loads,
	/// so any component's Awake can register through it without one being placed in the scene.
	/// </summary>
	public static Master instance {
		get {
			if (master == null) {
				GameObject go = new GameObject("Master");
				DontDestroyOnLoad(go);
				master = go.AddComponent<Master>();
			}
			return master;
		}
	}
	
	public Jumper jumper;
	public LevelManager levelManager;
	public GUIMain mainGUI;
	public Instructions instructions;
	public Watcher watcher;
	public MaterialSwitcher materialSwitcher;
	public ShopManager shopManager;
	
	public GameState gameState = GameState.Title;
	public Quality quality = Quality.High;
	/// <summary>
	/// Stored through an int cast; casting to int and back to uint keeps the same bits, so values
	/// above int.MaxValue come back unchanged.
	/// </summary>
	public uint coins;
	public int saviorCrystals;
	public uint maxScore;
	public uint lastScore;
	public float topDistance;
	public float lastDistance;
	public float averageDistance;
	public int distanceCount;
	public int numGames;
	public int gameNumber;
	public bool firstGame = true;
	public bool rated;
	public bool facebookFeaturesShown;
	public bool facebookScoresReady;
	public bool showFullScreenAd;
	public float fullScreenAdTime;
	public bool gamePaused;
	public List<string> boughtItems = new List<string>();
	/// <summary>
	/// From Awake on, every category has a key; the empty string means nothing is selected.
	/// </summary>
	public Dictionary<ShopItem.Category, string> selectedItem = new Dictionary<ShopItem.Category, string>();
	public Texture2D blackTexture;
	
	private bool measuringQuality;
	private float measureStart;
	private int measuredFrames;
	private float lastRealtime;
	
	public bool IsMeasuringQuality { get { return measuringQuality; }}
	
	void Awake() {
		foreach (ShopItem.Category category in Enum.GetValues(typeof(ShopItem.Category))) {
			selectedItem[category] = string.Empty;
		}
		blackTexture = new Texture2D(1, 1);
		blackTexture.name = "black";
		// Seeds the real-time clock so the first Update adds only the time since Awake to
		// fullScreenAdTime.
		lastRealtime = Time.realtimeSinceStartup;
	}
	
	void Update() {
		// Real time ignores timeScale, so this keeps counting while the game is paused.
		fullScreenAdTime += Time.realtimeSinceStartup - lastRealtime;
		lastRealtime = Time.realtimeSinceStartup;
		
		if (measuringQuality) {
			measuredFrames++;
			float elapsed = Time.realtimeSinceStartup - measureStart;
			// After at least 2 real seconds the rate picks the quality: 90 frames over 2 s is 45
			// fps, which is at or above 40 and below 50, so Medium.
			if (elapsed >= 2) {
				float fps = measuredFrames / elapsed;
				if (fps >= 50) {
					quality = Quality.High;
				} else if (fps >= 40) {
					quality = Quality.Medium;
				} else if (fps >= 25) {
					quality = Quality.Low;
				} else {
					quality = Quality.VeryLow;
				}
				measuringQuality = false;
				// Saving writes the quality key, so later level loads read it instead of measuring
				// again; mainGUI must be registered by then.
				SavePlayer();
				mainGUI.SetQuality();
			}
		}
	}
	
	public void OnLevelManagerUp() {
		facebookScoresReady = false;
		if (!PlayerPrefs.HasKey("quality")) {
			// Measuring starts only when no quality has ever been saved; Update counts frames from
			// here.
			measuringQuality = true;
			measureStart = Time.realtimeSinceStartup;
			measuredFrames = 0;
		} else {
			quality = (Quality)PlayerPrefs.GetInt("quality", (int)Quality.High);
		}
	}
	
	public void SavePlayer() {
		PlayerPrefs.SetInt("coins", (int)coins);
		PlayerPrefs.SetInt("saviorCrystals", saviorCrystals);
		PlayerPrefs.SetInt("maxScore", (int)maxScore);
		PlayerPrefs.SetFloat("topDistance", topDistance);
		PlayerPrefs.SetFloat("lastDistance", lastDistance);
		PlayerPrefs.SetFloat("averageDistance", averageDistance);
		PlayerPrefs.SetInt("distanceCount", distanceCount);
		PlayerPrefs.SetInt("quality", (int)quality);
		// Item names must not contain a semicolon, since that is the separator LoadPlayer splits
		// on.
		PlayerPrefs.SetString("boughtItems", string.Join(";", boughtItems.ToArray()));
		foreach (ShopItem.Category category in Enum.GetValues(typeof(ShopItem.Category))) {
			// One key per category, for example selectedHats for the Hats category.
			PlayerPrefs.SetString("selected" + category, selectedItem[category]);
		}
		PlayerPrefs.SetInt("rated", rated ? 1 : 0);
		PlayerPrefs.SetInt("facebookFeaturesShown", facebookFeaturesShown ? 1 : 0);
		PlayerPrefs.Save();
	}
	
	/// <summary>
	/// Needs jumper registered, since each category's saved selection is put on or taken off the
	/// jumper; an empty or missing bought-items key gives an empty list.
	/// </summary>
	public void LoadPlayer() {
		coins = (uint)PlayerPrefs.GetInt("coins", 0);
		saviorCrystals = PlayerPrefs.GetInt("saviorCrystals", 0);
		maxScore = (uint)PlayerPrefs.GetInt("maxScore", 0);
		topDistance = PlayerPrefs.GetFloat("topDistance", 0);
		lastDistance = PlayerPrefs.GetFloat("lastDistance", 0);
		averageDistance = PlayerPrefs.GetFloat("averageDistance", 0);
		distanceCount = PlayerPrefs.GetInt("distanceCount", 0);
		boughtItems = new List<string>(PlayerPrefs.GetString("boughtItems", string.Empty).Split(new char[] { ';' }, StringSplitOptions.RemoveEmptyEntries));
		foreach (ShopItem.Category category in Enum.GetValues(typeof(ShopItem.Category))) {
			selectedItem[category] = PlayerPrefs.GetString("selected" + category, string.Empty);
			if (selectedItem[category] != string.Empty) {
				jumper.EnableApparel(category, selectedItem[category]);
			} else {
				jumper.DisableApparel(category);
			}
		}
		rated = PlayerPrefs.GetInt("rated", 0) == 1;
		facebookFeaturesShown = PlayerPrefs.GetInt("facebookFeaturesShown", 0) == 1;
	}
	
	public void PauseGame() {
		gamePaused = true;
		// With timeScale 0, scaled time stops, so frame-time movement halts while Update still
		// runs; fullScreenAdTime, kept in real time, keeps counting.
		Time.timeScale = 0;
	}
	
	public void UnPauseGame() {
		gamePaused = false;
		Time.timeScale = 1;
	}
	
	public void TogglePauseGame() {
		if (gamePaused) {
			UnPauseGame();
		} else {
			PauseGame();
		}
	}
	
	public string GetMarketPublisherPage() {
		return "market://search?q=pub:Melnetor";
	}
	
	public string GetMarketPageFromPackage(string package) {
		return "market://details?id=" + package;
	}
}
