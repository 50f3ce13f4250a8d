/*
 * Steers and runs the player. Gyro, keyboard, swipe and soft-button input becomes a screen point
 * in SetDragPt, which is projected onto the ground plane as a drag target. On each physics step
 * SetControllerPosition moves this invisible controller toward that target, handling ground
 * raycasts, jumps, wall stops and car surfing. FixedUpdate then sets the player body's velocity to
 * a per-axis fraction of the gap between controller and body, while MoveForward pushes the parent
 * along x at the difficulty speed. LateUpdate makes the camera trail the body and writes the
 * camera's ground footprint corners to Game.inst. Handlers registered in OnEnable, and removed in
 * OnDisable, reset positions, attach kit prefabs and set the boss stop point.
 */
using UnityEngine;

public class PlayerController : MonoBehaviour {
    /// <summary>
    /// Multiplied by Screen.width and applied on every Update frame an arrow or A/D key is held,
    /// not once per press; at 1920 px wide, 0.03 moves the drag point 57.6 px per frame.
    /// </summary>
    public float _keyboardSensitivity = 0.03f;  //percentage of screen to move every keypress
    public float _softbuttonSensitivity = 0.03f;  //percentage of screen to move each frame the button is held down
    /// <summary>
    /// Blends the camera pitch between its actual height (0) and the fixed _camHeight (1); see
    /// SetCamera for a worked value.
    /// </summary>
    public float _camRotationLock = 0.6f;    //0=rotate camera proportional to y, 1=locked rotation
    public float _camFallbehindSurf = -6.5f;    //move camera behind when player is surfing
    public float _camFallbehind = -4.5f;    //move camera behind 
    public float _camHeight = 6.0f;    //move camera up
    public float _camRotation = 42.0f;    //rotation along downward axis
    public float _camSpeed = 4.0f;    //how fast the camera follows
    public float _maxY = 6.0f;    //max player height
    /// <summary>
    /// Z is clamped relative to the body's current z, so the controller can lead the body sideways
    /// by at most this much on any step.
    /// </summary>
    public float _maxZdeviation = 1.3f;    //max player deviation from city center line
    public float _speedEasy = 5.0f;    //run speed (asphault) easy mode
    public float _speedNormal = 5.5f;    //run speed (asphault) normal mode
    public float _speedHard = 7.0f;    //run speed (asphault) hard mode
    /// <summary>
    /// Each component multiplies the matching axis of the controller-minus-body gap to give the
    /// body's velocity; y multiplies _accY rather than a height gap. Grounded with the controller
    /// 1.0 to the side in z, the body moves at 0.3 per second along z.
    /// </summary>
    public Vector3 _playerPull = new Vector3(1.0f, 0.25f, 0.3f);     //how fast the player follows the controller
    public Vector3 _playerPullAir = new Vector3(1.0f, 0.25f, 0.2f);  //how fast the player follows the controller while in air
    public LayerMask _collisionLayers;  //player must step on these layers
    public float _jumpHeight = 0.9f;    //jump height of jumpt
    public float _jumpSideways = 0.5f;  //movement along z while in air is multiplied with this
    /// <summary>
    /// Length of _jumpTimer: while it runs, no new jump starts and the controller is not snapped
    /// back down to the ground height.
    /// </summary>
    public float _jumpGrace = 0.2f;     //jump button can be pressed this grace period before touching ground
    public float _gravity = 10.0f;   //gravity
    public AudioClip _sndfxJump;  //sound played when the player jumps
    public float _throwAngle = 10.0f;   //angle at which player throws balloons
    /// <summary>
    /// FireBalloon refuses to throw while the timer set from this is positive, and the offence kit
    /// it paused resumes when the timer runs out.
    /// </summary>
    public float _balloonDelay = 0.3f;  //delay between balloon throws (balloon empty animation duration ??)
    public float _balloonPower = 20.0f; //force by which water balloons are thrown
    public PlayerBody _player;  //reference to player body
    public Transform _playerKitAttach;  //reference to kit attach point
    public ParticleSystem _surfSpray;   //CarSurf particle attachment
    public ParticleSystem _activationFx;    //VFX to play when kit is activated
    public WaterBalloon _waterBalloon;  //reference to WaterBalloon we throw from this player
    private float _balloonTimer = 0.0f; //wait some time between balloon throws (balloon empty animation duration)
    private float _jumpTimer = 0.0f; //contains the time of a jump
    /// <summary>
    /// Steering point in screen pixels; its x drifts back to screen center in FixedUpdate and is
    /// clamped to the screen width.
    /// </summary>
    private Vector2 _dragPt = Vector2.zero;
    /// <summary>
    /// World-space change of the drag target per time, clamped to length 1 and decayed every
    /// physics step; in the air its z carries sideways momentum.
    /// </summary>
    private Vector3 _dragVelocity = Vector3.zero;
    /// <summary>
    /// Ground-plane point under _dragPt with x made relative to the controller; only its z is used
    /// to place the controller while grounded.
    /// </summary>
    private Vector3 _dragTarget = Vector3.zero;
    /// <summary>
    /// Time.fixedTime of the last SetDragPt call, used to turn target changes into _dragVelocity.
    /// </summary>
    private float _dragTime = 0;
    private int _gyroFail = 0;
    /// <summary>
    /// Recomputed on every physics step by the downward raycast in SetControllerPosition; read by
    /// FixedUpdate, SetAnimation and FireBalloon.
    /// </summary>
    private bool _grounded = false;
    private bool _jumpNextFrame = false;
    /// <summary>
    /// Vertical term fed into the body's y velocity: reset to 0 on ground, reduced by gravity in
    /// the air, and set to the height gap while a jump timer runs.
    /// </summary>
    private float _accY = 0.0f;
    private float _surfStart = 0.0f;
    private bool _surfing = false;
    /// <summary>
    /// World x at which running stops in front of a boss; 0 means no boss stop is active.
    /// </summary>
    private float _bossX = 0.0f;
    /// <summary>
    /// Handlers are kept in fields so OnDisable can remove the same delegate instances it added.
    /// </summary>
    private VoidEvent _onRelaunch;
    private StartEvent _onGameStarted;
    private KitActivatedEvent _onKitActivated;
    private BossModeEvent _onBossMode;
    private VoidEvent _onContinueAfterBoss;

