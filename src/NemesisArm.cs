/*
 * Drives a jointed tentacle. While idle, each joint sways on its own sine, and coroutines bend the
 * joints to fixed angles for a flinch or a kill. A flinch disables the talon's collider, curls the
 * arm and shrinks it over half a second, holds for two seconds, then regrows it over one second
 * and turns the collider back on. A kill waits two seconds and then curls the joints. Update stops
 * the sway during either, so the curl coroutines are not overwritten.
 */
using UnityEngine;
using System.Collections;

public class NemesisArm : MonoBehaviour
{
    [SerializeField] private Transform[] m_joints;
    [SerializeField] private float jointRange = 60;
    [SerializeField] private float m_offset;
    /// <summary>
    /// Set by a talon when it catches a player.
    /// </summary>
    public bool KillingSomeone { get; set; }
    protected bool flinching;

    public void CurlInKill( PlayerShip p )
    {
        StartCoroutine(_CurlInKill (p));
    }

    public void Flinch()
    {
        StartCoroutine( _flinch() );
    }

    public IEnumerator _CurlInKill( PlayerShip p )
    {
        yield return new WaitForSeconds( 2 );
        StartCoroutine(_CurlTo(m_joints[0], 35, 2));
        StartCoroutine(_CurlTo(m_joints[1], 100, 2));
        StartCoroutine(_CurlTo(m_joints[2], 110, 2));
    }

    public Transform FirstJoint
    {
        get
        {
            return m_joints[0];
        }
    }

    protected IEnumerator _flinch()
    {
        // Further bullet hits during a running flinch are ignored.
        if ( flinching )
            yield break;
        flinching = true;
        NemesisTalon talon = GetComponentInChildren<NemesisTalon>();
        // With its collider off, the shrunken talon cannot catch a player.
        talon.collider.enabled = false;
        StartCoroutine(_CurlTo(m_joints[0], 35, .5f));
        StartCoroutine(_CurlTo(m_joints[1], 90, .4f));
        StartCoroutine(_CurlTo(m_joints[2], 90, .3f));
        float time = 0;
        while( time < 1 )
        {
            transform.localScale = Vector3.Lerp(Vector3.one, Vector3.one * 0.01f, time);
            yield return null;
            // Dividing by .5 makes the shrink take half a second.
            time += Time.deltaTime / .5f;
        }
        yield return new WaitForSeconds(2);
        // The flag clears before the regrow starts, so the idle sway resumes and a new flinch can
        // begin while the arm grows back.
        flinching = false;
        time = 0;
        while( time < 1 )
        {
            // Using 1 - time reverses the lerp, growing the arm from 0.01 back to full size over
            // one second.
            transform.localScale = Vector3.Lerp(Vector3.one, Vector3.one * 0.01f, 1 - time);
            yield return null;
            time += Time.deltaTime / 1f;
        }
        talon.collider.enabled = true;

    }

    protected IEnumerator _CurlTo(Transform t, float angle, float time)
    {
        Quaternion startRotation = t.localRotation;
        float currTime = 0;
        while(currTime < 1)
        {
            Quaternion targetRotation = Quaternion.Euler(0, angle, 0);
            t.localRotation = Quaternion.Lerp (startRotation, targetRotation, Mathf.SmoothStep(0, 1, currTime));
            yield return null;
            // The time argument is a duration in seconds; for example, 0.5 makes currTime reach 1
            // after half a second, with SmoothStep easing both ends.
            currTime += Time.deltaTime / time;
        }
    }

    protected void Start()
    {
        NemesisTalon[] talons = GetComponentsInChildren<NemesisTalon>();
        foreach( NemesisTalon t in talons )
        {
            t.Arm = this;
        }

        int invIndex = 0;
        // The list includes this object's own transform, so in hierarchy order each transform is
        // lowered 0.01 more than the one before, starting at zero.
        Transform[] joints = GetComponentsInChildren<Transform>();
        foreach( Transform j in joints )
        {
            j.Translate(Vector3.up * ( invIndex * -.01f ));
            ++invIndex;
        }

    }

    protected void Update()
    {
        if ( KillingSomeone || flinching )
            return;

        for ( int i = 0; i < m_joints.Length; ++i )
        {
            m_joints[i].localEulerAngles 
                = new Vector3 ( 0, Mathf.Sin( 1.2f * Time.time * (1 + i * .27f ) + m_offset + i ) * jointRange, 0 );
        }
    }
}
