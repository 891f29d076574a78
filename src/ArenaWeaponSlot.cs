using System;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A weapon slot button of the store terminal; slotNumber 1 or 2 is the store's selectedSlot it
/// stands for. Its child "Text" shows the weapon's name. Id 0 is the PX4, the default weapon the
/// player always holds, so slot 2 starts on it with nothing bought.
/// </summary>
[Serializable]
public class ArenaWeaponSlot : MonoBehaviour
{
    [Header("Settings")]
    public int slotNumber = 1;

    [NonSerialized] public int currentWeaponId;
    [NonSerialized] public Button butt;
    [NonSerialized] public Text weaponText;

    /// <summary>
    /// Sent by ArenaStore.Configure after it has made SlotButton; the slot registers there and
    /// shows the weapon the store remembers for it.
    /// </summary>
    public void Initialize()
    {
        butt = GetComponent<Button>();
        weaponText = transform.Find("Text").GetComponent<Text>();
        ArenaStore.SlotButton[slotNumber - 1] = butt;

        butt.onClick.AddListener(() =>
        {
            ArenaStore.selectedSlot = slotNumber;
        });

        UpdateSlot(slotNumber == 1 ? ArenaStore.slot1WeaponId : ArenaStore.slot2WeaponId);
    }

    /// <summary>
    /// Field 0 of the weapon's line in the weapon table is its name code.
    /// </summary>
    public void UpdateSlot(int id)
    {
        currentWeaponId = id;
        if (slotNumber == 1)
            ArenaStore.slot1WeaponId = id;
        else
            ArenaStore.slot2WeaponId = id;

        string[] weapon = ArenaStore.setList[id].Split(':');
        weaponText.text = GetTranslate.ByCode(weapon[0]);
    }
}
