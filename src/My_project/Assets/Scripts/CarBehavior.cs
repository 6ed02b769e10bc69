/*
 * Drives a 2D physics vehicle built from child rigidbodies, applying the player's or the AI's
 * input as tyre spin, body torque, a jump impulse and engine pitch. Awake collects tyres, body,
 * helmet and parts from the direct children and can create their joints. Start and InitCar then
 * set the speed, mass and handling values: InitCar picks the controller and derives those values
 * from the stored upgrade levels. Update reads the controller each frame and keeps the air timer,
 * glue timer and jump cooldown; FixedUpdate turns the input into physics. Tyre scripts report
 * ground and water contact back through the Tyre* methods, which feed the air ratio and slowdown
 * used by both loops.
 */
using UnityEngine;
using UnityEngine.Networking;
using System.Collections.Generic;
using System.Threading;
using System.Text;

/// <summary>
/// The car root object; its direct children are expected to carry the "Tyre", "InvisibleTyre",
/// "Body", "Helmet", "Part" and "Prop" tags that Awake and SetPlayer look for.
/// </summary>
public class CarBehavior : MonoBehaviour {


    //---------- Public params ----------

    [Header("Car Info")]
    public int id = -1;
    /// <summary>
    /// Printed in the InitCar debug log next to the derived tyre and torque values.
    /// </summary>
    public string nameKey = string.Empty;
    public string localizationKey = string.Empty;
    public Utils.LevelTheme theme;
    /// <summary>
    /// When set and at least one tyre is in water, FixedUpdate replaces the torque factor with a
    /// fixed 2000 and adds a horizontal push.
    /// </summary>
    public bool isWaterVehicle;
    public bool leavesSmoke;
    public GameObject smokeParticleSystem;
    public float smokeIntensity;
    public int missionDifficulty;
    public Utils.UnlockedBy unlockedBy;
    public int defaultHelmet = 1;

    /// <summary>
    /// Sum of the masses of the direct children that have a Rigidbody2D, accumulated once in Awake;
    /// nested rigidbodies are not counted.
    /// </summary>
    [HideInInspector]
    public float totalMass;


    //------ Tyre
    [Header("Tyre Angular Velocity")]
    public float tyreAngularVelocityMin = 20f;
    /// <summary>
    /// Lower and upper bounds that GetCurrentVelocityValue moves between as the acceleration
    /// upgrade level rises.
    /// </summary>
    public float tyreAngularVelocityMax= 40f;
    /// <summary>
    /// Overwritten by InitCar from the upgrade level; Start also scales it by the global tyre
    /// ratio, so which of the two runs last decides the value FixedUpdate uses.
    /// </summary>
    [HideInInspector]
    public float tyreAngularVelocity = 30f; // The speed the tyres spin at


    //------ Grow settings
    public float densityMin = 1f;
    /// <summary>
    /// Density multiplier range; InitCar multiplies each direct child's collider density by the
    /// value derived for the mass upgrade level.
    /// </summary>
    public float densityMax = 3.0f;
    /// <summary>
    /// Range for the angular velocity limit that FixedUpdate compares against before adding more
    /// body torque.
    /// </summary>
    public float rotationSpeedMin = 1f;
    public float rotationSpeedMax = 3f;
    [HideInInspector]
    public float rotationSpeed = 2f; // The speed the car rotates in the air
    /// <summary>
    /// Ground and air torque factors are blended by the ground/air ratio in FixedUpdate, so the car
    /// turns far more readily in the air.
    /// </summary>
    public float bodyTorqueFactorGround = 100f; // How quickly the body rotates when on the ground
    public float bodyTorqueFactorAirMin = 3000f;
    public float bodyTorqueFactorAirMax = 8000f;
    //---------- Grow settings

    public float tyreFrictionMin = 0.3f;
    /// <summary>
    /// Friction range applied to the shared physics material of every direct child's
    /// CircleCollider2D in InitCar.
    /// </summary>
    public float tyreFrictionMax = 1.7f;

    /// <summary>
    /// Per-level growth rates for the upgrade curves; each level closes this fraction of the
    /// remaining gap to the maximum.
    /// </summary>
    public float speedGrowthFactor = 0.02f;
    public float densityGrowthFactor = 0.02f;
    public float handlingGrowthFactor = 0.02f;

    /// <summary>
    /// Replaced in InitCar by the handling-level value between bodyTorqueFactorAirMin and
    /// bodyTorqueFactorAirMax.
    /// </summary>
    [HideInInspector]
    public float bodyTorqueFactorAir = 7000f; // How quickly the body rotates when in the air


    /// <summary>
    /// With 0.3, the ground/air ratio reaches 0.5 after 0.15 s without ground contact and 1 after
    /// 0.3 s.
    /// </summary>
    public float timeToReachFullAir = 0.3f; // Timer for chnaging from mostly ground to mostly air torque
    public string engineSoundName = "engine2"; // Sound name of engine audio clip
    /// <summary>
    /// 0 while any tyre touches ground, rising to 1 in the air; weights torque, rotation limit and
    /// glue force.
    /// </summary>
    private float _groundAirRatio = 0f; // ratio concept to improve air controll
    /// <summary>
    /// Counts up only while airborne and below timeToReachFullAir; reset to 0 as soon as a tyre
    /// lands.
    /// </summary>
    private float _fullAirTimer = 0f; // Timer for torque in air in seconds

    /// <summary>
    /// A set, so repeated touch reports for the same tyre count once; the count is tyres on ground,
    /// not contact points.
    /// </summary>
    private HashSet<GameObject> _onGroundTyres = new HashSet<GameObject>(); // List of tyres that have touched the ground
    /// <summary>
    /// Tyres currently in water; the water slowdown stays active until this set is empty again.
    /// </summary>
    private HashSet<GameObject> _inWaterTyres = new HashSet<GameObject>(); // List of tyres that are touching water

