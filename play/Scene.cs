/*
 * The host's scene builder: builds in code, with blank placeholder art (plain textures and
 * materials named after what they stand for, silent clips with names), what the engine would load
 * from the scene files: scene 0, the game, and the sound-test scene.
 */
using System.Collections.Generic;
using UnityEngine;

public static class Scene
{
	/// <summary>
	/// Every placeholder texture is a blank 64 by 64 square, told apart only by its name.
	/// </summary>
	static Texture2D Tex(string name) { return new Texture2D(64, 64) { name = name }; }
	static AudioClip Clip(string name) { return new AudioClip { name = name }; }

	static Material Mat(string name)
	{
		// Each call makes a new material with its own texture of the same name, so two calls with
		// one name, as for the two eyes, give two separate materials.
		return new Material(string.Empty) { name = name, mainTexture = Tex(name) };
	}

	/// <summary>An object with a renderer (a unit cube scaled), and a collider when solid.</summary>
	static GameObject Box(string name, string tag, Vector3 position, Vector3 scale, Material material, bool solid)
	{
		GameObject go = new GameObject(name) { tag = tag };
		go.transform.position = position;
		go.transform.localScale = scale;
		// The material is set as shared, so every box built from one Material object holds that
		// same object, including the four level materials that MaterialSwitcher also gets.
		go.AddComponent<Renderer>().sharedMaterial = material;
		// Only solid boxes get a collider; decor, rope markers, eyes and worn items pass false and
		// stay without one.
		if (solid) go.AddComponent<Collider>();
		return go;
	}

	static GameObject Child(GameObject parent, GameObject child, Vector3 localPosition)
	{
		// The child's scale is saved before reparenting and written back after, so it keeps the
		// scale it was built with as its local scale, whatever the parent change does to it.
		Vector3 localScale = child.transform.localScale;
		child.transform.parent = parent.transform;
		// The position is set after parenting so it is taken in the parent's space; for the
		// jumper's cube a local z of -0.5 is its front face.
		child.transform.localPosition = localPosition;
		child.transform.localScale = localScale;
		return child;
	}

	static GameObject Prefab(GameObject go)
	{
		Engine.Prefab(go);
		return go;
	}

	static T Add<T>(string name) where T : Component, new()
	{
		return new GameObject(name).AddComponent<T>();
	}

	public static void BuildSound()
	{
		Add<Camera>("Main Camera").tag = "MainCamera";
		Add<So>("So");
		SoundTester tester = Add<SoundTester>("Sound Tester");
		tester.explosionSound = Clip("explosion");
		tester.rocketSound = Clip("rocket");
		tester.bgSound = Clip("music");
	}

