using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Text;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// Starts the game as the README's start command does (prefs in memory) and plays typed input lines.
public abstract class GameTest
{
	static List<string> current;
	protected readonly List<string> log = new List<string>();

	static GameTest()
	{
		Engine.LogLine += line => current?.Add(line);
	}

	protected GameTest()
	{
		current = log;
		Launch();
	}

	/// Starts the program anew, on the menu; the prefs file, when one is set, stays.
	protected static void Launch()
	{
		Program.Setup();
		FreshLaunch();
		Engine.LoadLevel(0);
		Engine.RunSeconds(0.5f);
	}

	/// The game's statics as a new launch of the program has them, read before any test runs.
	static readonly List<KeyValuePair<FieldInfo, object>> firstValues = typeof(NetGameGui).Assembly.GetTypes()
		.Where(t => !t.ContainsGenericParameters)
		.SelectMany(t => t.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic))
		.Where(f => !f.IsLiteral && !f.IsInitOnly)
		.Select(f => new KeyValuePair<FieldInfo, object>(f, f.GetValue(null))).ToList();

	/// Each test starts as a new launch of the program: the game's statics at their first values.
	static void FreshLaunch()
	{
		foreach (KeyValuePair<FieldInfo, object> kv in firstValues)
			kv.Key.SetValue(null, kv.Value);
	}

	/// From the menu into the arena level, past the splash.
	protected void EnterLevel()
	{
		Play("button Menu Canvas/PlayButton", "wait 3");
	}

	/// Applies the lines as typed input; returns what the host printed.
	protected string Play(params string[] lines)
	{
		StringBuilder sb = new StringBuilder();
		foreach (string line in lines)
			sb.Append(Program.Apply(line));
		return sb.ToString();
	}

	/// The object at a path from its root, active or not.
	protected static GameObject Obj(string path)
	{
		return Engine.SceneObjects.FirstOrDefault(g => Program.PathOf(g.transform) == path);
	}

	protected static T Comp<T>(string path) where T : Component
	{
		return Obj(path).GetComponent<T>();
	}

	protected static string Text(string path)
	{
		return Comp<UnityEngine.UI.Text>(path).text;
	}

	protected void NoErrors()
	{
		Assert.DoesNotContain(log, l => l.StartsWith("Error"));
	}
}