    /// <summary>
    /// FixedUpdate applies no driving forces while this is false.
    /// </summary>
    [HideInInspector]
    public bool alive = true;

    // Wait till the guided lines are gone to start the AI
    // Is a localized value to the AI, could (sh)ould be reworked if needed for more general use
    private float _timeUntilAiStarts = 0.6f;
    /// <summary>
    /// Direct children tagged as tyres, filled in Awake; RemoveTyre takes entries out so they no
    /// longer receive velocity.
    /// </summary>
    private List<GameObject> _tyres = new List<GameObject>(); // Stores basically a copy of tyres for easier acces
    private List<GameObject> _parts = new List<GameObject>();
    private List<GameObject> _turrets = new List<GameObject>();
    /// <summary>
    /// Not read inside this class.
    /// </summary>
    public int size = 1; // The amount of squares this vehicle is wide
    // The max and min values without upgrade are hardcoded on this car for now.
    public int maxDensityLevel = 100;
    /// <summary>
    /// Not read inside this class.
    /// </summary>
    public int maxVelocityLevel = 90;
    public int maxHandlingLevel = 80;

    /// <summary>
    /// Not read inside this class.
    /// </summary>
    public int zOrder = 5; // Determines in which order it appears in the picking menu, higher = first

    // if this is false, this car is hidden in the slotmachine
    public bool availableInSlotmachine = true;

    /// <summary>
    /// Computed in Start as the raw tyre angular velocity times the largest tyre radius, for
    /// example 30 × 0.5 = 15; glue force is only applied below this forward speed.
    /// </summary>
    private float _maxGroundVelocity;	// Max velocity that glueforce should be applied to
    /// <summary>
    /// Reset to 0 when the input direction reverses and counted up in Update; glue force waits
    /// until it reaches fullGlueForceTime.
    /// </summary>
    private float _glueForceTimer = 0f;	// Timer in seconds, timer to apply glue force so the car won't fly backwards when a control button gets pressed or released
    /// <summary>
    /// Last frame's input, used only to detect a direction reversal.
    /// </summary>
    private float _previousInput = 0f;

    /// <summary>
    /// Scaled by body mass when applied, so heavier cars get the same acceleration from it.
    /// </summary>
    public float glueForce = 5f; // Force to stick the wheels to the ground to reduce sudden direction changes
    private float fullGlueForceTime = 0.3f; // Time in seconds before glueforce is fully applied
    /// <summary>
    /// Velocity added to every direct child's rigidbody on a jump, along the first child's up
    /// direction.
    /// </summary>
    public float JumpForce = 250f;	//Speed with which the car jumps

    /// <summary>
    /// When the tyre or helmet script opts out, Awake instead looks up an existing WheelJoint2D
    /// connected to that tyre.
    /// </summary>
    public bool autoAddJoints = true;	// Automatically create and assign the needed joints when not assigned in the editor
    public float suspensionDamping = .95f;
    /// <summary>
    /// Used only for automatically created wheel joints; SetPlayer later mirrors the angle of all
    /// wheel joints for player 2.
    /// </summary>
    public float suspensionFrequency = 10;
    public float suspensionAngle = 90;

    /// <summary>
    /// Written by both Update and FixedUpdate from the controller, so the latest read wins.
    /// </summary>
    private float _input = 0f;
    private bool _inputActive;
    private float _jumpTimer = 0f;
    /// <summary>
    /// Found by the "Body" tag in Awake; stays null if no direct child has that tag, and
    /// FixedUpdate and the joint setup depend on it.
    /// </summary>
    public Rigidbody2D Body { get; private set; }	// Reference to the cars main body
    /// <summary>
    /// Found by the "Helmet" tag; joint setup is skipped when it is null.
    /// </summary>
    public Rigidbody2D Helmet { get; private set; } // Reference to the cars helmet
    public bool AIControlled {
        get;
        private set;
    }	// Whether this machine should be controlled by the AI or not
    /// <summary>
    /// On a pure network client the local value is replaced by the networked one: player 1 takes
    /// the host's input, player 2 the negated multiplayer input, and anything else reads 0.
    /// </summary>
    public float Input {

        get {

            float value = _input;

            // True only on a client that is not also the server, that is a remote player.
            if (NetworkClient.active && !NetworkServer.active) {

                if (GetPlayer() == 1 && MyNetworkManager.HostPlayer != null) {
                    value = MyNetworkManager.HostPlayer.input;
                }
                else if (GetPlayer() == 2 && Multiplayer != null) {
                    // Negated because player 2's car is mirrored by SetPlayer, so the same input
                    // has to drive the opposite way.
                    value = -Multiplayer.input;
                }
                else {
                    value = 0;
                }
            }


            return value;
        }
    }

    /// <summary>
    /// Set by InitCar; non-null means a networked match and selects MultiplayerController.
    /// </summary>
    public Multiplayer Multiplayer {
        get;
        set;
    }

    public float GroundAirRatio { get { return _groundAirRatio; } }

    /// <summary>
    /// Set by InitCar or setController; Update and FixedUpdate do nothing while it is null.
    /// </summary>
    private ICarController _controller;	// Used to determine the cars control inputs

    /// <summary>
    /// 1 or 2; decides mirroring, which jump flag is set and which networked input is read.
    /// </summary>
    private int _player;
    public float pitchSpeed = 0.5f;

    private GameUI ui;

    private JumpController jumpController;
    /// <summary>
    /// Set from the playerSprite argument of SetPlayer; 1 means blue sprites and a non-red jump
    /// stream.
    /// </summary>
    private int playerColor;

