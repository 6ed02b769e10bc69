using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Plane behaviour that is Unity-specific. Contains all OnDisable, OnEnable, Update, Physics stepping
/// </summary>
public class Plane : MonoBehaviour
{
    // Minimum required parts
    [Header("Required components")]
    public Rigidbody2D   PlaneBody; // Your plane body, must have this component

    // From now on - everything doesn't work without these components
    public GameObject    FlightPointContainer; // GameObject - Best is to check for this != null

    // Starting point
    public bool          UseStartingPoint; // If false, starts at current position
    public Vector3       StartingPoint;

    // Start immidiately
    public bool          StartImmidiately;

    // debug
	[Header("Current target, for debugging mainly")]
    public Vector3       target; // Current target

    // Variables for use in update & others
    private bool    planeIsActive     = true;
    private int     currentFlightPoint= -1; // -1 - Current point is undefined
    private int     nextFlightPoint   = -1; // -1 - Next point is undefined
	
    private Vector2 direction = Vector2.zero; 
    private Vector2 currentVelocity = Vector2.zero;
    private Vector2 push = Vector2.zero;

	private bool    suspended         = false;
	private bool    moveTowardsTarget = false;

	private Vector3 gravity;
	private bool    slowDown          = false;

	Vector2 minSpeed;

	float rotateThisMuch = 0;
	float slowRotation   = 0;
	float lastRotation   = 0;

	private bool    hoverCurrentPoint = false; 
	private bool    hover             = false;

    // Editor-specifiable settings

    // Navigation settings
    [Header("Basic settings")]
    public bool          LoopFlightPoints  = true;    // Should plane fly through defined points in a loop (and therefore without ending)

    // Speed
    [Header("Plane speed and waypoint trigger settings")]
    public float         Speed                         = 30f;
    public float         VerticalForceMultiplier       = 1.0f; // Float between 0 and 1.0f
	public float 		 HorizontalForceMultiplier     = 1.0f; // Float between 0 and 1.0f
    public float         TriggerDistance               = 5f; // Distance to the target at which the waypoint counts as reached
    public float         TriggerCheckFrequencyInSeconds= 1f; 

	// Brake settings
	[Header("Brake settings")]
	public float		 BrakeForceMultiplier          = 1.2f; // 1.0f - equals currentSpeed in magnitude
	public float         SpeedWhenBrakeShouldBeUsed    = 4.0f; // Plane brakes while velocity.magnitude exceeds Speed * this value
	public float		 BrakeStartingDistanceMultiplier= 4.0f; // TriggerDistance * BrakeStartingDistanceMultiplier = brake start distance. If distance < brake start distance - plane brakes

	//Stabilizer settings
	[Header("Rotation stabilizer settings")]
	public bool			 AutoRotateToZero              = true;
    public float         AutoRotationForceMultiplier   = 1.0f;
	public float         AutoRotationSpeed             = 1.0f;
	public float		 AutoTorqueFactor 			   = 1.0F;
	
	// Triggers
    public IList <IWaypointTrigger> triggers = new List<IWaypointTrigger>();

	private float currentSpeed = 30.0f;

	// Gizmo settings
	[Header("Gizmo settings")]
    public Vector3    IdleSize      = new Vector3(10f, 10f, 10f);
    public Color      IdleColor     = Color.grey;

    public Vector3    SelectedSize  = new Vector3(10f, 10f, 10f);
    public Color      SelectedColor = Color.green;

	/*
	 * 
	 * Initial functions - start, updates, movements
	 * 
	 */

    /// <summary>
    /// Calculates the speed as a force. Retrieves Physics2D.gravity
    /// </summary>
    public void Start()
	{
		// currentSpeed is a force, not a velocity: Speed 30 on a 2 kg body gives 60.
		currentSpeed    = Speed * PlaneBody.mass;
        gravity         = Physics2D.gravity;

        if (StartImmidiately)
        {
			StartMoving();
        }

		minSpeed = new Vector2 (currentSpeed, currentSpeed);
	}
	
