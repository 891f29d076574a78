/*
 * Turns keyboard, mouse and on-screen touch controls into the movement and camera vectors of a
 * shared motion input object, and shows or hides the aim, action and grenade buttons to match the
 * player's state. Awake loads saved sensitivities, caches and resizes the child GUI elements and
 * resets the static touch flags and ids. Start then pulls the player, motion input, weapon
 * controller and state machine from globals, so Update relies on Start having run first. Each
 * unpaused frame, Update refreshes button visibility and movement, then writes aimingData into the
 * camera vector while the screen is touched. Many fields are static, so every instance shares
 * them, and StopJoystick can clear them.
 */
using System;
using System.Linq;
using UnityEngine;
using UnityScript.Lang;

[Serializable]
public partial class NetJoystick : MonoBehaviour
{
    [NonSerialized]
    public static MotorMotionInput motionInput;
    [NonSerialized]
    public NetWeaponController weaponScript;
    [NonSerialized]
    public NetPlayerStateMachine state;
    [NonSerialized]
    public GameObject player;
    [NonSerialized]
    public static Transform joystickFrame;
    [NonSerialized]
    public Transform joystickButton;
    [NonSerialized]
    public static GUITexture joystickButtonGui;
    [NonSerialized]
    public Transform joystickArea;
    [NonSerialized]
    public Transform aimArea;
    [NonSerialized]
    public Transform aimButton;
    public GUITexture aimButtonGui;
    [NonSerialized]
    public Texture2D aimButtonAimTexture;
    [NonSerialized]
    public Texture2D aimButtonStabTexture;
    /// <summary>
    /// 10 matches neither 0 (stab texture) nor 1 (aim texture), so the first AimButtonStatus call
    /// always assigns a texture.
    /// </summary>
    [NonSerialized]
    public int lastAimButtonStatus = 10;
    [NonSerialized]
    public Transform actionButton;
    [NonSerialized]
    public Transform actionArea;
    [NonSerialized]
    public GUITexture actionButtonGui;
    [NonSerialized]
    public Transform grenadeButton;
    [NonSerialized]
    public GUITexture grenadeButtonGui;
    [NonSerialized]
    public Transform weaponChangeButton;
    [NonSerialized]
    public Vector2 frameCenter;
    [NonSerialized]
    public Vector2 buttonCenter;
    [NonSerialized]
    public float joystickHalfsize;
    [NonSerialized]
    public static Vector2 joystickData;
    [NonSerialized]
    public static bool inMovement;
    [NonSerialized]
    public static bool inTouchpad;
    [NonSerialized]
    public static bool inAiming;
    public bool inActionAiming = false;
    public bool touchTheScreen = false;
    public bool changingWeapon = false;
    public float weaponChangeSensivity;
    [NonSerialized]
    public Vector2 direction;
    public float sensivity = 2f;
    public float viewSensivity = 2f;
    public float aimSensivity = 1f;
    public bool joyTriggerAim = false;
    [NonSerialized]
    public Vector2 aimingData;
    /// <summary>
    /// -1 is the value written whenever input is reset in Awake or StopJoystick.
    /// </summary>
    [NonSerialized]
    public static int moveTouchId = -1;
    [NonSerialized]
    public static int aimTouchId = -1;
    [NonSerialized]
    public bool switchingWeapon;
    public NetGameGui mainGui;
    public ControlKeys controlKeys;
    