    //Hindernisse für Autos
    private float _substanceSlowdownFactor;
    private float _defaultSlowdownFactor = 1f;
    /// <summary>
    /// Applied to tyre angular velocity and body torque while any tyre is in water, so both drop to
    /// 95%.
    /// </summary>
    private float _waterSlowdownFactor = 0.95f;

    private BaseScene _sceneScript;
    private AudioSource _engineSound;
    private int _helmetId;

    void Awake() {
        // Requires the scene manager object to exist; Start and InitCar read the map and car lists
        // from this script.
        _sceneScript = GameObject.Find(Loader.SCENE_MANAGER_NAME).GetComponent<BaseScene>();

        // Loop through child and find important parts
        foreach (Transform child in transform) {

            // Read before the tag checks so a body or helmet without a Rigidbody2D leaves the
            // property null.
            Rigidbody2D rigidbody = child.gameObject.GetComponent<Rigidbody2D>();

            // Only direct children are examined; tyres nested deeper are never collected.
            if (child.CompareTag("Tyre") || child.CompareTag("InvisibleTyre")) {
                _tyres.Add(child.gameObject);
            }

            if (child.CompareTag("Body")) {
                Body = rigidbody;
            }

            if (child.CompareTag("Helmet")) {

                Helmet = rigidbody;
            }

            if (child.CompareTag("Part")) {
                _parts.Add(child.gameObject);
            }

            if (rigidbody != null) {
                totalMass += rigidbody.mass;
            }

        }

        // Add joints automatically
        if (autoAddJoints) {

            // Each tyre must carry a TyreBehaviour, since its flag and joint field are used
            // without a null check.
            foreach (GameObject tyre in _tyres) {
                TyreBehaviour tyreBehaviour = tyre.GetComponent<TyreBehaviour>();
                if (tyreBehaviour.addWheelJointAutomatically) {
                    Transform tyreTransform = tyre.transform;
                    // Tyre Joint
                    WheelJoint2D wheelJoint = Body
                        .gameObject.AddComponent<WheelJoint2D>();
                    // The joint sits on the body, and its anchor is the tyre's local position
                    // under the car root, so the body's own origin has to match that of the root.
                    wheelJoint.anchor = new Vector2(
                        tyreTransform.localPosition.x,
                        tyreTransform.localPosition.y);
                    wheelJoint.connectedAnchor = new Vector2(0, 0);
                    JointSuspension2D newJointSuspension = new JointSuspension2D();
                    newJointSuspension.dampingRatio = suspensionDamping;
                    newJointSuspension.frequency = suspensionFrequency;
                    newJointSuspension.angle = suspensionAngle;
                    wheelJoint.suspension = newJointSuspension;
                    wheelJoint.connectedBody = tyre.GetComponent<Rigidbody2D>();
                    tyre.GetComponent<TyreBehaviour>().wheelJoint = wheelJoint;
                }
                else {
                    // Searches all joints in the hierarchy and keeps the first one whose connected
                    // body is this tyre; if none matches, the tyre's wheelJoint stays unset.
                    WheelJoint2D[] joints = GetComponentsInChildren<WheelJoint2D>();
                    foreach (var j in joints) {
                        if (j.connectedBody == tyre.GetComponent<Rigidbody2D>()) {
                            tyre.GetComponent<TyreBehaviour>().wheelJoint = j;
                            break;
                        }
                    }
                }
            }

            if (Helmet != null) {

                HelmetBehavior helmetBehavior = Helmet.GetComponent<HelmetBehavior>();
                if (helmetBehavior.addJointAutomatically) {
                    GameObject helmetGO = Helmet.gameObject;
                    // Weak rough helmet handling via joints
                    HingeJoint2D helmetJoint = helmetGO
                        .AddComponent<HingeJoint2D>();
                    // Lets the helmet swing at most 20 degrees either way relative to the body.
                    helmetJoint.limits = new JointAngleLimits2D { min = -20, max = 20 };
                    helmetJoint.connectedBody = Body;
                    helmetJoint.anchor = helmetGO.GetComponent<HelmetBehavior>().jointPosition;
                    // The connected anchor is in body space: the helmet's local position plus its
                    // joint offset, so both anchors meet at the same point.
                    helmetJoint.connectedAnchor = new Vector2(
                        helmetGO.transform.localPosition.x,
                        helmetGO.transform.localPosition.y) + helmetJoint.anchor;
                }
            }

        }
    }

    void Start() {
        // In the menu scene this returns early, leaving the engine sound null, which
        // HandleEngineSound checks for.
        InitAudioSource();

        // Remember the tyre angular velocity before the game constants are applied
        float tyreAngularVel = tyreAngularVelocity;

        // Apply game constants
        tyreAngularVelocity *= (float)Utils.GlobalConstants.TyreVelocityRatio;
        // Global tuning ratios multiply the inspector values once; InitCar later assigns these
        // fields outright.
        rotationSpeed *= (float)Utils.GlobalConstants.BodyRotationSpeedRatio;
        bodyTorqueFactorGround *= (float)Utils.GlobalConstants.BodyTorqueRatio;
        bodyTorqueFactorAir *= (float)Utils.GlobalConstants.BodyTorqueRatio;

        // The largest radius found among the tyre colliders; every tyre needs a CircleCollider2D.
        float maxTyreSize = 0f;
        foreach (GameObject tyre in _tyres) {

            float tyreLocalSize = tyre.GetComponent<CircleCollider2D>().radius;

            if (tyreLocalSize > maxTyreSize) {
                maxTyreSize = tyreLocalSize;
            }

        }

        // Uses the value saved before the global ratio was applied, so the glue-force limit
        // ignores that scaling.
        _maxGroundVelocity = tyreAngularVel * maxTyreSize;

        _substanceSlowdownFactor = _defaultSlowdownFactor;

        // Needs _sceneScript, so it must follow Awake.
        InitTyreDust();

        ui = FindObjectOfType<GameUI>();
    }

