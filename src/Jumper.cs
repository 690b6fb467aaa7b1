/*
 * Drives the player character of a vertical jumping game. Each frame, Update advances a state
 * machine (jumping under gravity, squashing on landing, a held-tap rest skill, flying, speed
 * flying, dying, dead), applies tilt or arrow-key steering with horizontal wrap-around, and moves
 * the camera to follow. OnCollisionEnter changes state on contact with tagged objects: platforms
 * start a squash, pickups and boosters launch the character, and enemies kill it unless it is
 * immune or a crystal is spent. Start must run first to size the screen bounds and gather the
 * child trail, particles, crystal and apparel; run totals are written into the shared Master
 * instance on death or on Escape.
 */
using UnityEngine;
using System.Collections.Generic;

public class Jumper : MonoBehaviour {
	/// <summary>
	/// Tumble angle in radians while dying, kept in [0, 2π) by subtracting 2π each time it passes
	/// the limit.
	/// </summary>
	private float dyingAngle;
	/// <summary>
	/// Seconds until the next title-screen wobble: 1 to 3 for the first, then 2 to 10 after each
	/// wobble.
	/// </summary>
	private float idleWobbleTimeTarget;
	private float idleWobbleTime;
	/// <summary>
	/// Shared by two phases: elapsed time of the rest skill, then elapsed cooldown time; EndSkill
	/// resets it to 0 between them.
	/// </summary>
	private float skillTime;
	/// <summary>
	/// Starts above the 2-second threshold so the first title-screen eye glance fires on the first
	/// Title frame.
	/// </summary>
	private float eyeTime = 100f;
	private bool skillCooldown;	
	private GameObject immunityGlow;
	/// <summary>
	/// Set only by the apparel methods; EnableTrail keeps the trail hidden while this is false,
	/// whatever it is asked.
	/// </summary>
	private bool hasTrail;
	private bool coinBoosterEnabled;
	/// <summary>
	/// Counts up to 10 seconds after a coin booster, then clears coinBoosterEnabled.
	/// </summary>
	private float coinBoosterTime;
	private MiniCoinController miniCoinController;
	
	public bool eyes;
	public GameObject leftEye;
	public GameObject rightEye;
	public AudioClip jumpSound;
	public AudioClip thudSound;
	public AudioClip pickCoinSound;
	public AudioClip pickBoosterSound;
	public AudioClip exilaratedSound;
	public AudioClip fallingSound;
	public AudioClip skillSound;
	public AudioClip skillReadySound;
	
	public AudioClip hitBatSound;
	public AudioClip hitByBatSound;
	public AudioClip killBatSound;	
	
	public GameObject rainbowBat;
	public GameObject weirdPortal;
	public GameObject blueCoin;
	
	public Rect settingsButtonRect;
	public Rect facebookButtonRect;
	/// <summary>
	/// Height climbed since the last surprise roll; Update rolls once per 50 units and zeroes it.
	/// </summary>
	private float surpriseDistance;
	/// <summary>
	/// Only Start clears this, so at most one surprise spawns per scene load.
	/// </summary>
	private bool gotSurprise;
	private bool inWeirdPortal;
	private bool blueCoins;
	private int blueCoinsCollected;
	
	private GameObject saviorCrystal;
	private bool showSaviorCrystal;
	/// <summary>
	/// Drives a 3-second fade of the crystal shown after an enemy hit is absorbed.
	/// </summary>
	private float saviorCrystalTime;
	
	
         
   
    public float cameraDistance = 10f;
	public float dyingTime = 2f;
	/// <summary>
	/// Units per second squared. A jump starts at dir.y = 15, so it rises for 15/24 ≈ 0.625 s and
	/// peaks about 15²/(2·24) ≈ 4.7 units up.
	/// </summary>
	private Vector3 gravity = new Vector3(0, -24f, 0);
	public float eyeRadius = 0.5f;
	public float tapSkillCooldown = 20f; //seconds
	public float tapSkillPeriod = 5f; //seconds
	
	/// <summary>
	/// Visible frame height at cameraDistance, used as the spacing unit for surprise spawns.
	/// </summary>
	public float FH { get { return fh; }}
	
	public bool IsDying { get { return state == State.Dying; }}
	
    public uint Score { get { return score; }}
	public uint Coins { get { return coins; }}
	public float SkillPercent { get { return skillPercent; }}
	public bool CoinBoosterEnabled { get { return coinBoosterEnabled; }}
	public bool InWeirdPortal { get { return inWeirdPortal; }}
	public float WeirdPortalTime { get { return weirdPortalTime; }}
	public bool BlueCoins { get { return blueCoins; }}
	public int BlueCoinsCollected { get { return blueCoinsCollected; }}
	
    /// <summary>
    /// Velocity in units per second, integrated into pos each frame in the moving states.
    /// </summary>
    private Vector3 dir = new Vector3();
	/// <summary>
	/// Last frame's velocity; the apex is detected when y goes from ≥ 0 here to &lt; 0 in dir.
	/// </summary>
	private Vector3 prevDir = new Vector3();
	
	private float fh;
    private float fw;
    /// <summary>
    /// Half the visible width plus the character's width; passing either side moves pos.x to the
    /// opposite edge.
    /// </summary>
    private float boundsOffset;
    
    /// <summary>
    /// Working position written to the transform once per Update; collision handling edits pos.y
    /// directly.
    /// </summary>
    private Vector3 pos = new Vector3();
	
	private float stateTime = 0;
	/// <summary>
	/// Length of Flying or SpeedFlying. Pickups set it to 0, so Flying lasts one frame and hands
	/// over to Jumping with the launch velocity still in dir.
	/// </summary>
	private float flyingTime = 0;
    private State state = State.Jumping;
    
