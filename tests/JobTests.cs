// One short test for each job of the game, driven as the host drives it.
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// Each test builds a TestGame inside a using block so it is disposed at the end. It drives the
/// game with script steps such as wait, tap, click, tilt, swipe and key through Do. It then checks
/// the game's fields, the lines the game reported through Said, and the drawn text through Shows.
/// </summary>
public class JobTests
{
	[Fact]
	public void StartMeasuresTheQualityOnTheFirstLaunchThenShowsTheTitle()
	{
		// No saved keys are given, so this is a first launch. The quality is still being measured
		// half a second in, and the measured result lands in the prefs file as a KEY, tab, value
		// line.
		using (TestGame g = new TestGame()) {
			g.Do("wait 0.5");
			Assert.True(g.M.IsMeasuringQuality);
			Assert.Contains(g.Controls, c => c.image == "black");
			Assert.False(g.Shows("TAP TO PLAY"));
			g.Do("wait 2");
			Assert.False(g.M.IsMeasuringQuality);
			Assert.Equal(Master.Quality.High, g.M.quality);
			Assert.Contains("quality\t3", File.ReadAllText(g.prefs));
			Assert.True(g.Shows("TAP TO PLAY"));
			Assert.True(g.Said("analytics: Title"));
			// OpenURL only reports the address as a url line, so the store search is checked
			// through Said.
			g.Do("click NOT NOW, THANKS", "click MORE GAMES");
			Assert.True(g.Said("url: market://search?q=pub:Melnetor"));

			// Without the analytics plug-in the title is drawn whole, with no version.
			GoogleAnalytics.instance = null;
			// One more tenth of a second lets the title draw once without the analytics instance.
			g.Do("wait 0.1");
			Assert.True(g.Shows("settings"));
			Assert.False(g.Shows("V1.0"));
		}
	}

	[Fact]
	public void TheFirstGameShowsTheInstructionsThenPlays()
	{
		// With this seed the title's wobble is still swelling the monster when play starts.
		using (TestGame g = new TestGame(null, "--seed", "9")) {
			// The first three seconds cover the quality measurement, which the previous test shows
			// is over by two and a half seconds. The first tap then leads to the instructions
			// rather than straight to play.
			g.Do("wait 3", "click NOT NOW, THANKS", "wait 1", "tap");
			Assert.Equal(Master.GameState.Instructions, g.M.gameState);
			Assert.True(g.M.instructions.gameObject.active);
			Assert.True(g.Shows("1. TILT TO MOVE"));
			g.Do("wait 1", "tap");
			Assert.Equal(Master.GameState.Play, g.M.gameState);
			Assert.False(g.M.instructions.gameObject.active);
			Assert.Equal(1, g.M.numGames);
			Assert.True(g.Said("analytics: Game"));
			g.Do("wait 1");
			Assert.True(g.Said("sound: thud"));
			// After a second of play the monster must have landed and bounced back above 1.
			Assert.True(g.J.transform.position.y > 1);
		}
	}

	[Fact]
	public void PlayBouncesSteersWrapsAndScoresHeight()
	{
		using (TestGame g = TestGame.Playing()) {
			g.Do("wait 0.4");
			Assert.True(g.Said("sound: thud") && g.Said("sound: jump"));
			float top = 0;
			for (int i = 0; i < 30; i++) {
				g.Do("wait 0.02");
				top = Mathf.Max(top, g.J.transform.position.y);
			}
			Assert.True(top > 4);
			// The score tracks the highest point above a base of 1.2, at 100 points a unit, with 5
			// points of slack. For example, a top of 5.0 gives (5.0 - 1.2) * 100 = 380, which
			// accepts 375 to 385. The top > 4 check above keeps the uint cast from wrapping below
			// zero.
			Assert.InRange(g.J.Score, (uint)((top - 1.2f) * 100) - 5, (uint)((top - 1.2f) * 100) + 5);

			float x = g.J.transform.position.x;
			// A tilt of 0.3 for 0.2 s must carry the monster more than 0.3 to the left. Holding
			// RightArrow with no tilt must then carry it as far to the right.
			g.Do("tilt 0.3", "wait 0.2");
			Assert.True(g.J.transform.position.x < x - 0.3f);
			x = g.J.transform.position.x;
			g.Do("tilt 0", "key RightArrow 0.4");
			Assert.True(g.J.transform.position.x > x + 0.3f);

			// Full tilt for half a second pushes the monster off the left side. The positive x
			// checked here expects it to come back in from the other side.
			g.Do("tilt 1", "wait 0.5");
			Assert.True(g.J.transform.position.x > 0);
		}
	}

