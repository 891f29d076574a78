/*
 * Thin static wrappers that forward note, SMS and MMS requests to NetLevelControl.gameGui. Both
 * AddNote overloads post a note SMS through AddNoteSMS.
 */
using System;
using UnityEngine;

[Serializable]
public class NoteHelper : System.Object
{
 	public NoteHelper()
	{
	}


    public static void AddNote(string code)
    {
        AddNoteSMS(code);
    }

    public static void AddNote(string code, Sprite pic)
    {
        AddNoteSMS(code);
    }

    public static void RemoveNote(string code)
    {
        NetLevelControl.gameGui.RemoveObjectiveByCode(code);
    }

    public static void RemoveAllNotes()
    {
        NetLevelControl.gameGui.RemoveAllObjectives();
    }

    /// <summary>
    /// AddSMS and AddNoteSMS differ only in the flag passed to AddNewSMS: false here and true for
    /// notes.
    /// </summary>
    public static void AddSMS (string code)
    {
        NetLevelControl.gameGui.AddNewSMS(code, false);
    }

    public static void AddNoteSMS(string code)
    {
        NetLevelControl.gameGui.AddNewSMS(code, true);
    }

    public static void AddMMS(string code, Sprite pic)
    {
        NetLevelControl.gameGui.AddNewMMS(code, pic);
    }
}
