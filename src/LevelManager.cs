/*
 * Builds an endless upward level around the player and recycles whatever drops out of view. Start
 * fills the object pool by creating copies of each prefab far above the scene, and the first
 * Update hands them back to the pool. That first Update also lays out an opening platform block,
 * an opening coin block and a column of backdrops. Each later frame keeps a window around the
 * player's height, adds at most one block and one backdrop when their tops fall inside it, and
 * destroys objects that sank below. Removal is deferred through toRemove and backsToRemove, so an
 * object flagged in one frame is destroyed in the next. Height markers and friend markers are
 * placed once, when requested.
 */
using UnityEngine;
using System.Collections.Generic;

public class LevelManager : MonoBehaviour {
	
	public GameObject floor;
	private Jumper jumper;
	private float minY;
	private float maxY;
	/// <summary>
	/// Vertical gap between consecutive platforms is drawn uniformly between these two; a block's
	/// first platform uses their midpoint, (1.0 + 3.5) / 2 = 2.25.
	/// </summary>
	public float minimumPlatformDistance = 1.0f;	
	public float maximumPlatformDistance = 3.5f;
	/// <summary>
	/// A block spans jumper.FH * blockHeight upward from nextBlockY, but its last item can
	/// overshoot that end by up to one step.
	/// </summary>
	public float blockHeight = 3;
	/// <summary>
	/// Per-item chance of swapping in a booster; a block gets at most one, and block 0 gets none.
	/// </summary>
	public float boosterProb = 0.1f;
	/// <summary>
	/// Per-item chance used by CreateAnEnemy, applied only while the block still has enemy quota.
	/// </summary>
	public float enemyProb = 0.1f;
	/// <summary>
	/// Z depth of backdrops; it also sets backDropSize through the frustum height at that depth.
	/// </summary>
	public float backdropDistance = 2.0f;
	/// <summary>
	/// Every generated gameplay object, checked each frame against minY for culling.
	/// </summary>
	private List<GameObject> objects = new List<GameObject>();
	public List<GameObject> platforms;
	public List<GameObject> bigPlatforms;
	public List<GameObject> specialPlatforms;
	public List<GameObject> coins;
	public List<GameObject> bigCoins;
	public List<GameObject> boosters;
	public List<GameObject> enemies;
	public List<GameObject> backDrops;
	public List<GameObject> decors;
	public List<GameObject> decoEffects;
	public GameObject markerLastHeight;
	public GameObject markerAverageHeight;
	public GameObject markerRecordHeight;
	public GameObject markerFriend;
	private bool firstTime = true;
	/// <summary>
	/// Top of the last generated block, where the next block starts; it begins at 0.
	/// </summary>
	private float nextBlockY;
	/// <summary>
	/// Count of blocks generated so far; in Update an odd value yields a coin block and an even
	/// value a platform block.
	/// </summary>
	private int block;
	/// <summary>
	/// Y position where the next backdrop will be placed.
	/// </summary>
	private float lastBackY;
	private List<GameObject> toRemove = new List<GameObject>();
	private float backDropSize = 1;
	/// <summary>
	/// Backdrops and decors, culled separately with a much lower threshold than objects.
	/// </summary>
	private List<GameObject> backs = new List<GameObject>();
	private List<GameObject> backsToRemove= new List<GameObject>();
	private bool markersGenerated;
	private bool facebookMarkersGenerated;

	public List<CoinPattern> coinPatterns;
	
	/// <summary>
	/// Sorted ascending by probability in Start; GetBooster depends on that order.
	/// </summary>
	private List<Booster> boostersByProbs = new List<Booster>();

	/// <summary>
	/// Instances made only to fill the pool; they are released on the first Update.
	/// </summary>
	private List<GameObject> precreatedObjects = new List<GameObject>();
					
	/// <summary>
	/// Registers with Master in Awake so the link exists before any Start runs.
	/// </summary>
	void Awake() {
		Master.instance.levelManager = this;
	}
	
	
	
