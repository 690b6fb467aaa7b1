// The rules, branches and error paths that the jobs rest on, related cases grouped.
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

public class RuleTests
{
	/// <summary>
	/// Reads RichText's non-public instance field "Lines" by reflection, so a test can inspect the
	/// parsed lines right after assigning Text; the cast throws if that field is not a
	/// List&lt;TextLine&gt;.
	/// </summary>
	static List<TextLine> Lines(RichText text)
	{
		return (List<TextLine>)typeof(RichText).GetField("Lines", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).GetValue(text);
	}

	[Fact]
	public void RichTextBreaksLinesWrapsAndCarriesColourTags()
	{
		// Skin is static, so this one GUISkin serves every RichText built in this test, including
		// the reuse below.
		RichText.Skin = new GUISkin();
		RichText text = new RichText();
		text.rect = new Rect(10, 20, 200, 0);
		// Each "\n" starts a new line, and a line holding only "." comes out empty. The second
		// line's bare <label> keeps the red of the line before, and every word gains a trailing
		// space.
		text.Text = "<label#1,0,0,1>red words\n<label>more\n.\n<label#0,1,0,1>green";
		List<TextLine> lines = Lines(text);
		Assert.Equal(new[] { "red words ", "more ", "", "green " }, lines.Select(l => string.Concat(l.Words.Select(w => w.Text))));
		Assert.Equal(Color.red, lines[1].Words[0].Color);
		Assert.Equal(Color.green, lines[3].Words[0].Color);
		// The assertions pin down how ShrinkRect sizes the rect: its width is the widest line plus
		// 10, and its height is the sum of all line heights plus 8.
		text.ShrinkRect();
		Assert.Equal(lines.Max(l => l.Size.x) + 10, text.rect.width);
		Assert.Equal(lines.Sum(l => l.Size.y) + 8, text.rect.height);

		// At a width of 60 no two of "one two three" fit together, so the three words wrap onto
		// three lines.
		text.rect = new Rect(0, 0, 60, 0);
		text.Text = "<label>one two three";
		Assert.Equal(3, Lines(text).Count);

		// Text before the first tag is a plain label; of two tags in a row the second styles the text.
		text.rect = new Rect(0, 0, 400, 0);
		text.Text = "plain <label#1,0,0,1><title>red <label>on";
		TextWord[] words = Lines(text).SelectMany(l => l.Words).ToArray();
		Assert.Equal(new[] { "plain ", "red ", "on " }, words.Select(w => w.Text));
		Assert.Equal(new[] { "label", "title", "label" }, words.Select(w => w.Style));
		// Untagged text is white, and a later tag without a colour inherits the colour set
		// earlier.
		Assert.Equal(new[] { Color.white, Color.red, Color.red }, words.Select(w => w.Color));
	}

	[Fact]
	public void GUIUtilsPlacesRectsByAlignmentAndClipsLines()
	{
		// These are worked cases with a margin of 5. Left/Top gives 100+5 and 200+5. Center/Middle
		// gives 100+(80-20)/2=130 and 200+(40-10)/2=215. Right/Bottom gives 100+80-20-5=155 and
		// 200+40-10-5=225.
		Rect src = new Rect(0, 0, 20, 10), dest = new Rect(100, 200, 80, 40);
		Assert.Equal(new Vector2(105, 205), GUIUtils.GetScreenPosition(HorizontalAlignment.Left, VerticalAlignment.Top, src, dest, 5));
		Assert.Equal(new Vector2(130, 215), GUIUtils.GetScreenPosition(HorizontalAlignment.Center, VerticalAlignment.Middle, src, dest, 5));
		Assert.Equal(new Vector2(155, 225), GUIUtils.GetScreenPosition(HorizontalAlignment.Right, VerticalAlignment.Bottom, src, dest, 5));

		Rect box = new Rect(0, 0, 10, 10);
		Vector2 a = new Vector2(-5, 5), b = new Vector2(15, 5);
		// A horizontal segment crossing the whole box is cut to the box's left and right edges.
		Assert.True(GUIUtils.ClipLine(ref a, ref b, box));
		Assert.Equal(new Vector2(0, 5), a);
		Assert.Equal(new Vector2(10, 5), b);
		a = new Vector2(2, 2);
		b = new Vector2(8, 3);
		// A segment lying inside the box is kept, and its end point is unchanged.
		Assert.True(GUIUtils.ClipLine(ref a, ref b, box));
		Assert.Equal(new Vector2(8, 3), b);
		a = new Vector2(-5, 20);
		b = new Vector2(15, 20);
		// At y=20 the segment lies wholly above the 0..10 box, so it is rejected.
		Assert.False(GUIUtils.ClipLine(ref a, ref b, box));
	}