    public virtual void Awake()
    {
        if (PlayerPrefs.HasKey("LookSens"))
        {
            viewSensivity = PlayerPrefs.GetFloat("LookSens");
        }
        if (PlayerPrefs.HasKey("AimSens"))
        {
            aimSensivity = PlayerPrefs.GetFloat("AimSens");
        }
        // The active sensitivity starts at the look value; TryToDisaim restores it to
        // viewSensivity when aiming ends.
        sensivity = viewSensivity;
        // Cache the transforms of our gui objects
        joystickFrame = transform.Find("JoystickFrame");
        joystickButton = transform.Find("JoystickButton");
        joystickButtonGui = (GUITexture)joystickButton.GetComponent(typeof(GUITexture));
        joystickArea = transform.Find("JoystickArea");
        aimArea = transform.Find("AimArea");
        aimButton = transform.Find("AimButton");
        aimButtonGui = (GUITexture)aimButton.GetComponent(typeof(GUITexture));
        aimButtonAimTexture = (Texture2D)Resources.Load("Textures/Gui/AimButton");
        aimButtonStabTexture = (Texture2D)Resources.Load("Textures/Gui/StabButton");
        actionButton = transform.Find("ActionButton");
        actionArea = transform.Find("ActionArea");
        actionButtonGui = (GUITexture)actionButton.GetComponent(typeof(GUITexture));
        grenadeButton = transform.Find("GrenadeButton");
        grenadeButtonGui = (GUITexture)grenadeButton.GetComponent(typeof(GUITexture));
        weaponChangeButton = transform.root.Find("/_global/Gui/Onscreen/WeaponIcon");
        // Resize GUI according to screen size
        Resize.WidthRelative(joystickFrame, true);
        Resize.WidthRelative(joystickButton, true);
        Resize.WidthRelative(joystickArea, true);
        Resize.WidthRelative(aimArea, true);
        Resize.WidthRelative(aimButton, true);
        Resize.WidthRelative(actionButton, true);
        Resize.WidthRelative(actionArea, true);
        Resize.WidthRelative(grenadeButton, true);
        // Pre-calculate joystick values
        joystickHalfsize = ((GUITexture)joystickFrame.GetComponent(typeof(GUITexture))).pixelInset.width / 2;
        // Screen.width / 100 is integer division before the float conversion, so 1080 and 1099
        // both give 10.
        weaponChangeSensivity = (Screen.width / 100);
        //  Set inputs to default values
        inMovement = false;
        moveTouchId = -1;
        inTouchpad = false;
        inAiming = false;
        aimTouchId = -1;
    }

    public virtual void Start()
    {
        // Find this player and assign it as target
        mainGui = GlobalVar.gameGui;
        player = GlobalVar.playerGO;
        motionInput = GlobalVar.motionInput;
        weaponScript = GlobalVar.playerWeapon;
        state = GlobalVar.playerState;
        // Seeds aimingData from the current camera vector, so writing it back in Update does not
        // move the camera until new aiming data is calculated.
        SetAimingData();
    }

    public virtual void SetAimingData()
    {
        // Only x and y are copied, matching Update, which writes aimingData back with z set to 0.
        aimingData.x = motionInput.cameraVector.x;
        aimingData.y = motionInput.cameraVector.y;
    }

    public virtual void Update()
    {
        // Both branches run the same steps, except that other platforms also fall back to
        // MouseInput when the screen isn't touched and then call JoystickInput.
        if (Application.platform == RuntimePlatform.IPhonePlayer)
        {
            if (!mainGui.pauseStatus)
            {
                KeyBoardInput();
                AimButtonStatus();
                ActionButtonStatus();
                GrenadeButtonStatus();
                OnScreenJoystick();
                if (touchTheScreen)
                {
                    motionInput.cameraVector = new Vector3(aimingData.x, aimingData.y, 0);
                }
            }
        }
        else
        {
            if (!mainGui.pauseStatus)
            {
                KeyBoardInput();
                AimButtonStatus();
                ActionButtonStatus();
                GrenadeButtonStatus();
                OnScreenJoystick();
                if (touchTheScreen)
                {
                    motionInput.cameraVector = new Vector3(aimingData.x, aimingData.y, 0);
                }
                else
                {
                    MouseInput();
                }
                JoystickInput();
            }
        }
    }

    /// <summary>
    /// pixelInset is in screen pixels, so touchPos must be given in pixel coordinates.
    /// </summary>
    public virtual bool IsTouchInsideList(Vector2 touchPos, Transform element)
    {
        return ((GUITexture)element.GetComponent(typeof(GUITexture))).pixelInset.Contains(touchPos);
    }