	// Use this for initialization
	void Start () {
		Screen.sleepTimeout = SleepTimeout.NeverSleep;
		jumper = GameObject.FindWithTag("Player").GetComponent<Jumper>();
		// The floor joins objects under block 0, so it is culled like any other object once the
		// player climbs past it.
		objects.Add(CreateLevelObject(floor, floor.transform.position, floor.transform.rotation, 0));
		// Height of the view at the backdrop's depth, 2 * d * tan(fov / 2). Example:
		// cameraDistance 8, backdropDistance 2 and fov 60 give 2 * 10 * tan 30° ≈ 11.55, so a
		// backdrop scaled to that fills the screen vertically.
		backDropSize = 2 * (jumper.cameraDistance + backdropDistance) * Mathf.Tan(Camera.main.fieldOfView * 0.5f * Mathf.Deg2Rad);
		Master.instance.OnLevelManagerUp();
		
		foreach(GameObject booster in boosters) {
			Booster b = booster.GetComponent<Booster>();
			boostersByProbs.Add(b);
		}
		
		boostersByProbs.Sort(delegate(Booster p1, Booster p2) { return p1.probability.CompareTo(p2.probability);});
		
		// Each prefab is pre-created a fixed number of times at y = 1000, out of view, so that
		// later generation can draw from the pool.
		foreach(GameObject platform in platforms) {
			for(int i = 0; i < 20; i++) {
				GameObject obj = ObjectPoolManager.createPooled(platform, new Vector3(0, 1000,0), Quaternion.identity);
				precreatedObjects.Add(obj);
			}
		}
		
		foreach(GameObject platform in specialPlatforms) {
			for(int i = 0; i < 10; i++) {
				GameObject obj = ObjectPoolManager.createPooled(platform, new Vector3(0, 1000,0), Quaternion.identity);
				precreatedObjects.Add(obj);
			}
		}
		
		foreach(GameObject platform in bigPlatforms) {
			for(int i = 0; i < 20; i++) {
				GameObject obj = ObjectPoolManager.createPooled(platform, new Vector3(0, 1000,0), Quaternion.identity);
				precreatedObjects.Add(obj);
			}
		}
		
		foreach(GameObject coin in coins) {
			for(int i = 0; i < 100; i++) {
				GameObject obj = ObjectPoolManager.createPooled(coin, new Vector3(0, 1000, 0), Quaternion.identity);
				precreatedObjects.Add(obj);
			}
		}
		
		foreach(GameObject coin in bigCoins) {
			for(int i = 0; i < 10; i++) {
				GameObject obj = ObjectPoolManager.createPooled(coin, new Vector3(0, 1000,0), Quaternion.identity);
				precreatedObjects.Add(obj);
			}
		}
		
		foreach(GameObject booster in boosters) {
			for(int i = 0; i < 3; i++) {
				GameObject obj = ObjectPoolManager.createPooled(booster, new Vector3(0, 1000,0), Quaternion.identity);
				precreatedObjects.Add(obj);
			}
		}
		
		foreach(GameObject enemy in enemies) {
			for(int i = 0; i < 3; i++) {
				GameObject obj = ObjectPoolManager.createPooled(enemy, new Vector3(0, 1000,0), Quaternion.identity);
				precreatedObjects.Add(obj);
			}
		}
		
		foreach(GameObject backdrop in backDrops) {
			for(int i = 0; i < 7; i++) {
				GameObject obj = ObjectPoolManager.createPooled(backdrop, new Vector3(0, 1000,0), Quaternion.identity);
				precreatedObjects.Add(obj);
			}
		}
		
		foreach(GameObject decor in decors) {
			for(int i = 0; i < 10; i++) {
				GameObject obj = ObjectPoolManager.createPooled(decor, new Vector3(0, 1000,0), Quaternion.identity);
				precreatedObjects.Add(obj);
			}
		}
		
		foreach(GameObject decor in decoEffects) {
			for(int i = 0; i < 3; i++) {
				GameObject obj = ObjectPoolManager.createPooled(decor, new Vector3(0, 1000,0), Quaternion.identity);
				precreatedObjects.Add(obj);
			}
		}
		
		//particles
		for(int i = 0; i < 20; i++) {
			// Uses the pick-up effect of the first coin prefab, so coins must be non-empty and
			// coins[0] must carry a Coin component.
			Coin coin = coins[0].GetComponent<Coin>();
			GameObject obj = ObjectPoolManager.createPooled(coin.pickUpEffect, new Vector3(0, 1000,0), Quaternion.identity);
			precreatedObjects.Add(obj);
		}
	}

	public void OnPlayerLoaded() {
	}
	
