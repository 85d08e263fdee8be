/*
 * Glides this camera over a target and zooms its orthographic size to 2 over about five seconds,
 * started through a static call bound to the instance set in Start.
 */
using UnityEngine;
using System.Collections;

public class CameraController : MonoBehaviour
{
    protected static CameraController instance;

    public static void DoomZoom(Transform t)
    {
        instance.StartCoroutine(instance._doomZoom(t));
    }

    protected IEnumerator _doomZoom(Transform t)
    {
        float startOrtho = camera.orthographicSize;
        Vector3 startPos = transform.position;
        float time = 0;
        while(time < 1)
        {
            // The target is re-read every frame so the camera follows it as it moves, while the
            // height stays at the starting height.
            Vector3 endPos = t.position;
            const int endOrtho = 2;
            endPos.y = startPos.y;
            float factor = Mathf.SmoothStep(0, 1, time);
            camera.orthographicSize = Mathf.Lerp(startOrtho, endOrtho, factor);
            transform.position = Vector3.Lerp(startPos, endPos, factor);
            yield return 1;
            // Dividing by 5 makes time reach 1 after about five seconds.
            time += Time.deltaTime / 5;
        }
    }

	protected void Start()
	{
	    instance = this;
	}
}
