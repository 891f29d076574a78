/*
 * Turns keyboard, mouse and on-screen touch controls into the player's movement and camera vectors
 * on MotorMotionInput, and forwards aiming, grenade, reload, weapon-switch and heal requests to
 * the player state machine. Awake caches the player components and the GUI child transforms,
 * scales them with Resize and records the default button positions. Start then seeds aimingData
 * from the camera vector and applies the saved button offsets. Update runs only while the game GUI
 * is not paused, and its Android branch skips MouseInput and JoystickInput. The static fields hold
 * joystick state, touch ids and the motion input for every instance, which lets the static
 * StopJoystick clear them.
 */
using System;
using UnityEngine;

[Serializable]
public partial class UniversalJoystick : MonoBehaviour
    {
        /// <summary>
        /// Static so StopJoystick can reach it without an instance; it stays null until some
        /// instance has run Awake.
        /// </summary>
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
        public float aimButtonDefaultPosX;
        [NonSerialized]
        public float aimButtonDefaultPosY;
        [NonSerialized]
        public Texture2D aimButtonAimTexture;
        [NonSerialized]
        public Texture2D aimButtonStabTexture;
        /// <summary>
        /// Starts at 10, which is neither 0 (stab) nor 1 (aim), so the first AimButtonStatus call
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
        public float grenadeButtonDefaultPosX;
        [NonSerialized]
        public float grenadeButtonDefaultPosY;
        [NonSerialized]
        public Transform weaponChangeButton;
        [NonSerialized]
        public Vector2 frameCenter;
        [NonSerialized]
        public Vector2 buttonCenter;
        /// <summary>
        /// Half the joystick frame's pixel width. CalculateJoystickData divides by it to turn the
        /// button's pixel offset into a stick deflection.
        /// </summary>
        [NonSerialized]
        public float joystickHalfsize;
        /// <summary>
        /// After scaling, each axis lies between -1.5 and 1.5. KeyBoardInput adds it to the
        /// keyboard axes.
        /// </summary>
        [NonSerialized]
        public static Vector2 joystickData;
        [NonSerialized]
        public static bool inMovement;
        [NonSerialized]
        public static bool inTouchpad;
        [NonSerialized]
        public static bool inAiming;
        public bool inActionAiming;
        public bool touchTheScreen;
        public bool changingWeapon;
        /// <summary>
        /// Set in Awake from Screen.width / 100 using integer division, so a width of 1366 gives
        /// 13, not 13.66.
        /// </summary>
        public float weaponChangeSensivity;
        [NonSerialized]
        public Vector2 direction;
        /// <summary>
        /// The multiplier currently in use. It starts at viewSensivity, and TryToDisaim resets it
        /// to viewSensivity when gun aiming ends.
        /// </summary>
        public float sensivity = 2f;
        public float viewSensivity = 2f;
        public float aimSensivity = 1f;
        public bool joyTriggerAim;
        [NonSerialized]
        public Vector2 aimingData;
        [NonSerialized]
        public bool switchingWeapon;
        public NetGameGui mainGui;
        public ControlKeys controlKeys;
        /// <summary>
        /// -1 means no finger is tracked. Awake and StopJoystick reset the touch ids to -1.
        /// </summary>
        [NonSerialized]
        public static int moveTouchId = -1;
        [NonSerialized]
        public static int aimTouchId = -1;
        
        public virtual void Awake()
        {
            // Saved preferences override the inspector defaults, but only when the key exists.
            if (PlayerPrefs.HasKey("LookSens"))
            {
                viewSensivity = PlayerPrefs.GetFloat("LookSens");
            }
            if (PlayerPrefs.HasKey("AimSens"))
            {
                aimSensivity = PlayerPrefs.GetFloat("AimSens");
            }
            // Input begins in look mode, not at the aim sensitivity.
            sensivity = viewSensivity;
            mainGui = transform.root.gameObject.GetComponent<NetGameGui>();
            // Needs an active object named Player in the scene: GameObject.Find returns null
            // otherwise, and the next line would throw.
            player = GameObject.Find("Player");
            motionInput = (MotorMotionInput)player.GetComponent("MotorMotionInput");
            weaponScript = (NetWeaponController)player.GetComponent("NetWeaponController");
            state = (NetPlayerStateMachine)player.GetComponent("NetPlayerStateMachine");
            joystickFrame = transform.Find("JoystickFrame");
            joystickButton = transform.Find("JoystickButton");
            joystickButtonGui = joystickButton.GetComponent<GUITexture>();
            joystickArea = transform.Find("JoystickArea");
            aimArea = transform.Find("AimArea");
            aimButton = transform.Find("AimButton");
            aimButtonGui = aimButton.GetComponent<GUITexture>();
            aimButtonAimTexture = (Texture2D)Resources.Load("Textures/Gui/AimButton");
            aimButtonStabTexture = (Texture2D)Resources.Load("Textures/Gui/StabButton");
            actionButton = transform.Find("ActionButton");
            actionArea = transform.Find("ActionArea");
            actionButtonGui = actionButton.GetComponent<GUITexture>();
            grenadeButton = transform.Find("GrenadeButton");
            grenadeButtonGui = grenadeButton.GetComponent<GUITexture>();
            // An absolute path from the scene root, unlike the relative Find calls above.
            weaponChangeButton = transform.root.Find("/_global/Gui/Onscreen/WeaponIcon");
            Resize.WidthRelative(joystickFrame, true);
            Resize.WidthRelative(joystickButton, true);
            Resize.WidthRelative(joystickArea, true);
            Resize.WidthRelative(aimArea, true);
            Resize.WidthRelative(aimButton, true);
            // The defaults are read after Resize has scaled the button, so the saved offsets are
            // applied to the scaled layout. Swapping the order would place the buttons from their
            // unscaled insets.
            aimButtonDefaultPosX = aimButtonGui.pixelInset.x;
            aimButtonDefaultPosY = aimButtonGui.pixelInset.y;
            Resize.WidthRelative(actionButton, true);
            Resize.WidthRelative(actionArea, true);
            Resize.WidthRelative(grenadeButton, true);
            grenadeButtonDefaultPosX = grenadeButtonGui.pixelInset.x;
            grenadeButtonDefaultPosY = grenadeButtonGui.pixelInset.y;
            // Read after the frame is resized, so the half size is in final screen pixels.
            joystickHalfsize = joystickFrame.GetComponent<GUITexture>().pixelInset.width / 2;
            weaponChangeSensivity = Screen.width / 100;
            // The static flags would otherwise carry stale values from an earlier instance or
            // scene, so they are cleared here.
            inMovement = false;
            moveTouchId = -1;
            inTouchpad = false;
            inAiming = false;
            aimTouchId = -1;
        }
        
        public virtual void Start()
        {
            // Without this seeding, aimingData stays (0,0), and the first frame with
            // touchTheScreen set would snap the camera vector to zero.
            SetAimingData();
            LoadAimButtonOffset();
        }
        
        public virtual void SetAimingData()
        {
            aimingData.x = motionInput.cameraVector.x;
            aimingData.y = motionInput.cameraVector.y;
        }
        
        public virtual void Update()
        {
            // The Android branch never calls MouseInput or JoystickInput, so it only has keyboard
            // and touch paths.
            if (Application.platform == RuntimePlatform.Android)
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
                        // While a touch drives the view, aimingData replaces the camera vector
                        // each frame, with z forced to 0.
                        motionInput.cameraVector = new Vector3(aimingData.x, aimingData.y, 0f);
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
                        motionInput.cameraVector = new Vector3(aimingData.x, aimingData.y, 0f);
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
        /// The offset is a fraction of screen width and moves the aim and grenade buttons together.
        /// For example, val 0.05 at width 1920 moves both 96 px right of their defaults.
        /// </summary>
        public virtual void SetAimButtonOffsetX(float val)
        {
            Rect aimInset = aimButtonGui.pixelInset;
            aimInset.x = aimButtonDefaultPosX + val * Screen.width;
            aimButtonGui.pixelInset = aimInset;
            Rect grenadeInset = grenadeButtonGui.pixelInset;
            grenadeInset.x = grenadeButtonDefaultPosX + val * Screen.width;
            grenadeButtonGui.pixelInset = grenadeInset;
        }
        
        public virtual void SetAimButtonOffsetY(float val)
        {
            Rect aimInset = aimButtonGui.pixelInset;
            // The vertical offset is also scaled by Screen.width, not by height.
            aimInset.y = aimButtonDefaultPosY + val * Screen.width;
            aimButtonGui.pixelInset = aimInset;
            Rect grenadeInset = grenadeButtonGui.pixelInset;
            grenadeInset.y = grenadeButtonDefaultPosY + val * Screen.width;
            grenadeButtonGui.pixelInset = grenadeInset;
        }
        
        public virtual void LoadAimButtonOffset()
        {
            // PlayerPrefs.GetFloat returns 0 for a missing key, so with no saved offsets the
            // buttons stay at their defaults.
            float offsetX = PlayerPrefs.GetFloat("aimOffsetX");
            float offsetY = PlayerPrefs.GetFloat("aimOffsetY");
            SetAimButtonOffsetX(offsetX);
            SetAimButtonOffsetY(offsetY);
        }
        
        public virtual bool IsTouchInsideList(Vector2 touchPos, Transform element)
        {
            // Tests the touch against the element's pixelInset in screen pixels, so the element
            // must carry a GUITexture.
            return element.GetComponent<GUITexture>().pixelInset.Contains(touchPos);
        }
        
        public virtual void CalculateJoystickData()
        {
            // While the player is dead the stick gives no movement, and the button's alpha is left
            // as it was.
            if (state.damage.dead)
            {
                joystickData = new Vector2(0f, 0f);
                return;
            }
            // Example: with a half size of 100 and the button 50 px right of the frame center, x =
            // 0.5, which becomes 0.75 after the 1.5 scale.
            float x = (buttonCenter.x - frameCenter.x) / joystickHalfsize;
            float y = (buttonCenter.y - frameCenter.y) / joystickHalfsize;
            x = Mathf.Clamp(x, -1f, 1f);
            y = Mathf.Clamp(y, -1f, 1f);
            joystickData = new Vector2(x * 1.5f, y * 1.5f);
            // The button fades as the stick deflects. In the example above, alpha = 1 - 0.75 =
            // 0.25.
            float alpha = 1 - joystickData.magnitude;
            Color color = joystickButtonGui.color;
            color.a = alpha;
            joystickButtonGui.color = color;
        }
        
        public virtual Vector2 CalculateDelta(Touch touch)
        {
            // Rescales the touch's movement to this frame's duration. For example, a frame time of
            // 0.016 against a touch delta time of 0.032 gives k = 0.5, so half the movement is
            // used.
            float k = Time.deltaTime / touch.deltaTime;
            // A touch deltaTime of zero gives Infinity, or NaN when both times are zero, so the
            // raw delta is used instead.
            if (float.IsNaN(k) || float.IsInfinity(k))
            {
                k = 1f;
            }
            return touch.deltaPosition * k;
        }
        
        public virtual void CalculateAimingData()
        {
            // Normalizes to a 360 px wide reference. At width 1080 the scale is 3, so a 30 px drag
            // adds 10 × sensivity.
            float screenScale = Screen.width / 360f;
            float x = motionInput.cameraVector.x + (direction.x / screenScale) * sensivity;
            // Subtracted, so a positive direction.y lowers the y component. The result is built
            // from the current camera vector, so each call adds to it.
            float y = motionInput.cameraVector.y - (direction.y / screenScale) * sensivity;
            aimingData = new Vector2(x, y);
        }
        
        public virtual void KeyBoardInput()
        {
            // Each axis can reach about 2.5, since the keyboard axis (up to 1) and the joystick
            // (up to 1.5) are added with no clamp.
            motionInput.movementVector = new Vector3(Input.GetAxis("Horizontal") + joystickData.x, Input.GetAxis("Vertical") + joystickData.y, 0f);
            if (Input.GetKeyDown(KeyCode.LeftShift))
            {
                state.SetSpeed(1.5f);
            }
            // Releasing Shift returns to free running only when the player is not aimed.
            if (Input.GetKeyUp(KeyCode.LeftShift) && !state.aimed)
            {
                state.FreeRun();
            }
            if (Input.GetKeyDown("f"))
            {
                CommitAction();
            }
            // GetKey repeats every frame while G is held. Grenade aiming needs no gun aim, no
            // semi-locked state and at least one grenade.
            if (Input.GetKey("g"))
            {
                if (!inAiming)
                {
                    if (!state.semiLockedState)
                    {
                        if (state.weaponCont.grenades > 0)
                        {
                            state.AimCamera();
                            state.weaponCont.AimGrenade();
                            inActionAiming = true;
                        }
                    }
                }
            }
            // Releasing G cancels only a grenade aim that was started, and only when neither a
            // touchpad drag nor gun aiming is in progress.
            if (Input.GetKeyUp("g"))
            {
                if (inActionAiming)
                {
                    if (!inTouchpad)
                    {
                        if (!inAiming)
                        {
                            inActionAiming = false;
                            state.CameraDisaim();
                            state.GrenadeDisaim();
                        }
                    }
                }
            }
            if (Input.GetKeyDown("r"))
            {
                // Reloading is ignored during grenade aiming.
                if (!inActionAiming)
                {
                    state.TryToReload();
                }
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
            // In a locked or semi-locked state the button is hidden and the method returns early,
            // leaving lastAimButtonStatus unchanged.
            if (!state.semiLockedState && !state.lockedState)
            {
                // The button is hidden when currentWeapon is 0 and no enemy is within stab reach.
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
                return;
            }
            // The texture is assigned only when the status changes (0 for stab, 1 for aim), not on
            // every frame.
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
            // In a semi-locked state the grenade button is hidden whatever the grenade count.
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
        
        /// <summary>
        /// Also changes the multiplier in use right away, and saves the value under the same key
        /// Awake reads.
        /// </summary>
        public virtual void SetLookSensivity(float newValue)
        {
            viewSensivity = newValue;
            sensivity = newValue;
            PlayerPrefs.SetFloat("LookSens", newValue);
        }
        
        /// <summary>
        /// Only stores and saves the value; sensivity itself is not changed here.
        /// </summary>
        public virtual void SetAimSensivity(float newValue)
        {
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
        /// Static, so it works without an instance but needs Awake to have set the static
        /// references. It clears movement and both touch ids, but leaves inAiming set.
        /// </summary>
        public static void StopJoystick()
        {
            joystickData = new Vector2(0f, 0f);
            motionInput.movementVector = new Vector3(0f, 0f, 0f);
            joystickFrame.GetComponent<GUITexture>().enabled = false;
            joystickButtonGui.enabled = false;
            inMovement = false;
            moveTouchId = -1;
            inTouchpad = false;
            aimTouchId = -1;
        }
        
        public virtual void LookByPlayerSight()
        {
            UnityEngine.Debug.Log("reset camera");
            // Re-reads aimingData after rotating the camera so the next touch frame does not push
            // the old view back.
            motionInput.SetCameraRotation(player.transform.rotation);
            SetAimingData();
        }
        
        public virtual void TryToDisaim()
        {
            // Gun aiming is checked first: ending it restores the look sensitivity and releases
            // the trigger. Only when no gun aim is active is a grenade aim cancelled.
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