	/// <summary>
	/// Runs once; it places up to three markers at the last, average and record heights, and skips
	/// any value that is not positive.
	/// </summary>
	public void GenerateMarkers() {
		if ( !markersGenerated ) {
			markersGenerated = true;
			// Example: jumper.FH 10 and aspect 0.5625 give 10 * 0.5625 / 10 * 0.8 = 0.45. The
			// markers sit at z -1, in front of the level.
			float markerScale = jumper.FH * Camera.main.aspect / 10 * 0.8f;
			
			if ( Master.instance.lastDistance > 0 ) {
				GameObject marker = (GameObject)GameObject.Instantiate(markerLastHeight, new Vector3(0, Master.instance.lastDistance, -1), markerLastHeight.transform.rotation);
				marker.transform.localScale = new Vector3(markerScale, markerScale, markerScale);
			}
			
			// The average marker also waits until at least 10 distances have been counted.
			if ( Master.instance.averageDistance > 0 && Master.instance.distanceCount >= 10) {
				GameObject marker = (GameObject)GameObject.Instantiate(markerAverageHeight, new Vector3(0, Master.instance.averageDistance, -1), markerAverageHeight.transform.rotation);
				marker.transform.localScale = new Vector3(markerScale, markerScale, markerScale);
			}
			
			if ( Master.instance.topDistance > 0 ) {
				GameObject marker = (GameObject)GameObject.Instantiate(markerRecordHeight, new Vector3(0, Master.instance.topDistance, -1), markerRecordHeight.transform.rotation);
				marker.transform.localScale = new Vector3(markerScale, markerScale, markerScale);
			}
		}
	}
	
	/// <summary>
	/// Runs once; it turns each friend's leaderboard score into a height and places a friend marker
	/// there, skipping the player's own entry.
	/// </summary>
	public void GenerateFacebookMarkers() {
		if ( !facebookMarkersGenerated ) {
			facebookMarkersGenerated = true;
			if ( FB.IsLoggedIn && XFacebook.instance ) {
				float markerScale = jumper.FH * Camera.main.aspect / 10 * 0.8f;
				int added=0;
				for ( int i = 0; i < XFacebook.instance.leaderBoard.Count; i++) {
					string id = XFacebook.instance.leaderBoard[i];
					if ( id == FB.UserId ) continue;
					uint score = XFacebook.instance.scores[id];
					
					
					// scoreP is points per unit of height. Example: maxScore 5000 and topDistance
					// 100 give 50, so a score of 1000 maps to 1000 / 50 + 1.2 = 21.2.
					float scoreP = Master.instance.maxScore / Master.instance.topDistance;
					float scoreY = score / scoreP + 1.2f;
					
					// Scores landing at or below height 2 get no marker.
					if ( scoreY > 2 ) {
						GameObject marker = (GameObject)GameObject.Instantiate(markerFriend, new Vector3(0, scoreY, -1), markerFriend.transform.rotation);
						marker.transform.localScale = new Vector3(markerScale, markerScale, markerScale);
						Marker m = marker.GetComponent<Marker>();
						m.SetFriendId(id);
						added++;
					}
					// Stops after 11 markers have been placed.
					if ( added == 11 ) {
						break;
					}
				}
			}
		}
	}