	[Fact]
	public void TheLevelIsGeneratedAheadAndRecycledThroughThePool()
	{
		using (TestGame g = TestGame.Playing()) {
			LevelManager level = g.M.levelManager;
			// The pool is filled before play, so its object holds more than 100 parked children.
			Assert.True(ObjectPoolManager.instance.transform.GetChildCount() > 100);
			// Blocks 2 to 59 give 58 blocks: 29 platform blocks on even numbers and 29 coin blocks
			// on odd ones. That is enough for every kind of part below to appear at least once.
			for (int b = 2; b < 60; b++) {
				if (b % 2 == 0) level.GeneratePlatformBlock(b);
				else level.GenerateCoinBlock(b);
			}
			// false leaves out inactive parts, so only what is live in the level counts.
			Component[] parts = level.GetComponentsInChildren<Component>(false);
			Assert.Contains(parts, c => c is BigPlatformController && c.transform.GetChildCount() >= 2);
			Assert.Contains(parts, c => c is CrumblingPlatform);
			Assert.Contains(parts, c => c is MovingPlatform);
			Assert.Contains(parts, c => c is Enemy);
			Assert.Contains(parts, c => c is Booster);

			// The level's private objects list is read through g.Field; its first entry is taken
			// as the floor.
			GameObject floor = g.Field<System.Collections.Generic.List<GameObject>>(level, "objects")[0];
			// boosters[0] is the speed booster, as the speed-booster test shows. It lifts the
			// monster far enough that the floor falls behind and goes back to the pool.
			g.Place(level.boosters[0]);
			g.Do("wait 1.5");
			Assert.False(floor.active);
			Assert.Same(ObjectPoolManager.instance.transform, floor.transform.parent);
			// Asking the pool for another floor must hand back the very same recycled object, made
			// active again.
			Assert.Same(floor, ObjectPoolManager.createPooled(level.floor, Vector3.zero, Quaternion.identity));
			Assert.True(floor.active);

			// The torches of the first strips go back to the pool once the monster is far above.
			Assert.Contains(level.GetComponentsInChildren<Billboard>(false), t => t.transform.position.y < 0);
			// Eight more boosts of 1.5 s each carry the monster high enough that every torch below
			// height 0 has been recycled.
			for (int i = 0; i < 8; i++) {
				g.Place(level.boosters[0]);
				g.Do("wait 1.5");
			}
			Assert.DoesNotContain(level.GetComponentsInChildren<Billboard>(false), t => t.transform.position.y < 0);
		}
	}

	[Fact]
	public void CoinsArePickedAndTheCoinBoosterCirclesMiniCoins()
	{
		using (TestGame g = TestGame.Playing()) {
			g.Do("wait 0.2");
			// The coin must be picked within 0.05 s, which is three frames at 60 frames a second.
			g.Place(g.M.levelManager.coins[0]);
			g.Do("wait 0.05");
			Assert.Equal(1u, g.J.Coins);
			Assert.True(g.Said("sound: pickCoin"));

			// boosters[1] is the coin booster. Its mini coins show while it lasts and are hidden
			// again within ten seconds.
			g.Place(g.M.levelManager.boosters[1]);
			g.Do("wait 0.05");
			Assert.True(g.J.CoinBoosterEnabled);
			Renderer miniCoin = g.J.GetComponentInChildren<MiniCoinController>().transform.GetChild(0).renderer;
			Assert.True(miniCoin.enabled);
			g.Do("wait 10");
			Assert.False(g.J.CoinBoosterEnabled);
			Assert.False(miniCoin.enabled);
		}
	}

