/*
 * Shows a message on a text mesh and replays its animation, through a static call bound to the
 * instance set in Start.
 */
using UnityEngine;

public class AnnouncerText : MonoBehaviour
{
    [SerializeField] protected TextMesh text;
    [SerializeField] protected Animator animator;
    protected static AnnouncerText instance;

    public static void Announce( string message )
    {
        // Start must have run first, which is why EnemySpawner waits a frame before its first
        // wave.
        instance.announce( message );
    }

    protected void announce( string message )
    {
        text.text = message;
        animator.Play( "New Wave" );
    }

    void Start()
    {
        instance = this;
    }
}