	// Update is called once per frame
	void Update () {
	
		if ( firstTime ) {
			firstTime = false;
			
			// The pool copies are released before any generation, so the blocks below can reuse
			// them.
			foreach(GameObject obj in precreatedObjects) {
				ObjectPoolManager.destroyPooled(obj);
			}
		
			//first block is platform block
			GeneratePlatformBlock(block);
			// Block 0 is a platform block and block 1 a coin block, so the parity rule further
			// down continues with block 2 as a platform block.
			block++;
			GenerateCoinBlock(block);
			block++;
			
			float maxY = jumper.transform.position.y + jumper.FH * 1.5f;
			
			// Backdrops start four sizes below zero and advance by 0.995 of a size, so neighbours
			// overlap slightly and leave no seam. Example: size 10 starts at -39.8 with steps of
			// 9.95.
			lastBackY = -backDropSize * 4 * 0.995f;
			while ( lastBackY < maxY + backDropSize * 0.5f) {
				GameObject back = backDrops[Random.Range(0, backDrops.Count)];
				
				GameObject backdrop = CreateLevelObject( back, 
					new Vector3( 0, lastBackY , backdropDistance ), Quaternion.identity, block
					);
				
				backdrop.transform.localScale = new Vector3 (backDropSize, backDropSize, 1);

				putDecors(lastBackY);
				
				lastBackY += backDropSize * 0.995f;
				
				backs.Add(backdrop);
			}
		}
		
		// The live window runs from 0.6 FH below the player to 1.5 FH above.
		minY = jumper.transform.position.y   - jumper.FH * 0.6f;
		maxY = jumper.transform.position.y  + jumper.FH * 1.5f;
		

		// Destroys what was flagged last frame, including objects queued by OnObjectRemoved; new
		// flags are gathered afterwards, so objects is not changed while it is enumerated.
		foreach(GameObject obj in toRemove) {
			objects.Remove(obj);
			DestroyLevelObject(obj);
		}
		
		toRemove.Clear();
		
		foreach(GameObject obj in objects) {
			if ( obj.transform.position.y < minY) {
				toRemove.Add(obj);
			}
		}
		// Only one block is generated per frame; if the player climbs faster, generation catches
		// up over the following frames.
		if ( nextBlockY < maxY ) {
			if ( block % 2 == 1) {
				GenerateCoinBlock(block);
			} else {
				GeneratePlatformBlock(block);
			}
			block ++;
		}
		
		
		// Adds at most one backdrop per frame, with its decor.
		if ( lastBackY < maxY + backDropSize * 0.5f ) {
			GameObject back = backDrops[Random.Range(0, backDrops.Count)];
			
			GameObject backdrop = CreateLevelObject( back, new Vector3( 0, lastBackY , backdropDistance ), Quaternion.identity, block);
			
			backdrop.transform.localScale = new Vector3 (backDropSize, backDropSize, 1);

			putDecors(lastBackY);
				
			lastBackY += backDropSize * 0.995f;
				
			backs.Add(backdrop);
		}
			
		foreach(GameObject obj in backsToRemove) {
			backs.Remove(obj);
			DestroyLevelObject(obj);
		}
		
		backsToRemove.Clear();
		
		foreach(GameObject obj in backs) {
			// Backdrops and decors are dropped only six backdrop sizes below the player, far lower
			// than minY.
			if ( obj.transform.position.y < jumper.transform.position.y - backDropSize * 6) {
				backsToRemove.Add(obj);
			}
		}
	}
	
	/// <summary>
	/// Skipped at Low and Medium quality. Otherwise there is a 90% chance of one decor, placed
	/// across 1.5 view widths, within the middle half of the backdrop's height, and 0.01 in front
	/// of it.
	/// </summary>
	void putDecors(float lastBackY) {
		if ( Master.instance.quality == Master.Quality.Low || Master.instance.quality == Master.Quality.Medium) {
			return;
		}
		float backdropWidth = jumper.FH * Camera.main.aspect * 1.5f;
		if ( Random.value < 0.9f ) {
			float backdropx =  Random.value * backdropWidth - backdropWidth * 0.5f;
			GameObject tree = decors[Random.Range(0, decors.Count)];
			GameObject treeObject = CreateLevelObject(tree, 
				new Vector3( backdropx, lastBackY + backDropSize * 0.25f + Random.value * backDropSize * 0.5f, backdropDistance - 0.01f), tree.transform.rotation, block
				);
			// Decors go into backs, so they are culled together with the backdrops.
			backs.Add(treeObject);
		}
	}
	
	/// <summary>
	/// Queues the object for the next Update's destroy pass instead of destroying it at once.
	/// </summary>
	public void OnObjectRemoved( GameObject obj ) {
		toRemove.Add(obj);
	}
	
