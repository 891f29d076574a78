/*
 * Shows a diary note in the game GUI. It loads the note text for the saved language, falling back
 * to English, and replaces any previous note with a new note window. It then sets the background
 * picture and swaps the HUD for the diary panel; CloseDiary swaps them back.
 */
using UnityEngine;

using System;
[Serializable]
public class DiaryHelper : MonoBehaviour
{
    public DiaryHelper()
    {
    }


    //Standard Notes
    public static void OpenStandardDiary(string code, int picCode)
    {
        //Load lng from settings!!!
        string currentLanguage = PlayerPrefs.GetString("Language");
        

        // The path joins the code and the language name directly; for example, code "N1" with
        // language "English" loads "Diary/N1English".
        TextAsset noteFile = (TextAsset)Resources.Load("Diary/" + code + currentLanguage, typeof(TextAsset));

        if (noteFile == null)
        {
            currentLanguage = "English";
            noteFile = (TextAsset)Resources.Load("Diary/" + code + currentLanguage, typeof(TextAsset));
        }

        //Clean Old Note
        CleanOldDiary();

        GameObject diaryPrefab = (GameObject)Resources.Load("Prefabs/Gui/Diary/StandartNote", typeof(GameObject));
        GameObject diary = Instantiate(diaryPrefab);
        StandardNoteElement stWindow = diary.GetComponent<StandardNoteElement>();

        diary.transform.SetParent(NetLevelControl.gameGui.diaryContent);
        // The note's full text is handed over as messageCode before Init runs.
        stWindow.messageCode = noteFile.text;
        stWindow.Init();
        SetDiaryPic(picCode);

        NetLevelControl.gameGui.diaryPanel.gameObject.SetActive(true);
        NetLevelControl.guiHolder.gameObject.SetActive(false);
    }

    /// <summary>
    /// Only 0 and 1 pick a sprite; any other value sets the picture to null.
    /// </summary>
    public static void SetDiaryPic(int val)
    {
        Sprite diaryTexture = null;
        if (val == 0)
            diaryTexture = Resources.Load<Sprite>("Textures/Gui/PauseMenu/NoteBackground");
        else if (val == 1)
            diaryTexture = Resources.Load<Sprite>("Textures/Gui/PauseMenu/NoteBackgroundLandabex");
        NetLevelControl.gameGui.diaryPic.sprite = diaryTexture;
    }

    public static void CleanOldDiary()
    {
        // Destroy is deferred to the end of the frame, so the old note is still a child while the
        // new one is added. Only the first child is removed.
        if (NetLevelControl.gameGui.diaryContent.childCount > 0)
            Destroy(NetLevelControl.gameGui.diaryContent.GetChild(0).gameObject);
    }

    public static void CloseDiary()
    {
        NetLevelControl.guiHolder.gameObject.SetActive(true);
        NetLevelControl.gameGui.diaryPanel.gameObject.SetActive(false);
    }
}
