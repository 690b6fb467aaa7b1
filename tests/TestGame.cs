// Drives the game as the host does: the scene from play's builder, typed commands, PlayerPrefs in
// a temporary file, Random seeded.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class TestGame : IDisposable
{
	public readonly List<string> lines = new List<string>();
	public readonly string prefs = Path.Combine(Path.GetTempPath(), "prefs-" + Guid.NewGuid() + ".txt");

	public static readonly string Returning = "quality\t3\nfacebookFeaturesShown\t1\n";

	/// <summary>prefsText is the saved player to start from; null starts as at the first launch.</summary>
	public TestGame(string prefsText = null, params string[] args)
	{
		if (prefsText != null) File.WriteAllText(prefs, prefsText);
		Start(args);
	}

	public void Start(params string[] args)
	{
		Program.Start(new[] { "--prefs", prefs }.Concat(args).ToArray(), lines.Add);
	}

	public static TestGame Playing(string prefsText = null, params string[] args)
	{
		TestGame game = new TestGame(prefsText ?? Returning, args);
		game.Do("wait 0.1", "tap", "tap");
		return game;
	}

	public void Do(params string[] commands)
	{
		foreach (string command in commands) Program.Run(command, lines.Add);
	}

	public Master M { get { return Master.instance; } }
	public Jumper J { get { return Master.instance.jumper; } }

	public bool Said(string line) { return lines.Contains(line); }

	public IEnumerable<GUIControl> Controls { get { return GUI.lastControls; } }

	public bool Shows(string name) { return GUI.lastControls.Any(c => c.Answers(name)); }

	/// <summary>Places a pooled copy of prefab in the jumper's way, at dy above it.</summary>
	public GameObject Place(GameObject prefab, float dy = 0)
	{
		GameObject placed = ObjectPoolManager.createPooled(prefab, Vector3.zero, Quaternion.identity);
		placed.transform.position = J.transform.position + new Vector3(0, dy, 0);
		return placed;
	}

	/// <summary>A bat placed in the jumper's way, held still.</summary>
	public GameObject StillBat(GameObject prefab)
	{
		GameObject bat = Place(prefab);
		bat.GetComponent<Enemy>().enabled = false;
		return bat;
	}

	public T Field<T>(object target, string name)
	{
		for (System.Type type = target.GetType(); ; type = type.BaseType) {
			System.Reflection.FieldInfo field = type.GetField(name, System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Public);
			if (field != null) return (T)field.GetValue(target);
		}
	}

	public void Dispose()
	{
		File.Delete(prefs);
		Assert.DoesNotContain(lines, l => l.StartsWith("exception"));
	}
}
