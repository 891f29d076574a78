/*
 * Base behaviour for a hitscan firearm carried by a player. Setup, which runs after Awake when the
 * weapon is taken, hooks it to the owner's controller, parents it to the hand, swaps the player's
 * animation set and fills the magazine. Fire, CheckBullets, Reload and the Update-polled
 * CheckReloading then run the shoot and reload cycle. Ammo is split into bulletsInMag and a
 * reserve, both taken from one pool that subclasses redirect through GetAmmoCount, SetAmmoCount,
 * AddAmmoCount and GetMaximumBullets. While lying in the world, the weapon offers bulletsToPickUp
 * rounds through PickAmmo and Renew.
 */
using System;
using Boo.Lang;
using UnityEngine;
using UnityEngine.Internal;

[Serializable]
public class NetWeapon : MonoBehaviour
{
    [NonSerializedAttribute]
    public Transform owner;
    [NonSerializedAttribute]
    public NetWeaponController weaponController;
    [NonSerializedAttribute]
    public Transform playerCam;
    [NonSerializedAttribute]
    public Transform weaponHolder;
    [HeaderAttribute("Weapon Settings")]
    public float damage;
    public float fireRate;
    public int magazineSize;
    public float disaccuracy;
    public float pushForce;
    public float maxDistance;
    public int loudRadius;
    public Texture2D weaponIcon;
    [NonSerializedAttribute]
    public Transform weaponSpot;
    [HeaderAttribute("Weapon Animations")]
    public AnimationClip stayAnimation;
    public AnimationClip walkAnimation;
    public AnimationClip runAnimation;
    public AnimationClip aimAnimation;
    public AnimationClip shootAnimation;
    public AnimationClip reloadAnimation;
    [NonSerializedAttribute]
    public Transform mesh;
    [NonSerializedAttribute]
    public Animation meshAni;
    [NonSerializedAttribute]
    public float lastShotTime;
    [NonSerializedAttribute]
    public float lastRealodTime;
    [NonSerializedAttribute]
    public bool reloading;
    [NonSerializedAttribute]
    public Transform fleshLight;
    [NonSerializedAttribute]
    public Light flash;
    [NonSerializedAttribute]
    public Transform muzzle;
    [NonSerializedAttribute]
    public Renderer muzzleRenderer;
    [NonSerializedAttribute]
    public Transform ammoIcon;
    public AudioClip weaponSound;
    public AudioClip weaponReloadSound;
    [HeaderAttribute("Save info")]
    public int id;
    [HeaderAttribute("Recoil Parameters")]
    public Recoil recoil;
    [NonSerializedAttribute]
    public int bulletsToAdd;
    [NonSerializedAttribute]
    public int bulletsInMag;
    [NonSerializedAttribute]
    public int totalBulletsOfType;
    [NonSerializedAttribute]
    public int bulletsToPickUp;
    public NetWeapon()
    {
        damage = 35f;
        fireRate = 0.33f;
        magazineSize = 12;
        disaccuracy = 0.01f;
        pushForce = 10f;
        maxDistance = 70f;
        loudRadius = 2;
        // Starting lastShotTime at -10 lets the first shot pass the fire-rate test at once.
        lastShotTime = -10f;
        lastRealodTime = -10f;
        bulletsToPickUp = 8;
    }
    
    public virtual void Awake ()
    {
        this.weaponSpot = transform.Find("WeaponSpot");
        // Setup and PickAmmo use weaponSpot and ammoIcon, so Awake must have run first.
        this.weaponSpot.gameObject.SetActive(false);
        this.ammoIcon = transform.Find("AmmoIcon");
    }

    public virtual void Update ()
    {
        // Reload only sets the flag; the end of the reload is detected here each frame.
        if(this.reloading)
        {
            CheckReloading();
        }
    }