    /// <summary>
    /// Update is called once per frame
    /// </summary>
    void Update() {
        // Remote clients only move the engine pitch from the networked Input; all driving logic
        // runs where the server is active.
        if (NetworkServer.active == false && NetworkClient.active) {
            HandleEngineSound(Input);
            return;
        }
        if (_controller == null) {
            return;
        }
        // A paused game freezes all timers and input handling.
        if (Time.timeScale == 0f) {
            return;
        }

        // Delay before the AI starts driving
        if (AIControlled && _timeUntilAiStarts > 0) {

            // Uses unscaled time so the 0.6 s delay counts in real seconds, independent of time
            // scale; FixedUpdate only checks the timer and never counts it down.
            _timeUntilAiStarts -= Time.unscaledDeltaTime;

            return;
        }

        // Handle the torque increase over time while in the air (Ratio calculation) 
        if (_onGroundTyres.Count <= 0 && _fullAirTimer < timeToReachFullAir) {

            // Example with the default 0.3 s: after 0.1 s in the air the ratio is 0.333, and after
            // 0.3 s it stays at 1.
            _fullAirTimer += Time.deltaTime;
            _groundAirRatio = Mathf.Min(_fullAirTimer / timeToReachFullAir, 1);
        }
        else if (_onGroundTyres.Count > 0 && _fullAirTimer > 0) {

            // One grounded tyre is enough to snap the ratio back to 0 at once; there is no gradual
            // return.
            _fullAirTimer = 0; // Tyre on the ground reset timer
            _groundAirRatio = 0;
        }

        // Caps at the first frame past fullGlueForceTime, so the glue condition in FixedUpdate
        // becomes true after about 0.3 s of unchanged direction.
        if (_glueForceTimer < fullGlueForceTime) {

            _glueForceTimer += Time.deltaTime;
        }

        // Change controller dependent on who is controlling the car
        if (_controller != null) {
            _input = _controller.GetControl();
        }
        else {

            _input = 0;
        }

        // Pitch follows the local controller input here, whereas the remote-client path uses the
        // networked Input property.
        HandleEngineSound(_input);

        // Check if the direction changed, and if so, turn off the glue force
        if ((_input >= 0 && _previousInput < 0) || (_input <= 0 && _previousInput > 0)) {

            // Example: going from -1 to 0 or from 1 to -1 resets the timer, but going from 0 to 1
            // does not, because the previous value was not negative.
            _glueForceTimer = 0f;
        }

        _previousInput = _input;

        // The UI is passed so the controller can read on-screen jump buttons; a jump is allowed
        // only when the 2 s cooldown has run out.
        if (_controller.GetJump(ui) != 0 && _jumpTimer <= 0) {

            jump();
            _jumpTimer = 2f;

            // The jump flag is set only for human players; any player number other than 1 uses the
            // player 2 flag.
            if (!AIControlled) {
                if (_player == 1) {
                    GameManager.Instance.Player1Jumped = true;
                }
                else
                    GameManager.Instance.Player2Jumped = true;

            }
        }

        // The flag stays true for the whole cooldown and is cleared every frame once the timer has
        // run out.
        if (_jumpTimer > 0) {

            _jumpTimer -= Time.deltaTime;
        }
        else {

            if (_player == 1) {
                GameManager.Instance.Player1Jumped = false;
            }
            else
                GameManager.Instance.Player2Jumped = false;
        }

    }

    /// <summary>
    /// Jump function, works on all parts with a rigidbody2d, to apply the jump to the whole vehicle
    /// </summary>
    private void jump() {

        // Rotates (0, JumpForce) by the first child's angle, so the jump goes along that part's up
        // direction; at 90 degrees, (0, 250) becomes (-250, 0).
        Vector2 jumpVelocity = Quaternion.AngleAxis(transform.gameObject.transform.GetChild(0).GetComponent<Rigidbody2D>().rotation, Vector3.forward) * new Vector2(0, JumpForce);

        // Adding the same velocity to every direct child keeps the joints from stretching during
        // the jump.
        for (int i = 0; i < transform.gameObject.transform.childCount; i++) {

            Rigidbody2D rigidbody = transform.gameObject.transform.GetChild(i).GetComponent<Rigidbody2D>();
            if (rigidbody != null) {

                rigidbody.velocity += jumpVelocity;
            }
        }

        // The jump controller is looked up once on the first jump and cached; its colour is set at
        // that point from playerColor.
        if (jumpController == null) {

            jumpController = GetComponentInChildren<JumpController>();

            if (jumpController != null) {

                if (playerColor == 1) {
                    jumpController.SetRedStream(false);

                }
                else {
                    jumpController.SetRedStream(true);

                }
            }
        }

        if (jumpController != null) {
            jumpController.ShowJumpAnimation();
        }


    }

    /// <summary>
    /// Replaces the controller without calling Destroy on the previous one.
    /// </summary>
    public void setController(ICarController controller) {
        _controller = controller;
    }

