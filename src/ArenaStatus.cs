/*
 * Keeps shared static arena progress: the highest sector cleared, the current wave and whether a
 * wave is running. It also reads text assets as lines of colon-separated fields. SplitArenaMatrix
 * must run after arenaMatrix is assigned and before GetNextSector is called.
 */
using System;
using System.Globalization;
using UnityEngine;

[Serializable]
public class ArenaStatus
{
	[NonSerialized]
	public static TextAsset arenaMatrix;
	[NonSerialized]
	public static TextAsset diffMatrix;
	[NonSerialized]
	public static string[] sectorMatrixString;
	[NonSerialized]
	public static string[] diffMatrixString;
	[NonSerialized]
	public static int lastSectorCleared;
	[NonSerialized]
	public static bool waveInProgress;
	[NonSerialized]
	public static int arenaCurrentWave = 1;

	public static void SplitArenaMatrix()
	{
		lastSectorCleared = 0;
		arenaCurrentWave = 1;
		waveInProgress = false;
		sectorMatrixString = arenaMatrix.text.Split('\n');
	}

	public static int GetNextSector(int lastCleared, int currentSec)
	{
		string lastCleanString = sectorMatrixString[lastCleared];
		string[] splitSector = lastCleanString.Split(':');
		return int.Parse(splitSector[currentSec]);
	}

	public static void SectorCleared(int sec)
	{
		// Progress only ever rises, so clearing a lower sector again leaves it unchanged.
		if (lastSectorCleared < sec)
		{
			lastSectorCleared = sec;
		}
	}

	public static Vector2 GetMultiplyers()
	{
		int difficulty;
		// A missing key counts as difficulty 1.
		difficulty = !PlayerPrefs.HasKey("Difficulty") ? 1 : PlayerPrefs.GetInt("Difficulty");
		string fullDiffPath = "Settings/ArenaDiffMult" + difficulty;
		diffMatrix = (TextAsset)Resources.Load(fullDiffPath, typeof(TextAsset));
		diffMatrixString = diffMatrix.text.Split('\n');
		// The difficulty file is reloaded on every call. The line at the current wave index is
		// used, and its fields 1 and 2 become x and y.
		string waveString = diffMatrixString[arenaCurrentWave];
		string[] waveDiffs = waveString.Split(':');
		return new Vector2(float.Parse(waveDiffs[1], CultureInfo.InvariantCulture), float.Parse(waveDiffs[2], CultureInfo.InvariantCulture));
	}
}