    //autorun animations
    public string _idleAnimation = "Character_IdleStand";

    public string _runAnimation = "Character_Run";
    public string _leanLeftAnimation = "Character_Run_LeanLeft";
    public string _leanRightAnimation = "Character_Run_LeanRight";
    /// <summary>
    /// The "Empty" variants are used when nothing is attached under _playerKitAttach.
    /// </summary>
    public string _runAnimationEmpty = "CharacterEmpty_Run";
    public string _leanLeftAnimationEmpty = "CharacterEmpty_Run_LeanLeft";
    public string _leanRightAnimationEmpty = "CharacterEmpty_Run_LeanRight";

    public string _jumpUpAnim = "Character_Jump_Up";

    public string _fallDownAnim = "Character_Jump_Down";

    //get running speed depending on difficulty level
    private float maxRunningSpeed
    {
        get
        {
            // Any mode other than the three listed gives 0, and MoveForward then clamps running
            // speed to 0.
            switch (Game.inst.mode)
            {
                case GameMode.EASY:
                    return this._speedEasy;
                case GameMode.NORMAL:
                    return this._speedNormal;
                case GameMode.HARD:
                    return this._speedHard;
            }
            return 0.0f;
        }
    }

    //initialize game and event listeners
    private void OnEnable()
    {
        Game.inst.onRelaunch += _onRelaunch = delegate()
        {
            this.ResetPlayerPosition();
        };
        Game.inst.onGameStarted += _onGameStarted = delegate(StartMode startMode, Vector3 startpt)
        {
            //if a game is started increase the controller position if we are coming from autosave
            if (startMode == StartMode.Continue)
            {
                // Local x is zeroed because forward progress lives in the parent's x; y and z come
                // from the saved point.
                this.transform.localPosition = new Vector3(0.0f, startpt.y, startpt.z);
                // The body is switched to kinematic while it is moved onto the controller, then
                // switched back.
                this._player.rigidbody.isKinematic = true;
                this._player.transform.localPosition = this.transform.localPosition;
                this._player.rigidbody.isKinematic = false;
                // Syncing the target z stops SetControllerPosition, which copies _dragTarget.z
                // into the controller on ground, from pulling the player back to an old lane.
                this._dragTarget.z = this.transform.position.z;
            }
            else
            {
                this.ResetPlayerPosition();
            }
            // Screen.width / 2 is integer division before conversion, so odd widths round down.
            this._dragPt.x = Screen.width / 2;
        };
        Game.inst.onKitActivated += _onKitActivated = delegate(KitDef kit)
        {
            //if this is not a drone kit (although technically spawned by the drone!) then instantiate kit prefab and perform activation
            if (kit.category != KitCat.DRONE && kit.prefab)
            {
                GameObject instance = (GameObject)Instantiate(kit.prefab, Vector3.zero, Quaternion.identity);
                instance.transform.parent = this._playerKitAttach;
                instance.transform.position = this._playerKitAttach.position;
                instance.transform.rotation = this._playerKitAttach.rotation;
                instance.transform.localScale = this._playerKitAttach.localScale;
                // The deactivator is stored on Game so FixedUpdate can end the kit when its life
                // or water runs out.
                KitDeactivator kitDeactivator = instance.AddComponent<KitDeactivator>();
                kitDeactivator.kit = kit;
                // Every category other than DEFENCE fills the offence slot.
                if (kit.category == KitCat.DEFENCE)
                    Game.inst.defenceKitDeactivator = kitDeactivator;
                else
                    Game.inst.offenceKitDeactivator = kitDeactivator;
                this._activationFx.Play();
            }

            //send activation to server
            switch (kit.typeOfKit)
            {
                case KitType.WaterCannon:
                    Game.inst.sendWaterRefill((int)kit.initValue);
                    break;
                case KitType.HealthBoost:
                    Game.inst.sendHealthBonus((int)kit.initValue);
                    break;
                case KitType.Drone:
                    Game.inst.sendDroneRequest(kit);
                    break;
            }
        };
        Game.inst.onBossMode += _onBossMode = delegate(Enemy bossman)
        {
            // The stop point sits 6 units before the boss; MoveForward slows over the last 3 units
            // and halts there.
            if (bossman != null)
                this._bossX = bossman.transform.position.x - 6.0f;
        };
        Game.inst.onContinueAfterBoss += _onContinueAfterBoss = delegate
        {
            this._bossX = 0.0f;
        };
        // Both components must be on this GameObject, or these calls and the ones in OnDisable
        // fail with a null reference.
        this.GetComponent<DragRecognizer>().OnGesture += this.OnDrag;
        this.GetComponent<FingerDownDetector>().OnFingerDown += this.OnFingerDown;
    }

