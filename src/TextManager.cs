using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// One translation table, "Languages/" + tableName in Resources: a "CODE:text" line per entry.
/// </summary>
[Serializable]
public class TextManager : System.Object
{
	public Dictionary<string, string> table = new Dictionary<string, string>();

	public TextManager(string tableName)
	{
		TextAsset file = (TextAsset)Resources.Load("Languages/" + tableName, typeof(TextAsset));
		if (file == null)
			return;
		foreach (string line in file.text.Split('\n'))
		{
			// Only the first ':' separates, so the text itself may hold colons.
			int split = line.IndexOf(':');
			if (split > 0)
				table[line.Substring(0, split)] = line.Substring(split + 1).TrimEnd('\r');
		}
	}

	/// <summary>
	/// Null when the code or the whole table is missing.
	/// </summary>
	public virtual string GetText(string code)
	{
		string text;
		return table.TryGetValue(code, out text) ? text : null;
	}
}
