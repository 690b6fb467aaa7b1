/*
 * Plain stand-in for the Facebook SDK (FB): no network. Its users live in a text file that the host
 * names, one a line, "ID SCORE NAME", the first line being the player. Login signs in as that
 * player, or, with no file, as a player with no friends; a posted score is written back to the
 * file; an app request goes to the friends in the file. Each call is reported as "facebook: ...".
 * Answers come as JSON text, as the SDK's do.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json;
using UnityEngine;

namespace Facebook
{
	public enum HttpMethod { GET, POST }
}

public delegate void FacebookDelegate(FBResult result);

public class FBResult
{
	public string Text = string.Empty;
	public string Error;
}

public static class FB
{
	class User
	{
		public string id, name;
		public long score;
	}

	/// <summary>The users' file; the host sets it.</summary>
	public static string dataFile;
	static List<User> users = new List<User>();

	public static bool IsLoggedIn { get; private set; }
	public static string UserId { get; private set; }

	/// <summary>Back to logged out, as at a launch.</summary>
	public static void Reset()
	{
		IsLoggedIn = false;
		UserId = string.Empty;
		users.Clear();
	}

	public static void Login(string scope, FacebookDelegate callback)
	{
		users.Clear();
		if (dataFile != null && File.Exists(dataFile)) {
			foreach (string line in File.ReadAllLines(dataFile)) {
				string[] parts = line.Trim().Split(new[] { ' ' }, 3);
				if (parts.Length == 3) users.Add(new User { id = parts[0], score = long.Parse(parts[1]), name = parts[2] });
			}
		}
		if (users.Count == 0) users.Add(new User { id = "1", score = 0, name = "Player" });
		IsLoggedIn = true;
		UserId = users[0].id;
		Engine.Report("facebook: login " + UserId);
		Engine.Later(() => callback(new FBResult()));
	}

	/// <summary>"/app/scores" with GET reads every user's score; "/me/scores" with POST and a "score" posts the player's.</summary>
	public static void API(string query, Facebook.HttpMethod method, FacebookDelegate callback, Dictionary<string, string> formData = null)
	{
		if (!IsLoggedIn) {
			Answer(callback, new FBResult { Error = "not logged in" });
		} else if (query == "/app/scores" && method == Facebook.HttpMethod.GET) {
			Engine.Report("facebook: read scores");
			var data = users.Select(u => new { score = u.score, user = new { id = u.id, name = u.name } });
			Answer(callback, new FBResult { Text = JsonSerializer.Serialize(new { data = data }) });
		} else if (query == "/me/scores" && method == Facebook.HttpMethod.POST && formData != null && formData.ContainsKey("score")) {
			users[0].score = long.Parse(formData["score"]);
			Engine.Report("facebook: post score " + users[0].score);
			if (dataFile != null) File.WriteAllLines(dataFile, users.Select(u => u.id + " " + u.score + " " + u.name));
			Answer(callback, new FBResult { Text = "true" });
		} else {
			Answer(callback, new FBResult { Error = "unknown request " + query });
		}
	}

	public static void Feed(string link = "", string linkName = "", string linkCaption = "", string picture = "", FacebookDelegate callback = null)
	{
		Engine.Report("facebook: feed " + linkName + " | " + linkCaption + " | " + link);
		Answer(callback, IsLoggedIn ? new FBResult { Text = "{\"id\":\"" + UserId + "_1\"}" } : new FBResult { Error = "not logged in" });
	}

	public static void AppRequest(string message, string data = "", FacebookDelegate callback = null)
	{
		string[] to = users.Skip(1).Select(u => u.id).ToArray();
		Engine.Report("facebook: request " + message + " to " + (to.Length > 0 ? string.Join(",", to) : "nobody"));
		FBResult result = to.Length > 0 ? new FBResult { Text = JsonSerializer.Serialize(new { request = data, to = to }) } : new FBResult { Text = "{\"cancelled\":true}" };
		Answer(callback, IsLoggedIn ? result : new FBResult { Error = "not logged in" });
	}

	// The answer arrives in the next frame, as the SDK's does over the network.
	static void Answer(FacebookDelegate callback, FBResult result)
	{
		if (callback != null) Engine.Later(() => callback(result));
	}
}