    //actually reset the player position
    private void ResetPlayerPosition()
    {
        // Local x is 0 because the parent carries the x position; playerStart only supplies y and
        // z here.
        this.transform.localPosition = new Vector3(0.0f, Game.inst.playerStart.y, Game.inst.playerStart.z);
        this._player.transform.localPosition = this.transform.localPosition;
        this._dragTarget.z = this.transform.position.z;
        this._dragPt.x = Screen.width / 2;
        // Zero speed makes MoveForward ramp up again from standstill.
        Game.inst.runningSpeed = 0.0f;
        this._bossX = 0.0f;
    }

    //draw some helpers for debugging
    private void OnDrawGizmos()
    {
        Gizmos.color = Color.blue;
        // Blue line shows the drag velocity scaled by 2 above the controller; the magenta spheres
        // are the ground corners from CalcNearAndFarEdges.
        Gizmos.DrawLine(this.transform.position + Vector3.up, this.transform.position + Vector3.up + this._dragVelocity * 2f);
        Gizmos.color = Color.magenta;
        Gizmos.DrawSphere(Game.inst.worldFarLeft, 0.5f);
        Gizmos.DrawSphere(Game.inst.worldFarRight, 0.5f);
        Gizmos.DrawSphere(Game.inst.worldNearLeft, 0.5f);
        Gizmos.DrawSphere(Game.inst.worldNearRight, 0.5f);
    }

    //remove event handlers
    private void OnDisable()
    {
        Game.inst.onRelaunch -= _onRelaunch;
        Game.inst.onGameStarted -= _onGameStarted;
        Game.inst.onKitActivated -= _onKitActivated;
        Game.inst.onBossMode -= _onBossMode;
        Game.inst.onContinueAfterBoss -= _onContinueAfterBoss;
        this.GetComponent<DragRecognizer>().OnGesture -= this.OnDrag;
        this.GetComponent<FingerDownDetector>().OnFingerDown -= this.OnFingerDown;
    }