    public void Update()
    {
        if (moveTowardsTarget)
        {
			// push is rebuilt each frame here and applied in FixedUpdate.
			push = Vector2.zero;

			currentVelocity = PlaneBody.velocity;
			// Runs only after SetNextFlightPoint has made currentFlightPoint a valid child index.
			direction = FlightPointContainer.transform.GetChild (currentFlightPoint).position - this.transform.position;
			direction.Normalize ();

			// When velocity points away from the target on an axis, a push of twice the force is
			// applied against the velocity. Otherwise the push is proportional to direction. With
			// a force of 30: a 60 counter-push, or at most 30 forward.
			if (direction.x > 0.0f != currentVelocity.x > 0.0f) {
				if (currentVelocity.x < 0)
				{
					push.x += (currentSpeed * HorizontalForceMultiplier) * 2.0f;
				}
				else
				{
					push.x -= (currentSpeed * HorizontalForceMultiplier) * 2.0f;
				}
			}
			else
			{
				push.x += direction.x * currentSpeed * HorizontalForceMultiplier;
			}

			if (direction.y > 0.0f != currentVelocity.y > 0.0f) {
				if (currentVelocity.y < 0)
				{
					push.y += (currentSpeed * VerticalForceMultiplier) * 2.0f;
				}
				else
				{
					push.y -= (currentSpeed * VerticalForceMultiplier) * 2.0f;
				}
			}
			else
			{
				push.y += direction.y * VerticalForceMultiplier * currentSpeed;
			}

			if (AutoRotateToZero) {
				// Wraps rotation into (-360, 360): 725 becomes 5, and -400 becomes -40.
				if (Mathf.Abs(PlaneBody.rotation) >= 360f)
				{
					PlaneBody.rotation = PlaneBody.rotation + ((int) (PlaneBody.rotation / 360f)) * -360f;
				}

				slowRotation = 0.0F;

				if (PlaneBody.rotation != 0.0F) {
					// Torque tiers. Tilting further away gets 80000 per degree. A tilt over 10°
					// with slow spin gets 100000. Under 1° with near-zero spin snaps to 0. Any
					// other slow spin gets 20000. A fast return toward 0 gets none.
					if ((PlaneBody.rotation > 0.0f) == (PlaneBody.angularVelocity > 0.0f))
					{
						slowRotation = AutoRotationForceMultiplier * 80000.0F * Mathf.Abs (PlaneBody.rotation);
					}
					else if (Mathf.Abs(PlaneBody.rotation) > 10.0F && Mathf.Abs(PlaneBody.angularVelocity) < 10.0F) {
						slowRotation = AutoRotationForceMultiplier * 100000.0F * Mathf.Abs (PlaneBody.rotation);
					}
					else if (Mathf.Abs (PlaneBody.rotation) < 1.0f && Mathf.Abs (PlaneBody.angularVelocity) < 0.1f)
					{
						PlaneBody.rotation = 0.0F;
						PlaneBody.angularVelocity = 0.0F;
						slowRotation = 0.0F;
					}
					else if (Mathf.Abs(PlaneBody.angularVelocity) < 10.0F)
					{
						slowRotation = AutoRotationForceMultiplier * 20000.0F * Mathf.Abs (PlaneBody.rotation);
					}

					// The sign is flipped so the torque always opposes the tilt.
					if (PlaneBody.rotation > 0.0F) {
						slowRotation = slowRotation * -1.0F;
					}
				}
			}
        }
    }

    public void FixedUpdate()
    {
		// Cancels the weight from Physics2D.gravity on every step, even while not moving, so the
		// plane floats.
		PlaneBody.AddForce (Vector2.up * (PlaneBody.mass * Mathf.Abs (gravity.y)));

        if (moveTowardsTarget)
        {
			// When hovering and slower than 5, no push is applied and the plane drifts to rest.
			if (hover && PlaneBody.velocity.magnitude < 5.0F) {
				// do nothing
			} else {
				PlaneBody.AddForce(push);

				if (slowDown)
				{
					// With Speed 30 and multiplier 4, braking starts above 120, opposing velocity
					// with 1.2 × currentSpeed.
					if (PlaneBody.velocity.magnitude > (Speed * SpeedWhenBrakeShouldBeUsed))
					{
						PlaneBody.AddForce (PlaneBody.velocity.normalized * (BrakeForceMultiplier * currentSpeed) * -1.0F);
					}
				}
			}
        }

		// slowRotation keeps its last value while moveTowardsTarget is false, and is still applied
		// here.
		if (AutoRotateToZero && slowRotation != 0.0F) {
			PlaneBody.AddTorque (slowRotation * AutoTorqueFactor);
		}
    }