	[Fact]
	public void OutlinedTextIsDrawnFiveTimesUnlessTheQualityIsVeryLow()
	{
		// With quality 0 the title label appears as one control; with the Returning prefs at
		// quality 3 it appears as five.
		using (TestGame g = new TestGame("quality\t0\nfacebookFeaturesShown\t1\n")) {
			g.Do("wait 0.1");
			Assert.Single(g.Controls, c => c.text == "TAP TO PLAY");
		}
		using (TestGame g = new TestGame(TestGame.Returning)) {
			g.Do("wait 0.1");
			Assert.Equal(5, g.Controls.Count(c => c.text == "TAP TO PLAY"));
		}
	}

	[Fact]
	public void PooledObjectsAreReusedAndBigPlatformsHandBackTheirPieces()
	{
		using (TestGame g = TestGame.Playing()) {
			ObjectPool pool = new ObjectPool();
			pool.prefab = g.M.levelManager.bigPlatforms[1];
			GameObject big = pool.instantiate(new Vector3(0, 500, 0), Quaternion.identity);
			// After a short wait the big platform holds three pieces, at x -2, 0 and 2.
			g.Do("wait 0.05");
			Transform[] pieces = Enumerable.Range(0, big.transform.GetChildCount()).Select(i => big.transform.GetChild(i)).ToArray();
			Assert.Equal(new[] { -2f, 0f, 2f }, pieces.Select(p => p.position.x));
			// Recycling deactivates the platform and moves its pieces under the pool manager's
			// transform.
			pool.recycle(big);
			Assert.False(big.active);
			Assert.Equal(0, big.transform.GetChildCount());
			Assert.All(pieces, p => Assert.Same(ObjectPoolManager.instance.transform, p.parent));
			// The pool hands back the same recycled object, which gets its three pieces again at
			// the new height of 600.
			Assert.Same(big, pool.instantiate(new Vector3(0, 600, 0), Quaternion.identity));
			Assert.True(big.active);
			Assert.Equal(3, big.transform.GetChildCount());
			Assert.Equal(600, big.transform.GetChild(0).position.y);

			GameObject loose = new GameObject("loose");
			// destroyPooled on an object the pool never made destroys it outright; Unity's
			// overloaded == then makes it compare equal to null.
			ObjectPoolManager.destroyPooled(loose);
			Assert.True(loose == null);
		}
	}

	/// <summary>
	/// Simulates one finger gesture: Began, then moves steps of dy each, then Ended, with a 0.02 s
	/// wait after each phase. Touches are cleared afterwards so later frames see no finger. For
	/// example, Touch(g, 650, 10, 2) ends at y 670.
	/// </summary>
	static void Touch(TestGame g, float y, float dy, int moves)
	{
		Vector2 at = new Vector2(100, y);
		Input.touches = new[] { new Touch { position = at, phase = TouchPhase.Began, deltaTime = Time.frameTime } };
		g.Do("wait 0.02");
		for (int i = 0; i < moves; i++) {
			at.y += dy;
			Input.touches = new[] { new Touch { position = at, deltaPosition = new Vector2(0, dy), phase = TouchPhase.Moved, deltaTime = Time.frameTime } };
			g.Do("wait 0.02");
		}
		Input.touches = new[] { new Touch { position = at, phase = TouchPhase.Ended, deltaTime = Time.frameTime } };
		g.Do("wait 0.02");
		Input.touches = new Touch[0];
	}

