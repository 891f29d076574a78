/*
 * A melee weapon that replaces the base setup: it finds the owner's controller, parents itself to
 * the hand with a 90-degree roll and switches aiming to melee, with no ammo, GUI or child lookups.
 */
using System;
using UnityScript.Lang;
using Boo.Lang;
using UnityEngine;
using UnityEngine.Internal;

[Serializable]
public class NetPWMelee : NetWeapon
{
    public NetPWMelee()
    {
    }
    
    public override void Awake ()
    {
    }

    public override void Setup ()
    {
        this.owner = transform.root;
        this.weaponController = this.owner.GetComponent<NetWeaponController>();
        transform.parent = this.weaponController.handTransform;
        transform.localPosition = new Vector3(0,0,0);
        var angles = new Vector3(0,0,90);
        var rotation = transform.localRotation;
        rotation.eulerAngles = angles;
        transform.localRotation = rotation;
        this.weaponController.SetAimToMelee();
    }

    public override void Disable ()
    {
    }
}