    //handle gyro and keyboard controls and the escape key
    private void Update()
    {
        //read controls depending one player settings
        switch (Game.inst.playerData.controlScheme)
        {
            case ControlScheme.GYRO:
			{
				Gyroscope gyro = Input.gyro;
				// Screen.width / dpi is the screen width in inches, with 160 dpi assumed when
				// Unity reports 0; at 1080 px and dpi 0 this is 6.75 inches, so x is 2025 px per
				// unit of tilt.
				float x = 300.0f * (Screen.width / (Screen.dpi == 0 ? (160.0f) : Screen.dpi));
				// Dividing by 0.25 + 0.75|z| scales the sideways tilt more when the device is
				// upright (z = 0, divisor 0.25, four times) than when it lies flat (|z| = 1,
				// divisor 1). Tilt 0.1 upright gives 0.4, i.e. 810 px off center in the example
				// above, later clamped to the screen.
				float gravity = Input.gyro.gravity.x / (0.25f + 0.75f * Mathf.Abs(Input.gyro.gravity.z));
				// The sign flips when gravity's z is positive, so steering direction stays
				// consistent on that side of the device.
				if(gyro.gravity.z > 0.0f) {
					gravity = -gravity;
				}
				// The y of one tenth of the screen height picks a ground point near the bottom
				// edge of the view.
				this.SetDragPt(new Vector2(Screen.width / 2 + x * gravity, Screen.height / 10));
				break;
			}
            // Steering uses GetKey and repeats every frame held; fire and jump use GetKeyDown and
            // trigger once per press.
            case ControlScheme.KEYBOARD:
                if (Input.GetKey(KeyCode.LeftArrow) || Input.GetKey(KeyCode.A))
                    this.SetDragPt(new Vector2(this._dragPt.x - this._keyboardSensitivity * Screen.width, Screen.height / 10));
                else if (Input.GetKey(KeyCode.RightArrow) || Input.GetKey(KeyCode.D))
                    this.SetDragPt(new Vector2(this._dragPt.x + this._keyboardSensitivity * Screen.width, Screen.height / 10));
                if (Input.GetKeyDown(KeyCode.Space) || Input.GetKeyDown(KeyCode.S) || Input.GetKeyDown(KeyCode.DownArrow) || Input.GetKeyDown(KeyCode.RightControl))
                    this.FireBalloon();
                if (Input.GetKeyDown(KeyCode.UpArrow) || Input.GetKeyDown(KeyCode.W))
                    this.Jump();
                break;
            // Soft buttons are handled by OnFingerDown and OnDrag, not polled here.
            case ControlScheme.BUTTONS:
                break;
        }

        // Escape handling per state; RUNNING and GAME_OVER ignore it.
        switch (Game.inst.state)
        {
            case GameState.RUNNING:
				break;
            case GameState.PAUSE:
                if (Input.GetKeyDown(KeyCode.Escape))
                    Game.inst.ResumeGame();
                break;
            case GameState.GAME_OVER:
                break;
            case GameState.HIGHSCORE:
                if (Input.GetKeyDown(KeyCode.Escape))
                    Game.inst.ShowIntro();
                break;
            case GameState.PROMO:
                if (Input.GetKeyDown(KeyCode.Escape))
                    Game.inst.ShowIntro();
                break;
            case GameState.INTRO:
                if (Input.GetKeyDown(KeyCode.Escape))
                    Game.inst.ShowMessage("QUIT.Title", "QUIT.Yes", "QUIT.No", (res) =>
                    {
                        // Only a dialog result of -2 quits; every other result returns to the
                        // intro.
                        if (res == -2)
                            Application.Quit();
                        else
                            Game.inst.ShowIntro();
                    });
                break;
            case GameState.SETTINGS:
                if (Input.GetKeyDown(KeyCode.Escape))
                    Game.inst.ShowIntro();
                break;
            case GameState.SHOP:
                if (Input.GetKeyDown(KeyCode.Escape))
                    Game.inst.ShowIntro();
                break;
            case GameState.ACCOUNT:
                if (Input.GetKeyDown(KeyCode.Escape))
                    Game.inst.ExitState();
                break;
            case GameState.PROFILE:
                if (Input.GetKeyDown(KeyCode.Escape))
                    Game.inst.ExitState();
                break;
            case GameState.MESSAGE:
                if (Input.GetKeyDown(KeyCode.Escape))
                    Game.inst.ShowIntro();
                break;
            case GameState.TASKLIST:
                if (Input.GetKeyDown(KeyCode.Escape))
                    Game.inst.ShowIntro();
                break;
        }
    }

    //update controller
    private void FixedUpdate()
    {
        // With a fixed step of 0.02 s the Lerp factor is 0.03, so the drag point closes 3% of its
        // distance to screen center on each step.
        float dt = Time.fixedDeltaTime;

        //slide back to center if no input
        this._dragPt.x = Mathf.Lerp(this._dragPt.x, Screen.width / 2, 1.5f * dt);

        //hack to keep movement within screen
        if (this._dragPt.x < 0.0f)
            this._dragPt.x = 0.0f;
        if (this._dragPt.x > Screen.width)
            this._dragPt.x = Screen.width;

        //deactive kit if water has been empty for some time (the water runs only while running)
        if (Game.inst.state == GameState.RUNNING && Game.inst.offenceKitDeactivator && !this._player.UseWater(dt))
            Game.inst.DeactivateKit(Game.inst.activatedOffenceKit);
        // Defence kits end whenever their life reaches zero, in any state; offence kits end only
        // while running, when UseWater reports no water left.
        if (Game.inst.defenceKitDeactivator && Game.inst.defenceKitDeactivator.life <= 0.0f)
            Game.inst.DeactivateKit(Game.inst.activatedDefenceKit);

        // The controller is placed before MoveForward moves the parent, so it takes the parent x
        // from before this step's move.
        this.SetControllerPosition(dt);

        //frame up balloon throwing and kit activation
        if (this._balloonTimer > 0.0f)
        {
            this._balloonTimer -= dt;
            // The kit paused by FireBalloon resumes only on the step where the balloon timer
            // crosses zero.
            if (this._balloonTimer <= 0.0f && Game.inst.offenceKitDeactivator != null && Game.inst.offenceKitDeactivator.isPaused)
            {
                //player has waited long enough, unfreeze kit and activate it
                Game.inst.offenceKitDeactivator.Play();
            }
        }
        
        this.MoveForward();
        this.SetAnimation();

        //determine direction vector the player want be in
        Vector3 toController = this.transform.position - this._player.transform.position;
        // Vertical velocity comes from the jump and gravity term instead of the height difference
        // between controller and body.
        toController.y = this._accY;
        Vector3 controllerVelocity;
        //differentiate between on-ground and in-air movements
        if (this._grounded)
        {
            // Grounded: velocity is set directly from the gap; for example, a gap of (0, _, 1.0)
            // with _accY 0 gives velocity (0, 0, 0.3).
            controllerVelocity = new Vector3(this._playerPull.x * toController.x, this._playerPull.y * toController.y, this._playerPull.z * toController.z);
        }
        else
        {
            // In the air the new velocity only blends 5·dt (0.1 at 0.02 s) toward the pulled
            // value, keeping most of the body's current momentum.
            controllerVelocity = new Vector3(this._playerPullAir.x * toController.x, this._playerPullAir.y * toController.y, this._playerPullAir.z * toController.z);
            //move very fast/jump out of city walls
            controllerVelocity = Vector3.Lerp(this._player.velocity, controllerVelocity, 5f * dt);
        }
        // Outside RUNNING the velocity is overwritten only when that slows the body, so it settles
        // without being pushed.
        if (Game.inst.state == GameState.RUNNING || controllerVelocity.sqrMagnitude < this._player.velocity.sqrMagnitude)
            this._player.velocity = controllerVelocity;
    }