	private bool falling;
	/// <summary>
	/// Distance dropped since the apex; once it exceeds 20 units, Update calls Die.
	/// </summary>
	private float fallingDistance;
    
    /// <summary>
    /// Highest y reached so far; each gain adds to the score.
    /// </summary>
    private float topDistance;
    private uint score;
    /// <summary>
    /// Holds fractional points so tiny climbs each frame are not lost when the score is truncated
    /// to uint.
    /// </summary>
    private double doubleScore;
    
    private uint coins;
	
	private TrailManager trail;
	private Vector3 origScale;
	
    /// <summary>
    /// Set by speed flight; cleared one second after speed flight ends, via checkImunity and
    /// imuneTime.
    /// </summary>
    private bool imune;
	
    private ParticleSystem landParticles;

	private Vector3 leftEyeOrigin;
	private Vector3 rightEyeOrigin;
	
	private float eyeAngle;
	private Vector3 eyePos;

	private Vector3 scale;
	private float stateFactor;
	private float sin;
	
	/// <summary>
	/// Every category gets a list in Start, so apparel lookups by any enum value find a list.
	/// </summary>
	private Dictionary<ShopItem.Category, List<Apparel>> apparels = new Dictionary<ShopItem.Category, List<Apparel>>();

	private Vector3 cameraPos;

	private bool checkImunity;
	private float imuneTime;
	/// <summary>
	/// Pitch from vertical speed (0.1 rad per unit/s), clamped to ±π/8.
	/// </summary>
	private float udAngle;
	/// <summary>
	/// Yaw in degrees, eased toward yrotNew at rate 10 per second.
	/// </summary>
	private float yrot;
	private float yrotNew;
	private float yaccel;
	/// <summary>
	/// Keyboard tilt, clamped to ±0.5 and decaying toward 0 when no arrow key is held.
	/// </summary>
	private float keyAccel;
	private bool keyPressed;
	private bool skillAvailable = true;
	/// <summary>
	/// 1 when the skill is ready; rises from 0 toward 1 during the cooldown.
	/// </summary>
	private float skillPercent = 1;
	
	/// <summary>
	/// Update count; player loading waits until the second frame (frame == 1).
	/// </summary>
	private int frame = 0;
	private bool firstTime = true;
	
	/// <summary>
	/// Top of the last platform landed on; the rest skill places the character relative to it.
	/// </summary>
	private float lastPlatformHitY;
	
	private Vector3 restingPos;
	
	/// <summary>
	/// One entry is picked uniformly and compared by string in Update.
	/// </summary>
	private string[] surprises = new string[] { "rainbowBat", "weirdPortal", "coins" };
	
	/// <summary>
	/// Countdown for the portal effect; entering a portal sets it to 60.
	/// </summary>
	private float weirdPortalTime = 30;
	/// <summary>
	/// Interval timer for asking for scores once a second on the title screen until Master reports
	/// them ready.
	/// </summary>
	private float facebookScoresTime = 0;
	
	/// <summary>
	/// Rest is the held-tap skill on a platform; Dead is reached only from Dying and stops the
	/// state machine's movement.
	/// </summary>
	private enum State {
		Jumping, 
		Squashing,
		Rest,
		Flying,
		SpeedFlying,
		Dying,
		Dead
	}

	
	void Awake() {
		// Registers in Awake, so other objects' Start methods can already reach
		// Master.instance.jumper.
		Master.instance.jumper = this;
	}
	
