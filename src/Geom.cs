/*
 * A pickup that gets a random spin when it spawns and pulses its colour by a sine at a random
 * rate. On touching a player ship it plays a collection effect and removes itself.
 */
using UnityEngine;

public class Geom : MonoBehaviour
{
	[SerializeField] protected GameObject collectionEffect;
	[SerializeField] protected float minFlashRate = .5f;
	[SerializeField] protected float maxFlashRate = .7f;
    [SerializeField] protected float initialRotation = 100;
	protected Material material;
	protected Color startColor;
	protected float flashRate;
	protected void GetCollected()
	{
		Destroy( gameObject );
		Instantiate( collectionEffect, transform.position, Quaternion.identity );
	}
	protected void Start()
	{
		// Reading renderer.material gives this object its own material instance, so pulsing one
		// geom does not tint the others.
		material = renderer.material;
		startColor = material.color;
		// A random rate keeps neighbouring geoms flashing out of step.
		flashRate = Random.Range( minFlashRate, maxFlashRate );
		transform.Rotate( 360 * Random.value * Vector3.up );
        rigidbody.AddTorque( Vector3.up * Random.Range(-initialRotation, initialRotation), ForceMode.Impulse );
	}
	
	protected void Update()
	{
		Color fadeColor 
			= Color.white * ( Mathf.Sin ( Time.time * flashRate ) * .5f + .5f );
		
		fadeColor.a = 1;
		material.color = startColor * fadeColor;
	}

    protected void OnCollisionEnter( Collision c )
    {
        PlayerShip p = c.gameObject.GetComponent<PlayerShip>();
        if ( p )
        {
            GetCollected();
        }
    }
}