	[Fact]
	public void TheSpeedBoosterFliesImmuneThenWearsOff()
	{
		using (TestGame g = TestGame.Playing()) {
			g.Do("wait 0.2");
			// The glow object and the trail are private to the monster and are read through
			// g.Field.
			GameObject glow = g.Field<GameObject>(g.J, "immunityGlow");
			Material trail = g.Field<TrailManager>(g.J, "trail").renderer.material;
			g.Place(g.M.levelManager.boosters[0]);
			g.Do("wait 1");
			Assert.True(g.J.transform.position.y > 25);
			Assert.True(glow.active);
			Assert.Equal(g.Field<TrailManager>(g.J, "trail").boostColor, trail.color);
			Assert.True(g.Said("sound: exilarated"));
			// By 2.6 s after the pick the immunity is over, so the glow is hidden and the trail is
			// back to white.
			g.Do("wait 1.6");
			Assert.False(glow.active);
			Assert.Equal(Color.white, trail.color);
		}
	}

	[Fact]
	public void ABatKillsUnlessImmuneOrSavedByACrystal()
	{
		using (TestGame g = TestGame.Playing()) {
			// One savior crystal is given so that the first bat spends it instead of killing the
			// monster.
			g.M.saviorCrystals = 1;
			GameObject bat = g.StillBat(g.M.levelManager.enemies[0]);
			g.Do("wait 0.05");
			Assert.Equal(0, g.M.saviorCrystals);
			Assert.False(bat.collider.enabled);
			Assert.True(g.J.transform.FindChild("Crystal").gameObject.active);
			Assert.False(g.J.IsDying);

			// The speed booster's immunity lets the monster kill the second bat instead of being
			// hurt.
			g.Place(g.M.levelManager.boosters[0]);
			g.Do("wait 0.1");
			bat = g.StillBat(g.M.levelManager.enemies[0]);
			g.Do("wait 0.05");
			Assert.False(bat.collider.enabled);
			Assert.True(g.Said("sound: killBat"));
			Assert.False(g.J.IsDying);

			// After three more seconds the immunity is gone and no crystal is left, so the third
			// bat kills.
			g.Do("wait 3");
			g.StillBat(g.M.levelManager.enemies[0]);
			g.Do("wait 0.05");
			Assert.True(g.J.IsDying);
			Assert.True(g.Said("sound: falling"));
		}
	}

	[Fact]
	public void HoldingOnALandingRestsThenLaunches()
	{
		using (TestGame g = TestGame.Playing()) {
			g.Do("wait 0.6");
			// The test sets the host's mouse state directly, so the hold lasts until it is cleared
			// below.
			Input.mouseHeld = true;
			g.Do("wait 1.5");
			float rest = g.J.transform.position.y;
			g.Do("wait 1");
			Assert.InRange(g.J.transform.position.y, rest - 0.2f, rest + 0.2f);
			Assert.True(g.Said("sound: skill"));
			Input.mouseHeld = false;
			g.Do("wait 0.4");
			Assert.True(g.J.transform.position.y > rest + 5);
			Assert.True(g.J.SkillPercent < 1);
			Assert.False(g.Said("sound: skillReady"));
			// Twenty seconds are enough for the spent skill to recharge fully and announce that it
			// is ready.
			g.Do("wait 20");
			Assert.True(g.Said("sound: skillReady"));
			Assert.Equal(1, g.J.SkillPercent);
		}
	}