    //set camara after player was alse updated
    public void LateUpdate()
    {
        // Runs after Update and the physics steps, so the camera follows the body's latest
        // position.
        this.SetCamera(Time.deltaTime);
    }

    //set camera to follow player
    private void SetCamera(float dt)
    {
        Vector3 camOffset = Camera.main.transform.position - _player.transform.position;
        // The wanted camera offset from the body is (fall-behind, _camHeight, 0); subtracting it
        // leaves the error still to be closed.
        camOffset -= new Vector3(this._surfing ? this._camFallbehindSurf : this._camFallbehind, this._camHeight, 0.0f);
        // Each frame closes dt·_camSpeed of the error; at 60 fps with speed 4 that is about 6.7%.
        Camera.main.transform.position -= camOffset * dt * this._camSpeed;
        // Pitch example: camera y 8, lock 0.6, height 6 gives 0.4·8 + 0.6·6 − 9 = −2.2, times 3 is
        // −6.6, so pitch is 42 − 6.6 = 35.4 degrees with a yaw of 90.
        Camera.main.transform.rotation = Quaternion.Euler(this._camRotation + 3f * ((1f - this._camRotationLock) * Camera.main.transform.position.y + this._camRotationLock * this._camHeight - 9f), 90f, 0.0f);
        // Ground corners are recomputed every frame after the camera moves.
        this.CalcNearAndFarEdges();
    }

    //make player run
    private void MoveForward()
    {
        // Running speed and forward motion change only in RUNNING.
        if (Game.inst.state != GameState.RUNNING)
            return;

        // Distance from the parent to the boss stop point; it is only used while _bossX is
        // nonzero.
        float dx = this._bossX - this.transform.parent.position.x;
        float slowDownDistance = 3f;
        //slow down before boss, stop 
        if (this._bossX != 0.0f && dx < slowDownDistance)
        {
            // SmoothStep eases from full speed to 0 across the last 3 units; at dx 1.5, t is (3 −
            // 1.5)/3 = 0.5, giving half speed (2.75 on normal). Under 0.1 the player stops.
            if (dx > 0.1f)
                Game.inst.runningSpeed = Mathf.SmoothStep(this.maxRunningSpeed, 0.0f, (slowDownDistance - dx) / slowDownDistance);
            else
                Game.inst.runningSpeed = 0.0f;
        }
        else
        {
            //increase to max running speed
            if (Game.inst.runningSpeed < this.maxRunningSpeed)
                Game.inst.runningSpeed += 7.5f * Time.deltaTime;
            //decrease to max running speed (in case difficulity question is implemented in menu during game)
            if (Game.inst.runningSpeed > this.maxRunningSpeed)
                Game.inst.runningSpeed = this.maxRunningSpeed;
        }
        // Translate moves the parent along its own x axis, carrying the controller and whatever
        // else sits under it.
        this.transform.parent.transform.Translate(new Vector3(Game.inst.runningSpeed * Time.deltaTime, 0.0f, 0.0f));
    }

