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
	const float Settle = 0.1f;
	const string Usage = "usage: key NAME [SECONDS] | down NAME | up NAME | mouse DX DY | click [BUTTON] | touch ID X Y | drag ID X Y | release ID | axis NAME VALUE | button PATH | slider PATH VALUE | toggle PATH on|off | wait SECONDS | screen | where | quit";

	// Log lines since the last output, each once with its count (an error repeats every frame).
	static readonly List<string> pending = new List<string>();
	static readonly Dictionary<string, int> counts = new Dictionary<string, int>();
	static Dictionary<string, string> shown = new Dictionary<string, string>();

	public static void Setup()
	{
		Engine.Reset();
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
		if (lines.Length > 1)
			text = lines[0].TrimEnd() + " " + lines[1].Trim();
		int n;
		if (!counts.TryGetValue(text, out n))
			pending.Add(text);
		counts[text] = n + 1;
	}

	/// Applies one input line, runs the frames it implies and returns the log lines and the texts that changed.
	public static string Apply(string line)
	{
		string[] w = line.Trim().Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
		if (w.Length == 0)
			return Flush(false);
		string rest = string.Join(" ", w, 1, w.Length - 1);
		string head = w.Length > 2 ? string.Join(" ", w, 1, w.Length - 2) : "";
		// Numbers after the command word; a trailing number of "key" is the hold time unless it
		// is part of the name ("mouse 0", "joystick 1 button 10").
		float[] n = new float[w.Length];
		bool[] isNum = new bool[w.Length];
		for (int i = 1; i < w.Length; i++)
			isNum[i] = float.TryParse(w[i], NumberStyles.Float, CultureInfo.InvariantCulture, out n[i]);
		int last = w.Length - 1;
		bool ok = true;
		switch (w[0])
		{
			case "key":
				bool timed = w.Length > 2 && isNum[last] && w[last - 1] != "mouse" && w[last - 1] != "button";
				string key = timed ? head : rest;
				ok = key != "";
				if (!ok) break;
				Engine.SetKey(key, true);
				if (timed) Engine.RunSeconds(n[last]); else Engine.Step();
				Engine.SetKey(key, false);
				break;
			case "down":
			case "up":
				ok = rest != "";
				if (ok) Engine.SetKey(rest, w[0] == "down");
				break;
			case "mouse":
				ok = w.Length == 3 && isNum[1] && isNum[2];
				if (!ok) break;
				Engine.MoveMouse(n[1], n[2]);
				Engine.Step();
				break;
			case "click":
				ok = w.Length == 1 || (w.Length == 2 && isNum[1]);
				if (!ok) break;
				string b = "mouse " + (w.Length > 1 ? w[1] : "0");
				Engine.SetKey(b, true);
				Engine.Step();
				Engine.SetKey(b, false);
				break;
			case "touch":
			case "drag":
				ok = w.Length == 4 && isNum[1] && isNum[2] && isNum[3];
				if (!ok) break;
				Vector2 p = new Vector2(n[2], n[3]);
				Engine.SetTouch((int)n[1], p, w[0] == "touch" ? TouchPhase.Began : TouchPhase.Moved);
				if (w[0] == "touch") break;
				Engine.Step();
				Engine.SetTouch((int)n[1], p, TouchPhase.Stationary);
				break;
			case "release":
				ok = w.Length == 2 && isNum[1];
				if (ok) Engine.EndTouch((int)n[1]);
				break;
			case "axis":
				ok = w.Length > 2 && isNum[last];
				if (ok) Engine.SetAxis(head, n[last]);
				break;
			case "button":
				Button button = Find<Button>(rest);
				if (button == null)
					return Flush(false) + rest + ": no button here\n";
				if (!button.gameObject.activeInHierarchy || !button.enabled || !button.interactable)
					return Flush(false) + rest + ": button not active or not interactable\n";
				Run(button.onClick.Invoke);
				break;
			case "slider":
				ok = w.Length > 2 && isNum[last];
				if (!ok) break;
				Slider slider = Find<Slider>(head);
				if (slider == null || !slider.gameObject.activeInHierarchy || !slider.interactable)
					return Flush(false) + head + ": no active slider here\n";
				Run(() => slider.value = n[last]);
				break;
			case "toggle":
				ok = w.Length > 2 && (w[last] == "on" || w[last] == "off");
				if (!ok) break;
				Toggle toggle = Find<Toggle>(head);
				if (toggle == null || !toggle.gameObject.activeInHierarchy || !toggle.interactable)
					return Flush(false) + head + ": no active toggle here\n";
				Run(() => toggle.isOn = w[last] == "on");
				break;
			case "wait":
				ok = w.Length == 2 && isNum[1];
				if (ok) Engine.RunSeconds(n[1]);
				return Flush(false) + (ok ? "" : Usage + "\n");
			case "screen":
				return Flush(true);
			case "where":
				return Flush(false) + Where();
			default:
				ok = false;
				break;
		}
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
			if (text != null && text.enabled)
				value = text.text;
			else if (guiText != null && guiText.enabled)
				value = guiText.text;
			if (value == null)
				continue;
			string path = PathOf(go.transform);
			string key = path;
			for (int n = 2; now.ContainsKey(key); n++)
				key = path + " [" + n + "]";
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
		counts.Clear();
		Dictionary<string, string> now = Visible();
		foreach (KeyValuePair<string, string> kv in now)
		{
			string old;
			if (all || !shown.TryGetValue(kv.Key, out old) || old != kv.Value)
				sb.Append(kv.Key).Append(": ").Append(kv.Value).Append('\n');
		}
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
		Engine.RunSeconds(1);
		Console.Write(Flush(true));
		string line;
		while ((line = Console.ReadLine()) != null)
		{
			Console.WriteLine("> " + line);
			if (line.Trim() == "quit")
				break;
			Console.Write(Apply(line));
		}
		// Like the engine on quit, the prefs are written out.
		PlayerPrefs.Save();
	}
}