    void Start()
    {
		Master.instance.gamePaused = false;
		Time.timeScale = 1;
		gotSurprise = false;
		Screen.sleepTimeout = SleepTimeout.NeverSleep;
		Master.instance.gameState = Master.GameState.Title;
		pos = transform.position;
        // Frustum height at distance d is 2·d·tan(fov/2); with d = 10 and a 60° field of view, fh
        // ≈ 11.55, and fw is that times the aspect ratio.
        fh = 2.0f * cameraDistance * Mathf.Tan(Camera.main.fieldOfView * 0.5f * Mathf.Deg2Rad);
        fw = fh * Camera.main.aspect;
		// Adding the character's width lets it leave the screen completely before it wraps.
		boundsOffset = fw * 0.5f + GetObjectRenderer(gameObject).bounds.size.x;
		topDistance = transform.position.y;
		origScale = transform.localScale;
		scale = transform.localScale;
		iTween.Init(gameObject);
		trail = GetComponentInChildren<TrailManager>();
		// Started directly here, ahead of the trail configuration calls that follow.
		trail.Start();
		EnableTrail(false);
		trail.SetTrail(TrailManager.TrailType.Normal);
		landParticles = GetComponentInChildren<ParticleSystem>();

		if (eyes) {
			leftEyeOrigin = leftEye.transform.localPosition;
			rightEyeOrigin = rightEye.transform.localPosition;
			iTween.Init(leftEye);
			iTween.Init(rightEye);
		}
		
		idleWobbleTimeTarget = Random.value * 2 + 1;
		
		// Pre-creating an empty list per category lets Enable/DisableApparel index any category,
		// even one with no items.
		foreach(ShopItem.Category category in System.Enum.GetValues(typeof(ShopItem.Category))) {
			List<Apparel> categoryApparels = new List<Apparel>();
			apparels.Add(category, categoryApparels);
		}
		
		// The true argument includes inactive children, so hidden apparel items are collected too.
		Apparel[] allApparels = GetComponentsInChildren<Apparel>(true);
		foreach(Apparel apparel in allApparels) {
			List<Apparel> categoryApparels = apparels[apparel.category];
			categoryApparels.Add(apparel);
		}
		
		saviorCrystal = transform.FindChild("Crystal").gameObject;
		// Hidden until an enemy hit consumes a crystal.
		saviorCrystal.SetActiveRecursively(false);
		
		immunityGlow = GameObject.FindGameObjectWithTag("ImmunityGlow");
		immunityGlow.SetActiveRecursively(false);
		
		miniCoinController = GetComponentInChildren<MiniCoinController>();
		
		if (Application.platform == RuntimePlatform.Android) {
			if (Master.instance.firstGame) {
				AdMobPlugin.CreateBannerView("YOUR_BANNER_AD_UNIT_ID", AdMobPlugin.AdSize.SmartBanner, false);
				AdMobPlugin.RequestBannerAd(false, "YOUR_TEST_DEVICE_ID");
			
				AdMobPlugin.RequestInterstitialAd("YOUR_INTERSTITIAL_AD_UNIT_ID", false, "YOUR_TEST_DEVICE_ID");
			}
	
			// Shows the interstitial only when the flag is set and Master's counter is above 360,
			// then restarts the counter and requests the next one.
			if (Master.instance.showFullScreenAd && Master.instance.fullScreenAdTime > 360) {
				Master.instance.fullScreenAdTime = 0;
				if(GoogleAnalytics.instance)
					GoogleAnalytics.instance.LogScreen("Fullscreen Ad");
				AdMobPlugin.ShowInterstitialAd();
				AdMobPlugin.RequestInterstitialAd("YOUR_INTERSTITIAL_AD_UNIT_ID", false, "YOUR_TEST_DEVICE_ID");
			}
			// Set after the check, so the next scene load may show an interstitial.
			Master.instance.showFullScreenAd = true;
		}
		
		
		int navbarHeight = XUnityActivityPlugin.instance.GetNavigationBarHeight();
		int adHeight = XUnityActivityPlugin.instance.GetBannerHeight();
	
		// Button size scales with screen height: 80 px at 800 px tall, so a 1920 px screen gets
		// 192 px.
		float size = 80f * Screen.height / 800f;
		
		// GUI coordinates with the origin at the top left, placed 5 px above the navigation bar
		// and banner heights.
		settingsButtonRect = new Rect(5, Screen.height - size - navbarHeight - adHeight - 5, size, size);
		facebookButtonRect = new Rect(Screen.width - size - 5, Screen.height - size - navbarHeight - adHeight - 5, size, size);
		
		if(GoogleAnalytics.instance)
			GoogleAnalytics.instance.LogScreen("Title");
		
		if (XFacebook.instance && FB.IsLoggedIn) {
			XFacebook.instance.GetAllScores();
		}

    }
	
	public Renderer GetRenderer() {
		return GetObjectRenderer(gameObject);
	}
	
	public void ResetPosition() {
		transform.position = new Vector3(0, 1.2f, 0);
		pos = transform.position;		
	}
	
