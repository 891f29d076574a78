/*
 * Pairs a sound's source transform with a panic force value in one object.
 */
using System;
using UnityEngine;

[Serializable]
public class SoundParemeters : System.Object
{
    public Transform source;
    public float panicForce = 0f;

    public SoundParemeters (Transform src, float pForce)
    {
        source = src;
        panicForce = pForce;
    }
}
