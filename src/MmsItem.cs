using System;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// An SMS list entry with a picture (prefab "Prefabs/Gui/GameMenu/SimpleMMS"): children "Text"
/// and "Pic".
/// </summary>
[Serializable]
public class MmsItem : MonoBehaviour
{
	[NonSerialized]
	public string objectiveCode;
	[NonSerialized]
	public Text objectiveText;
	[NonSerialized]
	public Image mmsPic;

	public virtual void FindComponents()
	{
		objectiveText = transform.Find("Text").GetComponent<Text>();
		mmsPic = transform.Find("Pic").GetComponent<Image>();
	}
}