    private void FixedUpdate() {
        if (Time.timeScale == 0f) {
            return;
        }

        // Reads the controller again here, so physics uses the freshest input rather than the
        // Update value.
        if (alive) {

            // Delay before the AI starts driving
            if (AIControlled && _timeUntilAiStarts > 0) {
                return;
            }

            if (_controller == null) {
                return;
            }
            _input = _controller.GetControl();
            // Zero input applies no tyre velocity and no torque, so the car coasts.
            if (_input != 0) {

                // Give tyres new velocity
                float newTyreAngularVelocity = _input > 0 ? tyreAngularVelocity : -tyreAngularVelocity;
                // Example: base velocity 30 in water becomes 30 × 0.95 = 28.5.
                newTyreAngularVelocity *= _substanceSlowdownFactor;

                // Every remaining tyre gets the same signed angular velocity through its
                // TyreBehaviour.
                foreach (GameObject tyre in _tyres) {

                    tyre.GetComponent<TyreBehaviour>().SetVelocity(newTyreAngularVelocity);
                }

                // The rotation limit ranges from half of rotationSpeed on the ground to the full
                // value in the air; with 2 it runs from 1 to 2.
                var bodyRotationSpeed = rotationSpeed * 0.5f + _groundAirRatio * rotationSpeed * 0.5f;

                // Linear blend by the air ratio; at ratio 0.5 with ground 100 and air 7000 the
                // factor is 3550.
                var bodyTorqueFactor = bodyTorqueFactorGround * (1 - _groundAirRatio)
                    + bodyTorqueFactorAir * _groundAirRatio;

                bodyTorqueFactor *= _substanceSlowdownFactor;

                if (isWaterVehicle && _inWaterTyres.Count > 0) {
                    // A water vehicle in water always uses this fixed torque, whatever the blend
                    // and slowdown.
                    bodyTorqueFactor = 2000;
                }
                // Rotate the car in a direction
                if (newTyreAngularVelocity < 0) {
                    // Negative tyre velocity adds positive (counter-clockwise) torque until the
                    // body spins faster than the limit, and positive velocity does the opposite,
                    // so the body leans against the wheel drive.
                    if (Body.angularVelocity < bodyRotationSpeed) {
                        Body.AddTorque(Body.mass * bodyTorqueFactor);
                    }
                }
                else if (newTyreAngularVelocity > 0) {
                    if (Body.angularVelocity > -bodyRotationSpeed) {
                        Body.AddTorque(Body.mass * -bodyTorqueFactor);
                    }
                }

                // Apply more force to the ground to reduce sudden direction changes if we are not at max speed yet
                float bodyRadianRotation = Mathf.Deg2Rad * Body.rotation;
                Vector2 bodyDirection = new Vector2(Mathf.Cos(bodyRadianRotation), Mathf.Sin(bodyRadianRotation));
                // Forward speed along the body's facing; reversing gives a negative value, which
                // always passes the speed check.
                float carVelocity = Vector2.Dot(Body.velocity, bodyDirection);
                // Only in the first part of the airborne ramp (ratio strictly between 0 and 0.5,
                // the first 0.15 s with defaults), with the glue timer full, and below the ground
                // speed limit.
                if (_glueForceTimer >= fullGlueForceTime && _groundAirRatio > 0 && _groundAirRatio < 0.5f &&
                   carVelocity < _maxGroundVelocity) {
                    // Subtracting π/2 from the body angle gives the body's local down direction,
                    // so the force presses the car toward the surface it was on.
                    float downRadianRotation =

                         -1.57079637f + bodyRadianRotation;

                    Vector2 direction =
                        new Vector2(Mathf.Cos(downRadianRotation), Mathf.Sin(downRadianRotation));

                    Body.AddForce(direction * Body.mass * glueForce);

                }

                //Wasserfahrzeug hat in Wasser nur "freies" Fahren
                if (isWaterVehicle && _inWaterTyres.Count > 0) {
                    // Pushes along world x, opposite to the tyre spin sign and scaled by 100; at
                    // -30 this is a force of 3000 to the right.
                    Body.AddForce(-newTyreAngularVelocity * Vector2.right * 100, ForceMode2D.Force);
                }
            }

        }
    }

    #region Fadeout

    // Is used to make the car fade out
    public void FadeOut(float waitTime, float fadeTime) {
        // Covers only direct children and their direct children; deeper sprites are not faded.
        foreach (Transform child in transform) { //Body
            foreach (Transform grandChild in child) { //Body-Weight (Mesh), Tyre
                // Objects without a SpriteRenderer are skipped, but their children are still
                // handled.
                if (grandChild.GetComponent<SpriteRenderer>() == null) {
                    continue;
                }
                else { //Body-Weight, Tyre
                    // Reuses an existing fade component, so a second call only changes its
                    // timings.
                    SpriteRendererAlphaFade sr = grandChild.GetComponent<SpriteRendererAlphaFade>();
                    if (sr == null) {
                        sr = grandChild.gameObject.AddComponent<SpriteRendererAlphaFade>();
                    }
                    // Inner sprites use 90% of the timings so they finish before the outer part;
                    // wait 1 and fade 2 become 0.9 and 1.8.
                    sr.waitTime = waitTime * 0.9f;
                    sr.fadeTime = fadeTime * 0.9f;
                    sr.FadeMode = SpriteRendererAlphaFade.Mode.FadeOut;
                }
            }
            if (child.GetComponent<SpriteRenderer>() == null) {
                continue;
            }
            else { //Body
                SpriteRendererAlphaFade sr = child.GetComponent<SpriteRendererAlphaFade>();

                if (sr == null) {
                    sr = child.gameObject.AddComponent<SpriteRendererAlphaFade>();
                }
                // Direct children use the full timings.
                sr.waitTime = waitTime;
                sr.fadeTime = fadeTime;
                sr.FadeMode = SpriteRendererAlphaFade.Mode.FadeOut;
            }
        }
    }
    #endregion


    void OnDestroy() {
        if (_controller != null) {
            // The controller is released with the car, which matters for AI controllers that hold
            // references to scene cars.
            _controller.Destroy();
        }
    }