    public virtual void Setup ()
    {
        this.weaponSpot.gameObject.SetActive(false);
        this.mesh = transform.Find("Mesh");
        this.meshAni = (Animation)this.mesh.GetComponent("Animation");
        this.owner = transform.root;
        // weaponController must be set before HideInPocket, which reads a holder from it.
        this.weaponController = this.owner.GetComponent<NetWeaponController>();
        GlobalVar.gameGui.SetNewWeaponIcon(this.weaponIcon);
        HideInPocket();
        transform.parent = this.weaponController.handTransform;
        transform.localPosition = new Vector3(0,0,0);
        var angles = new Vector3(0,90,90);
        var rotation = transform.localRotation;
        rotation.eulerAngles = angles;
        transform.localRotation = rotation;
        this.playerCam = MotorMotionInput.cameraHolder;
        this.weaponController.SetAimToShooting();
        GlobalVar.playerState.aniCont.ReplaceAnimations(this.stayAnimation, this.walkAnimation, this.runAnimation, this.aimAnimation, this.shootAnimation, this.reloadAnimation);
        this.fleshLight = transform.Find("Flash");
        this.flash = this.fleshLight.GetComponent<Light>();
        this.muzzle = transform.Find("Muzzle");
        this.muzzleRenderer = this.muzzle.GetComponent<Renderer>();
        GetComponent<Collider>().enabled = false;
        // Fills the magazine, shows the counts, then zeroes bulletsToPickUp, so PickAmmo does
        // nothing until Renew.
        LoadBullets();
        UpdateBulletGui();
        PrepareToLoad();
    }

    public virtual void Disable ()
    {
        // Each subclass chooses the holder; the weapon is then parented there with zero local
        // offset and rotation.
        HideInPocket();
        transform.parent = this.weaponHolder;
        transform.localPosition = new Vector3(0,0,0);
        var angles = new Vector3(0,0,0);
        var rotation = transform.localRotation;
        rotation.eulerAngles = angles;
        transform.localRotation = rotation;
    }

    public virtual void Fire ()
    {
        var layerMask = 1024;
        // 1024 is bit 10, so rays hit every layer except layer 10.
        layerMask = ~ layerMask;
        var timeInterval = Time.time - this.lastShotTime;
        // Spread is a random x and y within ±disaccuracy against a forward length of 1; at the
        // default 0.01 that is at most about 0.6 degrees per axis.
        var direction = this.playerCam.TransformDirection(new Vector3(UnityEngine.Random.Range(- this.disaccuracy, this.disaccuracy), UnityEngine.Random.Range(- this.disaccuracy, this.disaccuracy), 1));
        var hit = new RaycastHit();
        if(this.bulletsInMag > 0)
        {
            // Firing is gated by a strict elapsed-time test: with fireRate 0.33, calls within 0.33
            // s after a shot do nothing.
            if(timeInterval > this.fireRate)
            {
                if(Physics.Raycast(this.playerCam.position, direction, out hit, this.maxDistance, layerMask))
                {
                    var damageRec = hit.collider.gameObject.GetComponent<DamageReciever>();
                    if(damageRec)
                    {
                        var param = new DamageParams(this.playerCam, hit.point, this.pushForce, this.damage * this.weaponController.overallDamage);
                        damageRec.GetDamage(param);
                    }
                }
                // Calls LoudSphere with loudRadius and 2, a smaller second argument than the 15
                // that the pellet weapons pass.
                this.weaponController.LoudSphere(this.loudRadius, 2f);
                this.lastShotTime = Time.time;
                this.weaponController.sound.PlayOneShot(this.weaponSound);
                this.bulletsInMag--;
                // The pool holds the magazine plus the reserve, so it drops with every shot as
                // well.
                SetAmmoCount(GetAmmoCount() - 1);
                UpdateBulletGui();
                this.weaponController.state.aniCont.AnimateFire();
                TurnLightOn();
                Recoil();
            }
        }
        else
        {
            // An empty magazine asks for a reload on any trigger pull, even inside the fire-rate
            // window.
            this.weaponController.state.TryToReload();
        }
    }

    public virtual void CheckBullets ()
    {
        // A reload starts only when reserve rounds are left and the magazine is not already full.
        if(this.totalBulletsOfType > 0 && this.bulletsInMag < this.magazineSize)
        {
            this.weaponController.state.ReloadState();
        }
    }

    public virtual void Reload ()
    {
        if(!this.reloading)
        {
            this.weaponController.sound.PlayOneShot(this.weaponReloadSound, 0.5f);
            // Rewinding the clip makes a repeat reload start from the beginning instead of
            // resuming where the clip was.
            this.meshAni["Reload"].normalizedTime = 0;
            this.meshAni.CrossFade("Reload", 0.2f);
            this.lastRealodTime = Time.time;
            this.reloading = true;
        }
    }