    void Update()
    {
		// Player data and dependent systems load on the second Update, after every object's Start
		// has run.
		if (firstTime && frame == 1) {
			firstTime = false;
			Master.instance.LoadPlayer();
			Master.instance.levelManager.OnPlayerLoaded();
			Master.instance.mainGUI.SetQuality();
			Master.instance.materialSwitcher.Reset();
		}
		frame++;
		
		if (Input.GetKeyUp(KeyCode.C)) {
			Master.instance.coins+=1000;
			Master.instance.saviorCrystals+=10;
		}
		
        // On the title screen, requests scores every second until Master marks them ready.
        if (Master.instance.gameState == Master.GameState.Title && FB.IsLoggedIn && XFacebook.instance && !Master.instance.facebookScoresReady) {
			facebookScoresTime += Time.deltaTime;
			if (facebookScoresTime > 1) {
				facebookScoresTime = 0;
				XFacebook.instance.GetAllScores();
			}
		}
		
		if (Master.instance.gameState == Master.GameState.Play) {		
				
	        stateTime += Time.deltaTime;
			switch (state) {
				case State.Jumping:
					// Gravity is integrated, and the fall speed is capped at 20 units per second.
					dir += gravity * Time.deltaTime;
					if (dir.y < -20) {
						dir.y = -20;
					}
					
					// At the apex, falling starts, fall distance resets, the trail hides and the
					// eyes return to centre.
					if (prevDir.y >= 0 && dir.y < 0) {
						falling = true;
						fallingDistance = 0;
						EnableTrail(false);
						
						if (eyes) {
							eyePos = leftEyeOrigin;
							iTween.MoveTo(leftEye, iTween.Hash("position", eyePos, "time", 1.0f, "isLocal", true));
							eyePos = rightEyeOrigin;
							iTween.MoveTo(rightEye, iTween.Hash("position", eyePos, "time", 1.0f, "isLocal", true));
						}
					}
					
					if (falling) {
						// dir.y is negative here, so subtracting adds the distance dropped this
						// frame.
						fallingDistance -= dir.y * Time.deltaTime;
					}
					
					prevDir = dir;
					pos += dir * Time.deltaTime;
					break;
					
				case State.Squashing:
					// Squash lasts 0.125 s on a half sine; at stateFactor 0.5, sin = 1, so x and z
					// grow by 0.25 and y shrinks by 0.5.
					stateFactor = stateTime / (0.125f);
					if (stateFactor < 1) {
						sin = Mathf.Sin(stateFactor * (Mathf.PI));
						
						scale.x = origScale.x + 0.125f * sin * 2;
						scale.z = origScale.z + 0.125f * sin * 2;
						scale.y = origScale.y - 0.25f * sin * 2;
						transform.localScale = scale;
					} else if (Input.GetMouseButton(0) && skillAvailable && Screen.height - Input.mousePosition.y >  80) {
						dir.x = 0;
						dir.y = 0;
						dir.z = 0;
						
						
						// Placed 0.4 of its height above the platform top, a little higher than
						// the 0.3 used on landing.
						pos.y = lastPlatformHitY + renderer.bounds.size.y * 0.4f;
						falling = false;
						state = State.Rest;
						restingPos = pos;
						skillTime = 0;
						skillAvailable = false;
						So.instance.playSound(skillSound, transform.position);
					} else {
						transform.localScale = origScale;
						dir.x = 0;
						// Launch speed of a normal jump.
						dir.y = 15;
						dir.z = 0;
						falling = false;
						EnableTrail(true);
						state = State.Jumping;
						So.instance.playSound(jumpSound, transform.position);
					}
					break;
				case State.Rest:
					// Releasing the press ends the skill with a speed boost.
					if (!Input.GetMouseButton(0)) {
						EndSkill(false);
						break;
					}
					
					// Three 1-unit rays go down from the centre and both horizontal edges; if none
					// hits, the support is gone and the skill ends in a small hop.
					bool ray = Physics.Raycast(transform.position, -Vector3.up, 1f);
					bool rayMin = Physics.Raycast(new Vector3(GetRenderer().bounds.min.x, transform.position.y, transform.position.z), -Vector3.up, 1f);
					bool rayMax = Physics.Raycast(new Vector3(GetRenderer().bounds.max.x, transform.position.y, transform.position.z), -Vector3.up, 1f);
					
					
					if (!ray && !rayMin && !rayMax) {
						EndSkill(true);
					}
					skillTime += Time.deltaTime;
					// Holding for the whole tapSkillPeriod ends the skill with a boost
					// automatically.
					if (skillTime >= tapSkillPeriod) {
						EndSkill(false);
					} else {
						// Shake amplitude grows linearly to 0.07 units and the eyes close as the
						// skill charges.
						float factor = skillTime / tapSkillPeriod;
						float shakerX = 1;
						float shakerY = 1;
						if (Random.value < 0.5) {
							shakerX = -1;
						}
						if (Random.value < 0.5) {
							shakerY = -1;
						}
						
						pos = restingPos + new Vector3(shakerX * factor * 0.07f, shakerY * factor * 0.07f, 0);
						
						if (eyes) {
							leftEye.transform.localScale = new Vector3(1f, 1f - factor, 1f);
							rightEye.transform.localScale = new Vector3(1f, 1f - factor, 1f);
						}
					}	
					break;
					
				case State.Flying:
					pos += dir * Time.deltaTime;
					if (stateTime >= flyingTime) {
						state = State.Jumping;
						stateTime = 0;
					}
					break;
				case State.SpeedFlying:
					scale = origScale;
					// Vertical stretch starts at +0.5 and shrinks to 0 over the flight.
					scale.y = origScale.y + (1 - stateTime / flyingTime) * 0.5f;					
					transform.localScale = scale;
					pos += dir * Time.deltaTime;
					if (stateTime >= flyingTime) {
						state = State.Jumping;
						// Immunity stays for one more second after speed flight ends.
						checkImunity = true;
						imuneTime = 0;
						stateTime = 0;
					}
					break;
				case State.Dying:				
					dir += gravity * Time.deltaTime;
					if (dir.y < -20) {
						dir.y = -20;
					}
					pos += dir * Time.deltaTime;
					// Tumbles at 5 radians per second.
					dyingAngle += Time.deltaTime * 5;
					if (dyingAngle >= 2 * Mathf.PI) {
						dyingAngle -= 2 * Mathf.PI;
					}
					transform.localRotation = Quaternion.Euler(dyingAngle * Mathf.Rad2Deg, 180, 0);
					// Run stats are committed once on entering Dead. Average distance is a running
					// mean: an average of 10 over 4 runs with a last run of 20 gives (40 + 20) / 5
					// = 12.
					if (stateTime >= dyingTime) {
						state = State.Dead;
						
						if (score > Master.instance.maxScore) {
							Master.instance.maxScore = score;
							XFacebook.instance.PostScore(score);
						}
						if (topDistance > Master.instance.topDistance) {
							Master.instance.topDistance = topDistance;
						}
						Master.instance.lastDistance = topDistance;
						Master.instance.averageDistance = (Master.instance.averageDistance * Master.instance.distanceCount + Master.instance.lastDistance) / (Master.instance.distanceCount + 1);
						Master.instance.distanceCount++;
						Master.instance.coins += coins;
						Master.instance.SavePlayer();
						Master.instance.lastScore = score;
						Master.instance.mainGUI.OnDiedMessage();
						Master.instance.PauseGame();
						falling = false;
					}				
					break;
			}
		}
		
		// Immunity grace period: after 1 s, the glow, trail and eyes return to normal.
		if (checkImunity) {
			imuneTime += Time.deltaTime;
			if (imuneTime >= 1) {
				checkImunity = false;
				imune = false;
				immunityGlow.SetActiveRecursively(false);
				trail.SetTrail(TrailManager.TrailType.Normal);
				
				if (eyes) {
					iTween.ScaleTo(leftEye, iTween.Hash("y", 1, "time", 1.0f));
					iTween.ScaleTo(rightEye, iTween.Hash("y", 1, "time", 1.0f));
				}
			}
		}
		
			 
		// A tap release on the title or instructions screen starts play unless it lands in the top
		// 80 px or on either button; y is flipped to GUI coordinates for the Rect tests.
		if (Input.GetMouseButtonUp(0)) {
			if (Master.instance.gameState == Master.GameState.Title || Master.instance.gameState == Master.GameState.Instructions)
			{
				if (!Master.instance.IsMeasuringQuality && !Master.instance.mainGUI.ShowFacebookFeaturesDialog) {
					if (Screen.height - Input.mousePosition.y >  80) {
						if (!settingsButtonRect.Contains(new Vector2(Input.mousePosition.x, Screen.height - Input.mousePosition.y)))
						{
							if (!facebookButtonRect.Contains(new Vector2(Input.mousePosition.x, Screen.height - Input.mousePosition.y)))
							{
								Master.instance.levelManager.GenerateMarkers();
								// The very first game shows the instructions instead, and the next
								// tap starts play.
								if (Master.instance.firstGame) {
									Master.instance.instructions.Show();
									Master.instance.firstGame = false;
									Master.instance.gameState = Master.GameState.Instructions;
									if(GoogleAnalytics.instance)
										GoogleAnalytics.instance.LogScreen("Instructions");
								} else {
									Master.instance.instructions.Hide();
									if (eyes) {
										iTween.MoveTo(leftEye, iTween.Hash("position", leftEyeOrigin, "time", 0.5f, "isLocal", true));
										iTween.MoveTo(rightEye, iTween.Hash("position", rightEyeOrigin, "time", 0.5f, "isLocal", true));
									}
									Master.instance.numGames++;
									Master.instance.gameState = Master.GameState.Play;
									EnableTrail(true);
									
									if(GoogleAnalytics.instance)
										GoogleAnalytics.instance.LogScreen("Game");
								}
							}
						}
					}
				}	
			}
		}
		
		
		
		// Arrow keys add up to ±0.5 of tilt at 1.3 per second; left is positive.
		keyPressed = false;
		if (Input.GetKey(KeyCode.LeftArrow)) {
			keyAccel += Time.deltaTime * 1.3f;
			if (keyAccel > 0.5f) {
				keyAccel = 0.5f;
			}
			keyPressed = true;
		}
		if (Input.GetKey(KeyCode.RightArrow)) {
			keyAccel -= Time.deltaTime * 1.3f;
			if (keyAccel < -0.5f) {
				keyAccel = -0.5f;
			}
			keyPressed = true;
		}
		if (!keyPressed) {
			// With no key held, keyAccel decays toward 0 at rate 10 per second.
			keyAccel += (0-keyAccel) * Time.deltaTime * 10;
		}
		
		
		// Device tilt plus key tilt steers; the rest skill freezes steering.
		yaccel = Input.acceleration.y + keyAccel;
		if (state == State.Rest) {
			yaccel = 0;
		}
		// Maps tilt to yaw degrees: 0.5 becomes 45°, 1 becomes 90°.
		yrotNew = yaccel * Mathf.PI / 2 * Mathf.Rad2Deg;
		yrot += (yrotNew - yrot) * Time.deltaTime * 10;
		// Moves sideways at 15 units per second per unit of tilt; positive tilt moves left.
		pos.x -= yaccel*15 * Time.deltaTime;
		
		if (state != State.Dying) {
			udAngle = dir.y * 0.1f;
			if (udAngle > Mathf.PI / 8) {
				udAngle = Mathf.PI / 8;
			} else if (udAngle < -Mathf.PI / 8) {
				udAngle = -Mathf.PI / 8;
			}
			
			transform.localRotation = Quaternion.Euler(-udAngle * Mathf.Rad2Deg, yrot+180f, 0);
		}
		
        // Wrap-around: leaving one side puts the character at the other edge, and the trail is
        // hidden so it does not streak across the screen.
        if (pos.x < -boundsOffset)
        {
	        pos.x = boundsOffset;
	        EnableTrail(false);
        }
        if (pos.x > boundsOffset)
        {
	        pos.x = -boundsOffset;
	        EnableTrail(false);
        }

        transform.position = pos;
		
		// Outside the title screen, the camera eases toward the character's height at rate 10 per
		// second, keeping x at 0.
		if (Master.instance.gameState != Master.GameState.Title) {
			cameraPos.x = 0;
			cameraPos.y = transform.position.y;
			cameraPos.z = -cameraDistance;
			Camera.main.transform.position += (cameraPos - Camera.main.transform.position) * Time.deltaTime * 10;
		}
		
		if (Input.GetKeyDown(KeyCode.Escape)) {
			if (Master.instance.gameState == Master.GameState.Title) {
					Application.Quit();
			} else if (Master.instance.gameState == Master.GameState.Instructions
				|| Master.instance.gameState == Master.GameState.Play
				|| Master.instance.gameState == Master.GameState.Store
				|| Master.instance.gameState == Master.GameState.Settings) {
								
				// Commits the same run stats as death, but skips them when Dead because they were
				// already committed.
				if (Master.instance.gameState == Master.GameState.Play && state != State.Dead) {
										
					//update accumulated highest and average score and distance
					if (score > Master.instance.maxScore) {
						Master.instance.maxScore = score;
						XFacebook.instance.PostScore(score);
					}
					if (topDistance > Master.instance.topDistance) {
						Master.instance.topDistance = topDistance;
					}
					Master.instance.lastDistance = topDistance;
					Master.instance.averageDistance = (Master.instance.averageDistance * Master.instance.distanceCount + Master.instance.lastDistance) / (Master.instance.distanceCount + 1);
					Master.instance.distanceCount++;
					Master.instance.coins += coins;
					Master.instance.SavePlayer();
					Master.instance.lastScore = score;
				}
					
				// Reloads the first scene, returning to the title screen.
				Application.LoadLevel(0);
			}
		}
		
		if (falling && state != State.Dying && fallingDistance > 20) {
			Die();
		}

        // Each unit of new height is worth 100 points: a climb of 0.037 adds 3.7 to doubleScore.
        if (pos.y > topDistance)
        {
			doubleScore += (pos.y -topDistance) * 100;
	        score = (uint)doubleScore;
	        surpriseDistance += pos.y - topDistance;
	        topDistance = pos.y;
        }

		// Every 50 units climbed, a 1% roll decides whether a surprise spawns.
		if (!gotSurprise && surpriseDistance >= 50) {
			surpriseDistance = 0;
			if (Random.value < 0.01f) {
				gotSurprise = true;
				string surprise = surprises[Random.Range(0, surprises.Length)];
				
				if (surprise == "rainbowBat") {
					// Spawned two frame heights above, off screen.
					ObjectPoolManager.createPooled(rainbowBat, new Vector3(0, transform.position.y + FH * 2, 0), Quaternion.identity);
				} else if (surprise == "weirdPortal") {
					ObjectPoolManager.createPooled(weirdPortal, new Vector3(0, transform.position.y + FH * 2, 0), Quaternion.identity);
				} else if (surprise == "coins") {
					float y = transform.position.y + FH*2;
					
					// Five blue coins, each two frame heights apart, match the five needed for the
					// bonus.
					for (int i = 0; i < 5; i++) {
						ObjectPoolManager.createPooled(blueCoin, new Vector3(0, y, 0), Quaternion.identity);
						y += FH*2;
					}
				}
			}
		}
        
        if (Master.instance.gameState == Master.GameState.Title)
        {
			idleWobbleTime += Time.deltaTime;
			if (idleWobbleTime >= idleWobbleTimeTarget) {
				idleWobbleTime = 0;
				idleWobbleTimeTarget = Random.value * 8 + 2;
				iTween.PunchScale(gameObject, iTween.Hash("y", 0.15f, "time", 2));
			}
	        // Keeps the base on the ground while the wobble punch changes the height of the scale.
	        pos.y = transform.localScale.y;
			
        }

		if (eyes) {
			if (Master.instance.gameState == Master.GameState.Title)
	        {
				eyeTime += Time.deltaTime;
				if (eyeTime >= 2) {
					eyeTime = 0;
					// Offset in [-r/2, r/2) on each axis, with a 25% chance of looking straight
					// ahead.
					float xmove = Random.value * eyeRadius - eyeRadius * 0.5f;
					float ymove = Random.value * eyeRadius - eyeRadius * 0.5f;
					if (Random.value < 0.25f) {
						xmove = 0;
						ymove = 0;
					}
					
					eyePos = leftEyeOrigin;
					eyePos.x += xmove;
					eyePos.y += ymove;
					iTween.MoveTo(leftEye, iTween.Hash("position", eyePos, "time", 1.0f, "isLocal", true));
					eyePos = rightEyeOrigin;
					eyePos.x += xmove;
					eyePos.y += ymove;
					iTween.MoveTo(rightEye, iTween.Hash("position", eyePos, "time", 1.0f, "isLocal", true));
				}
				
	        }

			// While dying, the eyes circle their origins in opposite directions at 10 radians per
			// second.
			if (state == State.Dying) {
				eyeAngle += Time.deltaTime * 10;
				if (eyeAngle >= 2 * Mathf.PI) {
					eyeAngle -= 2 * Mathf.PI;
				}
				
				float xmove = eyeRadius * 0.5f * Mathf.Cos(eyeAngle);
				float ymove = eyeRadius * 0.5f * Mathf.Sin(eyeAngle);
					
				eyePos = leftEyeOrigin;
				eyePos.x += xmove;
				eyePos.y += ymove;
				leftEye.transform.localPosition = eyePos;
				
				xmove = eyeRadius * 0.5f * Mathf.Cos(-eyeAngle);
				ymove = eyeRadius * 0.5f * Mathf.Sin(-eyeAngle);
					
				eyePos = rightEyeOrigin;
				eyePos.x += xmove;
				eyePos.y += ymove;
				rightEye.transform.localPosition = eyePos;
			}
		}
			
		// Cooldown refills skillPercent linearly and plays a sound when the skill is ready again.
		if (skillCooldown) {
			skillTime += Time.deltaTime;
			if (skillTime >= tapSkillCooldown) {
				skillCooldown = false;
				skillTime = 0;
				skillAvailable = true;
				skillPercent = 1;
				So.instance.playSound(skillReadySound, transform.position);
				
			} else {
				skillPercent = skillTime / tapSkillCooldown;
			}
		}
			
		if (coinBoosterEnabled) {
			coinBoosterTime += Time.deltaTime;
			if (coinBoosterTime >= 10) {
				coinBoosterEnabled = false;
			}
		}
		
		// Portal countdown; the time scale goes back to 1 only if the game is not paused.
		if (inWeirdPortal) {
			weirdPortalTime -= Time.deltaTime;
			if (weirdPortalTime <= 0) {
				inWeirdPortal = false;
				
				Master.instance.materialSwitcher.Reset();
				if (!Master.instance.gamePaused) 
					Time.timeScale = 1;
			}
		}
		
		if (showSaviorCrystal) {
			saviorCrystalTime += Time.deltaTime;
			if (saviorCrystalTime >= 3) {
				showSaviorCrystal = false;
				saviorCrystal.SetActiveRecursively(false);
			} else {
				// Alpha follows sin over 3 s, fading in to full at 1.5 s and out again.
				saviorCrystal.renderer.material.SetColor("_TintColor", new Color(1,1,1, Mathf.Sin(saviorCrystalTime / 3 * Mathf.PI)));
			}
						
		}
		
    }