    private void InitAudioSource() {
        if (GameManager.Instance.activeScene == Utils.Scenes.Menu) {
            return;
        }


        // Reuses an AudioSource already on the car, otherwise adds one.
        _engineSound = GetComponent<AudioSource>();


        if (_engineSound == null) {

            this.gameObject.AddComponent<AudioSource>();
            _engineSound = GetComponent<AudioSource>();
        }

        _engineSound.clip = SingletonBase<AudioManager>.Instance.GetAudioClip(engineSoundName);

        _engineSound.loop = true;
        _engineSound.playOnAwake = false;
        // Uses the first mixer group matching "CarEngine"; the mixer must contain such a group or
        // indexing the result throws.
        _engineSound.outputAudioMixerGroup = SingletonBase<AudioManager>.Instance.audioMixer.FindMatchingGroups("CarEngine")[0];
        _engineSound.volume = 0.7f;
        // Plays from the start at the volume set here; HandleEngineSound only varies the pitch.
        _engineSound.Play();
    }

    void HandleEngineSound(float input) {
        if (GameManager.Instance.activeScene == Utils.Scenes.Menu || _engineSound == null) {
            return;
        }

        // Any input beyond ±0.2 raises the pitch and anything in between lowers it, so the sound
        // tracks throttle amount rather than direction.
        if (input > 0.2f) {
            // Fast
            _engineSound.pitch += pitchSpeed * Time.deltaTime;
        }
        else if (input < -0.2f) {
            _engineSound.pitch += pitchSpeed * Time.deltaTime;
        }
        else {
            _engineSound.pitch -= pitchSpeed * Time.deltaTime;
        }

        // Keeps the pitch in [1, 2]; with pitchSpeed 0.5 a full rise takes 2 seconds of input.
        if (_engineSound.pitch < 1) {
            _engineSound.pitch = 1f;
        }
        else if (_engineSound.pitch > 2) {
            _engineSound.pitch = 2f;
        }
    }


    #region Grow

    /// <summary>
    /// Initiates the cars type specific control binding, detects when a control has been performed, and calls the appropriate control functions
    /// </summary>
    /// <param name="player">What player nr this car is, starts at 1</param>
    /// <param name="ai">Whether the car should be controlled by the AI or not</param>
    public void InitCar(int player, int helmetID, bool ai, Multiplayer multiplayer) {

        // Must come first, because a non-null value decides the controller below and the networked
        // Input reading.
        Multiplayer = multiplayer;

        // The player number is used as the sprite colour too, so player 1 is blue and player 2
        // red.
        SetPlayer(player, helmetID, player);



        // Set/init the players control scheme and gameobject properties
        AIControlled = ai;

        // Precedence is multiplayer, then AI (football or race by game mode), then a human
        // controller for this player number.
        if (multiplayer != null) {

            _controller = new MultiplayerController(multiplayer);
        }
        else if (ai) {
            if (GameManager.Instance.matchSettings.gameMode == Utils.GameMode.Football) {
                _controller = new AIFootballController(gameObject, _sceneScript.cars, _sceneScript.mapScript.GetLevelType());
            }
            else { //GameMode.Race
                _controller = new AIController(gameObject, _sceneScript.cars, _sceneScript.mapScript.GetLevelType());
            }

        }
        else {
            _controller = new HumanController(_player);
        }


        // Grow depending on upgrade level
        int tyreVelocityLevel = 0;
        // Upgrade dictionaries are keyed by id - 1; a missing key leaves the level at 0, which
        // gives the minimum value.
        GameManager.Instance.PlayerData.accelerationLevels.TryGetValue(id - 1, out tyreVelocityLevel);

        tyreAngularVelocity = GetCurrentVelocityValue(tyreVelocityLevel);

        int massLevel = 0;
        GameManager.Instance.PlayerData.massLevels.TryGetValue(id - 1, out massLevel);

        // Only direct children are scaled, each by one collider: polygon before box before circle.
        // The density is multiplied in place, so calling InitCar again scales it again.
        foreach (Transform child in transform) {
            PolygonCollider2D polygonCollider = child.gameObject.GetComponent<PolygonCollider2D>();
            BoxCollider2D boxCollider = child.gameObject.GetComponent<BoxCollider2D>();
            CircleCollider2D circleCollider = child.gameObject.GetComponent<CircleCollider2D>();


            if (polygonCollider != null) {
                polygonCollider.density *= GetCurrentDensityValue(massLevel);
            }
            else if (boxCollider != null) {
                boxCollider.density *= GetCurrentDensityValue(massLevel);
            }
            else if (circleCollider != null) {
                circleCollider.density *= GetCurrentDensityValue(massLevel);
            }
        }

        int maneuverabilityLevel = 0;
        GameManager.Instance.PlayerData.handlingLevels.TryGetValue(id - 1, out maneuverabilityLevel);
        // The same handling level drives air torque, tyre friction and rotation speed.
        bodyTorqueFactorAir = GetCurrentAirTorqueValue(maneuverabilityLevel);

        Debug.Log(nameKey + ", TyreAngularVelocity: " + tyreAngularVelocity + ", BodyTorqueFactorAir: " + bodyTorqueFactorAir);

        float tyreFriction = GetCurrentTyreFrictionValue(maneuverabilityLevel);
        // Any direct child with a CircleCollider2D gets this friction, not only tagged tyres.
        foreach (Transform tyre in transform) {
            CircleCollider2D tyreCollider = tyre.gameObject.GetComponent<CircleCollider2D>();
            if (tyreCollider != null) {
                // sharedMaterial is the physics material asset shared by every collider using it,
                // so other objects with that material change as well; a collider without one would
                // throw here.
                tyreCollider.sharedMaterial.friction = tyreFriction;
            }

        }
        // Replaces the value scaled in Start, so the global rotation ratio no longer applies after
        // this.
        rotationSpeed = GetCurrentRotationSpeedValue(maneuverabilityLevel);
    }

