/*
 * Runs an endless series of waves. Each wave announces its number, places a growing count of
 * enemies on a circle around the origin, then waits waveLength seconds before the next. The static
 * Stop destroys this component, which also ends the coroutines it started.
 */
using UnityEngine;
using System.Collections;

public class EnemySpawner : MonoBehaviour
{
	[SerializeField] protected GameObject enemy;
	[SerializeField] protected float spawnRadius = 12;
	[SerializeField] protected int initialDroneCount = 5;
	[SerializeField] protected int waveDroneCountIncrease = 1;
	[SerializeField] protected float waveLength = 12;
	protected int currentWave;
	protected static EnemySpawner instance;

	public static void Stop()
	{
		Destroy( instance );
	}
	protected IEnumerator Start()
	{
        instance = this;
		// Start order is undefined, so wait a frame for the announcer's Start before the first wave.
		yield return null;
		while( true )
		{
			// Waiting on each wave's coroutine runs the waves one after another, never
			// overlapping.
			yield return StartCoroutine( DroneWave() );
		}
	}

	protected IEnumerator DroneWave()
	{
		// D2 pads the wave number to two digits, so wave 3 reads "Swarm 03".
		AnnouncerText.Announce( "Swarm " + currentWave.ToString( "D2" ) );
		// With the defaults of 5 and 1, wave 0 spawns 5 enemies and wave 3 spawns 8.
		int waveDroneCount = initialDroneCount + currentWave * waveDroneCountIncrease;
		int currentEnemy = 0;
		while ( currentEnemy < waveDroneCount )
		{
			// Flattening a random sphere point and renormalising it gives a direction on the
			// horizontal circle of radius spawnRadius.
			Vector3 loc = Random.onUnitSphere;
			loc.y = 0;
			loc = loc.normalized * spawnRadius;
			Instantiate(enemy, loc, Quaternion.identity);
			++currentEnemy;
		}
		
		yield return new WaitForSeconds(waveLength);
		
		++currentWave;
	}

	protected void OnDrawGizmos()
	{
		Gizmos.DrawWireSphere(Vector3.zero, spawnRadius);
	}
}
