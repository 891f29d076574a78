/*
 * Keeps a slider in step with a saved aim offset for one axis: Start loads the stored float (0
 * when none), and SetNewValue saves each new value.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

[System.Serializable]
public class AimOffsetLoader : MonoBehaviour {
	public Slider thisSlider;

	public string axis = "X";

	public virtual void Start() {
		thisSlider = GetComponent<Slider>();
		if (!PlayerPrefs.HasKey("aimOffset" + axis))
		{
			thisSlider.value = 0;
		}
		else
		{
			thisSlider.value = PlayerPrefs.GetFloat("aimOffset" + axis);
		}
	}

	public virtual void SetNewValue(float val) {
		PlayerPrefs.SetFloat("aimOffset" + axis, val);
	}

	public void Main() {
	}

}
