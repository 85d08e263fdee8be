/*
 * A boss that drifts toward one chosen player with a breathing scale and a spinning body. Bullet
 * hits slow it, and the slowdown wears off over time. Start gives each child talon a link back to
 * this boss, so a talon can call GoPurple, which plays a sound and fades every child mesh to
 * purple over one second.
 */
using UnityEngine;
using System.Collections;

public class Nemesis : MonoBehaviour
{
	[SerializeField] protected int playerToSeek;
	[SerializeField] protected Transform body;
	[SerializeField] protected float moveSpeed = 0.1f;
	protected float speedFactor = 1;
	[SerializeField] protected float scale = 1;
	
	public void HitByBullet()
	{
		// Each hit cuts the speed by a tenth, down to a floor of 0.1.
		speedFactor = Mathf.Max ( 0.1f, speedFactor - 0.1f );
	}

    public void GoPurple()
    {
		audio.Play();
        MeshRenderer[] renderers = GetComponentsInChildren<MeshRenderer>();
        foreach( MeshRenderer r in renderers )
        {
            StartCoroutine(_GoPurple(r));
        }
    }

    protected IEnumerator _GoPurple(Renderer r)
    {
        Color startColor = r.material.color;
        Color purple = new Color(0.5f, 0, 0.5f);
        float time = 0;
        while(time < 1)
        {
            r.material.color = Color.Lerp(startColor, purple, time);

            yield return null;
            time += Time.deltaTime;
        }
        // Sets exact purple because the loop can end with time just under 1.
        r.material.color = purple;

    }

	protected void Start()
	{
	    NemesisTalon[] talons = GetComponentsInChildren<NemesisTalon>();
	    foreach ( NemesisTalon t in talons )
	    {
	        t.Owner = this;
	    }
	}

	protected void Update()
    {
		// Recovers 0.2 per second, so from the 0.1 floor full speed returns after 4.5 seconds.
		speedFactor = Mathf.Min ( 1, speedFactor + Time.deltaTime / 5 );
		body.transform.Rotate( new Vector3(0,0,Time.deltaTime * 10) );
		transform.localScale = new Vector3(1 + Mathf.Sin ( Time.time ) * .07f, 1, 
		                                   1 + Mathf.Cos ( Time.time * 1.2f ) * .09f) * scale;
	    Vector3 target = PlayerShip.PlayerShips[playerToSeek].transform.position;
	    Vector3 toTarget = target - transform.position;
		// The step is proportional to the remaining distance, so the boss closes in fast when far
		// away and eases off near its target.
		transform.Translate( toTarget * moveSpeed * Time.deltaTime * speedFactor );
	}
}