	[Fact]
	public void SurprisesRewardTheRainbowBatTheWeirdPortalAndAllBlueCoins()
	{
		using (TestGame g = TestGame.Playing()) {
			// The speed booster comes first so the monster is flying when the rainbow bat is met.
			g.Place(g.M.levelManager.boosters[0]);
			g.Do("wait 0.1");
			g.StillBat(g.J.rainbowBat);
			g.Do("wait 0.05");
			Assert.Equal(1000u, g.J.Coins);
			Assert.True(g.M.gamePaused);
			Assert.True(g.Shows("YOU JUST HIT\nA VERY RARE RAINBOW BAT."));
			g.Do("click OK");
			Assert.False(g.M.gamePaused);

			Material platform = g.M.materialSwitcher.materials[0];
			// The weird portal tints the shared platform material. After OK, the game runs at 1.2
			// times speed.
			g.Place(g.J.weirdPortal);
			g.Do("wait 0.05");
			Assert.Equal(g.M.materialSwitcher.weirdColor, platform.color);
			Assert.True(g.J.InWeirdPortal);
			g.Do("click OK");
			Assert.Equal(1.2f, Time.timeScale);
			// A coin picked inside the portal raises the total from 1000 to 1010, so it counts 10
			// there, against 1 in the earlier test.
			g.Place(g.M.levelManager.coins[0]);
			g.Do("wait 0.05");
			Assert.Equal(1010u, g.J.Coins);

			// Each blue coin has its BlueCoin script turned off before it is met. The five coins
			// and the reward together take the total from 1010 to 2010.
			for (int i = 0; i < 5; i++) {
				g.Place(g.J.blueCoin).GetComponent<BlueCoin>().enabled = false;
				g.Do("wait 0.1");
			}
			Assert.Equal(2010u, g.J.Coins);
			Assert.True(g.Shows("YOU PICKED UP ALL BLUE CRYSTAL COINS!"));
			// Sixty seconds of play outlast the portal, which then takes its tint off the
			// platforms.
			g.Do("click OK", "wait 60");
			Assert.False(g.J.InWeirdPortal);
			Assert.Equal(Color.white, platform.color);
		}
	}

	/// <summary>
	/// A bat met with no crystal and no immunity kills, and 2.2 s covers the fall up to the results
	/// screen.
	/// </summary>
	static void Die(TestGame g)
	{
		g.StillBat(g.M.levelManager.enemies[0]);
		g.Do("wait 2.2");
	}

	[Fact]
	public void DeathShowsTheResultsWhereRatingPaysOnceAndContinueGoesBack()
	{
		// Five starting coins make the one-time payment easy to see: 5 + 250 = 255.
		using (TestGame g = TestGame.Playing(TestGame.Returning + "coins\t5\n")) {
			g.Do("wait 0.5");
			Die(g);
			Assert.True(g.M.gamePaused);
			Assert.True(g.Shows("CONTINUE"));
			Assert.Equal(g.M.lastScore, g.M.maxScore);
			Assert.Contains(g.Controls, c => c.image == "promotion");
			g.Do("click RATE THIS GAME AND GET 250 COINS!", "wait 0.1");
			Assert.True(g.Said("url: market://details?id=com.melnetor.dungeonjump"));
			Assert.Equal(255u, g.M.coins);
			Assert.Equal(Master.GameState.Title, g.M.gameState);

			g.Do("tap");
			Die(g);
			g.Do("click RATE THIS GAME AND GET 250 COINS!");
			// A second rating after another death pays nothing, so the coins stay at 255.
			Assert.Equal(255u, g.M.coins);

			g.Do("tap");
			Die(g);
			// The promotion image opens its own store page and, like rating, goes back to the
			// title.
			g.Do("click promotion", "wait 0.1");
			Assert.True(g.Said("url: market://details?id=com.example.anothergame"));
			Assert.Equal(Master.GameState.Title, g.M.gameState);

			g.Do("tap");
			Die(g);
			g.Do("click CONTINUE", "wait 0.1");
			Assert.Equal(Master.GameState.Title, g.M.gameState);
			Assert.Equal(1, g.M.gameNumber);
			Assert.False(g.M.gamePaused);
		}
	}

	[Fact]
	public void PauseStopsThePlayAndResumeGoesOn()
	{
		using (TestGame g = TestGame.Playing()) {
			g.Do("wait 0.3", "click pause");
			Assert.True(g.M.gamePaused);
			float y = g.J.transform.position.y;
			g.Do("wait 1");
			// Exact equality holds because no frame moves the monster while the game is paused.
			Assert.Equal(y, g.J.transform.position.y);
			g.Do("click resume", "wait 0.3");
			Assert.False(g.M.gamePaused);
			Assert.NotEqual(y, g.J.transform.position.y);
		}
	}