    public virtual void CheckReloading ()
    {
        var timeInterval = Time.time - this.lastRealodTime;
        // The end of the reload is timed against the character's reloadAnimation length, not the
        // mesh clip started in Reload.
        if(timeInterval > this.reloadAnimation.length)
        {
            this.weaponController.state.EndReloading();
            this.reloading = false;
            LoadBullets();
        }
    }

    public virtual void LoadBullets ()
    {
        // The magazine becomes min(magazineSize, pool) and the rest of the pool is the reserve: a
        // pool of 30 with size 12 gives 12 and 18, and a pool of 5 gives 5 and 0. Rounds left in
        // the old magazine are still counted in the pool, so none are lost.
        this.bulletsToAdd = this.magazineSize;
        this.bulletsToAdd = Mathf.Clamp(this.bulletsToAdd, 0, GetAmmoCount());
        this.bulletsInMag = this.bulletsToAdd;
        this.totalBulletsOfType = GetAmmoCount() - this.bulletsToAdd;
        UpdateBulletGui();
    }

    public virtual void UpdateBulletGui ()
    {
        this.weaponController.state.inGameGui.SetWeaponBulletText(this.bulletsInMag, this.totalBulletsOfType);
    }

    public virtual void UpdateTotalBullets ()
    {
        // Recomputes the reserve after the pool changes, clamped to the range 0 to
        // GetMaximumBullets.
        this.totalBulletsOfType = GetAmmoCount() - this.bulletsInMag;
        this.totalBulletsOfType = Mathf.Clamp(this.totalBulletsOfType, 0, GetMaximumBullets());
        UpdateBulletGui();
    }

    public virtual void PickAmmo ( GameObject picker  )
    {
        if(this.bulletsToPickUp > 0)
        {
            // Rebinds to the picker's controller so the ammo methods read and write the picker's
            // pool. The whole stack is added only while that pool is below its maximum; then this
            // pickup is spent and its icon hidden.
            this.weaponController = picker.GetComponent<NetWeaponController>();
            if(GetAmmoCount() < GetMaximumBullets())
            {
                AddAmmoCount(this.bulletsToPickUp);
                this.bulletsToPickUp = 0;
                this.ammoIcon.gameObject.SetActive(false);
                this.weaponSpot.gameObject.SetActive(true);
            }
        }
    }

    public virtual void PrepareToLoad ()
    {
        this.bulletsToPickUp = 0;
        this.ammoIcon.gameObject.SetActive(false);
        this.weaponSpot.gameObject.SetActive(false);
    }

    public virtual void TurnLightOn ()
    {
        // CancelInvoke drops any pending TurnLightOff, so rapid shots keep the flash lit until
        // 0.05 s after the latest one.
        CancelInvoke();
        this.flash.enabled = true;
        var muzzleAngles = this.muzzle.localEulerAngles;
        var rollAngle = UnityEngine.Random.Range(0, 360);
        muzzleAngles.z = rollAngle;
        this.muzzle.localEulerAngles = muzzleAngles;
        this.muzzleRenderer.enabled = true;
        Invoke("TurnLightOff", 0.05f);
    }

    public virtual void TurnLightOff ()
    {
        this.flash.enabled = false;
        this.muzzleRenderer.enabled = false;
    }

    public virtual void Renew ()
    {
        this.ammoIcon.gameObject.SetActive(true);
        this.bulletsToPickUp = 8;
    }

    public virtual void Recoil ()
    {
        this.weaponController.motionInput.ShakeCamera(this.recoil.force, this.recoil.time, this.recoil.returnNormalized, this.recoil.shakePart);
    }

    public virtual void HideInPocket ()
    {
        // The default ammo bindings below use the mm42 pool and the pistol limits; subclasses
        // override them as a set.
        this.weaponHolder = this.weaponController.pistolHolder;
    }

    public virtual int GetAmmoCount ()
    {
        return this.weaponController.mm42;
    }

    public virtual void SetAmmoCount ( int newVal  )
    {
        this.weaponController.mm42 = newVal;
    }

    public virtual void AddAmmoCount ( int count  )
    {
        this.weaponController.AddMm42(count);
    }

    public virtual int GetMaximumBullets ()
    {
        return this.weaponController.maximumBullets.pistolBullets;
    }

    public virtual void Main ()
    {
    }
}
