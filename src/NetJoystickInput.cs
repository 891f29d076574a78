using System;
using UnityEngine;

public partial class NetJoystick
{
    /// <summary>
    /// Touches: a finger that lands in the joystick area places the stick there and moves the
    /// player; the aim button aims (or stabs) and the grenade button aims a grenade, and that
    /// finger then turns the view until it lifts, which disaims or throws; a swipe on the weapon
    /// icon switches weapons; a finger in the aim area only turns the view.
    /// </summary>
    public virtual void OnScreenJoystick()
    {
        for (int i = 0; i < Input.touchCount; i++)
        {
            Touch touch = Input.GetTouch(i);
            Vector2 pos = touch.position;
            bool ended = touch.phase == TouchPhase.Ended || touch.phase == TouchPhase.Canceled;
            if (touch.phase == TouchPhase.Began)
            {
                if (!inMovement && IsTouchInsideList(pos, joystickArea))
                {
                    inMovement = true;
                    moveTouchId = touch.fingerId;
                    frameCenter = pos;
                    buttonCenter = pos;
                    PlaceJoystickElement(joystickFrame, pos);
                    PlaceJoystickElement(joystickButton, pos);
                    joystickFrame.GetComponent<GUITexture>().enabled = true;
                    joystickButtonGui.enabled = true;
                    CalculateJoystickData();
                }
                else if (IsTouchInsideList(pos, weaponChangeButton))
                {
                    changingWeapon = true;
                    switchingWeapon = false;
                }
                else if (actionButtonGui.enabled && IsTouchInsideList(pos, actionArea))
                {
                    CommitAction();
                }
                else if (controlKeys.healKey.buttonRect.pixelInset.Contains(pos))
                {
                    HealAction();
                }
                else if (controlKeys.resetView.buttonRect.pixelInset.Contains(pos))
                {
                    LookByPlayerSight();
                }
                else if (controlKeys.menuKey.buttonRect.pixelInset.Contains(pos))
                {
                    mainGui.OpenMenu();
                }
                else if (grenadeButtonGui.enabled && !inAiming && IsTouchInsideList(pos, grenadeButton))
                {
                    state.AimCamera();
                    weaponScript.AimGrenade();
                    inActionAiming = true;
                    aimTouchId = touch.fingerId;
                    inTouchpad = true;
                }
                else if (aimButtonGui.enabled && !inAiming && !inActionAiming && IsTouchInsideList(pos, aimButton))
                {
                    AimByButton();
                    aimTouchId = touch.fingerId;
                    inTouchpad = true;
                }
                else if (aimTouchId == -1 && IsTouchInsideList(pos, aimArea))
                {
                    aimTouchId = touch.fingerId;
                    inTouchpad = true;
                }
            }
            if (touch.fingerId == moveTouchId)
            {
                if (ended)
                {
                    inMovement = false;
                    moveTouchId = -1;
                    joystickData = new Vector2(0f, 0f);
                    joystickFrame.GetComponent<GUITexture>().enabled = false;
                    joystickButtonGui.enabled = false;
                }
                else
                {
                    // The knob follows the finger but stays within the frame's half width.
                    buttonCenter = frameCenter + Vector2.ClampMagnitude(pos - frameCenter, joystickHalfsize);
                    PlaceJoystickElement(joystickButton, buttonCenter);
                    CalculateJoystickData();
                }
            }
            else if (touch.fingerId == aimTouchId)
            {
                if (ended)
                {
                    aimTouchId = -1;
                    inTouchpad = false;
                    TryToDisaim();
                }
                else
                {
                    direction = CalculateDelta(touch);
                    CalculateAimingData();
                }
            }
            else if (changingWeapon)
            {
                // One switch for each swipe: a frame's sideways move of weaponChangeSensivity
                // pixels (a hundredth of the screen width) is enough.
                if (!switchingWeapon && Mathf.Abs(touch.deltaPosition.x) > weaponChangeSensivity)
                {
                    switchingWeapon = true;
                    state.WeaponSwitchState();
                }
                if (ended)
                {
                    changingWeapon = false;
                }
            }
        }
        // A new look touch starts from where the camera looks now.
        if (!touchTheScreen && aimTouchId != -1)
            SetAimingData();
        touchTheScreen = aimTouchId != -1;
        // The weapon's aim routine runs every aimed frame, whichever input aims.
        if (inAiming && state.aimed)
        {
            weaponScript.aimAction();
        }
    }

    /// <summary>
    /// Centres a joystick GUI element's inset on a screen point.
    /// </summary>
    public virtual void PlaceJoystickElement(Transform element, Vector2 center)
    {
        GUITexture gui = element.GetComponent<GUITexture>();
        Rect inset = gui.pixelInset;
        inset.x = center.x - inset.width / 2;
        inset.y = center.y - inset.height / 2;
        gui.pixelInset = inset;
    }