	[Fact]
	public void TheShopSellsAnItemThatIsWornAndTakenOff()
	{
		// The player starts with 600 coins, and the Red Cap is bought for 100.
		using (TestGame g = new TestGame(TestGame.Returning + "coins\t600\n")) {
			g.Do("wait 0.1", "click shop");
			Assert.Equal(Master.GameState.Store, g.M.gameState);
			Assert.True(g.Said("analytics: Shop"));
			g.Do("wait 0.1");
			Assert.True(g.Shows("Not enough gold."));
			g.Do("click BUY");
			Assert.Equal(500u, g.M.coins);
			Assert.Contains("Red Cap", g.M.boughtItems);
			Renderer cap = g.J.transform.FindChild("Red Cap").renderer;
			Assert.True(cap.enabled);
			Assert.Contains("boughtItems\tRed Cap", File.ReadAllText(g.prefs));

			Assert.Contains("selectedHats\tRed Cap", File.ReadAllText(g.prefs));
			g.Do("wait 0.1");
			Assert.True(g.Shows("Selected"));

			// Tapping the selected item's spot takes it off, and a second tap puts it back on.
			g.Do("tap 100 650");
			Assert.Equal(string.Empty, g.M.selectedItem[ShopItem.Category.Hats]);
			Assert.False(cap.enabled);
			g.Do("tap 100 650");
			Assert.Equal("Red Cap", g.M.selectedItem[ShopItem.Category.Hats]);
			Assert.True(cap.enabled);
			// After a swipe and a second of scrolling, a tap at the same spot no longer hits the
			// cap, so the selection stays.
			g.Do("swipe 60", "wait 1", "tap 100 650");
			Assert.Equal("Red Cap", g.M.selectedItem[ShopItem.Category.Hats]);

			g.Do("click trail", "wait 0.1", "click BUY");
			Assert.Equal("Fire Trail", g.Field<TrailManager>(g.J, "trail").renderer.material.mainTexture.name);
			Assert.True(g.Said("analytics: Bought [Fire Trail]"));
			g.Do("click storeBack", "wait 0.1");
			Assert.Equal(Master.GameState.Title, g.M.gameState);
		}
	}

	[Fact]
	public void SettingsKeepTheChosenQuality()
	{
		using (TestGame g = new TestGame(TestGame.Returning)) {
			g.Do("wait 0.02");
			// A returning player keeps the default quality, so the level is decorated from the
			// first frames.
			Assert.True(Decorated(g));
			g.Do("wait 0.1", "click settings");
			Assert.Equal(Master.GameState.Settings, g.M.gameState);
			Assert.True(g.Said("analytics: Settings"));
			g.Do("wait 0.1");
			Assert.True(g.Shows("Very Low"));
			g.Do("click Low", "click OK", "wait 0.1");
			Assert.Equal(Master.Quality.Low, g.M.quality);
			Assert.Contains("quality\t1", File.ReadAllText(g.prefs));
			Assert.Equal(Master.GameState.Title, g.M.gameState);
			// g.Start runs the game again on the same prefs file, so the Low quality is read back.
			// At Low the level has no decorations and the monster's particles stay stopped.
			g.Start();
			g.Do("wait 0.02");
			Assert.False(Decorated(g));
			g.Do("wait 0.1", "tap", "tap", "wait 0.5");
			Assert.Equal(Master.Quality.Low, g.M.quality);
			Assert.True(g.Said("sound: thud"));
			Assert.False(g.J.GetComponentInChildren<ParticleSystem>().isPlaying);
		}
	}

	/// <summary>Whether the level holds torches or deco effects.</summary>
	static bool Decorated(TestGame g)
	{
		// false counts only active components, so parked pool objects do not make the level look
		// decorated.
		return g.M.levelManager.GetComponentsInChildren<Component>(false).Any(c => c is Billboard || c is LightBeamMover || c is SwirlingMistPositioner);
	}

