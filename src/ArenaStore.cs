/*
 * Runs the arena shop terminal through static members. Configure loads the weapon and support
 * tables, builds and translates the terminal UI, caches its stat widgets and then hides it.
 * OpenStore shows the terminal, refreshes its widgets, frees the cursor and slows game time almost
 * to a stop; CloseStore undoes each of those steps. The Buy methods subtract prices from
 * Exp.cache, redraw the shown stats and message every terminal child with Refresh so the widgets
 * update. Configure must run before any other member, because they all read the objects it
 * assigns.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

[Serializable]
public class ArenaStore
{
    public static GameObject arenaTerminal;
    public static GameObject @global;
    /// <summary>
    /// Indexed by weapon id, where 1 marks a weapon as bought. Ids must stay below the 20 entries
    /// that Configure allocates.
    /// </summary>
    public static int[] weaponStatus;

    public static TextAsset setFile;
    /// <summary>
    /// Holds one colon-separated line per weapon id. BuyWeapon reads field 2 as the price and field
    /// 3 as the Resources path of the gun prefab.
    /// </summary>
    public static string[] setList;

    /// <summary>
    /// 1-based: slot 1 maps to SlotButton[0] and slot 2 to SlotButton[1].
    /// </summary>
    public static int selectedSlot;
    public static Button[] SlotButton;
    public static int slot1WeaponId = 1;
    public static int slot2WeaponId = 0;

    public static Text lvlText;
    public static Image expBar;
    public static Text cacheText;
    public static Animation cacheAni;
    public static Text pistolBulletText;
    public static Text smgText;
    public static Text shotgunText;
    public static Text grenadesText;
    public static Text medPackText;
    public static Text crossbowAmmoText;
    public static Text launcherbowAmmoText;

    public static Transform weaponStore;
    public static Transform ammoStore;
    public static Transform supportStore;

    public static TextAsset supportFile;
    /// <summary>
    /// Uses the same colon layout as setList and is indexed by support id.
    /// </summary>
    public static string[] supportList;
    /// <summary>
    /// Set by OpenStore(Transform); BuySupport spawns relative to it.
    /// </summary>
    public static Transform terminalTransform;
    public static int chosenSupport = 0;

    /// <summary>
    /// Holds only the most recently spawned support unit; each spawn overwrites it.
    /// </summary>
    public static GameObject supportGO;
    
    public static void Configure()
    {
        weaponStatus = new int[20];
        weaponStatus[1] = 0;

        SlotButton = new Button[2];
        selectedSlot = 1;

        setFile = (TextAsset) Resources.Load("Settings/ArenaWeapon", typeof(TextAsset));
        setList = setFile.text.Split(new char[] {'\n'});

        supportFile = (TextAsset) Resources.Load("Settings/ArenaSupport", typeof(TextAsset));
        supportList = supportFile.text.Split(new char[] {'\n'});

        arenaTerminal = (GameObject) Resources.Load("Prefabs/Gui/Arena/ArenaTerminal", typeof (GameObject));
        if(!arenaTerminal) Debug.LogWarning("Can't find terminal prefab");
        arenaTerminal = (GameObject) UnityEngine.Object.Instantiate(arenaTerminal, Vector3.zero, Quaternion.identity);

        weaponStore = arenaTerminal.transform.Find("WeaponStore");
        ammoStore = arenaTerminal.transform.Find("AmmoStore");
        supportStore = arenaTerminal.transform.Find("SupportStore");
        // The three panels stay on through translation and Initialize until the whole terminal is
        // deactivated at the end of Configure. OpenStore later picks which panel is visible.
        weaponStore.gameObject.SetActive(true);
        ammoStore.gameObject.SetActive(true);
        supportStore.gameObject.SetActive(true);

        // Runs on the fresh instance before the widgets are cached, because it overwrites each
        // Text's code with its translation.
        TranslateAllMenus();
        lvlText = arenaTerminal.transform.Find("MoneyNCache/Lvl").GetComponent<Text>();
        expBar = arenaTerminal.transform.Find("MoneyNCache/ExpBar").GetComponent<Image>();
        cacheText = arenaTerminal.transform.Find("MoneyNCache/D").GetComponent<Text>();
        cacheAni = cacheText.gameObject.GetComponent<Animation>();

        pistolBulletText = arenaTerminal.transform.Find("AmmoStore/CurrentStats/PB/Count/BulletText").GetComponent<Text>();
        smgText = arenaTerminal.transform.Find("AmmoStore/CurrentStats/SMG/Count/BulletText").GetComponent<Text>();
        shotgunText = arenaTerminal.transform.Find("AmmoStore/CurrentStats/SG/Count/BulletText").GetComponent<Text>();
        grenadesText = arenaTerminal.transform.Find("AmmoStore/CurrentStats/GREN/Count/BulletText").GetComponent<Text>();
        medPackText = arenaTerminal.transform.Find("AmmoStore/CurrentStats/HP/Count/BulletText").GetComponent<Text>();
        crossbowAmmoText = arenaTerminal.transform.Find("AmmoStore/CurrentStats/AR/Count/BulletText").GetComponent<Text>();
        launcherbowAmmoText = arenaTerminal.transform.Find("AmmoStore/CurrentStats/PL/Count/BulletText").GetComponent<Text>();

        // Needs lvlText, expBar, cacheText and cacheAni, which are assigned just above.
        UpdateStats();

        @global = GameObject.Find("_global");
        Transform menuCanvas = @global.transform.Find("/_global/Menu Canvas");

        arenaTerminal.transform.SetParent(menuCanvas);
        // SetParent keeps the world transform by default, which changes the local scale, so the
        // scale is set back to one under the canvas.
        arenaTerminal.transform.localScale = new Vector3(1, 1, 1);
        
        // includeInactive is true, so hidden children also get Initialize. DontRequireReceiver
        // lets objects without that method pass silently.
        foreach (Transform element in arenaTerminal.GetComponentsInChildren<Transform>(true))
        {
            element.SendMessage("Initialize", SendMessageOptions.DontRequireReceiver);
        }

        arenaTerminal.SetActive(false);
    }

    /// <summary>
    /// Treats the current content of every Text, inactive ones included, as a translation code and
    /// replaces it. Because the text is overwritten, a second run on the same instance would look
    /// up translated strings as codes.
    /// </summary>
    public static void TranslateAllMenus()
    {
        foreach (Text element in arenaTerminal.GetComponentsInChildren<Text>(true))
        {
            string code = element.text;
            string txt = GetTranslate.ByCode(code);
            if (txt != null)
            {
                element.text = txt;
            }
            else
            {
                // A missing code is only written to the console, and the Text keeps showing the
                // code.
                Console.WriteLine(code + " not found in translation");
            }
        }
    }

    public static bool IsWeaponBought(int id)
    {
        return (weaponStatus[id] == 1);
    }
    
    /// <summary>
    /// If either slot already holds the id, the method prints a message and returns before any
    /// charge or change. Otherwise it charges only the first time an id is bought, so later
    /// purchases of an owned weapon just equip it. The gun goes to player weapon slot selectedSlot
    /// + 1, so slot 1 gives weapon slot 2 and slot 2 gives 3.
    /// </summary>
    public static void BuyWeapon(int id)
    {
        string[] currentWeapon = setList[id].Split(new char[] { ':' });

        bool have = false;
        for (int i = 0; i < 2; i++)
            if (SlotButton[i].gameObject.GetComponent<ArenaWeaponSlot>().currentWeaponId == id)
                    have = true;

        if (have)
        {
            MonoBehaviour.print("already have this weapon");
            return;
        }

        if (!IsWeaponBought(id))
        {
            // Field 2 of the weapon line is parsed with the current culture.
            float cost = float.Parse(currentWeapon[2]);
            Exp.cache -= cost;
            weaponStatus[id] = 1;
            UpdateStats();
        }

        SlotButton[selectedSlot - 1].gameObject.SendMessage("UpdateSlot", id);
        
        foreach (Transform element in arenaTerminal.GetComponentsInChildren<Transform>(true))
        {
            element.SendMessage("Refresh", SendMessageOptions.DontRequireReceiver);
        }

        // A fresh gun instance is made on every purchase that gets this far, including
        // re-equipping a weapon already bought.
        GameObject loadedGun = (GameObject)Resources.Load(currentWeapon[3], typeof(GameObject));
        GameObject currentGun = (GameObject)UnityEngine.Object.Instantiate(loadedGun);
        NetLevelControl.playerWeapon.SetBoughtWeapon(currentGun.transform, selectedSlot + 1);
	}

    public static void UpdateStats()
    {
        cacheText.text = "$" + Exp.cache;
        // Rewinding to the start and cross-fading with zero fade time replays the bump from the
        // beginning, even if it is still playing.
        cacheAni["TextBump"].normalizedTime = 0;
        cacheAni.CrossFade("TextBump", 0);

        // Shows the fraction of the level done; for example, 50 of 200 exp fills a quarter of the
        // bar.
        expBar.fillAmount = Exp.currentExp / Exp.expToUpgrade;
        lvlText.text = "LVL:" + Exp.currentLvl;
    }

    /// <summary>
    /// Each line reads count/cap. Arrows and sub grenades show an infinity sign instead of a cap,
    /// and the health pack shows a cap of 1.
    /// </summary>
    public static void UpdateAmmo()
    {
        pistolBulletText.text = NetLevelControl.playerWeapon.mm42 + "/" + Exp.maxPR;
        smgText.text = NetLevelControl.playerWeapon.bullets + "/" + Exp.maxBL;
        shotgunText.text = NetLevelControl.playerWeapon.shells + "/" + Exp.maxSS;
        grenadesText.text = NetLevelControl.playerWeapon.grenades + "/" + Exp.maxGN;
        medPackText.text = NetLevelControl.playerWeapon.gotHealthPack + "/1";
        crossbowAmmoText.text = NetLevelControl.playerWeapon.arrows + "/∞";
        launcherbowAmmoText.text = NetLevelControl.playerWeapon.subGrenades + "/∞";
    }

    public static void OpenStore(Transform term)
    {
        // Stored for BuySupport, which spawns the unit next to this terminal.
        terminalTransform = term;
        OpenStore();
    }

    public static void OpenStore()
    {
        arenaTerminal.SetActive(true);
        // All three panels are switched on and refreshed, then ammo and support are hidden again,
        // so the store always opens on the weapon panel.
        weaponStore.gameObject.SetActive(true);
        ammoStore.gameObject.SetActive(true);
        supportStore.gameObject.SetActive(true);
        
        foreach (Transform element in weaponStore.GetComponentsInChildren<Transform>(true))
        {
            element.SendMessage("Refresh", SendMessageOptions.DontRequireReceiver);
        }
        foreach (Transform element in ammoStore.GetComponentsInChildren<Transform>(true))
        {
              element.SendMessage("Refresh", SendMessageOptions.DontRequireReceiver);
        }

        UpdateStats();
	    UpdateAmmo();

        ammoStore.gameObject.SetActive(false);
        supportStore.gameObject.SetActive(false);

	    Cursor.visible = true;
	    Cursor.lockState  = CursorLockMode.Confined;

	    NetGameGui.arenaStats.gameObject.SetActive(false);
	    NetLevelControl.guiHolder.gameObject.SetActive(false);

	    arenaTerminal.transform.localPosition = new Vector3(0, 0, 1);

	    // The fixed step counts in scaled time. A step of 0.001 at a time scale of 0.01 gives one
	    // physics step per 0.1 real seconds, instead of one every 0.02 at normal speed.
	    Time.timeScale = 0.01f;
        Time.fixedDeltaTime = 0.001f;
	}

	/// <summary>
	/// Restores the cursor lock, the HUD, the time scale of 1 and the fixed step of 0.02 that
	/// OpenStore changed.
	/// </summary>
	public static void CloseStore()
	{
        weaponStore.gameObject.SetActive(false);
        ammoStore.gameObject.SetActive(false);
        supportStore.gameObject.SetActive(false);

	    Cursor.visible = false;
        arenaTerminal.SetActive(false);
	    Cursor.lockState  = CursorLockMode.Locked;

        NetGameGui.arenaStats.gameObject.SetActive(true);
        NetGameGui.UpdateArenaStats();
	    NetLevelControl.guiHolder.gameObject.SetActive(true);

        Time.fixedDeltaTime = 0.02f;
	    Time.timeScale = 1;
	}

	/// <summary>
	/// Types 0 to 3 check mm42, bullets, shells and grenades against maxPR, maxBL, maxSS and maxGN,
	/// and charge only while the count is below its cap. Type 4 charges only while no health pack
	/// is held, and types 5 and 6 always charge. Grenades and the health pack ignore count. An
	/// unknown type charges nothing but still redraws the ammo and widgets.
	/// </summary>
	public static void BuyAmmo(int type, float cost, int count)
	{
        if (type == 0)
        {
            if (NetLevelControl.playerWeapon.mm42 < Exp.maxPR)
            {
                Exp.cache -= cost;
                NetLevelControl.playerWeapon.AddMm42(count);
                UpdateStats();
            }
        }
        else if (type == 1)
        {
            if (NetLevelControl.playerWeapon.bullets < Exp.maxBL)
            {
                Exp.cache -= cost;
                NetLevelControl.playerWeapon.AddBullets(count);
                UpdateStats();
            }
        }
        else if (type == 2)
        {
            if (NetLevelControl.playerWeapon.shells < Exp.maxSS)
            {
                Exp.cache -= cost;
                NetLevelControl.playerWeapon.AddShells(count);
                UpdateStats();
            }
        }
        else if (type == 3)
        {
			if (NetLevelControl.playerWeapon.grenades < Exp.maxGN)
            {
                Exp.cache -= cost;
				NetLevelControl.playerWeapon.AddGrenade();
                UpdateStats();
            }
        }
        else if (type == 4)
        {
			if (NetLevelControl.playerWeapon.gotHealthPack != 1)
            {
                Exp.cache -= cost;
                NetLevelControl.playerWeapon.AddHealthPack();
                UpdateStats();
            }
        }
        else if (type == 5)
        {
            Debug.Log("hui");
            Exp.cache -= cost;
            NetLevelControl.playerWeapon.AddArrows(count);
            UpdateStats();
        }
        else if (type == 6)
        {
            Exp.cache -= cost;
            NetLevelControl.playerWeapon.AddSubGrenades(count);
            UpdateStats();
        }
        UpdateAmmo();
        
        foreach (Transform element in arenaTerminal.GetComponentsInChildren<Transform>(true))
        {
            element.SendMessage("Refresh", SendMessageOptions.DontRequireReceiver);
        }       
	}

    /// <summary>
    /// The support unit spawns one unit to the left of the terminal, so OpenStore(Transform) must
    /// have been called first; like GetSupport's, it fights on the player's side.
    /// </summary>
    public static void BuySupport(int id)
    {
        string[] currentSupport = supportList[id].Split(new char[] { ':' });
        // The price is field 2, parsed with the current culture.
        float cost = float.Parse(currentSupport[2]);
        Exp.cache -= cost;
        UpdateStats();

        GameObject loadedSupport = (GameObject)Resources.Load(currentSupport[3], typeof(GameObject));
        // The unit takes the terminal's rotation.
        supportGO = (GameObject)UnityEngine.Object.Instantiate(loadedSupport, terminalTransform.position + -terminalTransform.right, terminalTransform.rotation);
        // Sent without DontRequireReceiver, so Unity logs an error if the spawned prefab has no
        // TurnArenaMode method.
        supportGO.SendMessage("TurnArenaMode");

        foreach (Transform element in arenaTerminal.GetComponentsInChildren<Transform>(true))
        {
            element.SendMessage("Refresh", SendMessageOptions.DontRequireReceiver);
        }
    }

    /// <summary>
    /// Spawns at the player position without charging; SceneParams.Start uses it to bring the
    /// support chosen in the menu.
    /// </summary>
    public static void GetSupport(int id)
    {
        string[] currentSupport = supportList[id].Split(new char[] { ':' });
        GameObject loadedSupport = (GameObject)Resources.Load(currentSupport[3], typeof(GameObject));
        // Uses identity rotation, unlike BuySupport, which copies the terminal's rotation.
        supportGO = (GameObject)UnityEngine.Object.Instantiate(loadedSupport, NetLevelControl.playerWeapon.transform.position, Quaternion.identity);

        supportGO.SendMessage("TurnArenaMode");
    }

    public static void BuySectorPass(int id, float cost, string saveKey)
    {
        Exp.cache -= cost;
        UpdateStats();

        // The key is "sector" + saveKey + id; for example, saveKey "B" and id 2 give "sectorB2",
        // set to 1. This method does not call PlayerPrefs.Save.
        PlayerPrefs.SetInt("sector" + saveKey + id, 1);

        foreach (Transform element in arenaTerminal.GetComponentsInChildren<Transform>(true))
        {
            element.SendMessage("Refresh", SendMessageOptions.DontRequireReceiver);
        }
    }
}
