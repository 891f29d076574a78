/*
 * Wraps a credit amount that Exp.GainExp turns into cash.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

[Serializable]
public class Cred
{
    public float credits;

    public Cred(float c)
    {
        credits = c;
    }

}
