/*
 * Registers a factory for each resource path with Engine.RegisterPrefab, so loading that path
 * builds its object in code. Also holds the UI and clip helpers that the scene builders share.
 * Weapon and support bot paths come from settings files read through Lines; the other paths are
 * fixed.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

/// The prefabs the code loads from Resources, built the way the editor's prefab files lay them out.
public static partial class Prefabs
{
	public static void Register()
	{
		// Each weapon line is id:name:path; id and name are fresh locals on every iteration, so
		// each closure builds its own weapon. int.Parse throws on a non-numeric id.
		foreach (string line in Lines("Settings/NetWeaponLoadInfo"))
		{
			string[] fields = line.Split(':');
			int id = int.Parse(fields[0]);
			string name = fields[1];
			Engine.RegisterPrefab(fields[2], () => Weapon(name, id));
		}
		Engine.RegisterPrefab("Prefabs/Weapons/Grenade", GrenadePrefab);
		Engine.RegisterPrefab("Prefabs/Enemies/Arena/ArenaShieldGuy", ShieldGuy);
		Engine.RegisterPrefab("Prefabs/Enemies/Arena/ArenaHitGuy", HitGuy);
		// Field 3 of each support line is the bot's prefab path, and every support bot shares the
		// SupportBot factory.
		foreach (string line in Lines("Settings/ArenaSupport"))
			Engine.RegisterPrefab(line.Split(':')[3], SupportBot);
		Engine.RegisterPrefab("Prefabs/Gui/Arena/ArenaTerminal", Terminal);
		Engine.RegisterPrefab("Prefabs/Gui/GameMenu/SimpleSMS", Sms);
		Engine.RegisterPrefab("Prefabs/Gui/GameMenu/SimpleMMS", Mms);
		Engine.RegisterPrefab("Prefabs/Gui/Diary/StandartNote", Note);
		Engine.RegisterPrefab("Prefabs/Particles/BloodOrigin", () => new GameObject("BloodOrigin"));
	}

	/// The non-empty lines of a settings file, in file order.
	public static string[] Lines(string path)
	{
		// Stripping carriage returns lets CRLF files split like LF ones, and RemoveEmptyEntries
		// drops blank lines.
		string text = ((TextAsset)Resources.Load(path, typeof(TextAsset))).text.Replace("\r", "");
		return text.Split(new[] { '\n' }, StringSplitOptions.RemoveEmptyEntries);
	}

	/// A UI element: a RectTransform object with the given components.
	public static GameObject Ui(string name, Transform parent, params Type[] components)
	{
		GameObject go = Make.Obj(name, parent, typeof(RectTransform));
		foreach (Type t in components)
			go.AddComponent(t);
		return go;
	}

	public static Text Label(string name, Transform parent, string text)
	{
		Text t = Ui(name, parent, typeof(Text)).GetComponent<Text>();
		t.text = text;
		return t;
	}

	public static AnimationClip Clip(string name, float length)
	{
		return new AnimationClip { name = name, length = length };
	}

	/// An Animation holding the clips, each under its own name.
	public static Animation Clips(GameObject go, params AnimationClip[] clips)
	{
		// Make.Get reuses an existing Animation, so repeated calls add to one component; each clip
		// is keyed by its own name.
		Animation a = Make.Get<Animation>(go);
		foreach (AnimationClip c in clips)
			a.AddClip(c, c.name);
		return a;
	}

	static GameObject Sms()
	{
		GameObject go = Ui("SimpleSMS", null, typeof(SmsItem));
		Label("Text", go.transform, "");
		Ui("NoteIcon", go.transform, typeof(Image)).SetActive(false);
		return go;
	}

	static GameObject Mms()
	{
		GameObject go = Ui("SimpleMMS", null, typeof(MmsItem));
		Label("Text", go.transform, "");
		Ui("Pic", go.transform, typeof(Image));
		return go;
	}

	static GameObject Note()
	{
		GameObject go = Ui("StandartNote", null, typeof(StandardNoteElement));
		Label("Text", go.transform, "");
		// The close button gets a label but no listener here.
		GameObject close = Ui("CloseButton", go.transform, typeof(Image), typeof(Button));
		Label("Text", close.transform, "Close");
		return go;
	}
}
