/*
 * Runs the game from text commands. Setup resets the engine, hooks its log and registers two
 * scenes, the script order and the prefabs. Main loads scene 0, runs one second, then applies each
 * console line until input ends or "quit" arrives, and finally saves prefs. Apply turns a command
 * into key, mouse, touch, axis or UI actions, advances the engine and returns Flush's report.
 * OnLog and Flush share pending and counts to collapse repeated log lines. The shown field keeps
 * the last reported texts so that only changes are printed.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;
using UnityEngine;
using UnityEngine.UI;

/// The start: registers the scenes and prefabs, plays typed input lines and shows the on-screen texts.
public static class Program
{
	/// <summary>
	/// Seconds run after each accepted command that reaches the end of Apply, so UI reactions show
	/// up in the report.
	/// </summary>
	const float Settle = 0.1f;
	const string Usage = "usage: key NAME [SECONDS] | down NAME | up NAME | mouse DX DY | click [BUTTON] | touch ID X Y | drag ID X Y | release ID | axis NAME VALUE | button PATH | slider PATH VALUE | toggle PATH on|off | wait SECONDS | screen | where | quit";

	// Log lines since the last output, each once with its count (an error repeats every frame).
	static readonly List<string> pending = new List<string>();
	static readonly Dictionary<string, int> counts = new Dictionary<string, int>();
	/// <summary>
	/// Maps each object path, with " [n]" added for duplicates, to the text as last reported. Each
	/// Flush replaces it wholesale.
	/// </summary>
	static Dictionary<string, string> shown = new Dictionary<string, string>();

	public static void Setup()
	{
		Engine.Reset();
		// Unsubscribing first keeps a repeated Setup from hooking OnLog twice, which would double
		// every count.
		Engine.LogLine -= OnLog;
		Engine.LogLine += OnLog;
		pending.Clear();
		counts.Clear();
		shown = new Dictionary<string, string>();
		Engine.RegisterScene(0, MenuScene.Build);
		Engine.RegisterScene(1, LevelScene.Build);
		Engine.SetScriptOrder(LevelScene.ScriptOrder);
		Prefabs.Register();
		Application.targetFrameRate = 30;
	}

	static void OnLog(string text)
	{
		// An exception's text: its message and the frame that threw.
		string[] lines = text.Split('\n');
		// For example, "Error: Boom\n  at Foo.Bar()\n..." becomes "Error: Boom at Foo.Bar()". The
		// later frames are dropped, so repeats with the same top frame collapse.
		if (lines.Length > 1)
			text = lines[0].TrimEnd() + " " + lines[1].Trim();
		int count;
		// Only the first occurrence is queued, which keeps the order of first appearance. Later
		// occurrences only raise the count.
		if (!counts.TryGetValue(text, out count))
			pending.Add(text);
		counts[text] = count + 1;
	}

	/// Applies one input line, runs the frames it implies and returns the log lines and the texts that changed.
	public static string Apply(string line)
	{
		string[] words = line.Trim().Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
		if (words.Length == 0)
			return Flush(false);
		string rest = string.Join(" ", words, 1, words.Length - 1);
		// head holds the words between the command and its last word. For example, "axis Mouse X
		// 0.5" gives head "Mouse X".
		string head = words.Length > 2 ? string.Join(" ", words, 1, words.Length - 2) : "";
		// Numbers after the command word; a trailing number of "key" is the hold time unless it
		// is part of the name ("mouse 0", "joystick 1 button 10").
		float[] numbers = new float[words.Length];
		bool[] isNum = new bool[words.Length];
		for (int i = 1; i < words.Length; i++)
			isNum[i] = float.TryParse(words[i], NumberStyles.Float, CultureInfo.InvariantCulture, out numbers[i]);
		int last = words.Length - 1;
		bool ok = true;
		switch (words[0])
		{
			case "key":
				// "key space 2" holds space for 2 seconds. "key mouse 0" and "key joystick 1
				// button 10" are untimed, because the number follows "mouse" or "button", so the
				// whole rest is the key and is held for one frame.
				bool timed = words.Length > 2 && isNum[last] && words[last - 1] != "mouse" && words[last - 1] != "button";
				string key = timed ? head : rest;
				ok = key != "";
				if (!ok) break;
				Engine.SetKey(key, true);
				if (timed) Engine.RunSeconds(numbers[last]); else Engine.Step();
				Engine.SetKey(key, false);
				break;
			case "down":
			case "up":
				ok = rest != "";
				// This changes the key state only. The settle run after the switch supplies the
				// frames.
				if (ok) Engine.SetKey(rest, words[0] == "down");
				break;
			case "mouse":
				ok = words.Length == 3 && isNum[1] && isNum[2];
				if (!ok) break;
				Engine.MoveMouse(numbers[1], numbers[2]);
				Engine.Step();
				break;
			case "click":
				ok = words.Length == 1 || (words.Length == 2 && isNum[1]);
				if (!ok) break;
				// A bare click uses "mouse 0", while "click 1" uses "mouse 1".
				string mouseButton = "mouse " + (words.Length > 1 ? words[1] : "0");
				Engine.SetKey(mouseButton, true);
				Engine.Step();
				Engine.SetKey(mouseButton, false);
				break;
			case "touch":
			case "drag":
				ok = words.Length == 4 && isNum[1] && isNum[2] && isNum[3];
				if (!ok) break;
				Vector2 position = new Vector2(numbers[2], numbers[3]);
				Engine.SetTouch((int)numbers[1], position, words[0] == "touch" ? TouchPhase.Began : TouchPhase.Moved);
				// A touch stays Began until changed. A drag runs one frame as Moved, then turns
				// Stationary so later frames do not repeat the move.
				if (words[0] == "touch") break;
				Engine.Step();
				Engine.SetTouch((int)numbers[1], position, TouchPhase.Stationary);
				break;
			case "release":
				ok = words.Length == 2 && isNum[1];
				if (ok) Engine.EndTouch((int)numbers[1]);
				break;
			case "axis":
				ok = words.Length > 2 && isNum[last];
				if (ok) Engine.SetAxis(head, numbers[last]);
				break;
			case "button":
				// The path must match the full path shown in reports. A missing button gets its
				// own message instead of the usage text.
				Button button = Find<Button>(rest);
				if (button == null)
					return Flush(false) + rest + ": no button here\n";
				if (!button.gameObject.activeInHierarchy || !button.enabled || !button.interactable)
					return Flush(false) + rest + ": button not active or not interactable\n";
				// Running the listener through Run turns its exception into a log line, so the
				// input loop keeps going.
				Run(button.onClick.Invoke);
				break;
			case "slider":
				ok = words.Length > 2 && isNum[last];
				if (!ok) break;
				Slider slider = Find<Slider>(head);
				if (slider == null || !slider.gameObject.activeInHierarchy || !slider.interactable)
					return Flush(false) + head + ": no active slider here\n";
				// The assignment runs inside Run, so exceptions from change listeners are logged.
				Run(() => slider.value = numbers[last]);
				break;
			case "toggle":
				ok = words.Length > 2 && (words[last] == "on" || words[last] == "off");
				if (!ok) break;
				Toggle toggle = Find<Toggle>(head);
				if (toggle == null || !toggle.gameObject.activeInHierarchy || !toggle.interactable)
					return Flush(false) + head + ": no active toggle here\n";
				Run(() => toggle.isOn = words[last] == "on");
				break;
			case "wait":
				ok = words.Length == 2 && isNum[1];
				if (ok) Engine.RunSeconds(numbers[1]);
				// wait skips the settle time, so it advances exactly the given seconds.
				return Flush(false) + (ok ? "" : Usage + "\n");
			case "screen":
				return Flush(true);
			case "where":
				return Flush(false) + Where();
			default:
				ok = false;
				break;
		}
		// A malformed or unknown command prints the usage and runs no frames.
		if (!ok)
			return Flush(false) + Usage + "\n";
		Engine.RunSeconds(Settle);
		return Flush(false);
	}

	/// A UI event's listeners, an exception logged as the engine logs a script's.
	static void Run(Action listeners)
	{
		try
		{
			listeners();
		}
		catch (Exception e)
		{
			// Going through OnLog means a repeating failure is counted like an engine error.
			OnLog("Error: " + e);
		}
	}

	/// The object path from the root, e.g. "_global/Gui/Onscreen/HealthText".
	public static string PathOf(Transform t)
	{
		string path = t.name;
		for (Transform p = t.parent; p != null; p = p.parent)
			path = p.name + "/" + path;
		return path;
	}

	static T Find<T>(string path) where T : Component
	{
		// This is a linear scan comparing full paths. When paths repeat, the first object found
		// wins.
		foreach (GameObject go in Engine.SceneObjects)
		{
			T c = go.GetComponent<T>();
			if (c != null && PathOf(go.transform) == path)
				return c;
		}
		return null;
	}

	/// Every visible text by path: active UI Text and enabled GUIText.
	static Dictionary<string, string> Visible()
	{
		Dictionary<string, string> now = new Dictionary<string, string>();
		foreach (GameObject go in Engine.SceneObjects)
		{
			if (!go.activeInHierarchy)
				continue;
			Text text = go.GetComponent<Text>();
			GUIText guiText = go.GetComponent<GUIText>();
			string value = null;
			// UI Text wins over GUIText when an object has both.
			if (text != null && text.enabled)
				value = text.text;
			else if (guiText != null && guiText.enabled)
				value = guiText.text;
			if (value == null)
				continue;
			string path = PathOf(go.transform);
			string key = path;
			// Same-path texts get suffixes in scan order: the second "A/B" becomes "A/B [2]" and
			// the third becomes "A/B [3]".
			for (int n = 2; now.ContainsKey(key); n++)
				key = path + " [" + n + "]";
			// Line breaks become " | ", so each text fits on one report line.
			now[key] = value.Replace("\r", "").Replace("\n", " | ");
		}
		return now;
	}

	/// What the camera would show, told in words: the player, the camera and each enemy.
	static string Where()
	{
		StringBuilder sb = new StringBuilder();
		foreach (GameObject go in Engine.SceneObjects)
		{
			if (!go.activeInHierarchy)
				continue;
			MainDamageReciever enemy = go.GetComponent<MainDamageReciever>();
			// Any active object with a MainDamageReciever is listed, which includes bought support
			// bots.
			if (go.name == "Player" || go.name == "PlayerCamera" || enemy != null)
				sb.Append(go.name).Append(" at ").Append(go.transform.position).Append(" facing ").Append(Mathf.Round(go.transform.eulerAngles.y))
					.Append(enemy != null ? (enemy.dead ? " dead" : " health " + enemy.health) : "").Append('\n');
		}
		return sb.ToString();
	}

	/// The pending log lines, then the texts (all, or those changed since the last call).
	static string Flush(bool all)
	{
		StringBuilder sb = new StringBuilder();
		foreach (string text in pending)
			sb.Append("log: ").Append(text).Append(counts[text] > 1 ? " (x" + counts[text] + ")" : "").Append('\n');
		pending.Clear();
		// Clearing counts together with pending means a line seen again later is reported anew.
		counts.Clear();
		Dictionary<string, string> now = Visible();
		foreach (KeyValuePair<string, string> kv in now)
		{
			string old;
			// An unchanged text is printed only when all is set, while new or changed texts are
			// always printed.
			if (all || !shown.TryGetValue(kv.Key, out old) || old != kv.Value)
				sb.Append(kv.Key).Append(": ").Append(kv.Value).Append('\n');
		}
		// A text that was present last time but is gone now is reported as hidden once, because
		// shown is replaced afterwards.
		foreach (string key in shown.Keys)
			if (!now.ContainsKey(key))
				sb.Append(key).Append(": (hidden)\n");
		shown = now;
		return sb.ToString();
	}

	static void Main(string[] args)
	{
		Setup();
		Engine.PrefsFile = Path.Combine(AppContext.BaseDirectory, "prefs.txt");
		Engine.LoadLevel(0);
		// One second lets the menu scene start before the first full report.
		Engine.RunSeconds(1);
		Console.Write(Flush(true));
		string line;
		while ((line = Console.ReadLine()) != null)
		{
			// The command is echoed so the output reads as a transcript.
			Console.WriteLine("> " + line);
			if (line.Trim() == "quit")
				break;
			Console.Write(Apply(line));
		}
		// Like the engine on quit, the prefs are written out.
		PlayerPrefs.Save();
	}
}
