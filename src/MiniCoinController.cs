/*
 * Shows the small coins, its children, circling the jumper for as long as Go asks, then hides them.
 */
using UnityEngine;

public class MiniCoinController : MonoBehaviour {
	
	public float radius = 1.0f;
	public float speed = 360.0f;
	
	private float timeLeft;
	private float angle;
	
	void Start() {
		Show(false);
	}
	
	public void Go(float seconds) {
		timeLeft = seconds;
		Show(true);
	}
	
	void Update() {
		if (timeLeft > 0) {
			timeLeft -= Time.deltaTime;
			angle += speed * Time.deltaTime;
			for (int i = 0; i < transform.GetChildCount(); i++) {
				float a = (angle + i * 360.0f / transform.GetChildCount()) * Mathf.Deg2Rad;
				transform.GetChild(i).localPosition = new Vector3(Mathf.Cos(a) * radius, Mathf.Sin(a) * radius, 0);
			}
			if (timeLeft <= 0) {
				Show(false);
			}
		}
	}
	
	private void Show(bool show) {
		for (int i = 0; i < transform.GetChildCount(); i++) {
			transform.GetChild(i).renderer.enabled = show;
		}
	}
}