    public virtual void CalculateJoystickData()
    {
        // A dead player gets no movement from the button offset.
        if (state.damage.dead)
        {
           NetJoystick.joystickData = new Vector2(0, 0);
           // Returning early also leaves the button's alpha at its previous value.
           return;
        }
        // Calculate joystick movement
        float cx = (buttonCenter.x - frameCenter.x) / joystickHalfsize;
        float cy = (buttonCenter.y - frameCenter.y) / joystickHalfsize;
        cx = Mathf.Clamp(cx, -1, 1);
        cy = Mathf.Clamp(cy, -1, 1);
        // Send our joystick data
        NetJoystick.joystickData = new Vector2(cx * 1.5f, cy * 1.5f);
        // Joystick transparent according to motion
        float aplha = (1 - NetJoystick.joystickData.magnitude);
        Color tempjoystickColor = NetJoystick.joystickButtonGui.color;
        tempjoystickColor.a = aplha;
        NetJoystick.joystickButtonGui.color = tempjoystickColor;
    }

    public virtual Vector2 CalculateDelta(Touch touch)
    {
        // Scales the touch's movement to this frame's duration, e.g. a 0.016 s frame against a
        // 0.032 s touch delta halves it. A zero touch deltaTime gives infinity, or NaN if both are
        // zero, so the ratio falls back to 1.
        float ratio = (Time.deltaTime / touch.deltaTime);
        if (float.IsNaN(ratio) || float.IsInfinity(ratio))
        {
            ratio = 1f;
        }
        return touch.deltaPosition * ratio;
    }

    public virtual void CalculateAimingData()
    {
        // Normalizes to a 360 px wide reference, e.g. on a 720 px screen a 10 px drag with
        // sensivity 2 adds 10 to the camera x. Y is subtracted, so an upward drag lowers
        // cameraVector.y.
        float screenScale = Screen.width / 360f;
        float cX = motionInput.cameraVector.x + ((direction.x / screenScale) * sensivity);
        float cY = motionInput.cameraVector.y - ((direction.y / screenScale) * sensivity);
        aimingData = new Vector2(cX, cY);
    }

    public virtual void KeyBoardInput()
    {
        // Keyboard axes and joystickData are added, so each component can exceed 1, up to 2.5 with
        // a full key press and a full stick.
        motionInput.movementVector = new Vector3(Input.GetAxis("Horizontal") + joystickData.x, Input.GetAxis("Vertical") + joystickData.y, 0);
        if (Input.GetKeyDown(KeyCode.LeftShift))
        {
            // Holding LeftShift sets speed 1.5, and releasing it calls FreeRun.
            state.SetSpeed(1.5f);
        }
        if (Input.GetKeyUp(KeyCode.LeftShift))
        {
            state.FreeRun();
        }
        if (Input.GetKeyDown("f"))
        {
            CommitAction();
        }
        // GetKey is true on every frame the key is held, so AimCamera and AimGrenade are called
        // repeatedly while g is down, as long as the player isn't aiming or semi-locked and has
        // grenades.
        if ((Input.GetKey("g") && (!inAiming) && (!state.semiLockedState) && state.weaponCont.grenades > 0))
        {
            state.AimCamera();
            state.weaponCont.AimGrenade();
            inActionAiming = true;
        }
        // Releasing g cancels the grenade aim only when no touchpad or weapon aiming is active.
        if (Input.GetKeyUp("g") && inActionAiming && (!inTouchpad) && (!inAiming))
        {
            inActionAiming = false;
            state.CameraDisaim();
            state.GrenadeDisaim();
        }
        // Reloading is blocked while a grenade is being aimed.
        if (Input.GetKeyDown("r") && !inActionAiming)
        {
            state.TryToReload();
        }
        if (Input.GetKeyDown("q"))
        {
            state.WeaponSwitchState();
        }
        if (Input.GetKeyDown(controlKeys.healKey.keyboardKey))
        {
            HealAction();
        }
    }