	[Fact]
	public void ThePlayerIsSavedAndLoaded()
	{
		// Each saved key is written as a KEY, tab, value line. The bought items are joined by ';',
		// and rated 1 reads back as true.
		string saved = TestGame.Returning + "coins\t70\nsaviorCrystals\t2\nmaxScore\t900\ntopDistance\t9\nlastDistance\t4\naverageDistance\t6\ndistanceCount\t3\nboughtItems\tRed Cap;Monocle\nselectedHats\tRed Cap\nrated\t1\n";
		using (TestGame g = new TestGame(saved)) {
			g.Do("wait 0.1");
			Assert.Equal(70u, g.M.coins);
			Assert.Equal(2, g.M.saviorCrystals);
			Assert.Equal(900u, g.M.maxScore);
			Assert.Equal(new[] { "Red Cap", "Monocle" }, g.M.boughtItems);
			Assert.True(g.M.rated);
			Assert.True(g.J.transform.FindChild("Red Cap").renderer.enabled);
			Assert.False(g.J.transform.FindChild("Monocle").renderer.enabled);

			g.Do("tap", "tap", "wait 0.5", "key Escape");
			string file = File.ReadAllText(g.prefs);
			Assert.Contains("distanceCount\t4", file);
			// The average is kept as a running mean over the distance count. For example, a saved
			// average of 6 over 3 games and a last distance of 10 gives (18 + 10) / 4 = 7, written
			// with the invariant "R" format.
			Assert.Contains("averageDistance\t" + ((6 * 3 + g.M.lastDistance) / 4).ToString("R", System.Globalization.CultureInfo.InvariantCulture), file);
			Assert.Contains("selectedHats\tRed Cap", file);
		}
	}

	static GameObject[] Named(string name)
	{
		// Finds every object named with "(Clone)" after the given name, so each marker placed for
		// the game can be counted.
		return Engine.objects.Where(o => o.name == name + "(Clone)").ToArray();
	}

	[Fact]
	public void HeightMarkersStandAtTheLastAverageAndRecordHeights()
	{
		// Each marker stands at the height of its saved distance: last 20, average 30, record 40.
		using (TestGame g = new TestGame(TestGame.Returning + "lastDistance\t20\ntopDistance\t40\naverageDistance\t30\ndistanceCount\t10\n")) {
			g.Do("wait 0.1", "tap");
			Assert.Equal(20, Named("Last Height Marker").Single().transform.position.y);
			Assert.Equal(30, Named("Average Height Marker").Single().transform.position.y);
			Assert.Equal(40, Named("Record Height Marker").Single().transform.position.y);
		}
		// With a count of nine and no saved record, only the last-height marker is placed.
		using (TestGame g = new TestGame(TestGame.Returning + "lastDistance\t20\naverageDistance\t30\ndistanceCount\t9\n")) {
			g.Do("wait 0.1", "tap");
			Assert.Single(Named("Last Height Marker"));
			Assert.Empty(Named("Average Height Marker"));
			Assert.Empty(Named("Record Height Marker"));
		}
	}

	[Fact]
	public void FacebookPlacesFriendsPostsTheScoreAndPaysAnInvite()
	{
		// Each friend line holds an id, a score and a name. The login reported below shows that id
		// 10 is the player.
		string friends = Path.GetTempFileName();
		File.WriteAllLines(friends, new[] { "10 500 Me", "11 900 Ann", "12 2000 Bob", "13 100 Cy" });
		using (TestGame g = new TestGame(TestGame.Returning + "maxScore\t1000\ntopDistance\t10\n", "--facebook", friends)) {
			g.Do("wait 0.1", "click FacebookButton", "wait 0.1");
			Assert.True(g.Said("facebook: login 10"));
			// The board is ordered by score from the highest: 2000, 900, 500, 100 gives 12, 11,
			// 10, 13.
			Assert.Equal(new[] { "12", "11", "10", "13" }, XFacebook.instance.leaderBoard);
			// Only the three other friends get markers, each at score / 100 + 1.2: 100 gives 2.2,
			// 900 gives 10.2 and 2000 gives 21.2. This is the inverse of the score rule checked in
			// the play test.
			Assert.Equal(new[] { 2.2f, 10.2f, 21.2f }, Named("Friend Marker").Select(m => m.transform.position.y).OrderBy(y => y).ToArray());
			g.Do("wait 0.1");
			Assert.True(g.Shows("Cy"));

			g.Do("tap", "tap");
			g.Place(g.M.levelManager.boosters[0]);
			g.Do("wait 3");
			Die(g);
			g.Do("wait 0.1");
			Assert.True(g.Said("facebook: post score " + g.M.maxScore));
			// The new best score is written back into the friends file on the player's line.
			Assert.Contains("10 " + g.M.maxScore + " Me", File.ReadAllText(friends));
			Assert.True(g.Shows("YOUR SCORE WAS POSTED TO FACEBOOK!"));
			g.Do("click OK", "wait 0.1", "click INVITE FRIENDS AND GET A SAVIOR CRYSTAL!", "wait 0.1");
			// The invite goes to every friend but the player, and it pays one savior crystal.
			Assert.True(g.Said("facebook: request Come to play Dungeon Jump! to 11,12,13"));
			Assert.Equal(1, g.M.saviorCrystals);
			Assert.True(g.Shows("YOU GOT A SAVIOUR CRYSTAL!\nIT WILL SAVE YOU THE NEXT TIME YOU ARE HIT BY A BAT."));
		}
		// The temporary friends file is removed only after the game is disposed, since the game
		// writes to it.
		File.Delete(friends);
	}

