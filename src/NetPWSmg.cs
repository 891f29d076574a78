/*
 * Feeds the weapon from the controller's bullets pool, capped by autoBullets, and stows it on
 * whichever back holder the controller reports free. Firing, reload and GUI behaviour come
 * unchanged from the base weapon.
 */
using System;
using UnityScript.Lang;
using Boo.Lang;
using UnityEngine;
using UnityEngine.Internal;

[Serializable]
public class NetPWSmg : NetWeapon
{
    public NetPWSmg()
    {
    }
    
    public override void HideInPocket ()
    {
        this.weaponHolder = this.weaponController.GetFreeBackholder();
    }

    public override int GetAmmoCount ()
    {
        return this.weaponController.bullets;
    }

    public override void SetAmmoCount ( int newVal  )
    {
        this.weaponController.bullets = newVal;
    }

    public override int GetMaximumBullets ()
    {
        return this.weaponController.maximumBullets.autoBullets;
    }

    public override void AddAmmoCount ( int count  )
    {
        this.weaponController.AddBullets(count);
    }
}