	[Fact]
	public void TheShopListSelectsByTapNotBySwipeAndNotPastItsRows()
	{
		using (TestGame g = new TestGame(TestGame.Returning + "boughtItems\tRed Cap;Crown\n", "--android")) {
			// Tapping at 650 picks Red Cap from the hats list.
			g.Do("wait 0.1", "click shop", "wait 0.1", "tap 100 650");
			Assert.Equal("Red Cap", g.M.selectedItem[ShopItem.Category.Hats]);
			g.Do("tap 100 650");
			// After the second tap and a touch at 140, no hat is selected (empty string).
			Touch(g, 140, 0, 0);
			Assert.Equal(string.Empty, g.M.selectedItem[ShopItem.Category.Hats]);
			// A plain touch at 320 picks Crown.
			Touch(g, 320, 0, 0);
			Assert.Equal("Crown", g.M.selectedItem[ShopItem.Category.Hats]);

			TouchList list = g.Field<TouchList>(g.M.mainGUI, "touchList");
			// Five extra items make the list long enough to scroll.
			for (int i = 0; i < 5; i++) list.AddItem(new ShopItem { name = "Extra " + i });
			g.Do("wait 0.1");
			// A 20-unit drag scrolls the list to 140 and leaves the selection unchanged.
			Touch(g, 650, 10, 2);
			Assert.Equal("Crown", g.M.selectedItem[ShopItem.Category.Hats]);
			Assert.Equal(140, g.Field<Vector2>(list, "scrollPosition").y);

			// A touch below the two glasses picks no row.
			g.Do("click glasses", "wait 0.1");
			Touch(g, 288, 0, 0);
			Assert.Equal(-1, g.Field<int>(list, "selected"));
		}
	}

	[Fact]
	public void CoinPatternBlocksPlaceEachPatternsElementsTogether()
	{
		using (TestGame g = TestGame.Playing()) {
			LevelManager level = g.M.levelManager;
			GameObject mark = level.markerFriend;
			// A single pattern of size 1 holds two marker elements, the second offset by (1, 0.5,
			// 0) from the first.
			level.coinPatterns = new List<CoinPattern> { new CoinPattern { size = 1, elements = new List<CoinPatternElement> {
				new CoinPatternElement { prefab = mark, pos = new Vector3(0, 0, 0), rot = Quaternion.identity },
				new CoinPatternElement { prefab = mark, pos = new Vector3(1, 0.5f, 0), rot = Quaternion.identity } } } };
			level.boosterProb = 0;
			// Finds the first seed in 1..1000 whose first Random.value is below 0.5 and whose next
			// Range(0,6) is 5. Reseeding with it below makes GenerateCoinBlock draw those same
			// values.
			int seed = Enumerable.Range(1, 1000).First(s => {
				Random.seed = s;
				return Random.value < 0.5f && Random.Range(0, 6) == 5;
			});
			Random.seed = seed;
			level.GenerateCoinBlock(1);
			// Sorting the markers by y makes each pattern's two elements neighbours, so every
			// consecutive pair must differ by the pattern's offset.
			Vector3[] placed = level.GetComponentsInChildren<Marker>(false).Select(b => b.transform.position).OrderBy(p => p.y).ToArray();
			Assert.True(placed.Length >= 4);
			for (int i = 0; i < placed.Length; i += 2) Assert.Equal(new Vector3(1, 0.5f, 0), placed[i + 1] - placed[i]);
		}
	}