    /// <summary>
    /// Each level closes growthFactor of the remaining gap to the maximum, so values approach it
    /// without reaching it; with 20–40 and 0.02, level 1 gives 20.4 and level 2 gives 20.792.
    /// </summary>
    public float GetCurrentVelocityValue(int upgradeLevel) {
        float growthFactor = speedGrowthFactor;
        float maxValue = tyreAngularVelocityMax;
        float minValue = tyreAngularVelocityMin;

        float currentValue = minValue;

        // Zero or negative levels skip the loop and return the minimum.
        for (int i = 0; i < upgradeLevel; ++i) {
            currentValue = currentValue + (growthFactor * (maxValue - currentValue));
        }
        return currentValue;
    }

    /// <summary>
    /// Same curve for density; with 1–3 and 0.02, level 1 gives 1.04 and level 100 gives about
    /// 2.73.
    /// </summary>
    public float GetCurrentDensityValue(int upgradeLevel) {

        float growthFactor = densityGrowthFactor;
        float maxValue = densityMax;
        float minValue = densityMin;

        float currentValue = minValue;

        for (int i = 0; i < upgradeLevel; ++i) {

            currentValue = currentValue + (growthFactor * (maxValue - currentValue));
        }
        return currentValue;
    }

    /// <summary>
    /// Same curve for air torque; with 3000–8000 and 0.02, level 1 gives 3100.
    /// </summary>
    public float GetCurrentAirTorqueValue(int upgradeLevel) {

        float growthFactor = handlingGrowthFactor;
        float maxValue = bodyTorqueFactorAirMax;
        float minValue = bodyTorqueFactorAirMin;

        float currentValue = minValue;

        for (int i = 0; i < upgradeLevel; ++i) {

            currentValue = currentValue + (growthFactor * (maxValue - currentValue));
        }
        return currentValue;
    }

    /// <summary>
    /// Same curve for friction; with 0.3–1.7 and 0.02, level 1 gives 0.328.
    /// </summary>
    private float GetCurrentTyreFrictionValue(int upgradeLevel) {

        float growthFactor = handlingGrowthFactor;
        float maxValue = tyreFrictionMax;
        float minValue = tyreFrictionMin;

        float currentValue = minValue;

        for (int i = 0; i < upgradeLevel; ++i) {

            currentValue = currentValue + (growthFactor * (maxValue - currentValue));
        }
        return currentValue;
    }

    /// <summary>
    /// Same curve for the air rotation limit; with 1–3 and 0.02, level 1 gives 1.04.
    /// </summary>
    private float GetCurrentRotationSpeedValue(int upgradeLevel) {

        float growthFactor = handlingGrowthFactor;
        float maxValue = rotationSpeedMax;
        float minValue = rotationSpeedMin;

        float currentValue = minValue;

        for (int i = 0; i < upgradeLevel; ++i) {

            currentValue = currentValue + (growthFactor * (maxValue - currentValue));
        }
        return currentValue;
    }
    #endregion



    /// <summary>
    /// Sets up the tyre dust system with a material matching the ground type
    /// </summary>
    private void InitTyreDust() {
        // Loads the prefab asset itself, not an instance, so the material set below is shared by
        // all its uses.
        GameObject dust = (GameObject)Resources.Load("Effects/TyreDust");
        ParticleSystem ps = dust.GetComponent<ParticleSystem>();
        Material material;
        // Stone dust is the fallback for every other ground type.
        switch (_sceneScript.mapScript.groundType) {
            case Utils.GroundType.Sand:
                material = Resources.Load<Material>("Materials/DustSand");
                break;
            case Utils.GroundType.Stone:
                material = Resources.Load<Material>("Materials/DustStone");
                break;
            case Utils.GroundType.Snow:
                material = Resources.Load<Material>("Materials/DustSnow");
                break;
            default:
                material = Resources.Load<Material>("Materials/DustStone");
                break;
        }
        ps.GetComponent<Renderer>().sharedMaterial = material;


        // Each tyre receives the same prefab and handles its own dust from it.
        for (int t = 0; t < _tyres.Count; t++) {
            _tyres[t].GetComponent<TyreBehaviour>()
                .InitTyreDust(dust);
        }
    }

