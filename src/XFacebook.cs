/*
 * The game's Facebook side: logs in, reads the app's scores (best first) and has the level place
 * the friends' markers, posts the player's score, posts a brag to the feed, and invites friends,
 * for which the player gets a savior crystal.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Text.Json;

public class XFacebook : MonoBehaviour {
	
	public static XFacebook instance;
	
	public Dictionary<string, uint> scores = new Dictionary<string, uint>();
	public Dictionary<string, string> names = new Dictionary<string, string>();
	public List<string> leaderBoard = new List<string>();
	
	void Awake() {
		instance = this;
	}
	
	public void Login() {
		FB.Login("publish_actions", OnLoggedIn);
	}
	
	private void OnLoggedIn(FBResult result) {
		if (FB.IsLoggedIn) {
			GetAllScores();
		}
	}
	
	public void GetAllScores() {
		FB.API("/app/scores", Facebook.HttpMethod.GET, OnScores);
	}
	
	private void OnScores(FBResult result) {
		if (result.Error != null) {
			return;
		}
		scores.Clear();
		names.Clear();
		leaderBoard.Clear();
		using (JsonDocument doc = JsonDocument.Parse(result.Text)) {
			foreach (JsonElement entry in doc.RootElement.GetProperty("data").EnumerateArray()) {
				JsonElement user = entry.GetProperty("user");
				string id = user.GetProperty("id").GetString();
				scores[id] = entry.GetProperty("score").GetUInt32();
				names[id] = user.GetProperty("name").GetString();
				leaderBoard.Add(id);
			}
		}
		leaderBoard.Sort(delegate(string a, string b) { return scores[b].CompareTo(scores[a]); });
		Master.instance.facebookScoresReady = true;
		Master.instance.levelManager.GenerateFacebookMarkers();
	}
	
	public void PostScore(uint score) {
		if (FB.IsLoggedIn) {
			Dictionary<string, string> form = new Dictionary<string, string>();
			form["score"] = score.ToString();
			FB.API("/me/scores", Facebook.HttpMethod.POST, OnScorePosted, form);
		}
	}
	
	private void OnScorePosted(FBResult result) {
		Master.instance.mainGUI.OnScorePostedMessage(result.Error == null);
	}
	
	public void FeedDialog(string link, string name, string caption, string picture) {
		FB.Feed(link: link, linkName: name, linkCaption: caption, picture: picture);
	}
	
	public void RequestDialog(string message, string data) {
		FB.AppRequest(message, data: data, callback: OnRequestSent);
	}
	
	private void OnRequestSent(FBResult result) {
		if (result.Error != null) {
			return;
		}
		using (JsonDocument doc = JsonDocument.Parse(result.Text)) {
			JsonElement to;
			if (doc.RootElement.TryGetProperty("to", out to) && to.GetArrayLength() > 0) {
				Master.instance.saviorCrystals++;
				Master.instance.SavePlayer();
				Master.instance.mainGUI.OnGotCrystal();
			}
		}
	}
}