	/// <summary>
	/// Climbs from nextBlockY and places one platform per step at a random x across 0.8 of the view
	/// width until it passes endY. Enemy quota is 0 for blocks 0–1, 1 up to block 5, 2 up to block
	/// 10, then 3.
	/// </summary>
	public void GeneratePlatformBlock( int blockIdx ) {
		float blockY = jumper.FH * blockHeight;
		float startY = nextBlockY;
		float endY = startY + blockY;
		
		float platformWidth = jumper.FH * Camera.main.aspect * 0.8f;
		float currY = startY;
		
		
		bool hasBooster = (blockIdx > 0 );
		
		int numEnemies = 0;
		
		if ( blockIdx > 1 ) numEnemies = 1;
		if ( blockIdx > 5 ) numEnemies = 2;
		if ( blockIdx > 10 ) numEnemies = 3;
		
		
		int cur=0;
		int lastEnemyNum =0;
		
		while ( currY < endY ) {
			float addedHeight = 1;
			
			float height = minimumPlatformDistance + ( maximumPlatformDistance - minimumPlatformDistance ) * Random.value;
			if ( cur == 0 ) {
				height = (minimumPlatformDistance + maximumPlatformDistance) * 0.5f;
			}
			currY+=height;
			
			GameObject prefab = platforms[Random.Range(0, platforms.Count)];
			
			// Chance of a special platform grows by 1% per block, so block 10 gives 10%, and from
			// block 100 onward every platform is special.
			float specialProb = blockIdx*0.01f;
			
			// 10 / (blockIdx + 1), clamped to [0.1, 0.5]: blocks up to 19 give 0.5, block 49 gives
			// 0.2, and block 99 onward gives 0.1. The separate random draw makes the real chance
			// (1 - specialProb) * bigProb.
			float bigProb = 1.0f/((blockIdx+1)*0.1f);
			if ( bigProb > 0.5f ) bigProb = 0.5f;
			if ( bigProb < 0.1f ) bigProb = 0.1f;
			
			if ( Random.value < specialProb ) {
				prefab = specialPlatforms[Random.Range(0, specialPlatforms.Count)];
			} else if ( Random.value < bigProb ) {
				prefab = bigPlatforms[Random.Range(0, bigPlatforms.Count)];
			}
			
			if ( hasBooster && Random.value < boosterProb ) {
				hasBooster = false;
				prefab = GetBooster();
				// Platforms are placed at z 1; a booster replacing one is placed at z 0.
				addedHeight = 0;
			} 
			
			float x = Random.value * platformWidth - platformWidth * 0.5f;
			
			// In blocks below 5, when an enemy appears above this step, the platform under it
			// becomes a big one, unless the step holds a booster.
			if ( CreateAnEnemy(ref numEnemies, ref lastEnemyNum, cur, x, currY, blockIdx )) {
				if ( blockIdx < 5 && addedHeight > 0 ) { // a booster, placed at height 0, stays
					prefab = bigPlatforms[Random.Range(0, bigPlatforms.Count)];
				}
			}
			
			objects.Add(CreateLevelObject( prefab, new Vector3( x, currY, addedHeight ), prefab.transform.rotation, blockIdx ));
			
			cur++;
		}
		
		// At High quality, Random.Range(0, 3) adds 0–2 decor effects at random heights in the
		// block; they go into objects so they are culled like the rest.
		if ( Master.instance.quality == Master.Quality.High ) {
			int numEffects = UnityEngine.Random.Range(0,3);
			float h = 0;
			for ( int i = 0; i < numEffects; i++ ) {
				h = startY + UnityEngine.Random.value*(endY - startY);
				
				GameObject prefab = decoEffects[Random.Range(0, decoEffects.Count)];
				
				GameObject effectObject = ObjectPoolManager.createPooled(prefab, new Vector3(0, h,0), Quaternion.identity);
				effectObject.transform.parent = transform;
				
				objects.Add(effectObject);
			}
		}
		
		// The next block starts at the last platform's height, which may lie past endY.
		nextBlockY = currY;
	}
	

