/*
 * Builds the store terminal's UI in code: a money panel, three tab buttons, a close button and
 * three store panels filled with offer buttons. There is one weapon offer, support offer and
 * sector pass per line of its settings file, so the button count follows the file. Ammo offers
 * come from the fixed ammoOffers table. Terminal uses Offer and Tab as helpers. The tab listeners
 * read ArenaStore's static store fields at click time.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public static partial class Prefabs
{
	/// Ammo offers of the store: label code, BuyAmmo type, price, count.
	static readonly object[][] ammoOffers =
	{
		new object[] { "PISTOLBULLETS", 0, 20f, 12 },
		new object[] { "BULLETS", 1, 30f, 30 },
		new object[] { "SHELLS", 2, 30f, 8 },
		new object[] { "GRENADES", 3, 40f, 1 },
		new object[] { "HEALTHPACK", 4, 50f, 1 },
		new object[] { "ARROW", 5, 20f, 5 },
		new object[] { "SUBGRENADES", 6, 40f, 2 },
	};

	/// The store terminal; its labels hold translation codes, ArenaStore.Configure translates them.
	static GameObject Terminal()
	{
		GameObject term = Ui("ArenaTerminal", null);
		Transform t = term.transform;

		Transform money = Ui("MoneyNCache", t).transform;
		Label("Lvl", money, "LVL");
		Ui("ExpBar", money, typeof(Image));
		Clips(Label("D", money, "$").gameObject, Clip("TextBump", 0.3f));

		Tab(t, "WeaponTab", "WEAPONSTORE", 0);
		Tab(t, "AmmoTab", "AMMOSTORE", 1);
		Tab(t, "SupportTab", "SUPPORTSTORE", 2);
		GameObject close = Ui("CloseButton", t, typeof(Image), typeof(Button));
		Label("Text", close.transform, "CLOSE");
		close.GetComponent<Button>().onClick.AddListener(ArenaStore.CloseStore);

		Transform weapons = Ui("WeaponStore", t).transform;
		// The two weapon slots are numbered 1 and 2, not 0 and 1, and each ArenaWeaponSlot gets
		// its number here.
		for (int s = 1; s <= 2; s++)
		{
			GameObject slot = Ui("Slot" + s, weapons, typeof(Image), typeof(Button), typeof(ArenaWeaponSlot));
			slot.GetComponent<ArenaWeaponSlot>().slotNumber = s;
			Label("Text", slot.transform, "");
		}
		// The loop index becomes the offer id, which is the line that ArenaStoreButton.Initialize
		// later reads for name, level and price.
		int weaponCount = Lines("Settings/ArenaWeapon").Length;
		for (int i = 0; i < weaponCount; i++)
			Offer(weapons, "Weapon" + i, ArenaStoreButton.Goods.Weapon, i, "", "");

		Transform ammo = Ui("AmmoStore", t).transform;
		Transform stats = Ui("CurrentStats", ammo).transform;
		// There are seven stat panels, one per ammo kind, and each holds a Count child with a
		// BulletText label that starts at "0".
		foreach (string kind in new[] { "PB", "SMG", "SG", "GREN", "HP", "AR", "PL" })
			Label("BulletText", Ui("Count", Ui(kind, stats).transform).transform, "0");
		foreach (object[] entry in ammoOffers)
		{
			// Each ammo offer is named by its BuyAmmo type. For example, the SHELLS row gives
			// "Ammo2" with the label "x8". The id stays 0, because Initialize reads no file for
			// ammo.
			ArenaStoreButton offer = Offer(ammo, "Ammo" + entry[1], ArenaStoreButton.Goods.Ammo, 0, (string)entry[0], "x" + entry[3]);
			// The casts unbox the table cells, so every row must keep string, int, float, int in
			// that order, or an InvalidCastException is thrown.
			offer.ammoType = (int)entry[1];
			offer.price = (float)entry[2];
			offer.count = (int)entry[3];
		}

		Transform support = Ui("SupportStore", t).transform;
		int supportCount = Lines("Settings/ArenaSupport").Length;
		for (int i = 0; i < supportCount; i++)
			Offer(support, "Support" + i, ArenaStoreButton.Goods.Support, i, "", "");
		int passCount = Lines("Settings/ArenaOpenSector").Length;
		for (int i = 0; i < passCount; i++)
		{
			GameObject pass = Ui("SectorPass" + i, support, typeof(Image), typeof(Button), typeof(ArenaOpenSectorButton));
			ArenaOpenSectorButton b = pass.GetComponent<ArenaOpenSectorButton>();
			b.sectorId = i;
			b.supportNameText = Label("Name", pass.transform, "");
			b.lvlText = Label("Lvl", pass.transform, "");
			b.supportPriceText = Label("Price", pass.transform, "");
			b.lvlPic = Ui("LvlPic", pass.transform, typeof(Image)).GetComponent<Image>();
			b.supportIcon = Ui("Icon", pass.transform, typeof(Image)).GetComponent<Image>();
		}
		// Only the weapon store is left active at the start, which matches tab 0.
		ammo.gameObject.SetActive(false);
		support.gameObject.SetActive(false);
		return term;
	}

	/// A store offer with its name, level and price labels, which its ArenaStoreButton fills from its
	/// line; an ammo offer's name and count are its own.
	static ArenaStoreButton Offer(Transform store, string name, ArenaStoreButton.Goods goods, int id, string code, string lvl)
	{
		GameObject b = Ui(name, store, typeof(Image), typeof(Button), typeof(ArenaStoreButton));
		ArenaStoreButton offer = b.GetComponent<ArenaStoreButton>();
		offer.goods = goods;
		offer.id = id;
		offer.nameText = Label("Name", b.transform, code);
		offer.lvlText = Label("Lvl", b.transform, lvl);
		offer.priceText = Label("Price", b.transform, "");
		offer.lvlPic = Ui("LvlPic", b.transform, typeof(Image)).GetComponent<Image>();
		return offer;
	}

	/// A tab button that shows one of the three stores and hides the others.
	static void Tab(Transform term, string name, string code, int shown)
	{
		GameObject b = Ui(name, term, typeof(Image), typeof(Button));
		Label("Text", b.transform, code);
		b.GetComponent<Button>().onClick.AddListener(() =>
		{
			// The lambda reads ArenaStore's fields when clicked, so they must point at the built
			// panels by then. The shown value leaves exactly one panel active.
			ArenaStore.weaponStore.gameObject.SetActive(shown == 0);
			ArenaStore.ammoStore.gameObject.SetActive(shown == 1);
			ArenaStore.supportStore.gameObject.SetActive(shown == 2);
		});
	}
}