    /// <summary>
    /// playerSprite chooses the colour and the helmet sprite; player chooses whether the car is
    /// mirrored, and the two may differ.
    /// </summary>
    public void SetPlayer(int player, int helmetID, int playerSprite) {
        _helmetId = helmetID;
        _player = player;
        playerColor = playerSprite;

        // Builds the sprite key, for example helmet ID 3 in blue gives "helmet3Blue".
        StringBuilder stringBuilder = new StringBuilder();
        stringBuilder.Append("helmet");
        stringBuilder.Append(helmetID.ToString());

        // Any value other than 1 selects the red helmet.
        if (playerSprite == 1) {
            stringBuilder.Append("Blue");
        }
        else {
            stringBuilder.Append("Red");
        }

        //Load correct helmet sprites from _player and id (playerColor)
        Sprite helmet = AssetManager.Instance.GetSprite(stringBuilder.ToString());
        transform.FindChild("Helmet").GetComponent<SpriteRenderer>().sprite = helmet;
        GetComponentInChildren<HelmetBehavior>().helmetID = helmetID;


        // Recolours every non-helmet sprite by swapping "blue" for "red" in its name; the match is
        // case-sensitive, so "Blue" is left unchanged.
        if (playerSprite == 2) {
            SpriteRenderer[] sprites = GetComponentsInChildren<SpriteRenderer>();
            for (int i = 0; i < sprites.Length; i++) {
                // Helmet sprites already have the right colour from above and are skipped.
                string sprite = sprites[i].sprite.name;
                if (sprite.Contains("helmet")) {
                    continue;
                }

                string spriteName = sprites[i].sprite.name;
                spriteName = spriteName.Replace("blue", "red");
                sprites[i].sprite = AssetManager.Instance.GetSprite(spriteName);
            }

        }

        // Flip car sprite for player2
        if (player == 2) {
            // Flip car parts
            foreach (Transform part in transform) {
                // Props keep their scale and rotation but still have their position mirrored
                // below.
                if (!part.CompareTag("Prop")) {
                    // Flip part scale
                    part.transform.localScale = new Vector3(-part.transform.localScale.x, 1, 1);
                    // Negating the y and z parts of the quaternion mirrors the rotation across the
                    // vertical axis, so an angle of 30 degrees becomes -30.
                    part.transform.localRotation = new Quaternion(part.transform.localRotation.x, -part.transform.localRotation.y,
                        -part.transform.localRotation.z, part.transform.localRotation.w);
                }

                // Flip category (sprite group)
                Vector3 pos = part.transform.localPosition;
                // Mirrors the child's position horizontally around the car root.
                part.transform.localPosition = new Vector3(-pos.x, pos.y, pos.z);

                foreach (Transform category in part) {
                    // The result includes the category itself along with all its descendants, so
                    // each of them is flipped.
                    Transform[] allChildren = category.GetComponentsInChildren<Transform>();

                    for (int i = 0; i < allChildren.Length; i++) {

                        // Flip child sprites and categories


                        allChildren[i].localScale = new Vector3(-allChildren[i].localScale.x, 1, 1);
                        // The y and z scale are set to 1 here, so any other scale on those axes is
                        // discarded.
                        allChildren[i].localRotation = new Quaternion(allChildren[i].localRotation.x, -allChildren[i].localRotation.y,
                            -allChildren[i].localRotation.z, allChildren[i].localRotation.w);

                        //Only if its not a turret
                        if (!allChildren[i].CompareTag("Turret")) {
                            // Flip child part positions
                            allChildren[i].localPosition = new Vector3(-allChildren[i].localPosition.x, allChildren[i].localPosition.y, allChildren[i].localPosition.z);
                        }

                    }

                }
            }
            // Flip joint angles
            WheelJoint2D[] wheelJoints = GetComponentsInChildren<WheelJoint2D>();
            // Mirrors the suspension axis: 80 degrees becomes 100, while 90 stays 90.
            for (int i = 0; i < wheelJoints.Length; i++) {
                JointSuspension2D newSuspension = wheelJoints[i].suspension;
                newSuspension.angle = Mathf.Abs(180 - newSuspension.angle);
                wheelJoints[i].suspension = newSuspension;
            }
            HingeJoint2D[] joints = GetComponentsInChildren<HingeJoint2D>();
            for (int i = 0; i < joints.Length; i++) {
                // Only active joints with limits enabled are adjusted.
                if (joints[i].isActiveAndEnabled && joints[i].useLimits) {
                    JointAngleLimits2D limits = joints[i].limits;

                    if (joints[i].referenceAngle != 0f) {
                        // With a reference angle of 30 and limits -20 to 20, the new limits are
                        // 230 and 190.
                        limits.min = joints[i].referenceAngle + 180f - limits.min;
                        limits.max = joints[i].referenceAngle + 180f - limits.max;
                    }
                    else {
                        // Without a reference angle the limits just change sign; the helmet's -20
                        // to 20 becomes 20 to -20.
                        limits.min = -limits.min;
                        limits.max = -limits.max;
                    }

                    joints[i].limits = limits;
                }
            }
        }
    }

    public void RemoveTyre(TyreBehaviour tyre) {
        if (tyre == null || tyre.wheelJoint == null) {
            return;
        }

        // Detaching the joint lets the tyre fall off; removing it from the list stops FixedUpdate
        // from driving it.
        tyre.wheelJoint.connectedBody = null;
        _tyres.Remove(tyre.gameObject);

        if (_tyres.Count == 0 && _player == 1 && !GameManager.Instance.matchSettings.demoMode) {
        }
    }

    /// <summary>
    /// True while any tyre touches ground and for the 0.3 s ramp afterwards, until the ratio
    /// reaches 1.
    /// </summary>
    public bool IsOnGround() {
        return _groundAirRatio < 1d;
    }

    /// <summary>
    /// Returns 1 for player 1 and 2 for player 2
    /// </summary>
    /// <returns>returns the player of the car as an integer</returns>
    public int GetPlayer() {
        return _player;
    }

    //Hindernisse

    public void TyreTouchedGround(GameObject tyre) {
        // Called by the tyre scripts; a tyre already in the set is ignored.
        _onGroundTyres.Add(tyre);
    }

    public void TyreLeftGround(GameObject tyre) {
        _onGroundTyres.Remove(tyre);
    }

    /// <summary>
    /// One tyre entering water is enough to slow the whole car.
    /// </summary>
    public void TyreEnteredWater(GameObject tyre) {
        _inWaterTyres.Add(tyre);
        _substanceSlowdownFactor = _waterSlowdownFactor;
    }

    public void TyreExitedWater(GameObject tyre) {
        _inWaterTyres.Remove(tyre);
        // The slowdown ends only once every tyre has left; with two tyres in water, one leaving
        // keeps the 0.95 factor.
        if (_inWaterTyres.Count == 0) {
            _substanceSlowdownFactor = _defaultSlowdownFactor;
        }
    }

    /// <summary>
    /// Returns the ID stored by SetPlayer.
    /// </summary>
    public int GetHelmetId() {
        return _helmetId;
    }

}
