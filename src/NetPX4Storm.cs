/*
 * Reports a fixed 99 rounds and ignores writes, so shots never drain its pool and LoadBullets
 * fills up to magazineSize. It stows on the default pistol holder.
 */
using System;
using UnityScript.Lang;
using Boo.Lang;
using UnityEngine;
using UnityEngine.Internal;

[Serializable]
public class NetPX4Storm : NetWeapon
{
    public NetPX4Storm()
    {
    }
    
    public override void HideInPocket ()
    {
        this.weaponHolder = this.weaponController.defaultPistolHolder;
    }

    public override int GetAmmoCount ()
    {
        return 99;
    }

    public override void SetAmmoCount ( int newVal  )
    {
    }

    public override int GetMaximumBullets ()
    {
        return 99;
    }
}
