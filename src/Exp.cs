/*
 * Holds the player's arena level, experience, cash and per-level ammo caps as static state.
 * LoadExpData reads the level and exp from PlayerPrefs and the level table from Settings/Exp, then
 * UpdateExpData pulls the current level's row. GainExp adds cash on each call. Below the last
 * level it also adds experience, which can trigger a level-up that reloads the row and saves.
 */
using System;
using System.Globalization;
using UnityEngine;

[Serializable]
public class Exp
{
    public static int currentLvl;
    public static float currentExp;
    public static int maxPR;
    public static int maxBL;
    public static int maxSS;
    public static int maxGN;
    public static float cache;
    public static float cacheM;
    public static string[] expList;
    public static string currentExpString;
    public static float expToUpgrade;
    public static bool lastLvl;
    public static string levelKey;
    public static string expKey;

    /// <summary>
    /// Must run before UpdateExpData or GainExp, since both rely on expList and the loaded level.
    /// </summary>
    public static void LoadExpData()
    {
        levelKey = "ExpLvlW4";
        expKey = "ExpExpW4";
        
        if (!PlayerPrefs.HasKey(levelKey))
        {
            currentLvl = 0;
        }
        else
        {
            currentLvl = PlayerPrefs.GetInt(levelKey);
        }
        
        if (!PlayerPrefs.HasKey(expKey))
        {
            currentExp = 0;
        }
        else
        {
            currentExp = PlayerPrefs.GetFloat(expKey);
        }

        TextAsset setFile = (TextAsset)Resources.Load("Settings/Exp", typeof(TextAsset));
        expList = setFile.text.Split(new char[] { '\n' });

        UpdateExpData();
    }

    /// <summary>
    /// After splitting on ':', fields 1 to 4 are the ammo caps, 5 the cash multiplier and 6 the exp
    /// needed. Field 7 marks the last level when above zero, and field 8 is a cash floor.
    /// currentLvl indexes the row directly, so the table needs a row for every reachable level.
    /// </summary>
    public static void UpdateExpData()
    {
        string[] line = expList[currentLvl].Split(new char[] { ':' });

        maxPR = int.Parse(line[1]);
        maxBL = int.Parse(line[2]);
        maxSS = int.Parse(line[3]);
        maxGN = int.Parse(line[4]);
        cacheM = float.Parse(line[5], CultureInfo.InvariantCulture);
        expToUpgrade = float.Parse(line[6], CultureInfo.InvariantCulture);
        float minMon = float.Parse(line[8], CultureInfo.InvariantCulture);
        // Raises cash to the level's floor but never lowers it.
        if (cache < minMon)
        {
            cache = minMon;
        }

        if (int.Parse(line[7]) > 0)
        {
            lastLvl = true;
        }
        else
        {
            lastLvl = false;
        }
    }

    public static void GainExp(float exp, Cred cred)
    {
        // For example, credits 10, cacheM 1.5 and multiplier x 2 give Round(30) = 30 cash.
        float credit = Mathf.Round(cred.credits * cacheM * ArenaStatus.GetMultiplyers().x);
        cache += credit;
        NetGameGui.ArenaMessage("+" + credit + "$");
        NetGameGui.UpdateArenaStats();

        // Cash is still paid at the last level; only experience stops.
        if (lastLvl)
            return;

        currentExp = currentExp + exp * ArenaStatus.GetMultiplyers().x;
        // The test is strictly greater, and the surplus is dropped. For example, 95 exp needing
        // 100 plus a gain of 10 gives one more level and 0 exp, not 5.
        if (currentExp > expToUpgrade )
        {
            currentLvl++;
            currentExp = 0;
            PlayerPrefs.SetInt(levelKey, currentLvl);
            PlayerPrefs.SetFloat(expKey, 0);

            UpdateExpData();

            SaveExp();

            NetGameGui.MakeWaveMessage(GetTranslate.ByCode("LEVELUP"), 1);
            // Only the pistol, auto and shotgun maximums are pushed to the player weapon; maxGN is
            // not.
            NetLevelControl.playerWeapon.maximumBullets.pistolBullets = maxPR;
            NetLevelControl.playerWeapon.maximumBullets.autoBullets = maxBL;
            NetLevelControl.playerWeapon.maximumBullets.shotgunBullets =  maxSS;
        }

        NetGameGui.UpdateArenaStats();
    }

    /// <summary>
    /// Writes the level and exp only; cache is not saved here.
    /// </summary>
    public static void SaveExp()
    {
        PlayerPrefs.SetInt(levelKey, currentLvl);
        PlayerPrefs.SetFloat(expKey, currentExp);
        PlayerPrefs.Save();
    }
}