	/// <summary>
	/// fall false gives a 0.5 s speed flight with immunity; fall true gives a small hop (dir.y = 2)
	/// back into Jumping. Both start the cooldown.
	/// </summary>
	private void EndSkill(bool fall) {
		if (!fall) {
			So.instance.playSound(pickBoosterSound, transform.position);
			So.instance.playSound(exilaratedSound, transform.position);
			// gravity·-80/60 is an upward velocity of 32.
			dir = gravity * -80 / 60;
			flyingTime = 0.5f;
			state = State.SpeedFlying;
			imune = true;
			if (Master.instance.quality != Master.Quality.Low)
				immunityGlow.SetActiveRecursively(true);
			trail.SetTrail(TrailManager.TrailType.Boost);
			checkImunity = false;
			if (eyes) {
				iTween.ScaleTo(leftEye, iTween.Hash("y", 0.2f, "time", 0.5f));
				iTween.ScaleTo(rightEye, iTween.Hash("y", 0.2f, "time", 0.5f));
			}
		} else {
			if (eyes) {
				iTween.ScaleTo(leftEye, iTween.Hash("y", 1, "time", 1.0f));
				iTween.ScaleTo(rightEye, iTween.Hash("y", 1, "time", 1.0f));
			}
			dir.x = 0;
			dir.y = 2;
			dir.z = 0;
			state = State.Jumping;
		}				
		transform.localScale = origScale;
		falling = false;
		EnableTrail(true);
		stateTime = 0;
		skillCooldown = true;
		skillTime = 0;
	}
	
