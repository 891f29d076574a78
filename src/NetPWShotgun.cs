/*
 * Fires the same seven-pellet spread as a shell-fed shotgun and adds its own reload timing. Reload
 * plays the sound and starts a clock but does not play the mesh Reload clip. CheckReloading,
 * polled from the base Update while reloading is set, finishes sooner the more shells were still
 * in the magazine. Shells come from the controller's shells pool, capped by shotgunBullets.
 */
using System;
using UnityScript.Lang;
using Boo.Lang;
using UnityEngine;
using UnityEngine.Internal;

[Serializable]
public class NetPWShotgun : NetWeapon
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
    public NetPWShotgun()
    {
        shootRadius = 30;
        radius = 30;
    }
    
    public override void Awake ()
    {
        this.weaponSpot = transform.Find("WeaponSpot");
        this.weaponSpot.gameObject.SetActive(false);
        // Fire writes directions[0] to directions[6] on every call, so this array must exist
        // before the first shot.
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
        var layerMask = 256;
        // Inverting bit 8 (value 256) makes rays hit every layer except layer 8.
        layerMask = ~ layerMask;
        var hit = new RaycastHit();
        this.directions[0] = this.playerCam.TransformDirection(new Vector3(UnityEngine.Random.Range(-0.01f, 0.01f), UnityEngine.Random.Range(-0.01f, 0.01f), 1));
        this.directions[1] = this.playerCam.TransformDirection(0, UnityEngine.Random.Range(this.disaccuracy, 1), this.radius);
        this.directions[2] = this.playerCam.TransformDirection(0, UnityEngine.Random.Range(- this.disaccuracy, -1), this.radius);
        this.directions[3] = this.playerCam.TransformDirection(UnityEngine.Random.Range(this.disaccuracy, 1), 0.4f, this.radius);
        this.directions[4] = this.playerCam.TransformDirection(UnityEngine.Random.Range(this.disaccuracy, 1), -0.4f, this.radius);
        this.directions[5] = this.playerCam.TransformDirection(UnityEngine.Random.Range(- this.disaccuracy, -1), 0.4f, this.radius);
        this.directions[6] = this.playerCam.TransformDirection(UnityEngine.Random.Range(- this.disaccuracy, -1), -0.4f, this.radius);
        // The radius is picked after the directions are built, so each shot uses the radius chosen
        // on the previous call; with shootRadius 30 the integer range gives 27 to 32.
        this.radius = UnityEngine.Random.Range(this.shootRadius - 3, this.shootRadius + 3);
        if(this.bulletsInMag > 0)
        {
            if(timeInterval > this.fireRate)
            {
                // All seven rays start at the camera position; a ray that hits nothing deals no
                // damage.
                for(var i = 0; i < this.directions.Length; i++)
                {
                    if(Physics.Raycast(this.playerCam.transform.position, this.directions[i], out hit, this.maxDistance, layerMask))
                    {
                        // GetComponent runs again only when the collider changes; pellets striking
                        // one target reuse the cached receiver, which may be null for objects that
                        // have none.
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
                // Panic force 15 makes the shot far more frightening than the base weapon's 2.
                this.weaponController.LoudSphere(this.loudRadius, 15f);
                this.lastShotTime = Time.time;
                this.weaponController.sound.PlayOneShot(this.weaponSound);
                this.bulletsInMag--;
                // The magazine and the shared shells pool each drop by one per blast, not per
                // pellet.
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

    public override void Reload ()
    {
        if(!this.reloading)
        {
            this.weaponController.sound.PlayOneShot(this.weaponReloadSound, 0.5f);
            // Each shell still in the magazine shortens the wait by 0.2 s, up to 3 s; with 4
            // shells left, the reload ends 0.8 s before the animation length.
            this.reloadingTimeFix = this.bulletsInMag * 0.2f;
            this.reloadingTimeFix = Mathf.Clamp(this.reloadingTimeFix, 0, 3);
            this.lastRealodTime = Time.time;
            this.reloading = true;
        }
    }

    public override void CheckReloading ()
    {
        var timeInterval = Time.time - this.lastRealodTime;
        // The steps run in order: the state is told reloading has ended, the flag is cleared so
        // Update stops polling, then LoadBullets refills the magazine from the pool.
        if(timeInterval > this.reloadAnimation.length - this.reloadingTimeFix)
        {
            this.weaponController.state.EndReloading();
            this.reloading = false;
            LoadBullets();
        }
    }
}
