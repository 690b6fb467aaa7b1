/*
 * Registers with Master on Awake, hides in Start, then each frame places itself at a fixed screen
 * fraction in world space, while Master toggles it through Show and Hide.
 */
using UnityEngine;

public class Instructions : MonoBehaviour {
	
	private float screenX;
	private float screenY;
	
	/// <summary>
	/// Fractions from 0 to 1, so (0.5, 0.5) is the screen centre.
	/// </summary>
	public Vector2 screenPositionPercent = new Vector2();
	
	private float time;
	
	private Vector3 pos = new Vector3();
	
	void Awake () {
		Master.instance.instructions = this;
	}
	
	// Use this for initialization
	void Start () {
		gameObject.SetActiveRecursively(false);	
	}
	
	// Update is called once per frame
	void Update () {
		screenX = screenPositionPercent.x * Camera.main.pixelWidth;
		screenY = screenPositionPercent.y * Camera.main.pixelHeight;
		pos = Camera.main.ScreenToWorldPoint( new Vector3( screenX, screenY,Master.instance.jumper.cameraDistance) );
		// The fixed z replaces the projected depth.
		pos.z = -2.5f;
		transform.position = pos;
	}
	
	public void Show() {
		gameObject.SetActiveRecursively(true);		
	}
	
	public void Hide() {
		gameObject.SetActiveRecursively(false);		
	}
}