    //select animation clip depending on player state
    private void SetAnimation()
    {
        //do not continue running animation if game is over
        if (Game.inst.state == GameState.GAME_OVER)
            return;
        // Idle is the default; running animations apply only above 0.25 speed while running.
        string anim = this._idleAnimation;
        //play animation corresponding to balloon status 
        if (Game.inst.runningSpeed > 0.25f && Game.inst.state == GameState.RUNNING)
            anim = this._playerKitAttach.childCount == 0 ? this._runAnimationEmpty : this._runAnimation;
        if (this._grounded)
        {
            // Lean is controller z minus body z; for example −0.2 (controller on the lower-z side)
            // picks the lean-right clip, and within ±0.05 the running clip stays.
            float lean = this.transform.position.z - this._player.transform.position.z;
            if (lean < -0.05f)
                anim = this._playerKitAttach.childCount == 0 ? this._leanRightAnimationEmpty : this._leanRightAnimation;
            else if (lean > 0.05f)
                anim = this._playerKitAttach.childCount == 0 ? this._leanLeftAnimationEmpty : this._leanLeftAnimation;
            this._player.PlayAnimation(anim, true, WrapMode.Loop);
        }
        else
        {
            //jump animations
            if (this._accY > 0.0f)
                anim = this._jumpUpAnim;
            else
                anim = this._fallDownAnim;
            // Jump clips are chosen by the sign of _accY: rising uses the up clip, zero or falling
            // uses the down clip.
            this._player.PlayAnimation(anim, false, WrapMode.Once);
        }

    }

    //move controller to pointing point + height
    private void SetControllerPosition(float dt)
    {
        // Builds the controller's new position from its current one, then adjusts z, y and x in
        // turn.
        Vector3 originalPos = this.transform.position;

        //follow drag target on ground, keep sideways momentum in air
        if (!this._grounded)
        {
            // In the air z follows the body plus scaled drag momentum, and the target is
            // overwritten so there is no snap back to the old target on landing.
            originalPos.z = this._player.transform.position.z + this._jumpSideways * this._dragVelocity.z;
            this._dragTarget.z = originalPos.z;
        }
        else
        {
            originalPos.z = this._dragTarget.z;
        }

        // Drag momentum decays by 1 − 3·dt per step (0.94 at 0.02 s), floored at 0.
        this._dragVelocity *= Mathf.Clamp(1f - 3f * dt, 0.0f, 1f);
        //make sure player stays on road
        if (originalPos.z < this._player.transform.position.z - _maxZdeviation)
            originalPos.z = this._player.transform.position.z - _maxZdeviation;
        //..or path
        if (originalPos.z > this._player.transform.position.z + _maxZdeviation)
            originalPos.z = this._player.transform.position.z + _maxZdeviation;
        Ray ray = new Ray();
        ray.direction = new Vector3(0.0f, -1f, 0.0f);
        // The ray starts 0.1 above the body's position and looks down at most 10 units on
        // _collisionLayers.
        ray.origin = this._player.transform.position + new Vector3(0.0f, 0.1f, 0.0f);
        RaycastHit hitInfo;
        float newY = 0.0f;
        // Stays false when the ray hits nothing, and newY then stays 0.
        this._grounded = false;
        //cast a ray to the ground (height map, yea!)
        if (Physics.Raycast(ray, out hitInfo, 10.0f, this._collisionLayers))
        {
            // Because the ray starts 0.1 up, a hit within 0.11 means the ground is at most 0.01
            // below the body.
            this._grounded = Mathf.Abs(hitInfo.distance) <= 0.11f;
            newY = hitInfo.point.y;
            if (this._grounded)
            {
                // Standing on an "EnemyCollider" object counts as car surfing; the first grounded
                // step on one starts the timer and spray.
                if (hitInfo.collider.gameObject.tag.Equals("EnemyCollider"))
                {
                    if (!this._surfing)
                    {
                        this._surfStart = Time.time;
                        this._surfing = true;
                        this._surfSpray.Play();
                    }
                }
                else if (this._surfing)
                {
                    this._surfSpray.Stop();
                    this._surfing = false;
                    // Leaving the car reports score and the achievement only if the surf lasted
                    // more than 0.1 s.
                    if (Time.time - this._surfStart > 0.1f)
                    {
                        //send surfing bonus
                        float surfTime = Time.time - this._surfStart;
                        Game.inst.sendScore(ScoreType.CarSurf, surfTime, _player.transform.position);
                        Game.inst.sendAchievementDetected(AchievementType.Surfer, Game.inst.currentBoss.id, surfTime);
                    }
                }
            }
        }
        // In the air _accY falls by _gravity·dt per step (0.2 at 10 and 0.02 s).
        if (this._grounded)
            this._accY = 0.0f;
        else
            this._accY -= this._gravity * dt;
        //detect wall sides
        Vector3 toTarget = originalPos - this._player.transform.position;
        // The same origin now points toward the target; a hit nearer than the target distance
        // minus 0.4 stops the controller 0.4 short of the wall. Target 2 away with a wall at 1.0:
        // 1.0 < 1.6, so it is placed 0.6 along the ray.
        ray.direction = toTarget.normalized;
        float wallDistance = 0.4f;
        if (Physics.Raycast(ray, out hitInfo, 2f, this._collisionLayers) && hitInfo.distance < toTarget.magnitude - wallDistance)
            originalPos = ray.origin + ray.direction * (hitInfo.distance - wallDistance);
        
        //do not allow endless jumps
        if (this._jumpNextFrame)
        {
            // A jump starts only if grounded and the previous jump timer has run out; the request
            // is cleared either way.
            if (this._grounded && this._jumpTimer <= 0.0f)
            {
                // The controller is raised _jumpHeight above the body, and the pull toward it
                // lifts the body.
                originalPos.y = this._player.transform.position.y + this._jumpHeight;
                this._jumpTimer = this._jumpGrace;
                // Clearing _grounded makes this step use the in-air pull.
                this._grounded = false;
                this.GetComponent<AudioSource>().PlayOneShot(this._sndfxJump);
            }
            this._jumpNextFrame = false;
        }
        //move or reset jump animation
        if (this._jumpTimer > 0.0f)
        {
            // While the timer runs, _accY equals the height gap; a 0.9 gap times pull y of 0.25
            // gives 0.225 upward.
            this._jumpTimer -= dt;
            if (originalPos.y > this._player.transform.position.y)
                this._accY = originalPos.y - this._player.transform.position.y;
            else
                this._accY = 0.0f;
        }
        else
            originalPos.y = newY;

        //avoid jumps thru country blocks
        if (originalPos.y < newY)
            originalPos.y = newY;
        // Y is held between −0.5 and _maxY after first being kept at or above the ground hit.
        if (originalPos.y < -0.5f)
            originalPos.y = -0.5f;
        if (originalPos.y > this._maxY)
            originalPos.y = this._maxY;
        // X always follows the parent, so sideways and vertical placement are the only controller
        // freedom.
        originalPos.x = this.transform.parent.position.x;

        this.transform.position = originalPos;
    }

