/*
 * Binds the weapon to the controller's mm42 pool, the pistolBullets cap and the pistol holder.
 * These are the same choices the base weapon makes.
 */
using System;
using UnityScript.Lang;
using Boo.Lang;
using UnityEngine;
using UnityEngine.Internal;

[Serializable]
public class NetPWPistol : NetWeapon
{
    public NetPWPistol()
    {
    }
    
    public override void HideInPocket ()
    {
        this.weaponHolder = this.weaponController.pistolHolder;
    }

    public override int GetAmmoCount ()
    {
        return this.weaponController.mm42;
    }

    public override void SetAmmoCount ( int newVal  )
    {
        this.weaponController.mm42 = newVal;
    }

    public override int GetMaximumBullets ()
    {
        return this.weaponController.maximumBullets.pistolBullets;
    }

    public override void AddAmmoCount ( int count  )
    {
        this.weaponController.AddMm42(count);
    }
}
