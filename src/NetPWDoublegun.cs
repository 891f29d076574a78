/*
 * Fires a seven-pellet spread from the player camera, and every pellet that hits a DamageReciever
 * deals the full damage. Ammo comes from the controller's shells pool, capped by its
 * shotgunBullets limit, and the weapon hangs on a free back holder when stowed. Magazine, reload
 * and flash handling are inherited from the base weapon; only the firing pattern and the ammo pool
 * differ.
 */
using System;
using UnityScript.Lang;
using Boo.Lang;
using UnityEngine;
using UnityEngine.Internal;

[Serializable]
public class NetPWDoublegun : NetWeapon
{
    [HeaderAttribute("Shotgun Settings")]
    public Vector3[] directions;
    public int shootRadius;
    public int radius;
    [NonSerialized]
    public Collider lastHitCollider;
    [NonSerialized]
    public DamageReciever damageRec;
    [NonSerialized]
    public float reloadingTimeFix;
    public NetPWDoublegun()
    {
        shootRadius = 30;
        radius = 30;
    }
    
    public override void Awake ()
    {
        this.weaponSpot = transform.Find("WeaponSpot");
        this.weaponSpot.gameObject.SetActive(false);
        // Awake repeats the base lookups instead of calling base.Awake, and it also creates the
        // seven pellet slots that Fire writes into.
        this.directions = new Vector3[7];
        this.ammoIcon = transform.Find("AmmoIcon");
        this.fleshLight = transform.Find("Flash");
        this.flash = this.fleshLight.GetComponent<Light>();
        this.muzzle = transform.Find("Muzzle");
        this.muzzleRenderer = this.muzzle.GetComponent<Renderer>();
    }

    public override void HideInPocket ()
    {
        this.weaponHolder = this.weaponController.GetFreeBackholder();
    }

    public override int GetAmmoCount ()
    {
        return this.weaponController.shells;
    }

    public override void SetAmmoCount ( int newVal  )
    {
        this.weaponController.shells = newVal;
    }

    public override int GetMaximumBullets ()
    {
        return this.weaponController.maximumBullets.shotgunBullets;
    }

    public override void AddAmmoCount ( int count  )
    {
        this.weaponController.AddShells(count);
    }

    public override void Fire ()
    {
        var timeInterval = Time.time - this.lastShotTime;
        // 256 is bit 8, so the inverted mask lets rays hit every layer except layer 8.
        var layerMask = 256;
        layerMask = ~ layerMask;
        var hit = new RaycastHit();
        // Pellet 0 goes almost straight ahead. Pellets 1 to 6 sit above, below and at the four
        // corners, with a sideways offset of about 0.01 to 1 against a forward length of radius;
        // at radius 30, a full offset of 1 tilts a pellet by about 1.9 degrees.
        this.directions[0] = this.playerCam.TransformDirection(new Vector3(UnityEngine.Random.Range(-0.01f, 0.01f), UnityEngine.Random.Range(-0.01f, 0.01f), 1));
        this.directions[1] = this.playerCam.TransformDirection(0, UnityEngine.Random.Range(this.disaccuracy, 1), this.radius);
        this.directions[2] = this.playerCam.TransformDirection(0, UnityEngine.Random.Range(- this.disaccuracy, -1), this.radius);
        this.directions[3] = this.playerCam.TransformDirection(UnityEngine.Random.Range(this.disaccuracy, 1), 0.4f, this.radius);
        this.directions[4] = this.playerCam.TransformDirection(UnityEngine.Random.Range(this.disaccuracy, 1), -0.4f, this.radius);
        this.directions[5] = this.playerCam.TransformDirection(UnityEngine.Random.Range(- this.disaccuracy, -1), 0.4f, this.radius);
        this.directions[6] = this.playerCam.TransformDirection(UnityEngine.Random.Range(- this.disaccuracy, -1), -0.4f, this.radius);
        // The new radius only affects the next shot, because this shot's directions are already
        // built. Integer Random.Range excludes its maximum, so a shootRadius of 30 gives 27 to 32.
        this.radius = UnityEngine.Random.Range(this.shootRadius - 3, this.shootRadius + 3);
        if(this.bulletsInMag > 0)
        {
            if(timeInterval > this.fireRate)
            {
                for(var i = 0; i < this.directions.Length; i++)
                {
                    if(Physics.Raycast(this.playerCam.transform.position, this.directions[i], out hit, this.maxDistance, layerMask))
                    {
                        // The receiver lookup is cached per collider, so several pellets striking
                        // one collider call GetComponent only once, and each of them still deals
                        // full damage.
                        if(hit.collider != this.lastHitCollider)
                        {
                            this.damageRec = hit.collider.gameObject.GetComponent<DamageReciever>();
                            this.lastHitCollider = hit.collider;
                        }
                        if(this.damageRec)
                        {
                            var param = new DamageParams(this.playerCam, hit.point, this.pushForce, this.damage * this.weaponController.overallDamage);
                            this.damageRec.GetDamage(param);
                        }
                    }
                }
                // Panic force 15 versus 2 for single-shot weapons makes shotgun blasts frighten
                // enemies much more.
                this.weaponController.LoudSphere(this.loudRadius, 15f);
                this.lastShotTime = Time.time;
                this.weaponController.sound.PlayOneShot(this.weaponSound);
                this.bulletsInMag--;
                // One trigger pull spends one round from the magazine and one from the shared
                // pool, however many pellets hit.
                SetAmmoCount(GetAmmoCount() - 1);
                this.UpdateBulletGui();
                this.weaponController.state.aniCont.AnimateFire();
                this.TurnLightOn();
                this.Recoil();
            }
        }
        else
        {
            this.weaponController.state.TryToReload();
        }
    }
}