	[Fact]
	public void KeyCGivesCoinsAndEscapeLeavesPlayThenQuits()
	{
		using (TestGame g = TestGame.Playing()) {
			g.Do("wait 0.5");
			Die(g);
			g.Do("key Escape");
			Assert.Equal(Master.GameState.Title, g.M.gameState);
			Assert.Equal(1, g.M.distanceCount);
			// Escape after death returns to the title and counts one distance. Key C then adds
			// coins and crystals, 1000 and 10 checked below.
			g.Do("tap", "key C");
			Assert.Equal(1000u, g.M.coins);
			Assert.Equal(10, g.M.saviorCrystals);
			// Escape during play also leaves to the title, and that game's distance is counted as
			// the second.
			g.Do("wait 0.5", "key Escape");
			Assert.Equal(Master.GameState.Title, g.M.gameState);
			Assert.Equal(2, g.M.distanceCount);
			Assert.Contains("coins\t1000", File.ReadAllText(g.prefs));
			// Escape on the title asks the host to quit.
			g.Do("key Escape");
			Assert.True(g.Said("quit"));
		}
	}

	[Fact]
	public void OnAndroidTheBannerComesFirstAndTheInterstitialEverySixMinutes()
	{
		using (TestGame g = new TestGame(TestGame.Returning, "--android")) {
			g.Do("wait 0.1");
			Assert.True(g.Said("ad: banner SmartBanner YOUR_BANNER_AD_UNIT_ID"));
			Assert.False(g.Said("ad: show interstitial"));
			// Setting the ad timer to 400 and reloading the level makes the next load show the
			// interstitial, after which the timer restarts below 1.
			g.M.fullScreenAdTime = 400;
			Application.LoadLevel(0);
			g.Do("wait 0.1");
			Assert.True(g.Said("ad: show interstitial"));
			Assert.True(g.Said("analytics: Fullscreen Ad"));
			Assert.True(g.M.fullScreenAdTime < 1);
		}
	}

	[Fact]
	public void TheSoundTestScenePlaysOnKeyA()
	{
		// The scene argument loads the sound-test scene instead of the game.
		using (TestGame g = new TestGame(null, "--scene", "sound")) {
			g.Do("wait 0.1");
			Assert.True(g.Said("sound: explosion") && g.Said("sound: music"));
			int before = g.lines.Count;
			g.Do("key A");
			// Key A must play exactly one sound, either the explosion or the rocket.
			Assert.Single(g.lines.Skip(before), l => l == "sound: explosion" || l == "sound: rocket");
		}
	}

	[Fact]
	public void TheWatcherShowsFramesPerSecondAndProperties()
	{
		using (TestGame g = new TestGame(TestGame.Returning)) {
			g.Do("wait 0.6");
			// Each frame advances real time by exactly 1/60 s, so the watcher always measures 60
			// frames a second.
			Assert.True(g.Shows("60.00 FPS"));
			g.M.watcher.UpdateProperty("y", "5");
			g.Do("wait 0.5");
			Assert.True(g.Shows("60.00 FPS\ny:5"));
			// Once the watcher is no longer alive, its frame-rate text is no longer drawn.
			g.M.watcher.alive = false;
			g.Do("wait 0.1");
			Assert.DoesNotContain(g.Controls, c => c.text.Contains("FPS"));
		}
	}
}