	/// <summary>
	/// Half the time this lays out one of six coin shapes, otherwise a random scatter. It always
	/// ends with a platform a minimum gap above the last row, at that row's x.
	/// </summary>
	public void GenerateCoinBlock( int blockIdx ) {
		float blockY = jumper.FH * blockHeight;
		float startY = nextBlockY;
		float endY = startY + blockY;
		
		float platformWidth = jumper.FH * Camera.main.aspect * 0.8f;
		float currY = startY;
		bool hasBooster = (blockIdx > 0 );
		
		int numEnemies = 0;
		
		if ( blockIdx > 1 ) numEnemies = 1;
		if ( blockIdx > 5 ) numEnemies = 2;
		if ( blockIdx > 10 ) numEnemies = 3;
		
		
		int cur=0;
		int lastEnemyNum =0;
		float prefX = 0;
		
		if ( Random.value < 0.5f ) {
			int type = Random.Range(0,6);
			
			switch ( type ) {
			case 0 :
	
				// Twelve rows, 30° apart, trace a sine across half the width; rows near 90° and
				// 270° use a big coin and add a mirrored copy.
				float height = (endY - startY) / 12;
				float coinX = 0;
				float angle = 0;
				while ( currY < endY ) {
					currY+=height;
					
					GameObject prefab = coins[Random.Range(0, coins.Count)];
					angle += 30 * Mathf.Deg2Rad;
					
					if (Mathf.Abs(angle-90*Mathf.Deg2Rad) < 0.2f ||Mathf.Abs(angle - 270*Mathf.Deg2Rad) < 0.2f ) {
						prefab = bigCoins[Random.Range(0, bigCoins.Count)];
					}
					
					if ( hasBooster && Random.value < boosterProb ) {
						hasBooster = false;
						prefab = GetBooster();
					}
					
					coinX = Mathf.Sin(angle) * platformWidth * 0.5f;
					
					objects.Add(CreateLevelObject( prefab, new Vector3( coinX, currY, 0 ),Quaternion.identity , blockIdx));
					if (Mathf.Abs(angle-90*Mathf.Deg2Rad) < 0.2f ||Mathf.Abs(angle - 270*Mathf.Deg2Rad) < 0.2f ) {
						objects.Add(CreateLevelObject( prefab, new Vector3( -coinX, currY, 0 ),Quaternion.identity , blockIdx));
					}
					
					prefX = coinX;
					
					cur++;
					CreateAnEnemy(ref numEnemies, ref lastEnemyNum, cur, coinX, currY, blockIdx );
				}
				
				break;
			case 1:
				
				// Rows one unit apart, with the angle covering 4π, that is two full sine periods,
				// across the block; a mirrored copy is added only within 0.1 of either edge.
				height = 1;
				coinX = 0;
				float prefAngle= 0;
				while ( currY < endY ) {
					currY+=height;
					
					GameObject prefab = coins[Random.Range(0, coins.Count)];
					prefAngle = (currY - startY) / (endY - startY ) * Mathf.PI * 4 ;
					coinX = Mathf.Sin(prefAngle) * platformWidth * (-0.5f);
					
					if ( hasBooster && Random.value < boosterProb ) {
						hasBooster = false;
						prefab = GetBooster();
					}
					
					objects.Add(CreateLevelObject( prefab, new Vector3( coinX, currY, 0 ), Quaternion.identity , blockIdx));
					
					if ( Mathf.Abs(coinX - platformWidth * 0.5f) < 0.1f || Mathf.Abs(coinX - platformWidth * (-0.5f)) < 0.1f  ) {
						objects.Add(CreateLevelObject( prefab, new Vector3( -coinX, currY, 0 ), Quaternion.identity , blockIdx));
					}
					
					
					prefX = coinX;
					
					cur++;
					CreateAnEnemy(ref numEnemies, ref lastEnemyNum, cur, coinX, currY, blockIdx );
				}
				
				break;
			case 2:
				
				// Each row is a mirrored pair on a sine; where |x| < 0.5 (near 180° and 360°) it
				// becomes a single big coin at x 0 with no enemy check.
				height = (endY - startY) / 12;
				coinX = 0;
				angle = 0;
				while ( currY < endY ) {
					currY+=height;
					
					GameObject prefab = coins[Random.Range(0, coins.Count)];
					
					angle += 30 * Mathf.Deg2Rad;
				 
					coinX = Mathf.Sin(angle) * platformWidth * 0.5f;
					
					if ( Mathf.Abs(coinX) < 0.5f ) {
						coinX = 0;
						prefab = bigCoins[Random.Range(0, bigCoins.Count)];
						objects.Add(CreateLevelObject( prefab, new Vector3( coinX, currY, 0 ),Quaternion.identity , blockIdx));
					} else {
						if ( hasBooster && Random.value < boosterProb ) {
							hasBooster = false;
							prefab = GetBooster();
						}
						
						objects.Add(CreateLevelObject( prefab, new Vector3( coinX, currY, 0 ),Quaternion.identity , blockIdx));
						objects.Add(CreateLevelObject( prefab, new Vector3( -coinX, currY, 0 ),Quaternion.identity , blockIdx));
					
					
						CreateAnEnemy(ref numEnemies, ref lastEnemyNum, cur, coinX, currY, blockIdx );
					}
					prefX = 0;
					
					cur++;
					
				}
				
				break;
			case 3:
				
				// Two fixed columns at ±0.35 width, with rows (1 + 3.5) / 2 = 2.25 apart using the
				// default distances.
				height = (1 + maximumPlatformDistance) * 0.5f;
				float  centerX = -platformWidth * 0.35f;
				while ( currY < endY ) {
					currY+=height;
					
					GameObject prefab = coins[Random.Range(0, coins.Count)];
					
					if ( hasBooster && Random.value < boosterProb ) {
						hasBooster = false;
						prefab = GetBooster();
					}
					
					objects.Add(CreateLevelObject( prefab, new Vector3( centerX, currY, 0 ),Quaternion.identity, blockIdx ));
					objects.Add(CreateLevelObject( prefab, new Vector3( -centerX , currY, 0 ),Quaternion.identity, blockIdx ));
					
					prefX = centerX;
					
					cur++;
					CreateAnEnemy(ref numEnemies, ref lastEnemyNum, cur, centerX, currY, blockIdx );
				}
				
				break;
			case 4:
				height = (1 + maximumPlatformDistance) * 0.5f;
				centerX = Random.value * platformWidth * 0.5f - platformWidth * 0.25f;
				// Rows are split into three segments. Example: a block 30 high with height 2.25
				// gives (int)(30 / 2.25 / 3) = 4 rows per segment. Each segment starts with a big
				// coin, and the column moves to a new x after it.
				int platformsPerSegment = (int)((endY - startY) / height / 3);
				int platforms = 0;
				
				while ( currY < endY ) {
					currY+=height;
					
					GameObject prefab = coins[Random.Range(0, coins.Count)];
					
					if ( (platforms % platformsPerSegment ) == 0 ) {
						prefab = bigCoins[Random.Range(0, bigCoins.Count)];
					}
					
					if ( hasBooster && Random.value < boosterProb ) {
						hasBooster = false;
						prefab = GetBooster();
					}
				 
					objects.Add(CreateLevelObject( prefab, new Vector3( centerX, currY, 0 ),Quaternion.identity , blockIdx));
					
					// Every third row also gets coins at both view edges.
					if ( (platforms % 3 ) == 0 ) {
						prefab = coins[Random.Range(0, coins.Count)];
						
						objects.Add(CreateLevelObject( prefab, new Vector3( -platformWidth * 0.5f, currY, 0 ),Quaternion.identity , blockIdx));
						objects.Add(CreateLevelObject( prefab, new Vector3( platformWidth * 0.5f, currY, 0 ),Quaternion.identity , blockIdx));
					}
					
					prefX = centerX;
					
					cur++;
					platforms++;
					
					if ( (platforms % platformsPerSegment ) == 0 ) {
						centerX = Random.value * platformWidth * 0.5f - platformWidth * 0.25f;
					}
					CreateAnEnemy(ref numEnemies, ref lastEnemyNum, cur, centerX, currY, blockIdx );	
				}
				break;
			case 5 :
				
				// Each row stamps a random CoinPattern. Its size widens the row gap and narrows
				// the x range, so the pattern stays within the platform width; element offsets,
				// depth and rotation come from the pattern.
				while (currY < endY) {
				
					CoinPattern cp = coinPatterns[Random.Range(0, coinPatterns.Count)];
					
					
					height = (1 + maximumPlatformDistance) * 0.5f + cp.size;
					currY+=height;
					
					float ww = platformWidth - cp.size;
					
					prefX = Random.value * ww - ww * 0.5f;
					
					foreach ( CoinPatternElement p in cp.elements){
						GameObject prefab = p.prefab;
						
						if ( hasBooster && Random.value < boosterProb ) {
							hasBooster = false;
							prefab = GetBooster();
						}
						
						objects.Add(CreateLevelObject( prefab, new Vector3( prefX + p.pos.x, currY + p.pos.y, p.pos.z ),p.rot, blockIdx ));
					}
					
					cur++;
					CreateAnEnemy(ref numEnemies, ref lastEnemyNum, cur, 0, currY, blockIdx );
				}
				
				// Adds a gap above the last pattern; the shared gap below then adds another before
				// the end platform.
				currY+= minimumPlatformDistance;
			
				break;
			}
			
		} else {
			// Scatter, one item per unit height: 10% big coins, and otherwise 5% platforms (about
			// 4.5% overall). Platforms are placed at z 1; a booster resets z to 0 and the rotation
			// to identity.
			while ( currY < endY ) {
				float height = 1;
				currY+=height;
				
				GameObject prefab = coins[Random.Range(0, coins.Count)];
				float bigProb = 0.1f;
				float groundProb = 0.0f;
				Quaternion rot = Quaternion.identity;
				if ( Random.value < bigProb ) {
					prefab = bigCoins[Random.Range(0, bigCoins.Count)];
				} else if ( Random.value < 0.05f) {
					prefab = platforms[Random.Range(0, platforms.Count)];
					rot = prefab.transform.rotation;
					groundProb = 1.0f;
				}
				
				if ( hasBooster && Random.value < boosterProb ) {
					hasBooster = false;
					prefab = GetBooster();
					rot = Quaternion.identity;
					groundProb = 0.0f;
				}
				
				prefX = Random.value * platformWidth - platformWidth * 0.5f;
				
				objects.Add(CreateLevelObject( prefab, new Vector3( prefX, currY, groundProb ), rot, blockIdx ));
				
				cur++;
				CreateAnEnemy(ref numEnemies, ref lastEnemyNum, cur, 0, currY, blockIdx );
			}
		}
		currY+= minimumPlatformDistance;
		
		// prefX holds the last row's x (0 for the mirrored-pair shape), so the closing platform
		// lines up with where the coins ended.
		GameObject endPlatform = platforms[Random.Range(0, platforms.Count)];
		objects.Add(CreateLevelObject( endPlatform, new Vector3( prefX, currY, 1 ), endPlatform.transform.rotation, blockIdx ));
		
		nextBlockY = currY;
	}
	
