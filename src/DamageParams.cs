/*
 * Bundles a hit's source transform, hit point, push force and damage so they travel together as
 * one object.
 */
using System;
using UnityEngine;

[Serializable]
public class DamageParams : System.Object {

    public Transform shootSource;
    public Vector3 hitPoint = new Vector3();
    public float pushForce = 0f;
    public float damage = 0f;

    public DamageParams (Transform source, Vector3 hitp, float push, float dam)
    {
        shootSource = source;
        hitPoint = hitp;
        pushForce = push;
        damage = dam;
    }
}
