using System;
using UnityEngine;
using UnityEngine.UI;
using Boo.Lang.Runtime;

[System.Serializable]
public class AimOffsetLoader : MonoBehaviour {
	public Slider thisSlider;

	public string axis = "X";

	/// <summary>
	/// The key is "aimOffset" plus axis, e.g. "aimOffsetX". A missing key starts the slider at 0.
	/// </summary>
	public virtual void Start() {
		thisSlider = GetComponent<Slider>();
		if (RuntimeServices.EqualityOperator(PlayerPrefs.HasKey("aimOffset" + axis), false))
		{
			thisSlider.value = (float)0;
		}
		else
		{
			thisSlider.value = PlayerPrefs.GetFloat("aimOffset" + axis);
		}
	}

	/// <summary>
	/// Writes under the same key that Start reads.
	/// </summary>
	public virtual void SetNewValue(float val) {
		PlayerPrefs.SetFloat("aimOffset" + axis, val);
	}

	public void Main() {
	}

}