    /// <summary>
    /// Starts coroutine to move through flight points
    /// </summary>
    public void StartMoving()
    {
        if (FlightPointContainer == null)
        {
            Debug.LogWarning("Flight Point Container for plane not set");
            return;
        }

        if (UseStartingPoint)
        {
			this.gameObject.GetComponent<Renderer> ().enabled = false;
			this.gameObject.transform.position = StartingPoint;
			this.gameObject.GetComponent<Renderer> ().enabled = true;
        }

        // -1 makes SetNextFlightPoint choose child 0. Stopping coroutines keeps a single movement
        // loop running.
        currentFlightPoint = -1;
        hoverCurrentPoint = false;
        planeIsActive = true;
        SetNextFlightPoint();

        StopAllCoroutines();
        StartCoroutine(MoveThroughFlightPaths());
    }

    /// <summary>
    /// When plane is disabled
    /// </summary>
    public void OnDisable()
    {
        // The movement loop exits at its next check once planeIsActive is false.
        planeIsActive = false;
        suspended = true;
    }

    /// <summary>
    /// Used when an object is enabled
    /// </summary>
    public void OnEnable()
    {
        planeIsActive = true;

		// Resumes only a plane that was suspended after having a flight point.
		if (suspended && currentFlightPoint != -1) {
			StartCoroutine (MoveThroughFlightPaths ());
		}

		suspended = false;
    }


	/*
	 * 
	 * INTERNAL USE ONLY
	 * 
	 */

    /// <summary>
    /// Advances to the next flight point, looping or hovering at the last one.
    /// </summary>
    private void SetNextFlightPoint()
    {
        // Once the last point is reached without looping, the target stays locked there.
        if (hoverCurrentPoint)
            return;

        nextFlightPoint = currentFlightPoint + 1;
		
        // With 3 children and current 2, next is 3: either 0 when looping, or it stays at 2 and
        // hovers. The container needs at least one child.
        if (FlightPointContainer.transform.childCount <= nextFlightPoint)
        {
            if (LoopFlightPoints)
            {
                nextFlightPoint = 0;
            }
            else
            {
				hoverCurrentPoint = true;
				nextFlightPoint = currentFlightPoint;
            }
        }

        target = FlightPointContainer.transform.GetChild(nextFlightPoint).position;
        currentFlightPoint = nextFlightPoint;
    }

    /// <summary>
    /// Tells triggers that waypoint is reached
    /// </summary>
    public void InformTriggers()
    {
        foreach (IWaypointTrigger trigger in triggers)
        {
            trigger.OnWaypointReached();
        }
    }

    /// <summary>
    /// Main coroutine. Moves through the flight points while the plane is active.
    /// </summary>
    private IEnumerator MoveThroughFlightPaths()
	{
		moveTowardsTarget = true;

        while (planeIsActive)
        {
            // Check the distance to the current flight point
            if ( (target - transform.position).magnitude < (TriggerDistance/10f) ) {
                // At the final non-looping point, triggers fire once, on arrival.
                if (!hoverCurrentPoint)
                    InformTriggers();
                SetNextFlightPoint();
				hover = true;
			} else if ( (target - transform.position).magnitude < TriggerDistance ) {
                if (!hoverCurrentPoint)
                    InformTriggers();
                SetNextFlightPoint();
				hover = false;
            }
			else if ( (target - transform.position).magnitude < (TriggerDistance * BrakeStartingDistanceMultiplier) )
			{
				slowDown = true;
                moveTowardsTarget = true;
				hover = false;
			}
            else
            {
				moveTowardsTarget = true;
				slowDown = false;
				hover = false;
			}

            // Distance is sampled only this often, 1 s by default.
            yield return new WaitForSeconds(TriggerCheckFrequencyInSeconds);
        }

        yield break;
	}

    public void OnDrawGizmos()
    {
        Gizmos.color = IdleColor;
        Gizmos.DrawCube(this.gameObject.transform.position, IdleSize);
        Gizmos.DrawWireCube(this.gameObject.transform.position, new Vector3(TriggerDistance, TriggerDistance, TriggerDistance));
    }

    public void OnDrawGizmosSelected()
    {
        Gizmos.color = SelectedColor;
        Gizmos.DrawCube(this.gameObject.transform.position, SelectedSize);
    }
}
