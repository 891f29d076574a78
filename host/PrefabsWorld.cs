using System;
using UnityEngine;
using UnityEngine.AI;

public static partial class Prefabs
{
	public const int HitLayer = 11;
	public const int EnemyLayer = 13;

	/// An arena bot: the body capsule on the enemy layer (stab and hearing find it), a hit capsule on
	/// the hit layer, both handing damage to the MainDamageReciever; the clips ArenaBot plays.
	static GameObject Bot(string name, Type kind, float health, float reward, float speed, float damage, float attackRadius, StabReactions reaction)
	{
		GameObject go = Make.Obj(name, null, typeof(Animation), typeof(NavMeshAgent), typeof(CapsuleCollider), typeof(DamageReciever), typeof(MainDamageReciever), typeof(AudioSource), kind);
		go.tag = "Enemy";
		go.layer = EnemyLayer;
		go.GetComponent<CapsuleCollider>().center = new Vector3(0, 1, 0);
		go.GetComponent<CapsuleCollider>().radius = 0.4f;
		go.GetComponent<NavMeshAgent>().speed = speed;
		MainDamageReciever life = go.GetComponent<MainDamageReciever>();
		life.health = health;
		life.respawnPath = "Arena/" + name;
		life.exp = reward;
		life.cred = new Cred(reward);
		GameObject body = Make.Obj("Body", go.transform, typeof(CapsuleCollider), typeof(DamageReciever));
		body.layer = HitLayer;
		body.GetComponent<CapsuleCollider>().center = new Vector3(0, 1, 0);
		body.GetComponent<CapsuleCollider>().radius = 0.35f;
		// The skinned mesh whose bounds the respawn's camera check tests.
		Make.Obj("Mesh", go.transform, new Vector3(0, 1, 0), typeof(SkinnedMeshRenderer)).transform.localScale = new Vector3(0.8f, 2, 0.8f);

		ArenaBot bot = (ArenaBot)go.GetComponent(kind);
		bot.damage = damage;
		bot.attackRadius = attackRadius;
		bot.stabReaction = reaction;
		bot.idleAnimation = Clip(name + "Idle", 2);
		bot.runAnimation = Clip(name + "Run", 0.8f);
		bot.deathAnimation = Clip(name + "Death", 1.5f);
		bot.frontStabAnimation = Clip(name + "FrontStabbed", 1.6f);
		bot.backStabAnimation = Clip(name + "BackStabbed", 1.6f);
		return go;
	}

	static GameObject HitGuy()
	{
		GameObject go = Bot("ArenaHitGuy", typeof(ArenaHitGuy), 100, 10, 4, 10, 1.5f, StabReactions.BackOnly);
		ArenaHitGuy bot = go.GetComponent<ArenaHitGuy>();
		bot.attackAnimation = Clip("ArenaHitGuyAttack", 1);
		bot.frontAni = Clip("StabFrontHitGuy", 1.6f);
		bot.backAni = Clip("StabBackHitGuy", 1.6f);
		return go;
	}

	static GameObject ShieldGuy()
	{
		return Shooter("ArenaShieldGuy", 150, 15);
	}

	/// The bought support unit: a shooting bot that TurnArenaMode sets on the enemies.
	static GameObject SupportBot()
	{
		return Shooter("ArenaSupportBot", 200, 0);
	}

	/// A shield guy: "Weapon" with "Muzzle" and "Flash", the "Shield" it drops on death and shows again on revive.
	static GameObject Shooter(string name, float health, float reward)
	{
		GameObject go = Bot(name, typeof(ArenaShieldGuy), health, reward, 3, 1, 3, StabReactions.BothSides);
		ArenaShieldGuy bot = go.GetComponent<ArenaShieldGuy>();
		bot.aimAnimation = Clip(name + "Aim", 0.5f);
		bot.shootAnimation = Clip(name + "Shoot", 0.3f);
		bot.reloadAnimation = Clip(name + "Reload", 2);
		bot.frontAni = Clip("StabFrontShieldGuy", 1.6f);
		bot.backAni = Clip("StabBackShieldGuy", 1.6f);
		bot.weaponSound = Resources.Load<AudioClip>("Sounds/Weapons/ShieldGuyShot");
		bot.weapon = Make.Obj("Weapon", go.transform, new Vector3(0.3f, 1.4f, 0.4f)).transform;
		Make.Obj("Muzzle", bot.weapon, typeof(MeshRenderer)).GetComponent<MeshRenderer>().enabled = false;
		Make.Obj("Flash", bot.weapon, typeof(Light)).GetComponent<Light>().enabled = false;
		bot.shieldRef = Make.Obj("Shield", go.transform, new Vector3(0, 1, 0.5f));
		// The loose shield that falls off on death, a prefab of its own.
		bot.newShieldPref = Make.Obj("FallenShield", null, typeof(BoxCollider), typeof(Rigidbody));
		return go;
	}

