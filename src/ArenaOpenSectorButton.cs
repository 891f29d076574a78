/*
 * A store button that buys a sector pass for the current arena. Initialize shows the button only
 * if its sectorId is in the arena's openable list and routes clicks to BuyThis. It reads its row
 * from the colon-separated Settings/ArenaOpenSector resource: field 1 is a name code, 2 the
 * required level, 3 the price and 4 the icon path. Refresh runs on every enable, recomputes
 * interactability from Exp level and cache, and marks a pass that is already owned.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

[Serializable]
public class ArenaOpenSectorButton : MonoBehaviour
{
    [Header("Components")]
    public Text lvlText;
    public Image lvlPic;
    public Image supportIcon;
    public Text supportPriceText;
    public Text supportNameText;
    

    [Header("Settings")]
    public int sectorId;

    [NonSerialized] public int lvl;
    [NonSerialized] public string nameCode;
    [NonSerialized] public string name;
    [NonSerialized] public int price;
    [NonSerialized] public Button butt;
    [NonSerialized] public Sprite icon;
    

    public void Start()
    {
    }

    public void Initialize()
    {
        int[] openableSectors = NetLevelControl.staticParams.arenaOpenableSectors;

        // The object is hidden first and shown again on any match, so a sector missing from the
        // list stays hidden.
        gameObject.SetActive(false);

        for (int i = 0; i < openableSectors.Length; i++)
        {
            if (sectorId == openableSectors[i])
            {
                gameObject.SetActive(true);
            }
        }


        butt = GetComponent<Button>();

        butt.onClick.AddListener(() =>
        {
            BuyThis(); 
        });

        TextAsset settingsFile = (TextAsset)Resources.Load("Settings/ArenaOpenSector", typeof(TextAsset));
        string[] lines = settingsFile.text.Split('\n');
        string[] fields = lines[sectorId].Split(':');

        icon = (Sprite)Resources.Load(fields[4], typeof(Sprite));

        supportIcon.sprite = icon;
        supportNameText.text = fields[1];
        // The translated name gets the id appended, e.g. a sector 2 button reads "<translation>
        // 2".
        supportNameText.text = GetTranslate.ByCode(supportNameText.text) + " " + sectorId;
        lvl = int.Parse(fields[2]);

        if (Exp.currentLvl < lvl)
        {
            butt.interactable = false;
            lvlPic.color = Color.red;
        }
        else
        {
            butt.interactable = true;
            lvlPic.color = Color.white;
        }

        lvlText.text = "LVL" + fields[2];
        price = int.Parse(fields[3]);
        supportPriceText.text = "$" + fields[3];

        // This check runs after the level check and can only disable the button, so it needs both
        // enough level and enough cache.
        if (Exp.cache < price)
        {
            butt.interactable = false;
        }
    }

    public void Refresh()
    {
        if (Exp.currentLvl < lvl)
        {
            butt.interactable = false;
            lvlPic.color = Color.red;
        }
        else
        {
            butt.interactable = true;
            lvlPic.color = Color.white;
        }

        if (Exp.cache < price)
        {
            butt.interactable = false;
        }

        // This check runs last, so an owned pass always ends disabled whatever the level or cache.
        if (PlayerPrefs.GetInt("sector" + NetLevelControl.staticParams.arenaName + sectorId) == 1)
        {
            supportIcon.color = Color.green;
            
            butt.interactable = false;
            supportNameText.text = GetTranslate.ByCode("SECTORPASSPLUS") + " " + sectorId + " " + GetTranslate.ByCode("ISOPENEDARENA");
        }
        
    }

    public void OnEnable()
    {
        // OnEnable can run before Initialize, so the Button is fetched here, while lvl and price
        // are still 0.
        if (!butt) butt = GetComponent<Button>();
        Refresh();
    }

    public void BuyThis()
    {

        // Sends the price parsed in Initialize together with the arena name.
        ArenaStore.BuySectorPass(sectorId, price, NetLevelControl.staticParams.arenaName);
    }

    public void Main()
    {
    }
}