    /// <summary>
    /// Returns the object's own renderer, or else the first one found in its children.
    /// </summary>
    private Renderer GetObjectRenderer(GameObject go)
    {
        if (go.renderer != null)
        {
            return go.renderer;
        }
        Renderer renderer =(Renderer) go.GetComponentInChildren(typeof(Renderer));
        return renderer;
    }



    void OnCollisionEnter(Collision collision)
    {
        if (collision.collider.tag == "Platform")
        {
			if (state == State.Jumping) {
				// A landing counts only while falling and on a surface facing within about 26° of
				// up (dot > 0.9); side and underside contacts are ignored.
				float dot = Vector3.Dot(Vector3.up, collision.contacts[0].normal);
				if ((falling) && dot > 0.9f)
				{
					falling = false;
					EnableTrail(true);
					
					state = State.Squashing;
					
					So.instance.playSound(thudSound, transform.position);
				    float yMax = GetObjectRenderer(collision.gameObject).bounds.max.y;
					lastPlatformHitY = yMax;
					
					// Snaps onto the platform top, 0.3 of the character's height above it.
					pos.y = yMax + renderer.bounds.size.y * 0.3f;
					
					stateTime = 0;
					CrumblingPlatform platform = collision.gameObject.GetComponent<CrumblingPlatform>();
					if (platform != null) {
						platform.PlayerLanded();	
					}
					
					if (Master.instance.quality != Master.Quality.Low)
						landParticles.Play();
					

					if (eyes) {
						eyePos = leftEyeOrigin;
						eyePos.y += eyeRadius*0.5f;
						iTween.MoveTo(leftEye, iTween.Hash("position", eyePos, "time", 1.0f, "isLocal", true));
						eyePos = rightEyeOrigin;
						eyePos.y += eyeRadius*0.5f;
						iTween.MoveTo(rightEye, iTween.Hash("position", eyePos, "time", 1.0f, "isLocal", true));
					}
				}
			}
        } else if (collision.collider.tag == "Coin") {
			Coin coin = collision.collider.GetComponent<Coin>();
			if (!inWeirdPortal) {
				// Inside the weird portal, coins are worth ten times as much.
				coins += (uint)coin.amount;
			} else {
				coins += (uint)coin.amount * 10;
			}

			
			So.instance.playSound(pickCoinSound, transform.position);
			// Coins launch the character upward at gravity·-45/60 = 18 units per second, except
			// during speed flight or dying.
			if (state != State.SpeedFlying && state != State.Dying) {
				falling = false;
				EnableTrail(true);
				
				dir = gravity * -45 / 60;
				stateTime = 0;
				flyingTime = 0;
				state = State.Flying;
				transform.localScale = origScale;
			}
			coin.Picked();
			Master.instance.levelManager.OnObjectRemoved(collision.collider.gameObject);
			
		} else if (collision.collider.tag == "Booster") {
			if (state != State.Dying) {
				So.instance.playSound(pickBoosterSound, transform.position);
				Booster booster = collision.collider.GetComponent<Booster>();
				if (booster.type == Booster.Type.Speed) {
					
					So.instance.playSound(exilaratedSound, transform.position);
					falling = false;
					EnableTrail(true);
					dir = gravity * -80 / 60;
					stateTime = 0;
					// The booster's amount sets the speed-flight duration in seconds.
					flyingTime = booster.amount;
					state = State.SpeedFlying;
					transform.localScale = origScale;
					imune = true;
					if (Master.instance.quality != Master.Quality.Low)
						immunityGlow.SetActiveRecursively(true);
					trail.SetTrail(TrailManager.TrailType.Boost);
					checkImunity = false;
					
					if (eyes) {
						iTween.ScaleTo(leftEye, iTween.Hash("y", 0.2f, "time", 0.5f));
						iTween.ScaleTo(rightEye, iTween.Hash("y", 0.2f, "time", 0.5f));
					}
					
				} else if (booster.type == Booster.Type.Coin) {
					coinBoosterEnabled = true;
					coinBoosterTime = 0;
					// The coin booster lasts 10 s, matching the coinBoosterTime limit in Update.
					miniCoinController.Go(10);
					
					if (state != State.SpeedFlying && state != State.Dying) {
						falling = false;
						EnableTrail(true);
						
						dir = gravity * -45 / 60;
						stateTime = 0;
						flyingTime = 0;
						state = State.Flying;
						transform.localScale = origScale;
					}
				}
				Master.instance.levelManager.OnObjectRemoved(collision.collider.gameObject);
			}
		} else if (collision.collider.tag == "Enemy") {
			if (state != State.Dying) {
				So.instance.playSound(hitBatSound, transform.position);
				// An immune character kills the enemy; otherwise a stored crystal absorbs the hit;
				// with none left, the character dies.
				if (imune) {
					Enemy enemy = collision.collider.GetComponent<Enemy>();
					enemy.Die();
					So.instance.playSound(killBatSound, transform.position);
				} else if (Master.instance.saviorCrystals > 0) {
					Master.instance.saviorCrystals--;
					saviorCrystal.SetActiveRecursively(true);
					showSaviorCrystal = true;
					saviorCrystalTime = 0;
					
					Enemy enemy = collision.collider.GetComponent<Enemy>();
					enemy.Die();
					So.instance.playSound(killBatSound, transform.position);
					
					if (state != State.SpeedFlying && state != State.Dying) {
						falling = false;
						EnableTrail(true);
						
						dir = gravity * -45 / 60;
						stateTime = 0;
						flyingTime = 0;
						state = State.Flying;
						transform.localScale = origScale;
					}
				} else {
					// Vertical speed is zeroed so the death fall starts from rest.
					dir.y = 0;
					Die();
				}
			}
		} else if (collision.collider.tag == "RainbowBat") {
			if (state != State.Dying) {
				So.instance.playSound(hitBatSound, transform.position);
				// Only an immune character can hit the rainbow bat, for a 1000-coin reward.
				if (imune) {
					RainbowBat rainbowBat = collision.collider.GetComponent<RainbowBat>();
					rainbowBat.Die();
					So.instance.playSound(killBatSound, transform.position);
					coins += 1000;
					Master.instance.mainGUI.OnHitRainbowBat();
					Master.instance.PauseGame();
				}
			}	
		} else if (collision.collider.tag == "WeirdPortal") {
			if (state != State.Dying) {
				ObjectPoolManager.destroyPooled(collision.collider.gameObject);
				
				Master.instance.materialSwitcher.Switch();
				Master.instance.mainGUI.OnEnteredWeirdPortal();
				Master.instance.PauseGame();
				inWeirdPortal = true;
				// Entering a portal gives 60 s of the effect.
				weirdPortalTime = 60;
			}
			
			if (state != State.SpeedFlying && state != State.Dying) {
				falling = false;
				EnableTrail(true);
				
				dir = gravity * -45 / 60;
				stateTime = 0;
				flyingTime = 0;
				state = State.Flying;
				transform.localScale = origScale;
			}
		} else if (collision.collider.tag == "BlueCoin") {
			ObjectPoolManager.destroyPooled(collision.collider.gameObject);
			// The first blue coin starts the count at 1; the fifth awards 1000 coins and clears
			// the run.
			if (blueCoins) {
				blueCoinsCollected++;
				if (blueCoinsCollected == 5) {
					blueCoins = false;
					coins += 1000;
					
					Master.instance.mainGUI.OnPickedAllBlueCoins();
					Master.instance.PauseGame();
				}
			} else {
				blueCoins = true;
				blueCoinsCollected = 1;
			}
			
			if (state != State.SpeedFlying && state != State.Dying) {
				falling = false;
				EnableTrail(true);
				
				dir = gravity * -45 / 60;
				stateTime = 0;
				flyingTime = 0;
				state = State.Flying;
				transform.localScale = origScale;
			}
		}
    }
	
