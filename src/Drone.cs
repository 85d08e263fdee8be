/*
 * Sways each listed joint about its local y axis on a sine wave, each joint one radian behind the
 * one before, so the chain ripples; a random phase desynchronises drones.
 */
using UnityEngine;

public class Drone : MonoBehaviour
{
	[SerializeField] private Transform[] m_joints;
    [SerializeField] private float jointRange = 20;
	protected float m_offset;
	protected void Start()
	{
		m_offset = Random.Range( 0, 99 );
	}

	protected void Update()
	{
		for ( int i = 0; i < m_joints.Length; ++i )
		{
			m_joints[i].localEulerAngles 
                = new Vector3 ( 0, Mathf.Sin( 10 * Time.time + m_offset - i ) * jointRange, 0 );
		}
	}
}