	static GameObject GrenadePrefab()
	{
		return Make.Obj("Grenade", null, typeof(Grenade));
	}

	public const int ItemsLayer = 10;

	/// A weapon of Settings/NetWeaponLoadInfo: the NetWeapon kind by its name, the children its
	/// Awake and Setup find ("WeaponSpot", "AmmoIcon", "Mesh" with the "Reload" clip, "Flash", "Muzzle"),
	/// a pickup trigger on the items layer.
	static GameObject Weapon(string name, int id)
	{
		// damage, fireRate, magazineSize, disaccuracy, pushForce, maxDistance, loudRadius, reload time, recoil force
		float[] stats;
		Type kind;
		switch (name)
		{
			case "PX4Storm": kind = typeof(NetPX4Storm); stats = new[] { 30f, 0.3f, 12, 0.01f, 10, 70, 2, 1.5f, 1 }; break;
			case "Pistol": kind = typeof(NetPWPistol); stats = new[] { 40f, 0.33f, 12, 0.01f, 10, 70, 2, 1.5f, 1.5f }; break;
			case "Smg": kind = typeof(NetPWSmg); stats = new[] { 25f, 0.1f, 30, 0.03f, 10, 60, 4, 2, 0.6f }; break;
			case "Shotgun": kind = typeof(NetPWShotgun); stats = new[] { 20f, 0.9f, 6, 0.3f, 20, 30, 6, 3, 3 }; break;
			case "Doublegun": kind = typeof(NetPWDoublegun); stats = new[] { 25f, 0.3f, 2, 0.3f, 20, 30, 6, 2, 4 }; break;
			default: return Make.Obj(name, null, typeof(NetPWMelee));
		}
		GameObject go = Make.Obj(name, null, kind, typeof(BoxCollider));
		go.tag = "Weapon";
		go.layer = ItemsLayer;
		go.GetComponent<BoxCollider>().isTrigger = true;
		NetWeapon weapon = (NetWeapon)go.GetComponent(kind);
		weapon.id = id;
		weapon.damage = stats[0];
		weapon.fireRate = stats[1];
		weapon.magazineSize = (int)stats[2];
		weapon.disaccuracy = stats[3];
		weapon.pushForce = stats[4];
		weapon.maxDistance = stats[5];
		weapon.loudRadius = (int)stats[6];
		weapon.recoil = new Recoil { force = stats[8] };
		weapon.weaponIcon = Resources.Load<Texture2D>("Textures/Gui/Weapons/" + name);
		weapon.weaponSound = Resources.Load<AudioClip>("Sounds/Weapons/" + name + "Shot");
		weapon.weaponReloadSound = Resources.Load<AudioClip>("Sounds/Weapons/" + name + "Reload");
		weapon.stayAnimation = Clip(name + "Stay", 1);
		weapon.walkAnimation = Clip(name + "Walk", 0.8f);
		weapon.runAnimation = Clip(name + "Run", 0.6f);
		weapon.aimAnimation = Clip(name + "Aim", 0.3f);
		weapon.shootAnimation = Clip(name + "Shoot", 0.2f);
		weapon.reloadAnimation = Clip(name + "Reload", stats[7]);

		Make.Obj("WeaponSpot", go.transform);
		Make.Obj("AmmoIcon", go.transform).SetActive(false);
		Clips(Make.Obj("Mesh", go.transform), Clip("Reload", stats[7]));
		Make.Obj("Flash", go.transform, typeof(Light)).GetComponent<Light>().enabled = false;
		Make.Obj("Muzzle", go.transform, typeof(MeshRenderer)).GetComponent<MeshRenderer>().enabled = false;
		return go;
	}
}
