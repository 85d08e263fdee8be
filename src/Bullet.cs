/*
 * Moves a projectile forward with a sideways sine wobble and removes it once it strays far from
 * the world origin. On any collision it spawns an effect, destroys itself, and notifies whichever
 * enemy, nemesis or talon it struck, crediting damage to its owning player.
 */
using UnityEngine;

public class Bullet : MonoBehaviour
{
	[SerializeField] protected GameObject destructionEffect;
	[SerializeField] protected float speed = 20;
	[SerializeField] protected float sqrMagToDieAt = 10;
	[SerializeField] protected float sineSpeed = 20;
	[SerializeField] protected float sineWidth = 1;
	protected int playerNumber;
	protected float offset;
	protected void Start()
	{
		// A random phase keeps bullets fired together from weaving in step.
		offset = Random.Range( 0, 99 );
	}

	public void SetOwner( int playerNumber )
	{
		this.playerNumber = playerNumber;
	}

	protected void OnCollisionEnter( Collision c )
	{
		Instantiate( destructionEffect, transform.position, transform.rotation );
		Destroy( gameObject );
		Enemy enemy = c.gameObject.GetComponent<Enemy>();
		if ( enemy )
		{
			enemy.Damage(1, playerNumber);
		}
		Nemesis n = c.gameObject.GetComponent<Nemesis>();
		if ( n )
		{
			n.HitByBullet();
		}
        NemesisTalon nt = c.gameObject.GetComponent<NemesisTalon>();
        if ( nt )
        {
            nt.Arm.Flinch();
        }
	}

	protected void Update()
	{
		transform.Translate( Vector3.forward * speed * Time.deltaTime );
		// The sideways step is the sine of time plus offset, scaled by frame time and sineWidth,
		// so the path weaves instead of drifting.
		transform.Translate( Vector3.right * Mathf.Sin ( (Time.time + offset) * sineSpeed ) * Time.deltaTime * sineWidth );
	    // The distance is compared squared, so the default of 10 removes the bullet about 3.16
	    // units from the origin.
	    if ( transform.position.sqrMagnitude > sqrMagToDieAt )
	    {
			Destroy( gameObject );
	    }
	}
}
