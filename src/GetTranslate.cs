/*
 * Looks up UI strings by code for the language saved in PlayerPrefs, falling back to English and
 * then to the code itself.
 */
using System;
using UnityEngine;

[Serializable]
public class GetTranslate : System.Object
{
    public static string currentLanguage;
    public static TextManager translate;

    public static void SetUP()
    {
        currentLanguage = PlayerPrefs.GetString("Language");
        translate = new TextManager(currentLanguage);
    }

    /// <summary>
    /// The manager is built lazily on first use. On a miss, it builds an English manager for one
    /// lookup and then rebuilds the saved-language one, so each miss constructs two managers. A
    /// code found in neither language comes back unchanged.
    /// </summary>
    public static string ByCode(string code)
    {
        if (translate == null)
            SetUP();

        string result = translate.GetText(code);
        if (!string.IsNullOrEmpty(result))
        {
            return result;
        }
        else
        {           
            currentLanguage = "English";
            translate = new TextManager(currentLanguage);
            result = translate.GetText(code);

            currentLanguage = PlayerPrefs.GetString("Language");
            translate = new TextManager(currentLanguage);

            return !string.IsNullOrEmpty(result) ? result : code;
        }
    }
}
