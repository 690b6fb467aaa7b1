/*
 * Draws the game's immediate-mode interface for the Title, Instructions, Settings, Play and Store
 * states, reading and writing the shared game data held by Master.instance. Start computes the
 * screen rectangles once, scaled by rf against an 800-pixel-tall reference screen and shortened by
 * the banner and navigation bar height. Update animates the title, drives the shop list, applies
 * deferred state changes and times the Facebook features popup. Gameplay code raises popups
 * through the On... methods, which only set flags; OnGUI draws each flagged popup until its button
 * clears the flag. Several buttons leave by reloading scene 0 with Application.LoadLevel instead
 * of switching state.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class GUIMain : MonoBehaviour
{
	public GUISkin skin;
	public Texture2D darker;
	/// <summary>
	/// Logo drawn on the title screen and while quality is being measured; its aspect ratio sets
	/// the height of titleRect in Start.
	/// </summary>
	public Texture title;
	/// <summary>
	/// Title width as a fraction of screen width; 0.5 makes the logo half as wide as the screen,
	/// centred horizontally.
	/// </summary>
	public float titleWidth = 0.5f;
	public Texture2D storeBack;
	public Texture2D pauseIcon;
	public Texture2D resumeIcon;
	public Texture2D skillBarFill;
	public Texture2D skillHand;
	public Texture2D skillHandActive;
	public Texture2D coinIcon;
	public Texture2D coinBlueIcon;
	public Texture2D crystalIcon;
	public Texture2D settingsIcon;
	public Texture2D shopIcon;
	public Texture2D rateIcon;
	public Texture2D inviteIcon;
	public Texture2D facebookIcon;
	public Texture2D facebookBragIcon;
	public Texture2D facebookLoggedIcon;
	/// <summary>
	/// Pool that OnDiedMessage draws the death-screen promotion from; at least one entry must have
	/// googlePlay set, or that method's loop never returns.
	/// </summary>
	public List<Promotion> promotions;
		
	/// <summary>
	/// Resting position of the title, saved in Start; Update wobbles titleRect around it each
	/// frame.
	/// </summary>
	private float titleX;
	private float titleY;
	private Rect titleRect = new Rect();
	/// <summary>
	/// Colour of the blinking "TAP TO PLAY" text; Update only changes its alpha.
	/// </summary>
	private Color tapColor = Color.green;
	private Rect screenRect = new Rect();
	private Rect shopTitleRect = new Rect();
	private Rect categoriesRect = new Rect();
	private Rect itemsRect = new Rect();
	private ShopItem.Category selectedCategory = ShopItem.Category.Hats;
	/// <summary>
	/// Scrollable list of shop items shown inside itemsRect; it is refilled by AddShopItems
	/// whenever the selected category changes.
	/// </summary>
	private ShopTouchList touchList;
	private Color colorOrange = new Color(1.0f, 0.7f, 0.2f);
	/// <summary>
	/// Scale factor for pixel sizes, set in Start to Screen.height / 800, so an 800-pixel-tall
	/// screen gives 1 and a 1600-pixel-tall screen gives 2.
	/// </summary>
	private float rf = 1.0f;
	/// <summary>
	/// Target state for a deferred switch; it takes effect in the next Update only when
	/// mustChangeGameState is true.
	/// </summary>
	private Master.GameState changeGameStateTo = Master.GameState.Title;
	private bool mustChangeGameState = false;
	/// <summary>
	/// Result passed to OnScorePostedMessage; it chooses between the success and failure texts in
	/// the score-posted popup.
	/// </summary>
	private bool scorePostedOk = true;	
	/// <summary>
	/// Row highlighted in the Settings selection grid, an index into qualities; it is written to
	/// Master.instance.quality only when OK is pressed.
	/// </summary>
	private int selectedQualityIdx = 0;
	private Master.Quality[] qualities;
	/// <summary>
	/// Screen height in pixels reserved at the bottom for the ad banner plus the navigation bar,
	/// measured once in Start and subtracted from every bottom-anchored layout.
	/// </summary>
	private float bannerHeight;
	/// <summary>
	/// Promotion shown on the death screen, chosen in OnDiedMessage before diedMessage is set, so
	/// the popup never draws with a stale choice.
	/// </summary>
	private Promotion currentPromotion;
	/// <summary>
	/// Seconds counted up before the Facebook features popup opens, 1 second after start if the
	/// player has not seen it yet.
	/// </summary>
	private float showFacebookFeaturesTime = 0.0f;
	private bool showFacebookFeaturesDialog = false;
	/// <summary>
	/// Set when either popup button is pressed; Update then keeps the popup flag on for another 0.3
	/// seconds before clearing it.
	/// </summary>
	private bool disableFacebookDialog = false;
	private float disableFacebookDialogTime = 0.0f;
	/// <summary>
	/// Popup flags set by the On... methods and cleared by each popup's OK or CONTINUE button;
	/// while any of the first four is set, the pause button is hidden.
	/// </summary>
	private bool hitRainbowBatMessage = false;
	private bool weirdPortalMessage = false;
	private bool pickedBlueCoinsMessage = false;
	private bool diedMessage = false;
	private bool scorePostedMessage = false;
	private bool gotCrystalMessage = false;
	
	private void Awake()
	{
		// Registers this component with the shared Master object in Awake, which runs before any
		// Start, so other scripts can call the On... methods early; Master.instance must already
		// exist here.
		Master.instance.mainGUI = this;
	}

	// Use this for initialization
	void Start ()
	{
		// Worked example for a 480x800 portrait screen with titleWidth 0.5: rf is 1, titleRect is
		// 240 pixels wide and sits at x = 240 - 120 = 120, y = 160, and its height is 0.5 * (logo
		// height / logo width) * 480.
		rf = Screen.height / 800.0f;
		float titleHeightToWidthRatio = (float)title.height / (float)title.width;		
		float height = titleWidth * titleHeightToWidthRatio;
		titleRect.x = Screen.width * 0.5f - titleWidth * Screen.width * 0.5f;
		titleRect.y = Screen.height * 0.2f;
		titleX = titleRect.x;
		titleY = titleRect.y;
		titleRect.width = titleWidth * Screen.width;
		titleRect.height = height * Screen.width;
		
		screenRect.width = Screen.width;
		screenRect.height = Screen.height;
		
		shopTitleRect.width = Screen.width;
		shopTitleRect.height = Screen.height * 0.125f;

		// Both heights come from the native plugin and are summed so the shop, popups and title
		// layout all stay clear of the banner and the system bar.
		bannerHeight = XUnityActivityPlugin.instance.GetBannerHeight() + XUnityActivityPlugin.instance.GetNavigationBarHeight();
			
		// Category bar sits at the bottom above the banner, with a height of one fifth of the
		// screen width; on 480x800 with an 50-pixel banner it is 96 high at y = 800 - 96 - 50 =
		// 654.
		categoriesRect.x = 0;
		categoriesRect.y = Screen.height - Screen.width * 0.2f - bannerHeight;
		categoriesRect.width = Screen.width;
		categoriesRect.height = Screen.width * 0.2f;		

		// Item list fills the gap between the shop title and the category bar; in the same example
		// it starts at y = 100 and is 800 - 96 - 100 - 50 = 554 high, and each list entry is 0.3
		// of that, about 166 pixels.
		itemsRect.x = 0;
		itemsRect.y = shopTitleRect.height;
		itemsRect.width = Screen.width;
		itemsRect.height = Screen.height - categoriesRect.height - shopTitleRect.height - bannerHeight;
		touchList = new ShopTouchList(itemsRect, itemsRect.height * 0.3f);
		
		// Fills the list with the default Hats category so the shop is ready before it is first
		// opened.
		AddShopItems();
		
		// Cached list of every Quality enum value in declaration order; the Settings grid shows
		// one row per value and SetQuality maps the current setting back to its row.
		qualities = (Master.Quality[])Enum.GetValues(typeof(Master.Quality));
	}
	
	/// <summary>
	/// Selects the Settings grid row matching Master.instance.quality, falling back to row 0 if no
	/// value matches; qualities is filled in Start, so this must be called after Start has run.
	/// </summary>
	public void SetQuality()
	{
		selectedQualityIdx = 0;
		for (int n = 0; n < qualities.Length; n++)
		{
			if (Master.instance.quality == qualities[n])
			{
				selectedQualityIdx = n;
				break;
			}
		}
	}
	
	private void AddShopItems()
	{
		// Clears first so switching category replaces the items instead of appending to them.
		touchList.Clear();

		foreach (ShopItem shopItem in Master.instance.shopManager.GetShopItems(selectedCategory))
		{
			touchList.AddItem(shopItem);
		}
	}
	
	/// <summary>
	/// Stays true for 0.3 seconds after a popup button is pressed, since Update clears the flag
	/// only once that delay has passed.
	/// </summary>
	public bool ShowFacebookFeaturesDialog
	{
		get { return showFacebookFeaturesDialog; }
	}
	
	// Update is called once per frame
	void Update ()
	{
		// Animation is skipped while quality is measured so the title stays still over the black
		// screen OnGUI draws during the measurement.
		if (!Master.instance.IsMeasuringQuality)
		{
			// Title drifts up to 10 pixels left and right and bounces up to 10 pixels upward,
			// never below its resting y, because the absolute value of the sine is subtracted.
			titleRect.x = titleX + Mathf.Sin(Time.time * 2.0f) * 10.0f;
			titleRect.y = titleY - Mathf.Abs(Mathf.Sin(Time.time * 5.0f) * 10.0f);
			// Maps the sine from -1..1 to alpha 0..1, so the tap prompt fades fully in and out
			// roughly 1.6 times a second.
			tapColor.a = Mathf.Sin(Time.time * 10.0f) * 0.5f + 0.5f;
		}

		if (Master.instance.gameState == Master.GameState.Store)
		{
			// The shop list only receives updates while the store is open, so its touch handling
			// does not react in other states.
			touchList.Update();
		}
		
		// State changes requested from OnGUI are applied here; OnGUI runs several times per frame
		// for layout and repaint events, and switching state between those passes would make them
		// build different controls.
		if (mustChangeGameState)
		{
			mustChangeGameState = false;
			Master.instance.gameState = changeGameStateTo;			
			if (Master.instance.gameState == Master.GameState.Title)
			{
				// Returning to the title also puts the jumper back at its start position.
				Master.instance.jumper.ResetPosition();
			}			
		}
		
		// Opens the features popup once, 1 second after start, if the player has not dismissed it
		// before; the elapsed time is never reset, and facebookFeaturesShown set by the popup
		// buttons stops this check for good.
		if (!Master.instance.facebookFeaturesShown && !showFacebookFeaturesDialog)
		{
			showFacebookFeaturesTime += Time.deltaTime;
			if (showFacebookFeaturesTime > 1.0f)
			{				
				showFacebookFeaturesDialog = true;
				// Pauses the game while the popup is up; both popup buttons call UnPauseGame.
				Master.instance.PauseGame();
			}
		}
		
		// Timer started by either popup button; after 0.3 seconds the popup flag and the timer are
		// both reset.
		if (disableFacebookDialog)
		{
			disableFacebookDialogTime += Time.deltaTime;
			if (disableFacebookDialogTime >= 0.3f)
			{
				disableFacebookDialogTime = 0.0f;
				disableFacebookDialog = false;		
				showFacebookFeaturesDialog = false;
			}
		}
	}
	
	public void OnHitRainbowBat()
	{
		hitRainbowBatMessage = true;
	}
	
	public void OnEnteredWeirdPortal()
	{
		weirdPortalMessage = true;
	}
	
	public void OnPickedAllBlueCoins()
	{
		pickedBlueCoinsMessage = true;
	}
	
	/// <summary>
	/// Picks a promotion at random again and again until it picks one whose googlePlay flag is set,
	/// then raises the death popup that shows it.
	/// </summary>
	public void OnDiedMessage()
	{
		while (true)
		{
			currentPromotion = promotions[UnityEngine.Random.Range(0, promotions.Count)];
			if (currentPromotion.googlePlay)
			{
				break;
			}
		}		
		diedMessage = true;
	}
	
	/// <summary>
	/// Raises the score-posted popup; while it or the crystal popup is visible, the death popup is
	/// hidden behind them.
	/// </summary>
	public void OnScorePostedMessage(bool ok)
	{
		scorePostedMessage = true;
		scorePostedOk = ok;
	}
	
	public void OnGotCrystal()
	{
		gotCrystalMessage = true;
	}

	void OnGUI()
	{
		// The skin is reapplied on each call so the named styles used below, such as "GoldButton"
		// and "LabelBigCentered", resolve against it.
		GUI.skin = skin;
	
		// During quality measurement only a black screen and the logo are drawn, and all other
		// drawing is skipped.
		if (Master.instance.IsMeasuringQuality)
		{
			GUI.DrawTexture(screenRect, Master.instance.blackTexture);
			GUI.DrawTexture(titleRect, title);
			return;
		}
	
		if (Master.instance.gameState == Master.GameState.Title)
		{
			GUI.DrawTexture(titleRect, title);
			
			GUILayout.BeginArea(screenRect);
			GUILayout.BeginVertical();

			GUILayout.BeginHorizontal();					
			GUILayout.Space(5);
			// Coins button opens the store directly, while the store's back button goes through
			// the deferred change in Update.
			if (GUILayout.Button(new GUIContent(Master.instance.coins.ToString(), shopIcon), GUILayout.Width(80 * rf), GUILayout.Height(80 * rf)))
			{					
				Master.instance.gameState = Master.GameState.Store;
				if (GoogleAnalytics.instance)
				{
					GoogleAnalytics.instance.LogScreen("Shop");
				}
			}			
			
			GUILayout.FlexibleSpace();
			
			GUILayout.BeginVertical();		
			// The last argument enables the text outline at every quality except VeryLow; the same
			// rule is passed to every outlined label in this method.
			GUIUtils.DrawOutlinedTextLayout("HI SCORE\n", "LabelBigCenteredOnlyHoriz", colorOrange, Color.black, 3f, Master.instance.quality != Master.Quality.VeryLow, GUILayout.Height(36 * rf));			
			GUIUtils.DrawOutlinedTextLayout(Master.instance.maxScore.ToString(), "LabelBigCenteredOnlyHoriz", colorOrange, Color.black, 3f, Master.instance.quality != Master.Quality.VeryLow, GUILayout.Height(36 * rf));							
			// The last-score line appears only after a run has scored above zero.
			if (Master.instance.lastScore > 0)
			{
				GUIUtils.DrawOutlinedTextLayout("LAST SCORE\n" + Master.instance.lastScore.ToString(), "LabelCentered", Color.yellow, Color.black, 2, Master.instance.quality != Master.Quality.VeryLow);
			}
			GUILayout.EndVertical();
			
			GUILayout.FlexibleSpace();

			if (GUILayout.Button(new GUIContent("MORE\nGAMES"), GUILayout.Width(80 * rf), GUILayout.Height(80 * rf)))
			{
				if (GoogleAnalytics.instance)
				{
					GoogleAnalytics.instance.LogScreen("More Games");
				}
				Application.OpenURL(Master.instance.GetMarketPublisherPage());
			}
			
			GUILayout.Space(5);

			GUILayout.EndHorizontal();							
				
			GUILayout.FlexibleSpace();
			// Pushes the tap prompt a tenth of the screen height above the version line.
			GUILayout.Space(Screen.height * 0.1f);
				
			GUILayout.BeginHorizontal();
			GUILayout.FlexibleSpace();			
			// GUI.color tints everything drawn after it, so it is set to tapColor only around the
			// prompt and restored to white right after.
			GUI.color = tapColor;
			GUIUtils.DrawOutlinedTextLayout("TAP TO PLAY", "LabelBigCentered", Color.white, Color.black, 3f, Master.instance.quality != Master.Quality.VeryLow);
			GUI.color = Color.white;
			GUILayout.FlexibleSpace();
			GUILayout.EndHorizontal();			
			
			GUILayout.FlexibleSpace();
			GUILayout.BeginHorizontal();
			GUILayout.FlexibleSpace();
			if (GoogleAnalytics.instance)
				GUIUtils.DrawOutlinedTextLayout("V" + GoogleAnalytics.instance.appVersion, "Label", Color.gray, Color.black, 2f, Master.instance.quality != Master.Quality.VeryLow);			
			GUILayout.FlexibleSpace();
			GUILayout.EndHorizontal();	
			// Bottom padding includes bannerHeight so the version text is not hidden behind the
			// banner.
			GUILayout.Space(5 + bannerHeight);			
					
			GUILayout.EndVertical();
			GUILayout.EndArea();
			
				
			// Settings and Facebook buttons are placed at absolute rectangles owned by the jumper
			// object, outside the layout area.
			if (GUI.Button(Master.instance.jumper.settingsButtonRect, new GUIContent(settingsIcon)))
			{
				if (GoogleAnalytics.instance)
				{
					GoogleAnalytics.instance.LogScreen("Settings");
				}
				Master.instance.gameState = Master.GameState.Settings;
			}
			
			// Logged-in players see a static icon instead of the login button.
			if (!FB.IsLoggedIn)
			{
				if (GUI.Button(Master.instance.jumper.facebookButtonRect, new GUIContent(String.Empty), "FacebookButton"))
				{
					if (GoogleAnalytics.instance)
					{
						GoogleAnalytics.instance.LogScreen("Facebook Login");
					}
					XFacebook.instance.Login();
				}				
			}
			else
			{
				GUIUtils.Image(Master.instance.jumper.facebookButtonRect, facebookLoggedIcon);
			}
						
			if (showFacebookFeaturesDialog)
			{
				// Popup is sized for a 480x800 reference screen less 8 pixels; if that is taller
				// than the area above the banner it is shortened and moved to y = 4. With rf 1 and
				// a 50-pixel banner, 792 exceeds 750, so h becomes 745 and largeScreen is set.
				float w = 480 * rf - 8;
				float h = 800 * rf - 8;
				bool largeScreen = false;
				if (h > Screen.height - bannerHeight)
				{
					h = Screen.height - bannerHeight - 5;
					largeScreen = true;
				}
				// Centred by default; the largeScreen case pins it near the top, since centring
				// the shortened box would not clear the banner at the bottom.
				Rect popupRect = new Rect(Screen.width * 0.5f - w * 0.5f, Screen.height * 0.5f - h * 0.5f, w, h);
				if (largeScreen)
				{
					popupRect.y = 4;
				}
				GUI.Box(popupRect, String.Empty);
				GUILayout.BeginArea(popupRect);
				GUILayout.BeginVertical();
					
				GUILayout.Space(10 * rf);
				GUILayout.BeginHorizontal();
				GUILayout.FlexibleSpace();
				GUIUtils.DrawOutlinedTextLayout("NEW FEATURES!", "LabelBigCentered", Color.white, Color.black, 3f, Master.instance.quality != Master.Quality.VeryLow);
				GUILayout.FlexibleSpace();
				GUILayout.EndHorizontal();
					
				GUILayout.Space(10 * rf);
				GUILayout.BeginHorizontal();
				GUILayout.Space(30 * rf);					
				GUILayout.Label(new GUIContent(facebookIcon), "Image", GUILayout.Width(75 * rf), GUILayout.Height(75 * rf));
				
				GUIUtils.DrawOutlinedTextLayout("WE HAVE IMPLEMENTED FACEBOOK SUPPORT FOR DUNGEON JUMP.\nTHIS ENABLES YOU TO:", "Label", Color.green, Color.black, 2f, Master.instance.quality != Master.Quality.VeryLow);
				GUILayout.FlexibleSpace();
				GUILayout.Space(30 * rf);
				GUILayout.EndHorizontal();
					
				GUILayout.Space(10 * rf);
				GUILayout.BeginHorizontal();
				GUILayout.Space(30 * rf);
				GUIUtils.DrawOutlinedTextLayout("*POST YOU HIGH SCORES ONLINE\n\n*INVITE YOUR FACEBOOK " +
					"FRIENDS TO PLAY DUNGEON JUMP AND YOU RECEIVE THE SAVIOR CRYSTALS FOR IT\n\n*YOUR " +
					"FRIEND'S HIGH SCORES ARE SHOWN IN THE LEVEL AS ROPE MARKERS. THIS WAY YOU CAN IMMEDIATELY " +
					"SEE WHO YOU PASSED.\n\n*BRAG ABOUT YOUR HIGH SCORES ON FACEBOOK", "Label", Color.cyan, Color.black, 2f, Master.instance.quality != Master.Quality.VeryLow);
				GUILayout.FlexibleSpace();
				GUILayout.Space(30 * rf);
				GUILayout.EndHorizontal();
					
				GUILayout.Space(10 * rf);
				GUILayout.BeginHorizontal();
				GUILayout.Space(30 * rf);
				GUIUtils.DrawOutlinedTextLayout("LOGIN TO FACEBOOK TO UNLOCK THESE GREAT FEATURES! YOU CAN DO THIS AT ANY TIME BY TAPPING THE FACEBOOK ICON ON THE STARTING SCREEN.", "Label", Color.white, Color.black, 2f, Master.instance.quality != Master.Quality.VeryLow);
				GUILayout.FlexibleSpace();
				GUILayout.Space(30 * rf);
				GUILayout.EndHorizontal();
					
				GUILayout.FlexibleSpace();
				GUILayout.BeginHorizontal();
				GUILayout.Space(30 * rf);
				GUILayout.FlexibleSpace();
				if (GUILayout.Button(new GUIContent("LOGIN NOW", facebookIcon), "LoginButton", GUILayout.Width(popupRect.width * 0.4f), GUILayout.Height(64 * rf)))
				{
					// Both buttons mark the popup as seen and save the player so it never returns,
					// start the delayed close and unpause the game; only this one also starts the
					// Facebook login.
					Master.instance.facebookFeaturesShown = true;
					Master.instance.SavePlayer();
					XFacebook.instance.Login();
					disableFacebookDialog = true;					
					Master.instance.UnPauseGame();
				}
				GUILayout.Space(5 * rf);
				if (GUILayout.Button(new GUIContent("NOT NOW, THANKS"), GUILayout.Width(popupRect.width * 0.4f), GUILayout.Height(64 * rf)))
				{
					Master.instance.facebookFeaturesShown = true;
					Master.instance.SavePlayer();
					disableFacebookDialog = true;					
					Master.instance.UnPauseGame();
				}
				GUILayout.FlexibleSpace();
				GUILayout.Space(30 * rf);
				GUILayout.EndHorizontal();				
				GUILayout.Space(10 * rf);							
				
				GUILayout.EndVertical();
				GUILayout.EndArea();
			}
			
		}
		else if (Master.instance.gameState == Master.GameState.Instructions)
		{
			// Instructions screen: two centred hint lines and a blinking prompt, with bottom
			// padding above the banner.
			GUILayout.BeginArea(screenRect);
			GUILayout.BeginVertical();
			
			GUILayout.Space(20 * rf);			
			
			GUILayout.BeginHorizontal();
			GUILayout.FlexibleSpace();
			GUIUtils.DrawOutlinedTextLayout("1. TILT TO MOVE", "Label", Color.white, Color.black, 2f, Master.instance.quality != Master.Quality.VeryLow);
			GUILayout.FlexibleSpace();
			GUILayout.EndHorizontal();						
			
			GUILayout.FlexibleSpace();
			
			GUILayout.BeginHorizontal();
			GUILayout.FlexibleSpace();
			GUIUtils.DrawOutlinedTextLayout("2. TAP AND HOLD FOR SPECIAL SKILL.\n" +
				"THE LITTLE MONSTER WILL STOP ON THE NEXT PLATFORM FOR A WHILE.", "LabelCentered", Color.white, Color.black, 2f, Master.instance.quality != Master.Quality.VeryLow);
			GUILayout.FlexibleSpace();
			GUILayout.EndHorizontal();
			
			GUILayout.FlexibleSpace();
			
			GUILayout.BeginHorizontal();
			GUILayout.FlexibleSpace();
			GUI.color = tapColor;
			GUIUtils.DrawOutlinedTextLayout("TAP TO PLAY", "Label", Color.white, Color.black, 2f, Master.instance.quality != Master.Quality.VeryLow);
			GUI.color = Color.white;
			GUILayout.FlexibleSpace();
			GUILayout.EndHorizontal();
			
			GUILayout.Space(bannerHeight + 20 * rf);			
			
			GUILayout.EndVertical();
			GUILayout.EndArea();	
		}
		else if (Master.instance.gameState == Master.GameState.Settings)
		{
			// Settings box takes the middle quarter of the screen: half the width and half the
			// height, centred.
			float w = Screen.width * 0.5f;							
			float h = Screen.height * 0.5f;
			Rect targetRect = new Rect(Screen.width * 0.5f - w * 0.5f, Screen.height * 0.5f - h * 0.5f, w, h);
			GUI.Box(targetRect, String.Empty);		
			GUILayout.BeginArea(targetRect);
			GUILayout.BeginVertical();
			GUILayout.Space(10);
			GUILayout.BeginHorizontal();
			GUILayout.FlexibleSpace();
			GUIUtils.DrawOutlinedTextLayout("CHOOSE QUALITY:", "Label", colorOrange, Color.black, 2f, Master.instance.quality != Master.Quality.VeryLow);
			GUILayout.FlexibleSpace();
			GUILayout.EndHorizontal();			
			GUIContent[] content = new GUIContent[qualities.Length];
			for (int n = 0; n < content.Length; n++)
			{
				// Grid labels are the enum names passed through Utils.Spacer, one row per quality
				// value, each row 64 * rf tall.
				content[n] = new GUIContent(Utils.Spacer(qualities[n].ToString()));
			}
			GUILayout.BeginHorizontal();
			GUILayout.FlexibleSpace();
			selectedQualityIdx = GUILayout.SelectionGrid(selectedQualityIdx, content, 1, GUILayout.Width(targetRect.width * 0.9f), GUILayout.Height(64 * rf * qualities.Length));
			GUILayout.FlexibleSpace();
			GUILayout.EndHorizontal();
			GUILayout.FlexibleSpace();			
			GUILayout.BeginHorizontal();
			GUILayout.FlexibleSpace();
			if (GUILayout.Button(new GUIContent("OK"), GUILayout.Width(targetRect.width * 0.9f), GUILayout.Height(64 * rf)))
			{
				// Applies and saves the chosen quality, turns off the full-screen ad, then reloads
				// scene 0 so the new setting is in effect for the fresh scene.
				Master.instance.quality = qualities[selectedQualityIdx];
				Master.instance.SavePlayer();
				Master.instance.showFullScreenAd = false;
				Application.LoadLevel(0);
			}
			GUILayout.FlexibleSpace();
			GUILayout.EndHorizontal();
			GUILayout.Space(10);
			GUILayout.EndVertical();
			GUILayout.EndArea();
		}
		else if (Master.instance.gameState == Master.GameState.Play)
		{
			GUILayout.BeginArea(screenRect);
			GUILayout.BeginVertical();			
			GUILayout.Space(5);
			
			GUILayout.BeginHorizontal();
			GUILayout.BeginVertical();
			// Pause/resume button is hidden while in the portal or while any popup is up, with
			// equal space left in its place so the rest of the HUD does not shift.
			if (!Master.instance.jumper.InWeirdPortal && !hitRainbowBatMessage && !weirdPortalMessage && !pickedBlueCoinsMessage && !diedMessage)
			{
				if (!Master.instance.gamePaused)
				{	
					if (GUIUtils.TextureButtonLayout(pauseIcon, 64 * rf, 64 * rf))
					{
						Master.instance.TogglePauseGame();
					}
				}
				else
				{
					if (GUIUtils.TextureButtonLayout(resumeIcon, 64 * rf, 64 * rf))
					{
						Master.instance.TogglePauseGame();
					}
				}
			}
			else
			{
				GUILayout.Space(64 * rf);
			}
			GUILayout.Space(10 * rf);
			// Draws the skill bar filled to SkillPercent and returns its rectangle, where the hand
			// icon is then drawn; the active icon appears once the bar reaches 1.
			Rect r = GUIUtils.SimpleProgressBarVerticalLayout(64 * rf, 64 * rf, skillBarFill, Master.instance.jumper.SkillPercent);
			if (Master.instance.jumper.SkillPercent < 1)
			{
				GUIUtils.Image(r, skillHand);
			}
			else
			{
				GUIUtils.Image(r, skillHandActive);
			}			
			GUILayout.EndVertical();
			
			GUILayout.FlexibleSpace();
					
			GUILayout.BeginVertical();			
			// Shows whichever is higher of the saved best and the current run, so the HI value
			// rises live once the run passes the old best.
			uint highScoreVal = Master.instance.maxScore;
			if (Master.instance.jumper.Score > highScoreVal)
			{
				highScoreVal = Master.instance.jumper.Score;
			}
			GUIUtils.DrawOutlinedTextLayout("HI " + highScoreVal, "LabelCentered", Color.yellow, Color.black, 2, Master.instance.quality != Master.Quality.VeryLow);
			GUIUtils.DrawOutlinedTextLayout(Master.instance.jumper.Score.ToString(), "LabelBigCentered", colorOrange, Color.black, 2, Master.instance.quality != Master.Quality.VeryLow);
			GUILayout.EndVertical();
			
			GUILayout.FlexibleSpace();
			
			GUILayout.Space(24 * rf);
			GUILayout.BeginVertical();		
			GUIUtils.ImageLayout(coinIcon, 40 * rf, 40 * rf);
			GUIUtils.DrawOutlinedTextLayout(Master.instance.jumper.Coins.ToString(), "LabelCentered", Color.white, Color.black, 2, Master.instance.quality != Master.Quality.VeryLow);			
			GUIUtils.ImageLayout(crystalIcon, 40 * rf, 40 * rf);
			GUIUtils.DrawOutlinedTextLayout(Master.instance.saviorCrystals.ToString(), "LabelCentered", Color.white, Color.black, 2, Master.instance.quality != Master.Quality.VeryLow);			
			GUILayout.Space(10 * rf);
			if (Master.instance.jumper.InWeirdPortal)
			{
				// Shows WeirdPortalTime plus one, truncated to an integer, so 2.3 displays as 3
				// and 0.4 displays as 1.
				GUIUtils.DrawOutlinedTextLayout(((int)(Master.instance.jumper.WeirdPortalTime + 1.0f)).ToString(), "LabelBigCentered", new Color(0.7f, 0.5f, 1.0f), Color.black, 3, Master.instance.quality != Master.Quality.VeryLow);				
			}
			if (Master.instance.jumper.BlueCoins)
			{
				GUIUtils.ImageLayout(coinBlueIcon, 40 * rf, 40 * rf);
				// Blue coin counter appears only while BlueCoins is set and is shown out of a
				// fixed total of 5.
				GUIUtils.DrawOutlinedTextLayout(Master.instance.jumper.BlueCoinsCollected.ToString() + "/5", "LabelCentered", new Color(0.8f, 0.9f, 1.0f), Color.black, 2, Master.instance.quality != Master.Quality.VeryLow);
			}
			GUILayout.EndVertical();
			GUILayout.Space(5 * rf);
			
			GUILayout.EndHorizontal();
			
			GUILayout.FlexibleSpace();
			
			GUILayout.EndVertical();
			GUILayout.EndArea();	

			// Rainbow bat popup; its OK button clears the flag and unpauses the game. The blue
			// coins popup below works the same way.
			if (hitRainbowBatMessage)
			{	
				float w = 315 * rf;
				// Height is 30% of the 800-pixel reference, scaled: 240 * rf.
				float h = 800 * 0.3f * rf; 
				Rect targetRect = new Rect(Screen.width * 0.5f - w * 0.5f, Screen.height * 0.5f - h * 0.5f, w, h);
				GUI.Box(targetRect, String.Empty);		
				GUILayout.BeginArea(targetRect);
				GUILayout.BeginVertical();
				GUILayout.Space(10 * rf);
				GUILayout.BeginHorizontal();
				GUILayout.FlexibleSpace();
				GUIUtils.DrawOutlinedTextLayout("CONGRATULATIONS!", "LabelCentered", colorOrange, Color.black, 2, Master.instance.quality != Master.Quality.VeryLow);
				GUILayout.FlexibleSpace();
				GUILayout.EndHorizontal();			
				GUILayout.FlexibleSpace();
				GUILayout.BeginHorizontal();
				GUILayout.FlexibleSpace();
				GUIUtils.DrawOutlinedTextLayout("YOU JUST HIT\nA VERY RARE RAINBOW BAT.", "LabelCentered", Color.white, Color.black, 2, Master.instance.quality != Master.Quality.VeryLow);
				GUILayout.FlexibleSpace();
				GUILayout.EndHorizontal();			
				GUILayout.BeginHorizontal();
				GUILayout.FlexibleSpace();
				GUIUtils.DrawOutlinedTextLayout("REWARD: 1000 COINS!", "LabelCentered", Color.green, Color.black, 2, Master.instance.quality != Master.Quality.VeryLow);
				GUILayout.FlexibleSpace();
				GUILayout.EndHorizontal();
				GUILayout.FlexibleSpace();
				GUILayout.BeginHorizontal();
				GUILayout.FlexibleSpace();
				if (GUILayout.Button(new GUIContent("OK"), GUILayout.Width(100 * rf), GUILayout.Height(64 * rf)))
				{
					hitRainbowBatMessage = false;
					Master.instance.UnPauseGame();
				}				
				GUILayout.FlexibleSpace();
				GUILayout.EndHorizontal();
				GUILayout.Space(10 * rf);
				GUILayout.EndVertical();
				GUILayout.EndArea();
			}
			if (pickedBlueCoinsMessage)
			{	
				float w = 315 * rf;
				float h = 800 * 0.3f * rf; 
				Rect targetRect = new Rect(Screen.width * 0.5f - w * 0.5f, Screen.height * 0.5f - h * 0.5f, w, h);
				GUI.Box(targetRect, String.Empty);		
				GUILayout.BeginArea(targetRect);
				GUILayout.BeginVertical();
				GUILayout.Space(10 * rf);
				GUILayout.BeginHorizontal();
				GUILayout.FlexibleSpace();
				GUIUtils.DrawOutlinedTextLayout("CONGRATULATIONS!", "LabelCentered", colorOrange, Color.black, 2, Master.instance.quality != Master.Quality.VeryLow);
				GUILayout.FlexibleSpace();
				GUILayout.EndHorizontal();
				GUILayout.FlexibleSpace();
				GUILayout.BeginHorizontal();
				GUILayout.FlexibleSpace();
				GUIUtils.DrawOutlinedTextLayout("YOU PICKED UP ALL BLUE CRYSTAL COINS!", "LabelCentered", Color.white, Color.black, 2, Master.instance.quality != Master.Quality.VeryLow);
				GUILayout.FlexibleSpace();
				GUILayout.EndHorizontal();
				GUILayout.BeginHorizontal();
				GUILayout.FlexibleSpace();
				GUIUtils.DrawOutlinedTextLayout("REWARD: 1000 COINS!", "LabelCentered", Color.green, Color.black, 2, Master.instance.quality != Master.Quality.VeryLow);
				GUILayout.FlexibleSpace();
				GUILayout.EndHorizontal();
				GUILayout.FlexibleSpace();
				GUILayout.BeginHorizontal();
				GUILayout.FlexibleSpace();
				if (GUILayout.Button(new GUIContent("OK"), GUILayout.Width(100 * rf), GUILayout.Height(64 * rf)))
				{
					pickedBlueCoinsMessage = false;
					Master.instance.UnPauseGame();
				}				
				GUILayout.FlexibleSpace();
				GUILayout.EndHorizontal();
				GUILayout.Space(10 * rf);
				GUILayout.EndVertical();
				GUILayout.EndArea();
			}
			
			if (weirdPortalMessage)
			{	
				float w = 324 * rf;
				float h = 300 * rf; 
				Rect targetRect = new Rect(Screen.width * 0.5f - w * 0.5f, Screen.height * 0.5f - h * 0.5f, w, h);
				GUI.Box(targetRect, String.Empty);		
				GUILayout.BeginArea(targetRect);
				GUILayout.BeginVertical();
				GUILayout.Space(10 * rf);
				GUILayout.BeginHorizontal();
				GUILayout.FlexibleSpace();
				GUIUtils.DrawOutlinedTextLayout("WEIRD PORTAL ENCOUNTER", "LabelCentered", colorOrange, Color.black, 2, Master.instance.quality != Master.Quality.VeryLow);
				GUILayout.FlexibleSpace();
				GUILayout.EndHorizontal();
				GUILayout.FlexibleSpace();
				GUILayout.BeginHorizontal();
				GUILayout.FlexibleSpace();
				GUIUtils.DrawOutlinedTextLayout("YOU WARPED TO ANOTHER DIMENSION. EVERYTHING IS FASTER HERE!", "LabelCentered", Color.white, Color.black, 2, Master.instance.quality != Master.Quality.VeryLow);
				GUILayout.FlexibleSpace();
				GUILayout.EndHorizontal();
				GUILayout.FlexibleSpace();
				GUILayout.BeginHorizontal();
				GUILayout.FlexibleSpace();
				GUIUtils.DrawOutlinedTextLayout("WHILE YOU ARE IN THIS DIMENSION, ALL COIN VALUES ARE INCREASED TENFOLD!", "LabelCentered", Color.green, Color.black, 2, Master.instance.quality != Master.Quality.VeryLow);
				GUILayout.FlexibleSpace();
				GUILayout.EndHorizontal();
				GUILayout.FlexibleSpace();
				GUILayout.BeginHorizontal();
				GUILayout.FlexibleSpace();
				if (GUILayout.Button(new GUIContent("OK"), GUILayout.Width(100 * rf), GUILayout.Height(64 * rf)))
				{
					weirdPortalMessage = false;
					Master.instance.UnPauseGame();
					// After unpausing, game time is set to run 1.2 times faster than normal.
					Time.timeScale = 1.2f;
				}				
				GUILayout.FlexibleSpace();
				GUILayout.EndHorizontal();
				GUILayout.Space(10 * rf);
				GUILayout.EndVertical();
				GUILayout.EndArea();
			}
												
			// Death popup is drawn only when neither the crystal nor the score-posted popup is up,
			// so those appear in front and it returns once they are dismissed.
			if (diedMessage && !gotCrystalMessage && !scorePostedMessage)
			{
				// Same fit rule as the Facebook features popup: a 472x792 reference box, shortened
				// and pinned to the top when it would overlap the banner.
				float w = 472 * rf;
				float h = 792 * rf;
				bool largeScreen = false;
				if (h > Screen.height - bannerHeight)
				{
					h = Screen.height - bannerHeight - 5 * rf;
					largeScreen = true;
				}
				Rect targetRect = new Rect(Screen.width * 0.5f - w * 0.5f, Screen.height * 0.5f - h * 0.5f, w, h);
				if (largeScreen)
				{
					targetRect.y = 4 * rf;
				}
				GUI.Box(targetRect, String.Empty);		
				GUILayout.BeginArea(targetRect);
				GUILayout.BeginVertical();
				GUILayout.Space(15 * rf);
				GUILayout.BeginHorizontal();
				GUILayout.FlexibleSpace();
				GUIUtils.DrawOutlinedTextLayout("SCORE: " + Master.instance.lastScore.ToString(),  "LabelBigCenteredOnlyHoriz",Color.yellow, Color.black, 3, Master.instance.quality != Master.Quality.VeryLow, GUILayout.Height(35 * rf));
				GUILayout.FlexibleSpace();
				GUILayout.EndHorizontal();
				GUILayout.BeginHorizontal();
				GUILayout.FlexibleSpace();
				GUIUtils.DrawOutlinedTextLayout("HI SCORE: " + Master.instance.maxScore.ToString(), "LabelBigCenteredOnlyHoriz",new Color(1.0f, 0.4f, 0.1f), Color.black, 2, Master.instance.quality != Master.Quality.VeryLow, GUILayout.Height(35 * rf));
				GUILayout.FlexibleSpace();
				GUILayout.EndHorizontal();
				GUILayout.BeginHorizontal();
				GUILayout.FlexibleSpace();
				GUILayout.Label(new GUIContent(coinIcon), "Image", GUILayout.Width(38 * rf), GUILayout.Height(38 * rf));
				GUIUtils.DrawOutlinedTextLayout(Master.instance.coins.ToString(), "LabelBigCenteredOnlyHoriz", colorOrange, Color.black, 2, Master.instance.quality != Master.Quality.VeryLow, GUILayout.Height(35 * rf));
				GUILayout.FlexibleSpace();
				GUILayout.EndHorizontal();				
				// Equal scores mean this run set the best; the brag button is added only if the
				// player is logged in to Facebook and the XFacebook instance exists. Otherwise a
				// 64 * rf space keeps the layout height the same.
				if (Master.instance.lastScore == Master.instance.maxScore)
				{	
					GUILayout.BeginHorizontal();
					GUILayout.FlexibleSpace();
					GUIUtils.DrawOutlinedTextLayout("CONGRATULATIONS!\n" + 
						"YOU BEAT YOUR HI SCORE ON THIS RUN!", "LabelSmallCentered", Color.green, Color.black, 2, Master.instance.quality != Master.Quality.VeryLow, GUILayout.Height(64 * rf));
					if (FB.IsLoggedIn && XFacebook.instance)
					{						
						GUILayout.Space(5 * rf);
						if (GUIUtils.TextureButtonLayout(facebookBragIcon, 128 * rf, 64 * rf))					
						{
							Master.instance.showFullScreenAd = false;
							XFacebook.instance.FeedDialog("www.melnetor.example/dungeonjump/", "I'm awesome at Dungeon Jump!", "I just reached a new high score of " + Master.instance.maxScore.ToString() + ". Can you beat it?", "www.melnetor.example/dungeonjump/images/promo_image.png");
						}
					}
					GUILayout.FlexibleSpace();
					GUILayout.EndHorizontal();
				}
				else
				{
					GUILayout.Space(64 * rf);
				}				
				GUILayout.FlexibleSpace();				
				// Promotion image is square, 350 * rf on tall screens and 256 * rf when the popup
				// had to be shortened.
				float s = 350 * rf;
				if (largeScreen)
				{
					s = 256 * rf;
				}
				GUILayout.BeginHorizontal();
				GUILayout.FlexibleSpace();
				// Tapping the promotion opens its market page from the promotion link, then
				// reloads scene 0, which leaves the death popup.
				if (GUIUtils.TextureButtonLayout(currentPromotion.image, s, s))
				{					
					Master.instance.showFullScreenAd = false;
					Application.OpenURL(Master.instance.GetMarketPageFromPackage(currentPromotion.link));
					Application.LoadLevel(0);
				}
				GUILayout.FlexibleSpace();
				GUILayout.EndHorizontal();
				GUILayout.FlexibleSpace();
				GUI.contentColor = Color.white;
				GUILayout.BeginHorizontal();
				GUILayout.FlexibleSpace();
				if (FB.IsLoggedIn)
				{
					// Manual rectangles from GUILayoutUtility.GetRect let these buttons use the
					// "GoldButton" style at a fixed size inside the horizontal layout group.
					Rect rect = GUILayoutUtility.GetRect(targetRect.width * 0.293f, targetRect.width * 0.25f, "GoldButton");
					if (GUI.Button(rect, new GUIContent("INVITE FRIENDS AND GET A SAVIOR CRYSTAL!", inviteIcon), "GoldButton"))
					{
						if (GoogleAnalytics.instance)
						{
							GoogleAnalytics.instance.LogScreen("Invite");
						}
						if (XFacebook.instance)
						{
							Master.instance.showFullScreenAd = false;
							XFacebook.instance.RequestDialog("Come to play Dungeon Jump!", "invite");
						}
					}
				}
				GUI.contentColor = Color.yellow;
				Rect rect2 = GUILayoutUtility.GetRect(targetRect.width * 0.293f, targetRect.width * 0.25f, "GoldButton");
				if (GUI.Button(rect2, new GUIContent("RATE THIS GAME AND GET 250 COINS!", rateIcon), "GoldButton"))
				{
					if (GoogleAnalytics.instance)
					{
						GoogleAnalytics.instance.LogScreen("Rating");
					}
					// The rated flag limits the 250-coin reward to the first press; later presses
					// still open the store page and reload scene 0.
					if (!Master.instance.rated)
					{
						Master.instance.rated = true;
						Master.instance.coins += 250;
						Master.instance.SavePlayer();
					}
					Master.instance.showFullScreenAd = false;
					Application.OpenURL("market://details?id=com.melnetor.dungeonjump");
					Application.LoadLevel(0);
				}
				GUI.color = Color.white;
				GUILayout.FlexibleSpace();
				GUILayout.EndHorizontal();
				GUILayout.Space(10 * rf);		
				GUI.contentColor = Color.white;
				GUILayout.BeginHorizontal();
				GUILayout.FlexibleSpace();
				// CONTINUE counts one more game and reloads scene 0 to start over.
				if (GUILayout.Button(new GUIContent("CONTINUE"), GUILayout.Width(targetRect.width * 0.9f), GUILayout.Height(64 * rf)))
				{
					diedMessage = false;
					Master.instance.gameNumber++;
					Application.LoadLevel(0);
				}									
				GUILayout.FlexibleSpace();
				GUILayout.EndHorizontal();
				GUILayout.Space(10 * rf);
				GUILayout.EndVertical();
				GUILayout.EndArea();
			}
			
			// Score-posted popup; GUI.color tints the orange text green on success and red on
			// failure, and is reset to white after the text.
			if (scorePostedMessage)
			{
				float w = 315 * rf;				
				float h = 800 * 0.3f * rf;				
				Rect targetRect = new Rect(Screen.width * 0.5f - w * 0.5f, Screen.height * 0.5f - h * 0.5f, w, h);
				GUI.Box(targetRect, String.Empty);		
				GUILayout.BeginArea(targetRect);
				GUILayout.BeginVertical();
				GUILayout.FlexibleSpace();
				GUILayout.BeginHorizontal();
				GUILayout.FlexibleSpace();
				GUIUtils.ImageLayout(facebookIcon, 64 * rf, 64 * rf);
				GUILayout.FlexibleSpace();
				GUILayout.EndHorizontal();
				GUILayout.FlexibleSpace();
				GUILayout.BeginHorizontal();
				GUILayout.FlexibleSpace();
				if (scorePostedOk)
				{
					GUI.color = Color.green;
					GUIUtils.DrawOutlinedTextLayout("YOUR SCORE WAS POSTED TO FACEBOOK!", "LabelCentered", colorOrange, Color.black, 2, Master.instance.quality != Master.Quality.VeryLow);
				}
				else
				{
					GUI.color = Color.red;
					GUIUtils.DrawOutlinedTextLayout("CANNOT POST YOUR SCORE TO FACEBOOK. PLEASE TRY LATER.", "LabelCentered", colorOrange, Color.black, 2, Master.instance.quality != Master.Quality.VeryLow);
				}
				GUILayout.FlexibleSpace();
				GUILayout.EndHorizontal();
				GUI.color = Color.white;
				GUILayout.FlexibleSpace();
				GUILayout.BeginHorizontal();
				GUILayout.FlexibleSpace();
				if (GUILayout.Button(new GUIContent("OK"), GUILayout.Width(100 * rf), GUILayout.Height(64 * rf)))
				{
					scorePostedMessage = false;
				}				
				GUILayout.FlexibleSpace();
				GUILayout.EndHorizontal();
				GUILayout.Space(10 * rf);
				GUILayout.EndVertical();
				GUILayout.EndArea();
			}
			
			// Crystal popup; its OK button clears only its own flag and does not unpause the game.
			if (gotCrystalMessage)
			{
				float w = 315 * rf;				
				float h = 800 * 0.3f * rf;				
				Rect targetRect = new Rect(Screen.width * 0.5f - w * 0.5f, Screen.height * 0.5f - h * 0.5f, w, h);
				GUI.Box(targetRect, String.Empty);		
				GUILayout.BeginArea(targetRect);
				GUILayout.BeginVertical();
				GUILayout.FlexibleSpace();
				GUILayout.BeginHorizontal();
				GUILayout.FlexibleSpace();
				GUIUtils.ImageLayout(crystalIcon, 64 * rf, 64 * rf);
				GUILayout.FlexibleSpace();
				GUILayout.EndHorizontal();
				GUILayout.FlexibleSpace();
				GUILayout.BeginHorizontal();
				GUILayout.FlexibleSpace();
				GUI.color = colorOrange;
				GUIUtils.DrawOutlinedTextLayout("YOU GOT A SAVIOUR CRYSTAL!\nIT WILL SAVE YOU THE NEXT TIME YOU ARE HIT BY A BAT.", "LabelCentered", colorOrange, Color.black, 2, Master.instance.quality != Master.Quality.VeryLow);
				GUILayout.FlexibleSpace();
				GUILayout.EndHorizontal();
				GUI.color = Color.white;
				GUILayout.FlexibleSpace();
				GUILayout.BeginHorizontal();
				GUILayout.FlexibleSpace();
				if (GUILayout.Button(new GUIContent("OK"), GUILayout.Width(100 * rf), GUILayout.Height(64 * rf)))
				{
					gotCrystalMessage = false;
				}				
				GUILayout.FlexibleSpace();
				GUILayout.EndHorizontal();
				GUILayout.Space(10 * rf);
				GUILayout.EndVertical();
				GUILayout.EndArea();
			}
		}				
		else if (Master.instance.gameState == Master.GameState.Store)
		{			
			// Store draws a darkening texture over the full screen, then the title bar, the item
			// list and the category bar stacked vertically.
			GUI.DrawTexture(screenRect, darker);
			
			GUILayout.BeginArea(screenRect);	
			
			GUILayout.BeginVertical();
			GUI.Box(shopTitleRect, String.Empty, "TitleBox");
	
			GUILayout.Space(10 * rf);
			
			// Title bar row: the "SHOP" label on the left and the coin icon with the coin count on
			// the right, the icon sized to 80% of the bar height.
			GUILayout.BeginHorizontal(GUILayout.Height(shopTitleRect.height));
			GUILayout.Space(15 * rf);
			GUIUtils.LayoutLabelCenteredVert("SHOP", "LabelBig", 0f);
			GUILayout.FlexibleSpace();
			GUILayout.BeginVertical();
			GUIUtils.ImageLayout(coinIcon, shopTitleRect.height * 0.8f, shopTitleRect.height * 0.8f);
			GUILayout.FlexibleSpace();
			GUILayout.EndVertical();
			GUI.color = Color.yellow;
			GUIUtils.LayoutLabelCenteredVert(Master.instance.coins.ToString(), "LabelBig", 0f);
			GUI.color = Color.white;
			GUILayout.Space(15 * rf);
			GUILayout.EndHorizontal();
			
			GUILayout.BeginHorizontal(GUILayout.Height(itemsRect.height));
			GUILayout.Space(4 * rf);
			// Box is drawn at the absolute itemsRect while touchList.Draw renders inside the
			// layout row of the same height.
			GUI.Box(itemsRect, String.Empty, "ThinBox");		
			touchList.Draw();			
			GUILayout.EndHorizontal();
						
			GUILayout.BeginHorizontal(GUILayout.Height(categoriesRect.height * 0.5f));			
			GUI.Box(categoriesRect, String.Empty, "ThinBox");		
			GUILayout.FlexibleSpace();
			GUILayout.BeginVertical();
			GUILayout.FlexibleSpace();		
			// Each category button shows as toggled when it matches selectedCategory; pressing one
			// changes the category and refills the list.
			if (GUIUtils.ToogledButtonLayout(Master.instance.shopManager.hatsIcon, selectedCategory == ShopItem.Category.Hats, GUILayout.Width(categoriesRect.height * 0.8f), GUILayout.Height(categoriesRect.height * 0.8f)))
			{
				selectedCategory = ShopItem.Category.Hats;
				AddShopItems();
			}
			GUILayout.FlexibleSpace();
			GUILayout.EndVertical();			
			GUILayout.BeginVertical();
			GUILayout.FlexibleSpace();			
			if (GUIUtils.ToogledButtonLayout(Master.instance.shopManager.glassesIcon, selectedCategory == ShopItem.Category.Glasses, GUILayout.Width(categoriesRect.height * 0.8f), GUILayout.Height(categoriesRect.height * 0.8f)))
			{
				selectedCategory = ShopItem.Category.Glasses;
				AddShopItems();
			}
			GUILayout.FlexibleSpace();
			GUILayout.EndVertical();
			GUILayout.BeginVertical();
			GUILayout.FlexibleSpace();			
			if (GUIUtils.ToogledButtonLayout(Master.instance.shopManager.trailIcon, selectedCategory == ShopItem.Category.Trail, GUILayout.Width(categoriesRect.height * 0.8f), GUILayout.Height(categoriesRect.height * 0.8f)))
			{
				selectedCategory = ShopItem.Category.Trail;
				AddShopItems();
			}
			GUILayout.FlexibleSpace();
			GUILayout.EndVertical();
			GUILayout.FlexibleSpace();						
			GUILayout.BeginVertical();
			GUILayout.FlexibleSpace();			
			// Back requests the Title state through the deferred change applied in the next
			// Update, which also resets the jumper position.
			if (GUIUtils.ButtonLayout(storeBack, GUILayout.Width(categoriesRect.height * 0.8f), GUILayout.Height(categoriesRect.height * 0.8f)))
			{								
				changeGameStateTo = Master.GameState.Title;
				mustChangeGameState = true;
				if (GoogleAnalytics.instance)
				{
					GoogleAnalytics.instance.LogScreen("Title");
				}
			}
			GUILayout.FlexibleSpace();
			GUILayout.EndVertical();			
			GUILayout.FlexibleSpace();
			GUILayout.EndHorizontal();			
				
			GUILayout.EndVertical();	
			
			GUILayout.EndArea();
		}
	}
}