	public static void BuildGame()
	{
		Camera camera = Add<Camera>("Main Camera");
		// The MainCamera tag is what Camera.main looks up, and Marker and MovingPlatform rely on
		// Camera.main.
		camera.tag = "MainCamera";
		camera.fieldOfView = 60;
		camera.transform.position = new Vector3(0, 5, -10);

		Add<So>("So");
		Add<ObjectPoolManager>("Object Pool Manager");
		Add<XFacebook>("Facebook");
		Add<GoogleAnalytics>("Analytics").appVersion = "1.0";
		Add<XUnityActivityPlugin>("Activity");
		Add<Watcher>("Watcher");
		Add<Instructions>("Instructions").screenPositionPercent = new Vector2(0.5f, 0.6f);

		ShopManager shop = Add<ShopManager>("Shop");
		shop.hatsIcon = Tex("hats");
		shop.glassesIcon = Tex("glasses");
		shop.trailIcon = Tex("trail");
		// Nine items: five hats, two glasses and two trails, priced from 100 to 4000. BuildJumper
		// later gets this same list, so each item's name is also the name of what it puts on the
		// jumper.
		shop.shopItems = new List<ShopItem> {
			Item(ShopItem.Category.Hats, "Red Cap", 100),
			Item(ShopItem.Category.Hats, "Top Hat", 500),
			Item(ShopItem.Category.Hats, "Crown", 2000),
			Item(ShopItem.Category.Hats, "Wizard Hat", 3000),
			Item(ShopItem.Category.Hats, "Viking Helmet", 4000),
			Item(ShopItem.Category.Glasses, "Sunglasses", 150),
			Item(ShopItem.Category.Glasses, "Monocle", 800),
			Item(ShopItem.Category.Trail, "Fire Trail", 300),
			Item(ShopItem.Category.Trail, "Rainbow Trail", 1000),
		};

		GUIMain gui = Add<GUIMain>("GUI");
		gui.skin = Skin();
		gui.title = new Texture2D(512, 256) { name = "title" };
		// Each name must be a public field of GUIMain, or GetField returns null and the assignment
		// throws. The texture name drops Icon, so pauseIcon gets a texture called pause and darker
		// keeps its name.
		foreach (string field in new[] { "darker", "storeBack", "pauseIcon", "resumeIcon", "skillBarFill", "skillHand", "skillHandActive", "coinIcon", "coinBlueIcon", "crystalIcon", "settingsIcon", "shopIcon", "rateIcon", "inviteIcon", "facebookIcon", "facebookBragIcon", "facebookLoggedIcon" })
			typeof(GUIMain).GetField(field).SetValue(gui, Tex(field.Replace("Icon", string.Empty)));
		gui.promotions = new List<Promotion> {
			new Promotion { image = Tex("promotion"), link = "com.example.anothergame", googlePlay = true },
			new Promotion { image = Tex("web promotion"), link = "www.example.com", googlePlay = false },
		};

		Material platformMaterial = Mat("platform"), coinMaterial = Mat("coin"), batMaterial = Mat("bat"), backdropMaterial = Mat("backdrop");
		// MaterialSwitcher's Awake records each material's colour from this list, so the list has
		// to be in place before that Awake runs.
		Add<MaterialSwitcher>("Material Switcher").materials = new List<Material> { platformMaterial, coinMaterial, batMaterial, backdropMaterial };

		LevelManager level = Add<LevelManager>("Level");
		// The floor's top stands at 0.5, below the monster's box even while the title's wobble swells it.
		level.floor = Prefab(Box("Floor", "Platform", new Vector3(0, -0.1f, 1), new Vector3(10, 1.2f, 1), platformMaterial, true));
		level.platforms = new List<GameObject> {
			Prefab(Box("Platform", "Platform", Vector3.zero, new Vector3(2, 0.4f, 1), platformMaterial, true)),
			Prefab(Box("Mossy Platform", "Platform", Vector3.zero, new Vector3(2, 0.4f, 1), platformMaterial, true)),
		};
		level.bigPlatforms = new List<GameObject>();
		// One big platform per type. Each is a bare object with no renderer or collider of its
		// own, tagged through its component, and it shares the same list object of plain platforms
		// rather than a copy.
		foreach (BigPlatformController.BigPlatformType type in new[] { BigPlatformController.BigPlatformType.Two, BigPlatformController.BigPlatformType.Three, BigPlatformController.BigPlatformType.TwoWithHole }) {
			BigPlatformController big = Add<BigPlatformController>("Big Platform " + type);
			big.tag = "Platform";
			big.bigPlatformType = type;
			big.platforms = level.platforms;
			level.bigPlatforms.Add(Prefab(big.gameObject));
		}
		GameObject crumbling = Box("Crumbling Platform", "Platform", Vector3.zero, new Vector3(2, 0.4f, 1), platformMaterial, true);
		crumbling.AddComponent<CrumblingPlatform>();
		GameObject moving = Box("Moving Platform", "Platform", Vector3.zero, new Vector3(2, 0.4f, 1), platformMaterial, true);
		moving.AddComponent<MovingPlatform>();
		level.specialPlatforms = new List<GameObject> { Prefab(crumbling), Prefab(moving) };

		// The sparkle is made first so both coin prefabs can point at it as their pick-up effect,
		// and it is registered as a prefab in its own right once they do.
		GameObject sparkle = new GameObject("Coin Sparkle");
		sparkle.AddComponent<ParticleSystem>();
		level.coins = new List<GameObject> { Prefab(CoinBox("Coin", 0.6f, 1, coinMaterial, sparkle)) };
		level.bigCoins = new List<GameObject> { Prefab(CoinBox("Big Coin", 1.0f, 5, coinMaterial, sparkle)) };
		Prefab(sparkle);

		// Each booster gets its own material named after it. The two numbers go to amount and
		// probability in that order: 1.5 and 0.7 for speed, 10 and 1.0 for coins.
		level.boosters = new List<GameObject> {
			Prefab(BoosterBox("Speed Booster", Booster.Type.Speed, 1.5f, 0.7f)),
			Prefab(BoosterBox("Coin Booster", Booster.Type.Coin, 10, 1.0f)),
		};
		level.enemies = new List<GameObject> { Prefab(Bat("Bat", "Enemy", batMaterial).gameObject) };
		level.backDrops = new List<GameObject> { Prefab(Box("Backdrop", "Backdrop", Vector3.zero, Vector3.one, backdropMaterial, false)) };
		GameObject torch = Box("Torch", "Untagged", Vector3.zero, new Vector3(0.5f, 1, 0.5f), Mat("torch"), false);
		torch.AddComponent<Billboard>();
		level.decors = new List<GameObject> { Prefab(torch) };
		GameObject beam = Box("Light Beam", "Untagged", Vector3.zero, new Vector3(1, 6, 1), Mat("light beam"), false);
		beam.AddComponent<LightBeamMover>();
		GameObject mist = Box("Swirling Mist", "Untagged", Vector3.zero, new Vector3(4, 4, 1), Mat("mist"), false);
		mist.AddComponent<SwirlingMistPositioner>();
		level.decoEffects = new List<GameObject> { Prefab(beam), Prefab(mist) };
		// The three height ropes are 10 by 0.1 boxes with only a renderer; only the friend rope
		// gets a Marker, which draws the friend's name.
		level.markerLastHeight = Prefab(Box("Last Height Marker", "Untagged", Vector3.zero, new Vector3(10, 0.1f, 1), Mat("last height rope"), false));
		level.markerAverageHeight = Prefab(Box("Average Height Marker", "Untagged", Vector3.zero, new Vector3(10, 0.1f, 1), Mat("average height rope"), false));
		level.markerRecordHeight = Prefab(Box("Record Height Marker", "Untagged", Vector3.zero, new Vector3(10, 0.1f, 1), Mat("record height rope"), false));
		GameObject friendMarker = Box("Friend Marker", "Untagged", Vector3.zero, new Vector3(10, 0.1f, 1), Mat("friend rope"), false);
		friendMarker.AddComponent<Marker>();
		level.markerFriend = Prefab(friendMarker);
		// Each pattern's size matches the span of its offsets. The diamond's coins sit 0.75 either
		// side of centre, spanning 1.5; the row runs from -1 to 1, spanning 2; the lone big coin
		// is 1.0 wide.
		level.coinPatterns = new List<CoinPattern> {
			Pattern(1.5f, level.coins[0], new Vector3(0, 0.75f, 0), new Vector3(-0.75f, 0, 0), new Vector3(0.75f, 0, 0), new Vector3(0, -0.75f, 0)),
			Pattern(2f, level.coins[0], new Vector3(-1, 0, 0), new Vector3(0, 0, 0), new Vector3(1, 0, 0)),
			Pattern(1f, level.bigCoins[0], new Vector3(0, 0, 0)),
		};

		// Passes the shop's list so each worn item and trail is built under the same name that the
		// shop and the saved selections use.
		BuildJumper(shop.shopItems);
	}

