/*
 * Shows a loading splash whose black overlay, picture and text fade together, driven by a
 * per-frame state delegate. Update calls currentAction each frame; TurnSplashOn switches it to
 * FadeOut, and ShowRestartSplash or ShowNextLevelSplash switch it to FadeIn, each ending back in
 * Wait. Pausing through NetLevelControl.allowPause is blocked while a fade runs.
 */
using System;
using UnityEngine;
using Boo.Lang.Runtime;
using UnityEngine.UI;

[Serializable]
public class NetSplashScreen : MonoBehaviour
{
	public NetSplashScreen()
	{
		fadeTime = 2;
		// A delegate is needed before the first Update, so the idle state is set here.
		currentAction = Wait;
		currentA = 1f;
	}
	public virtual void Wait()
	{
	}

	[NonSerialized]
	public int fadeTime;

	[NonSerialized]
	public Timer fadeTimer;

	public Transform black;

	public Image blackImg;

	public Image picture;

	public Text text;

	public Action currentAction;

	[NonSerialized]
	public float currentA;

	public int loadSpecial;

	public bool loadSpecialScreen;

	public Sprite[] levelSplashes;

	public virtual void Awake()
	{
		black = transform.Find("Black");
		fadeTimer = new Timer();
		if (!loadSpecialScreen)
		{
			// The splash is chosen by the loaded scene's index unless loadSpecialScreen asks for
			// the fixed loadSpecial entry.
			picture.sprite = levelSplashes[Application.loadedLevel];
		}
		else
		{
			picture.sprite = levelSplashes[loadSpecial];
		}
	}

	public virtual void Start()
	{
		text.text = GlobalVar.gameGui.GetMenuTranslatedString("LOADSCREEN");
		TurnSplashOn();
	}

	public virtual void Update()
	{
		currentAction();
	}

	public virtual void TurnSplashOn()
	{
		NetLevelControl.allowPause = false;
		fadeTime = 2;
		black.gameObject.SetActive(true);
		fadeTimer.Reset();
		currentAction = FadeOut;
		currentA = 1;
	}

	public virtual void FadeOut()
	{
		if (fadeTimer.Seconds() < fadeTime)
		{
			// Alpha is 1 minus the elapsed share of fadeTime, applied to all three graphics alike.
			currentA = 1 - fadeTimer.Seconds() / fadeTime;

            var blackImgColor = blackImg.color;
            blackImgColor.a = currentA;
            blackImg.color = blackImgColor;

            var pictureColor = picture.color;
            pictureColor.a = currentA;
            picture.color = pictureColor;
            
            var textColor = text.color;
            textColor.a = currentA;
            text.color = textColor;
            
            return;
		}
		// Once fadeTime has passed the overlay is hidden and pausing is allowed again.
		black.gameObject.SetActive(false);
		NetLevelControl.allowPause = true;
		currentAction = Wait;
	}

	public virtual void ShowRestartSplash()
	{
		fadeTime = 1;
		NetLevelControl.gameGui.CloseMenu();
		black.gameObject.SetActive(true);
		NetLevelControl.allowPause = false;
		fadeTimer.Reset();
		currentAction = FadeIn;
		currentA = 0;
	}

	public virtual void ShowNextLevelSplash(int next)
	{
		fadeTime = 1;
		NetLevelControl.allowPause = false;
		NetLevelControl.gameGui.CloseMenu();
		black.gameObject.SetActive(true);
		picture.sprite = levelSplashes[next];
		fadeTimer.Reset();
		currentAction = FadeIn;
		currentA = 0;
	}

	public virtual void FadeIn()
	{
		if (fadeTimer.Seconds() < fadeTime)
		{
			// Alpha grows as the elapsed share of fadeTime.
			currentA = fadeTimer.Seconds() / fadeTime;

            var blackImgColor = blackImg.color;
            blackImgColor.a = currentA;
            blackImg.color = blackImgColor;

            var pictureColor = picture.color;
            pictureColor.a = currentA;
            picture.color = pictureColor;

            var textColor = text.color;
            textColor.a = currentA;
            text.color = textColor;

            return;
		}
		// Unlike FadeOut, the overlay is left active when the fade ends.
		NetLevelControl.allowPause = true;
		currentAction = Wait;
	}

	public virtual void Main()
	{
	}
}