    /// <summary>
    /// The aim button stabs when an enemy is in reach; otherwise it aims with the aim sensitivity
    /// and pulls the trigger: in trigger mode the weapon fires at enemies under the cross, without
    /// it the weapon fires at once.
    /// </summary>
    public virtual void AimByButton()
    {
        if (weaponScript.FoundEnemyToStab())
        {
            CheckBeforeAim();
        }
        else
        {
            StartAiming();
            weaponScript.trigger = true;
        }
    }

    public virtual void StartAiming()
    {
        inAiming = true;
        sensivity = aimSensivity;
        state.AimCamera();
    }

    /// <summary>
    /// Mouse look into cameraVector; the right button aims (or stabs), the left button pulls the
    /// trigger and aims when not aimed yet. Letting go of both disaims.
    /// </summary>
    public virtual void MouseInput()
    {
        motionInput.cameraVector.x += Input.GetAxis("Mouse X") * sensivity;
        motionInput.cameraVector.y -= Input.GetAxis("Mouse Y") * sensivity;
        if (Input.GetMouseButtonDown(1) && !inAiming && !inActionAiming)
        {
            if (weaponScript.FoundEnemyToStab())
            {
                CheckBeforeAim();
            }
            else
            {
                StartAiming();
            }
        }
        if (Input.GetMouseButtonDown(0) && !inActionAiming)
        {
            if (!inAiming)
            {
                StartAiming();
            }
            weaponScript.trigger = true;
        }
        if (Input.GetMouseButtonUp(0))
        {
            weaponScript.trigger = false;
        }
        if ((Input.GetMouseButtonUp(0) || Input.GetMouseButtonUp(1)) && !Input.GetMouseButton(0) && !Input.GetMouseButton(1) && inAiming && !joyTriggerAim && aimTouchId == -1)
        {
            TryToDisaim();
        }
    }

    /// <summary>
    /// Gamepad: the left stick moves through the Horizontal/Vertical axes read in KeyBoardInput;
    /// "Look X"/"Look Y" turn the view, the "Aim Trigger" axis works as the aim button, button 0
    /// is the action, 2 reloads, 3 switches weapons, holding 4 aims a grenade and letting go
    /// throws it; heal and view reset use the pad buttons of controlKeys (the view reset its
    /// keyboard key too; the menu's pad button is NetGameGui's).
    /// </summary>
    public virtual void JoystickInput()
    {
        motionInput.cameraVector.x += Input.GetAxis("Look X") * sensivity * 100 * Time.deltaTime;
        motionInput.cameraVector.y -= Input.GetAxis("Look Y") * sensivity * 100 * Time.deltaTime;
        if (Input.GetAxis("Aim Trigger") > 0.5f)
        {
            if (!joyTriggerAim && !inAiming && !inActionAiming)
            {
                joyTriggerAim = true;
                AimByButton();
            }
        }
        else if (joyTriggerAim)
        {
            joyTriggerAim = false;
            TryToDisaim();
        }
        if (Input.GetKeyDown(KeyCode.Joystick1Button0))
        {
            CommitAction();
        }
        if (Input.GetKeyDown(KeyCode.Joystick1Button2) && !inActionAiming)
        {
            state.TryToReload();
        }
        if (Input.GetKeyDown(KeyCode.Joystick1Button3))
        {
            state.WeaponSwitchState();
        }
        if (Input.GetKeyDown(KeyCode.Joystick1Button4) && !inAiming && !inActionAiming && !state.semiLockedState && weaponScript.grenades > 0)
        {
            state.AimCamera();
            weaponScript.AimGrenade();
            inActionAiming = true;
        }
        if (Input.GetKeyUp(KeyCode.Joystick1Button4) && inActionAiming && !inTouchpad && !inAiming)
        {
            inActionAiming = false;
            state.CameraDisaim();
            state.GrenadeDisaim();
        }
        if (Input.GetKeyDown(controlKeys.healKey.joystickKey))
        {
            HealAction();
        }
        if (Input.GetKeyDown(controlKeys.resetView.joystickKey) || Input.GetKeyDown(controlKeys.resetView.keyboardKey))
        {
            LookByPlayerSight();
        }
    }

    /// <summary>
    /// Runs what the weapon controller offers for the item in reach (pick up, replace, use) while
    /// the action button is shown.
    /// </summary>
    public virtual void CommitAction()
    {
        if (weaponScript.actionButtonIsActive)
        {
            weaponScript.action();
        }
    }
}