	static void BuildJumper(List<ShopItem> items)
	{
		// The 1.2 cube centred at 1.2 spans 0.6 to 1.8, leaving 0.1 above the floor's top at 0.5.
		GameObject go = Box("Jumper", "Player", new Vector3(0, 1.2f, 0), new Vector3(1.2f, 1.2f, 1.2f), Mat("little monster"), true);
		Jumper jumper = go.AddComponent<Jumper>();
		jumper.eyes = true;
		jumper.leftEye = Child(go, Box("Left Eye", "Untagged", Vector3.zero, Vector3.one, Mat("eye"), false), new Vector3(-0.2f, 0.15f, -0.5f));
		jumper.rightEye = Child(go, Box("Right Eye", "Untagged", Vector3.zero, Vector3.one, Mat("eye"), false), new Vector3(0.2f, 0.15f, -0.5f));
		// As with the GUI textures, each name must be a public Jumper field. Clips drop the Sound
		// part, so jumpSound gets a clip called jump.
		foreach (string clip in new[] { "jumpSound", "thudSound", "pickCoinSound", "pickBoosterSound", "exilaratedSound", "fallingSound", "skillSound", "skillReadySound", "hitBatSound", "hitByBatSound", "killBatSound" })
			typeof(Jumper).GetField(clip).SetValue(jumper, Clip(clip.Replace("Sound", string.Empty)));
		jumper.rainbowBat = Prefab(Bat("Rainbow Bat", "RainbowBat", Mat("rainbow bat")).gameObject);
		jumper.weirdPortal = Prefab(Box("Weird Portal", "WeirdPortal", Vector3.zero, new Vector3(1.5f, 1.5f, 1), Mat("weird portal"), true));
		GameObject blueCoin = Box("Blue Coin", "BlueCoin", Vector3.zero, new Vector3(0.6f, 0.6f, 0.1f), Mat("blue coin"), true);
		blueCoin.AddComponent<BlueCoin>();
		jumper.blueCoin = Prefab(blueCoin);

		// The trail hangs below the cube at local y -1; its list of looks starts empty and is
		// filled by the item loop below.
		TrailManager trail = Child(go, Box("Trail", "Untagged", Vector3.zero, new Vector3(0.5f, 1.5f, 0.1f), Mat("trail"), false), new Vector3(0, -1, 0.2f)).AddComponent<TrailManager>();
		trail.trails = new List<TrailDescription>();
		Child(go, new GameObject("Land Particles"), new Vector3(0, -0.5f, 0)).AddComponent<ParticleSystem>();
		GameObject miniCoins = Child(go, new GameObject("Mini Coins"), Vector3.zero);
		miniCoins.AddComponent<MiniCoinController>();
		// The three mini coins are the controller's children, and MiniCoinController spaces its
		// children evenly round its circle, 120 degrees apart for three.
		for (int i = 0; i < 3; i++) Child(miniCoins, Box("Mini Coin", "Untagged", Vector3.zero, new Vector3(0.2f, 0.2f, 0.2f), Mat("mini coin"), false), Vector3.zero);
		Child(go, Box("Crystal", "Untagged", Vector3.zero, new Vector3(0.5f, 0.5f, 0.5f), Mat("crystal"), false), new Vector3(0, 0, -0.6f));
		Child(go, Box("Immunity Glow", "ImmunityGlow", Vector3.zero, new Vector3(1.5f, 1.5f, 1.5f), Mat("glow"), false), Vector3.zero);
		// Trail items become named images for TrailManager, which matches them by item name. Other
		// items become hidden child boxes with an Apparel component: hats at local y 0.6, just
		// above the cube's top at 0.5, and glasses at 0.15, the eyes' height.
		foreach (ShopItem item in items) {
			if (item.category == ShopItem.Category.Trail) {
				trail.trails.Add(new TrailDescription { name = item.name, image = Tex(item.name) });
				continue;
			}
			GameObject worn = Child(go, Box(item.name, "Untagged", Vector3.zero, new Vector3(0.8f, 0.3f, 0.8f), Mat(item.name), false), new Vector3(0, item.category == ShopItem.Category.Hats ? 0.6f : 0.15f, -0.3f));
			// Worn items start hidden and show only once the jumper enables them, as
			// Master.LoadPlayer and the shop list do.
			worn.renderer.enabled = false;
			Apparel apparel = worn.AddComponent<Apparel>();
			apparel.category = item.category;
			apparel.itemName = item.name;
		}
	}