	private void OnGUI() {
	}
	
	/// <summary>
	/// Leaving portal mode resets materials, then starts the tumble and grows the eyes.
	/// </summary>
	private void Die() {
		if (inWeirdPortal) {
			inWeirdPortal = false;
			Master.instance.materialSwitcher.Reset();
		}
		So.instance.playSound(fallingSound, transform.position);
		transform.localScale = origScale;
		stateTime = 0;
		state = State.Dying;
		dyingAngle = 0;
		if (eyes) {
			iTween.ScaleTo(leftEye, iTween.Hash("x", 2, "y", 2, "time", 0.1f));
			iTween.ScaleTo(rightEye, iTween.Hash("x", 2, "y", 2, "time", 0.1f));
		}
		EnableTrail(false);
	}
	
	/// <summary>
	/// Shows the trail only when asked and an apparel trail is equipped.
	/// </summary>
	private void EnableTrail(bool enabled) {
		if (enabled && hasTrail) {
			trail.gameObject.SetActiveRecursively(true);
		} else {
			trail.gameObject.SetActiveRecursively(false);
		}
	}
	
	/// <summary>
	/// A trail item sets the trail image; any other category shows only the item with a matching
	/// name and hides the rest, so at most one item per category is visible.
	/// </summary>
	public void EnableApparel(ShopItem.Category category, string itemName) {
		if (category == ShopItem.Category.Trail) {
			trail.SetImage(itemName);
			
			hasTrail = true;
			EnableTrail(true);
		} else {
			List<Apparel> itemApparels = apparels[category];
			foreach(Apparel apparel in itemApparels) {
				if (apparel.itemName == itemName) {
					apparel.Enable(true);
				} else {
					apparel.Enable(false);
				}
			}
		}
	}
	
	/// <summary>
	/// Hides the trail or every item in the category.
	/// </summary>
	public void DisableApparel(ShopItem.Category category) {
		if (category == ShopItem.Category.Trail) {
			hasTrail = false;
			EnableTrail(false);
		} else {
			List<Apparel> itemApparels = apparels[category];
			foreach(Apparel apparel in itemApparels) {
				apparel.Enable(false);
			}		
		}
	}
}
