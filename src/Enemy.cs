/*
 * Steers an enemy toward the nearer of the two player ships at a capped turn rate. When bullet
 * damage drains its health, it drops the pickup indexed by the killing player and explodes.
 * Ramming a player stuns that ship and destroys the enemy.
 */
using UnityEngine;

public class Enemy : MonoBehaviour
{
	[SerializeField] protected float maxTurnSpeed;
	[SerializeField] protected float hpToStart;
	[SerializeField] protected GameObject destructionEffect;
	[SerializeField] protected GameObject[] geoms;
	[SerializeField] protected float playerStunTime = 2;
	/// <summary>
	/// Set from hpToStart in Start, and lowered by whole amounts in Damage.
	/// </summary>
	protected float HP { get; set; }

	public void Damage(int amount, int playerNumber)
	{
		HP -= amount;
		if ( HP <= 0 )
		{
            // geoms is indexed by player number, so it needs an entry for each player who can make
            // a kill.
            Instantiate( geoms[playerNumber], transform.position, geoms[playerNumber].transform.rotation );
			Die();
		}
	}

	protected void Die()
	{
		Destroy( gameObject );
		Instantiate( destructionEffect, transform.position, Quaternion.identity );
	}
    protected void Start()
	{
		HP = hpToStart;
	}

	protected void Update()
	{
		Vector3 p1 = PlayerShip.PlayerShips[0].transform.position;
		Vector3 p2 = PlayerShip.PlayerShips[1].transform.position;
		Vector3 toP1 = p1 - transform.position;
		Vector3 toP2 = p2 - transform.position;
		
		Vector3 targetVector = toP1;
		// Ties go to player 0, because player 1 is chosen only when strictly closer.
		if ( toP2.magnitude < toP1.magnitude )
		{
			targetVector = toP2;
		}
		
		// Clearing the physics spin each frame leaves RotateTowards as the only thing that turns
		// the enemy.
		rigidbody.angularVelocity = Vector3.zero;
		Vector3 newForward 
		    = Vector3.RotateTowards (transform.forward, targetVector.normalized, 
		                             maxTurnSpeed * Time.deltaTime, 1);
		transform.LookAt( transform.position + newForward );
	}

    protected void OnCollisionEnter( Collision c )
    {
        PlayerShip p = c.gameObject.GetComponent<PlayerShip>();
        if ( p )
        {
            p.Stun(playerStunTime);
            Die();
        }
    }

}
