using System;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// One entry of the SMS list (prefab "Prefabs/Gui/GameMenu/SimpleSMS"): children "Text" and an
/// inactive "NoteIcon" shown on messages that are also notes.
/// </summary>
[Serializable]
public class SmsItem : MonoBehaviour
{
	[NonSerialized]
	public string objectiveCode;
	[NonSerialized]
	public Text objectiveText;
	[NonSerialized]
	public GameObject noteIcon;

	public virtual void FindComponents()
	{
		objectiveText = transform.Find("Text").GetComponent<Text>();
		noteIcon = transform.Find("NoteIcon").gameObject;
	}

	public virtual void SetNoteIcon()
	{
		noteIcon.SetActive(true);
	}
}