	/// <summary>
	/// Takes an instance from the pool, parents it under this manager, and puts everything not
	/// tagged Backdrop on layer 9. Enemy-tagged objects must carry an Enemy component; enemies and
	/// any moving platform are initialised with the block index.
	/// </summary>
	GameObject CreateLevelObject( GameObject template, Vector3 pos, Quaternion rot, 
		 int blockIdx
		) {
		
		GameObject obj = ObjectPoolManager.createPooled(template, pos, rot);
		
		obj.transform.parent = transform;
		
		if ( obj.tag != "Backdrop") {
			obj.layer = 9;
		}
		
		
		
		if ( obj.tag == "Enemy" ) {
			Enemy e= obj.GetComponent<Enemy>();
			e.Init(blockIdx);
		} else if ( obj.tag == "Platform" ) {
			MovingPlatform mp = obj.GetComponent<MovingPlatform>();
			if ( mp != null ) {
				mp.Init(blockIdx);
			}
		}
		
		return obj;
	}
	
	void DestroyLevelObject( GameObject obj) {
		ObjectPoolManager.destroyPooled(obj);
	}
	
	/// <summary>
	/// Spawns an enemy half a minimum gap above (x, y) only while quota remains, the roll passes
	/// enemyProb, and num is more than 3 past the last enemy; with lastEnemyNum starting at 0, the
	/// earliest is num 4. The ref parameters carry quota and spacing across the caller's loop.
	/// </summary>
	bool CreateAnEnemy( ref int numEnemies, ref int lastEnemyNum, int num, float x, float y, int blockIdx) {
		if ( numEnemies > 0 && Random.value < enemyProb && num - lastEnemyNum > 3 ) {
			lastEnemyNum = num;
			numEnemies--;
			GameObject prefab = enemies[Random.Range(0, enemies.Count)];
			objects.Add(CreateLevelObject( prefab, new Vector3( x, y + minimumPlatformDistance * 0.5f, 0 ), Quaternion.identity, blockIdx ));
			return true;
		}
		return false;
	}
	
	/// <summary>
	/// Returns the first booster whose probability is at least the roll, so the sorted
	/// probabilities act as cumulative thresholds. Example: 0.2, 0.6, 1.0 with a roll of 0.5 picks
	/// the second; a roll above every threshold falls back to the last booster.
	/// </summary>
	GameObject GetBooster()  {
		float val = Random.value;
		foreach ( Booster b in boostersByProbs){
			if ( val <= b.probability ) {
				return b.gameObject;
			}
		}
		return boostersByProbs[boostersByProbs.Count-1].gameObject;
	}
}
