using System;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// An offer of the store terminal: a weapon or a support unit, line id of its settings file, or an
/// ammo kind with the price and count set on it. Like the sector passes it is locked by level and
/// money on Initialize and Refresh, and its click calls the store's matching buy method.
/// </summary>
[Serializable]
public class ArenaStoreButton : MonoBehaviour
{
    public enum Goods { Weapon, Ammo, Support }

    [Header("Components")]
    public Text lvlText;
    public Image lvlPic;
    public Text priceText;
    public Text nameText;

    [Header("Settings")]
    public Goods goods;
    public int id;
    public int ammoType;
    public float price;
    public int count;

    [NonSerialized] public int lvl;
    [NonSerialized] public Button butt;

    /// <summary>
    /// Weapons (Settings/ArenaWeapon) and supports (Settings/ArenaSupport) read their line: field 0
    /// is the name code, 1 the level, 2 the price. Ammo has no level.
    /// </summary>
    public void Initialize()
    {
        butt = GetComponent<Button>();

        butt.onClick.AddListener(() =>
        {
            BuyThis();
        });

        if (goods != Goods.Ammo)
        {
            TextAsset settingsFile = (TextAsset)Resources.Load(goods == Goods.Weapon ? "Settings/ArenaWeapon" : "Settings/ArenaSupport", typeof(TextAsset));
            string[] fields = settingsFile.text.Split('\n')[id].Split(':');
            nameText.text = GetTranslate.ByCode(fields[0]);
            lvl = int.Parse(fields[1]);
            lvlText.text = "LVL" + fields[1];
            price = float.Parse(fields[2]);
        }
        priceText.text = "$" + price;
        Refresh();
    }

    /// <summary>
    /// A weapon bought once is only equipped again, at no charge, so money does not lock it.
    /// </summary>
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

        if (Exp.cache < price && !(goods == Goods.Weapon && ArenaStore.IsWeaponBought(id)))
        {
            butt.interactable = false;
        }
    }

    public void OnEnable()
    {
        if (!butt) butt = GetComponent<Button>();
        Refresh();
    }

    public void BuyThis()
    {
        if (goods == Goods.Weapon)
            ArenaStore.BuyWeapon(id);
        else if (goods == Goods.Support)
            ArenaStore.BuySupport(id);
        else
            ArenaStore.BuyAmmo(ammoType, price, count);
    }
}