	[Fact]
	public void ACrumblingPlatformSinksWhenPassedThenShakesAndFallsOnceLandedOn()
	{
		using (TestGame g = TestGame.Playing()) {
			// The crumbling platform starts at z 1.
			GameObject platform = ObjectPoolManager.createPooled(g.M.levelManager.specialPlatforms[0], new Vector3(3, -5, 1), Quaternion.identity);
			g.Do("wait 0.7");
			// Within 0.7 s its z has reached 0, to three decimals.
			Assert.Equal(0, platform.transform.position.z, 3);
			Vector3 rest = platform.transform.position;
			platform.GetComponent<CrumblingPlatform>().PlayerLanded();
			g.Do("wait 0.1");
			// While shaking it stays within 0.1 above and to the right of its resting place.
			Assert.InRange(platform.transform.position.y, rest.y, rest.y + 0.1f);
			Assert.InRange(platform.transform.position.x, rest.x, rest.x + 0.1f);
			g.Do("wait 0.3");
			float y = platform.transform.position.y;
			g.Do("wait 2");
			// Once it falls, it drops more than 20 units in 2 s.
			Assert.True(platform.transform.position.y < y - 20);
			y = platform.transform.position.y;
			g.Do("wait 0.5");
			// It then falls a steady 12.5 units in 0.5 s, which is 25 units per second.
			Assert.Equal(y - 12.5f, platform.transform.position.y, 1);
		}
	}

	[Fact]
	public void BatAndMovingPlatformSpeedsGrowWithTheBlockUpToTheCap()
	{
		using (TestGame g = TestGame.Playing()) {
			Enemy bat = ObjectPoolManager.createPooled(g.M.levelManager.enemies[0], Vector3.zero, Quaternion.identity).GetComponent<Enemy>();
			MovingPlatform platform = ObjectPoolManager.createPooled(g.M.levelManager.specialPlatforms[1], Vector3.zero, Quaternion.identity).GetComponent<MovingPlatform>();
			// Block 0 gives both objects the base speed of 0.6.
			bat.Init(0);
			platform.Init(0);
			Assert.Equal(0.6f, g.Field<float>(bat, "speed"));
			Assert.Equal(0.6f, g.Field<float>(platform, "speed"));
			// Init repeated at block 100 always stays between 0.6 and the cap of 2.0.
			for (int i = 0; i < 50; i++) {
				bat.Init(100);
				platform.Init(100);
				Assert.InRange(g.Field<float>(bat, "speed"), 0.6f, 2.0f);
				Assert.InRange(g.Field<float>(platform, "speed"), 0.6f, 2.0f);
			}
			bat.Init(5);
			Assert.InRange(g.Field<float>(bat, "speed"), 0.6f, 1.1f);
			float x = platform.transform.position.x;
			// The moving platform actually moves once time passes.
			g.Do("wait 0.5");
			Assert.NotEqual(x, platform.transform.position.x);
		}
	}

	[Fact]
	public void TitleTapsOnTheCornerButtonsOrTheTopStripDoNotStartTheGame()
	{
		using (TestGame g = new TestGame(TestGame.Returning)) {
			// A tap in the top strip leaves the game on the title screen, while a tap at (40, 40)
			// opens settings.
			g.Do("wait 0.1", "tap 240 790");
			Assert.Equal(Master.GameState.Title, g.M.gameState);
			g.Do("tap 40 40");
			Assert.Equal(Master.GameState.Settings, g.M.gameState);
		}
	}

	[Fact]
	public void FacebookWithNoFriendsGivesNoCrystalAndLoggedOutPostsNothing()
	{
		using (TestGame g = TestGame.Playing()) {
			g.Do("wait 0.5");
			// A disabled bat placed at the jumper stays put, so the run meets it.
			g.StillBat(g.M.levelManager.enemies[0]);
			g.Do("wait 2.2", "wait 0.1");
			Assert.DoesNotContain(g.lines, l => l.StartsWith("facebook"));
			Assert.False(g.Shows("INVITE FRIENDS AND GET A SAVIOR CRYSTAL!"));
			// After login with no friends, the invite request is logged as sent to nobody and
			// grants no savior crystal.
			XFacebook.instance.Login();
			g.Do("wait 0.1");
			XFacebook.instance.RequestDialog("Come", "invite");
			g.Do("wait 0.1");
			Assert.True(g.Said("facebook: request Come to nobody"));
			Assert.Equal(0, g.M.saviorCrystals);
		}
	}
}