    //calc dimensions of camera view range on ground
    private void CalcNearAndFarEdges()
    {

        // Each ray meets the y = 0 plane at origin − (origin.y / direction.y)·direction, written
        // here with subtraction because the distance is taken from origin.y.
        Ray topLeft = Camera.main.ScreenPointToRay(new Vector2(0.0f, Screen.height));
        float topLeftDist = topLeft.origin.y / topLeft.direction.y;
        float farX = topLeft.origin.x - topLeftDist * topLeft.direction.x;
        float topLeftZ = topLeft.origin.z - topLeftDist * topLeft.direction.z;
        Ray bottomLeft = Camera.main.ScreenPointToRay(new Vector2(0.0f, 0.0f));
        float bottomLeftDist = bottomLeft.origin.y / bottomLeft.direction.y;
        float nearX = bottomLeft.origin.x - bottomLeftDist * bottomLeft.direction.x;
        float bottomLeftZ = bottomLeft.origin.z - bottomLeftDist * bottomLeft.direction.z;
        Ray topRight = Camera.main.ScreenPointToRay(new Vector2(Screen.width, Screen.height));
        float topRightDist = topRight.origin.y / topRight.direction.y;
        float topRightZ = topRight.origin.z - topRightDist * topRight.direction.z;
        Ray bottomRight = Camera.main.ScreenPointToRay(new Vector2(Screen.width, 0.0f));
        float bottomRightDist = bottomRight.origin.y / bottomRight.direction.y;
        float bottomRightZ = bottomRight.origin.z - bottomRightDist * bottomRight.direction.z;

        // Both near corners share the bottom-left ray's x and both far corners the top-left ray's
        // x; the Left-named corners take z from the right-hand screen rays and the Right-named
        // ones from the left-hand rays.
        Game.inst.worldNearLeft = new Vector3(nearX, 0.0f, bottomRightZ);
        Game.inst.worldNearRight = new Vector3(nearX, 0.0f, bottomLeftZ);
        Game.inst.worldFarLeft = new Vector3(farX, 0.0f, topRightZ);
        Game.inst.worldFarRight = new Vector3(farX, 0.0f, topLeftZ);
    }

    //react on fingers to steer
    private void OnFingerDown(FingerDownEvent e)
    {
        Vector2 screenPosition = e.Position;
        // Y is flipped to a top-left origin before testing against the soft-button rectangles.
        screenPosition.y = Screen.height - screenPosition.y;
        switch (Game.inst.playerData.controlScheme)
        {
            case ControlScheme.GYRO:
                // In gyro mode only taps in the bottom 40% of the screen act: the left half jumps,
                // the right half fires.
                if (e.Position.y < Screen.height * 0.4f)
                {
                    float bottom = 0.0f;
                    float top = Screen.height * 0.4f;
                    float middle = Screen.width * 0.5f;
                    if (e.Finger.Position.y > bottom && e.Finger.Position.y < top)
                    {
                        if (e.Finger.Position.x < middle)
                            this.Jump();
                        else
                            this.FireBalloon();
                    }
                }
                break;
            case ControlScheme.BUTTONS:
                // A tap on the jump button wins when it also lies in the shoot rectangle.
                if (this._player.GetSoftButtonRect(ControlInput.JUMP).Contains(screenPosition))
                    this.Jump();
                else if (this._player.GetSoftButtonRect(ControlInput.SHOOT).Contains(screenPosition))
                    this.FireBalloon();
                break;
        }
    }

