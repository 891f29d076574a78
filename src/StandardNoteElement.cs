using System;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The diary note window (prefab "Prefabs/Gui/Diary/StandartNote"): children "Text" and
/// "CloseButton". DiaryHelper hands it the note's whole text in messageCode.
/// </summary>
[Serializable]
public class StandardNoteElement : MonoBehaviour
{
	[NonSerialized]
	public string messageCode;

	public virtual void Init()
	{
		// Reparenting under the diary content can change the scale, so it is reset to 1.
		transform.localScale = new Vector3(1, 1, 1);
		// Like the SMS texts, "***" marks a line break.
		transform.Find("Text").GetComponent<Text>().text = messageCode.Replace("***", "\n");
		transform.Find("CloseButton").GetComponent<Button>().onClick.AddListener(() =>
		{
			DiaryHelper.CloseDiary();
		});
	}
}