	static ShopItem Item(ShopItem.Category category, string name, int price)
	{
		return new ShopItem { category = category, name = name, description = name.ToUpper(), icon = Tex(name), price = price };
	}

	static GameObject CoinBox(string name, float size, int amount, Material material, GameObject sparkle)
	{
		GameObject go = Box(name, "Coin", Vector3.zero, new Vector3(size, size, 0.1f), material, true);
		Coin coin = go.AddComponent<Coin>();
		coin.amount = amount;
		coin.pickUpEffect = sparkle;
		return go;
	}

	static GameObject BoosterBox(string name, Booster.Type type, float amount, float probability)
	{
		GameObject go = Box(name, "Booster", Vector3.zero, new Vector3(0.8f, 0.8f, 0.8f), Mat(name), true);
		Booster booster = go.AddComponent<Booster>();
		booster.type = type;
		booster.amount = amount;
		booster.probability = probability;
		return go;
	}

	static Enemy Bat(string name, string tag, Material material)
	{
		GameObject go = Box(name, tag, Vector3.zero, new Vector3(1, 0.6f, 0.5f), material, true);
		// The tag picks the class: the RainbowBat tag gets the RainbowBat subclass, and any other
		// tag gets a plain Enemy.
		Enemy bat = tag == "RainbowBat" ? go.AddComponent<RainbowBat>() : go.AddComponent<Enemy>();
		bat.arrowTexture = Tex("arrow");
		return bat;
	}

	static CoinPattern Pattern(float size, GameObject prefab, params Vector3[] places)
	{
		CoinPattern pattern = new CoinPattern { size = size };
		foreach (Vector3 place in places) pattern.elements.Add(new CoinPatternElement { prefab = prefab, pos = place, rot = Quaternion.identity });
		return pattern;
	}

	static GUISkin Skin()
	{
		GUISkin skin = new GUISkin { name = "game skin" };
		List<GUIStyle> styles = new List<GUIStyle>();
		foreach (string name in new[] { "Label", "LabelBig", "LabelBigCentered", "LabelBigCenteredOnlyHoriz", "LabelCentered", "LabelSmallCentered", "Image", "FacebookButton", "LoginButton", "GoldButton", "TitleBox", "ThinBox", "ThinBoxSelected", "BoxDark", "ButtonIcons", "ToggledButton", "progressBarBorder", "progressBarFill", "progressLabel" })
			styles.Add(new GUIStyle { name = name, fontSize = name.Contains("Big") ? 32 : name.Contains("Small") ? 14 : 20 });
		skin.customStyles = styles.ToArray();
		return skin;
	}
}
