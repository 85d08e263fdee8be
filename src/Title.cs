/*
 * Waits two seconds, then for any key, then shrinks the main camera's orthographic size to zero
 * over one second before loading the game scene.
 */
using UnityEngine;
using System.Collections;

public class Title : MonoBehaviour
{
	IEnumerator Start ()
    {
        yield return new WaitForSeconds( 2 );
		while( !Input.anyKeyDown )
		{
			yield return null;
		}
		float orthoStart = Camera.main.orthographicSize;
		float t = 0;
		while( t < 1 )
		{
			Camera.main.orthographicSize = Mathf.Lerp(orthoStart, 0, t);
			yield return null;
			t += Time.deltaTime;
		}
		Application.LoadLevel( "Game Scene" );
	}
}
