/*
 * A rope marker in the level. A friend's marker shows that friend's name, from the scores that
 * XFacebook read, at its place on the screen.
 */
using UnityEngine;

public class Marker : MonoBehaviour {
	
	private string friendName = string.Empty;
	
	public void SetFriendId(string id) {
		friendName = XFacebook.instance.names[id];
	}
	
	void OnGUI() {
		if (friendName != string.Empty) {
			Vector3 screenPos = Camera.main.WorldToScreenPoint(transform.position);
			if (screenPos.y >= 0 && screenPos.y <= Screen.height) {
				GUI.Label(new Rect(screenPos.x - 100, Screen.height - screenPos.y - 40, 200, 40), friendName, "LabelSmallCentered");
			}
		}
	}
}