    //react on finger drags for jump, shoot, and steer
    private void OnDrag(DragGesture gesture)
    {
        switch (Game.inst.playerData.controlScheme)
        {
            case ControlScheme.SWIPE:
                this.SetDragPt(gesture.Position);
                // Screen.height / 40 is integer division (27 px at 1080); an upward drag step
                // larger than this jumps, a downward one fires, after steering to the finger.
                if (gesture.DeltaMove.y > Screen.height / 40)
                    this.Jump();
                if (gesture.DeltaMove.y < -Screen.height / 40)
                    this.FireBalloon();
                break;
            case ControlScheme.BUTTONS:
                Vector2 screenPosition = gesture.Position;
                screenPosition.y = Screen.height - screenPosition.y;
                // Drags that start or pass over either soft button do not steer.
                if (this._player.GetSoftButtonRect(ControlInput.JUMP).Contains(screenPosition) || this._player.GetSoftButtonRect(ControlInput.SHOOT).Contains(screenPosition))
                    return;
                this.SetDragPt(gesture.Position);
                break;
        }
    }

    //set point on screen to follow and calc movement
    private void SetDragPt(Vector2 pt)
    {
        // Steering is ignored outside RUNNING, so the drag point only drifts back to center.
        if (Game.inst.state != GameState.RUNNING)
            return;
        // Moving the point more than 10 px left or right marks that steering direction's tutorial
        // as done.
        float dx = this._dragPt.x - pt.x;
        if (dx > 10.0f)
            Game.inst.playerData.SetHasDoneTutorial(Game.inst.playerData.controlScheme, ControlInput.LEFT);
        else if (dx < -10.0f)
            Game.inst.playerData.SetHasDoneTutorial(Game.inst.playerData.controlScheme, ControlInput.RIGHT);

        this._dragPt = pt;
        Ray ray = Camera.main.ScreenPointToRay(this._dragPt);
        Vector3 lastTarget = this._dragTarget;
        // Intersection of the view ray with the y = 0 plane; x is then made relative to the
        // controller.
        this._dragTarget = ray.origin - ray.origin.y / ray.direction.y * ray.direction;
        this._dragTarget.x = this._dragTarget.x - this.transform.position.x;
        float lastDragTime = this._dragTime;
        this._dragTime = Time.fixedTime;
        // Several calls within one fixed step update the target but skip the velocity, avoiding a
        // zero time difference.
        if (this._dragTime <= lastDragTime)
            return;
        // A 0.5 z change over 0.02 s adds 0.5 / (100·0.02) = 0.25; the clamp below caps the length
        // at 1, so in-air sideways lead is at most _jumpSideways.
        this._dragVelocity += (this._dragTarget - lastTarget) / (100f * (this._dragTime - lastDragTime));
        this._dragVelocity = Vector3.ClampMagnitude(this._dragVelocity, 1f);
    }

    //start timer for balloon shooting and animation
    private void FireBalloon()
    {
        if (Game.inst.state != GameState.RUNNING)
            return;
        // A throw needs the delay to have run out and at least one balloon.
        if (this._balloonTimer <= 0.0f && _player.balloons > 0)
        {
            _player.totalThrows++;
            Game.inst.playerData.SetHasDoneTutorial(Game.inst.playerData.controlScheme, ControlInput.SHOOT);
            Game.inst.sendBalloonsPickup(-1);
            // The offence kit is frozen until FixedUpdate sees the balloon timer expire.
            if (Game.inst.offenceKitDeactivator != null)
                Game.inst.offenceKitDeactivator.Pause();
            this._balloonTimer = this._balloonDelay;

            //instantiate a balloon
            WaterBalloon instance = WaterBalloon.cache.Instantiate(this._waterBalloon);
            instance.owner = _player.gameObject;
            instance.damage = Game.inst.playerData.character.balloonDamage;
            instance.jumpShot = !_grounded;
            // Spawns 0.5 ahead on x and 0.5 above the body.
            instance.transform.position = _player.transform.position + new Vector3(0.5f, 0.5f, 0);
            // Rotating by _throwAngle about z tilts a forward direction along +x upward by that
            // angle before scaling by _balloonPower.
            instance.rigidbody.velocity = Quaternion.Euler(0f, 0f, this._throwAngle) * this.transform.forward * this._balloonPower;

            _player.SoftButtonActive(ControlInput.SHOOT);
        }
    }

    //prepare jump
    private void Jump()
    {
        if (Game.inst.state != GameState.RUNNING)
            return;

        // Only flags the jump; SetControllerPosition performs it on the next physics step if
        // grounded, so totalJumps counts requests rather than performed jumps.
        _player.totalJumps++;
        this._jumpNextFrame = true;
        _player.SoftButtonActive(ControlInput.JUMP);
        Game.inst.playerData.SetHasDoneTutorial(Game.inst.playerData.controlScheme, ControlInput.JUMP);
    }
}