    public virtual void AimButtonStatus()
    {
        // Locked or semi-locked states hide the button and return. Otherwise it is hidden only
        // when weapon 0 is held and no enemy can be stabbed.
        if (!state.semiLockedState && !state.lockedState)
        {
            if (!state.weaponCont.FoundEnemyToStab() && state.weaponCont.currentWeapon == 0)
            {
                aimButtonGui.enabled = false;
            }
            else
            {
                aimButtonGui.enabled = true;
            }
        }
        else
        {
            aimButtonGui.enabled = false;
            // The early return skips the texture step, so lastAimButtonStatus keeps its old value.
            return;
        }
        // The texture is swapped only when the stab/aim status changes, tracked by
        // lastAimButtonStatus (0 stab, 1 aim), instead of being reassigned every frame.
        if (state.weaponCont.FoundEnemyToStab())
        {
            if (lastAimButtonStatus != 0)
            {
                aimButtonGui.enabled = true;
                aimButtonGui.texture = aimButtonStabTexture;
                lastAimButtonStatus = 0;
            }
        }
        else
        {
            if (lastAimButtonStatus != 1)
            {
                aimButtonGui.texture = aimButtonAimTexture;
                aimButtonGui.enabled = true;
                lastAimButtonStatus = 1;
            }
        }
    }

    public virtual void ActionButtonStatus()
    {
        // Mirrors the weapon controller's actionButtonIsActive flag every frame.
        if (weaponScript.actionButtonIsActive)
        {
            actionButtonGui.enabled = true;
        }
        else
        {
            actionButtonGui.enabled = false;
        }
    }

    public virtual void GrenadeButtonStatus()
    {
        // The grenade button shows only when the player isn't semi-locked and has at least one
        // grenade.
        if (!state.semiLockedState)
        {
            if (weaponScript.grenades > 0)
            {
                grenadeButtonGui.enabled = true;
            }
            else
            {
                grenadeButtonGui.enabled = false;
            }
        }
        else
        {
            grenadeButtonGui.enabled = false;
        }
    }

    public virtual void CheckBeforeAim()
    {
        state.AimButtonAction();
    }

    public virtual void SetLookSensivity(float newValue)
    {
        // Also overwrites the active sensivity at once, whether or not the player is aiming, and
        // saves it under "LookSens".
        viewSensivity = newValue;
        sensivity = newValue;
        PlayerPrefs.SetFloat("LookSens", newValue);
    }

    public virtual void SetAimSensivity(float newValue)
    {
        // Only stores and saves the aim value; the active sensivity is left unchanged.
        aimSensivity = newValue;
        PlayerPrefs.SetFloat("AimSens", newValue);
    }

    public virtual void HealAction()
    {
        state.weaponCont.UseHealthPack();
    }

    public virtual void OnDisable()
    {
        StopJoystick();
    }

    /// <summary>
    /// Touches only static fields, so Awake must have cached joystickFrame and joystickButtonGui,
    /// and motionInput must already be set. Clears movement and both touch tracks and hides the
    /// joystick.
    /// </summary>
    public static void StopJoystick()
    {
        joystickData = new Vector2(0, 0);
        motionInput.movementVector = new Vector3(0, 0, 0);
        joystickFrame.GetComponent<GUITexture>().enabled = false;
        joystickButtonGui.enabled = false;
        NetJoystick.inMovement = false;
        moveTouchId = -1;
        NetJoystick.inTouchpad = false;
        aimTouchId = -1;
    }

    public virtual void LookByPlayerSight()
    {
        print("reset camera");
        // After turning the camera to the player's rotation, aimingData is re-seeded so later
        // touch aiming starts from the new view.
        motionInput.SetCameraRotation(player.transform.rotation);
        SetAimingData();
    }

    public virtual void TryToDisaim()
    {
        // Weapon aiming is handled first: it restores the look sensitivity and releases the
        // trigger. Grenade aiming is cancelled only when the player isn't aiming the weapon.
        if (inAiming)
        {
            inAiming = false;
            sensivity = viewSensivity;
            state.CameraDisaim();
            weaponScript.trigger = false;
        }
        else
        {
            if (inActionAiming)
            {
                inActionAiming = false;
                state.CameraDisaim();
                state.GrenadeDisaim();
            }
        }
    }
}
