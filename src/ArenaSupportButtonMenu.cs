/*
 * A menu button for choosing an arena support. Start loads experience data, then Initialize reads
 * the required level from field 1 of row id in the colon-separated Settings/ArenaSupport resource.
 * Refresh enables the button only once the player's level reaches that value, tinting the level
 * picture red otherwise.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

[System.Serializable]
public class ArenaSupportButtonMenu : MonoBehaviour
{
    [Header("Components")]
    public Text lvlText;
    public Image lvlPic;

    [Header("Settings")]
    public int id;

    [NonSerialized] public int lvl;
    [NonSerialized] public string nameCode;
    [NonSerialized] public string name;
    [NonSerialized] public int price;
    [NonSerialized] public Button butt;
    [NonSerialized] public Sprite icon;
    

    public void Start()
    {
        Exp.LoadExpData();
        Initialize();
        Refresh();
    }

    public void Initialize()
    {
        

        butt = GetComponent<Button>();

        butt.onClick.AddListener(() =>
        {
            BuyThis();
        });

        TextAsset settingsFile = (TextAsset)Resources.Load("Settings/ArenaSupport", typeof(TextAsset));
        string[] lines = settingsFile.text.Split('\n');
        string[] fields = lines[id].Split(':');

        

        lvl = int.Parse(fields[1]);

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

        lvlText.text = "LVL" + fields[1];
    }

    public void Refresh()
    {
        // Before Initialize, lvl is 0, so an OnEnable ahead of Start enables the button unless
        // currentLvl is negative.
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
    }

    public void OnEnable()
    {
        if (!butt) butt = GetComponent<Button>();
        Refresh();
    }

    public void BuyThis()
    {
        // Stores a one-based choice: id 0 sets chosenSupport to 1. Nothing is bought or charged
        // here.
        ArenaStore.chosenSupport=id+1;
    }

    public void Main()
    {
    }
}
