/*
 * Controls one of two player ships from per-player input axes and registers itself in a static
 * array that other scripts use to find players. Each frame the ship thrusts, turns toward the aim
 * stick at a capped rate, fires from its muzzles in turn on a cooldown, and counts down any stun.
 * A stunned ship cannot thrust, turn or fire, and its running lights blink off. The static doom
 * flag freezes both ships.
 */
using UnityEngine;
using System.Collections;

public class PlayerShip : MonoBehaviour
{
	[SerializeField] protected int playerNumber;
	[SerializeField] protected float maxTurnSpeed = 6;
	[SerializeField] protected float thrustForce = 10;
	[SerializeField] protected Transform[] muzzles;
	protected Vector3 inputMoveVector;
	[SerializeField] protected LineRenderer laserSight;
	[SerializeField] private Bullet bullet;
	[SerializeField] protected float shotCooldownTime = .25f;
	protected Vector3 inputAimVector;
	protected Vector3 angularVelocity;
	protected float lastShotTime;
	protected int muzzleCounter;
	[SerializeField] protected GameObject runningLights;
	[SerializeField] protected int lightFlashCount = 4;
	[SerializeField] protected float lightFlashLength = 0.05f;
	protected float stunRemaining;
	[SerializeField] protected float restunFactor = 0.5f;
    /// <summary>
    /// Indexed by playerNumber, so numbers must be 0 or 1; enemies read both slots.
    /// </summary>
    public static PlayerShip[] PlayerShips = new PlayerShip[2];
    public static bool PlayersDoomed { get; set; }
    protected bool Stunned { get { return stunRemaining > 0; } }
    protected void Start()
	{
        PlayerShips[playerNumber] = this;
	}

    /// <summary>
    /// A second stun adds only restunFactor of its time; for example, a 2-second hit on a stunned
    /// ship adds 1 second. Only a fresh stun blinks the lights off.
    /// </summary>
    public void Stun(float stunTime)
    {
        if (stunRemaining > 0)
        {
            stunRemaining += stunTime * restunFactor;
        }
        else
        {
            StartCoroutine(SwitchLights(false));
            stunRemaining += stunTime;
        }
    }
	protected void Update()
	{
        if ( PlayersDoomed )
        {
            // A kinematic body stops physics from moving the captured ship while it is carried by
            // the talon.
            rigidbody.isKinematic = true;
            laserSight.enabled = false;
            return;
        }
		// Axis names get the player number as a suffix, so player 0 reads "RightTrigger0".
		bool fire = Input.GetAxis("RightTrigger" + playerNumber) > 0.5f;
		inputMoveVector = new Vector3( Input.GetAxisRaw("Horizontal" + playerNumber), 0, 
		                               -Input.GetAxisRaw("Vertical" + playerNumber) );
		inputAimVector = new Vector3( Input.GetAxisRaw("AimHorizontal" + playerNumber), 0, 
		                               -Input.GetAxisRaw("AimVertical" + playerNumber) );
		if ( !Stunned )
		    rigidbody.AddForce( inputMoveVector * thrustForce );

		bool aim = inputAimVector.sqrMagnitude > 0;
		if ( aim )
		{
            // Spin is cleared whenever the stick aims, even while stunned, so collisions do not
            // leave the ship rotating.
            rigidbody.angularVelocity = Vector3.zero;
            Vector3 newForward 
                = Vector3.RotateTowards (transform.forward, inputAimVector.normalized, 
                                         maxTurnSpeed * Time.deltaTime, 1);
            if ( !Stunned )
    			transform.LookAt( transform.position + newForward );
		}

		// With the default cooldown of .25, a held trigger fires at most four shots per second.
		if ( aim && fire && lastShotTime + shotCooldownTime < Time.time && !Stunned )
		{
			Shoot ();
		}
		
		laserSight.enabled = aim && !Stunned;

	    // When the countdown crosses zero it is clamped to 0 and the lights blink back on.
	    if ( stunRemaining > 0 )
	    {
	        stunRemaining -= Time.deltaTime;
	        if ( stunRemaining <= 0 )
	        {
	            stunRemaining = 0;
	            StartCoroutine(SwitchLights(true));
	        }
	    }
	}

	protected void Shoot()
	{
		Bullet bull 
			= (Bullet) Instantiate( bullet, muzzles[muzzleCounter].position, transform.rotation );
		// Muzzles are used in turn and wrap with modulo; two muzzles alternate 0, 1, 0.
		muzzleCounter = ( muzzleCounter + 1 ) % muzzles.Length;
		// Stops a new bullet from colliding with the ship that fired it.
		Physics.IgnoreCollision( bull.collider, collider );
        bull.SetOwner(playerNumber);
		lastShotTime = Time.time;
	}

    protected IEnumerator SwitchLights( bool on )
    {
        for( int i = 0; i < lightFlashCount; ++i )
        {
            // The lights toggle lightFlashCount times, lightFlashLength apart, and SetActive then
            // forces the requested state wherever the toggling left it.
            runningLights.SetActive( !runningLights.activeSelf );
            yield return new WaitForSeconds( lightFlashLength );
        }
        runningLights.SetActive( on );
    }

	protected void OnDrawGizmos()
	{
		// Zero y scale flattens the gizmos onto the horizontal plane at the ship.
		Gizmos.matrix 
			= Matrix4x4.TRS( transform.position, Quaternion.identity, new Vector3(1,0,1) );
		Gizmos.color = Color.gray;
		Gizmos.DrawWireSphere(Vector3.zero, 1);
		Gizmos.color = Color.yellow;
		// The bright ray shows the raw stick magnitude, and the dim ray shows its unit direction.
		Gizmos.DrawRay(Vector3.zero, inputMoveVector);
		Gizmos.color = Color.yellow * .5f;
		Gizmos.DrawRay(Vector3.zero, inputMoveVector.normalized);
		Gizmos.color = Color.green;
		Gizmos.DrawRay(Vector3.zero, inputAimVector);
		Gizmos.color = Color.green * .5f;
		Gizmos.DrawRay(Vector3.zero, inputAimVector.normalized);
	}
}
