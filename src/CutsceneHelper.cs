/*
 * Static cutscene helpers that switch a set of objects on or off together and fetch the
 * NetLevelControl on the _global object.
 */
using System;
using UnityEngine;

[Serializable]
public class CutsceneHelper 
{
    public static void SetActive(Transform[] transformArray, bool activeState)
    {
        // An empty array does nothing.
        if(transformArray.Length > 0)
        {
            for (int i = 0; i < transformArray.Length; i++)
            {
                transformArray[i].gameObject.SetActive(activeState);
            }
        }
    }

    public static NetLevelControl FindLevelControl()
    {
        NetLevelControl levelC;

        // Logs an error and returns null when _global has no NetLevelControl component.
        levelC = GameObject.Find("_global").GetComponent<NetLevelControl>();
        if (levelC != null )
        {
            return levelC;
        }
        else
        {
            Debug.LogError("Can't find level control!");
            return null;
        }
    }
}
