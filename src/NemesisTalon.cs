/*
 * Holds links to its nemesis and arm, which those components set in their Start. Touching a player
 * ship starts the game-over sequence: it freezes the players, re-parents the ship under a new
 * object next to the talon, turns the nemesis purple, curls the arm and zooms the camera. After
 * that it stops spawning, announces DEAD and reloads the first scene.
 */
using UnityEngine;
using System.Collections;

public class NemesisTalon : MonoBehaviour
{
    public Nemesis Owner { get; set; }
    public NemesisArm Arm { get; set; }

    private void Start()
    {

    }

    private void OnCollisionEnter(Collision c)
    {
        PlayerShip p = c.gameObject.GetComponent<PlayerShip>();
        if (p)
        {
            PlayerShip.PlayersDoomed = true;
            // The new object is a sibling of the talon with unit scale and identity rotation, so
            // the captured ship moves with the arm.
            GameObject newParent = new GameObject();
            newParent.transform.parent = transform.parent;
            newParent.transform.localScale = Vector3.one;
            newParent.transform.localRotation = Quaternion.identity;
            p.transform.parent = newParent.transform;
            p.transform.Translate(Vector3.down * 2);
            Owner.GoPurple();
            Arm.KillingSomeone = true;
            Arm.CurlInKill(p);
            CameraController.DoomZoom(Arm.FirstJoint);
            StartCoroutine(EndGame());
        }
    }

    protected IEnumerator EndGame()
    {
        EnemySpawner.Stop();
        // Six seconds covers the two-second wait and two-second curl of the kill; DEAD then shows
        // for three seconds.
        yield return new WaitForSeconds(6);
        AnnouncerText.Announce("DEAD");
        yield return new WaitForSeconds(3);
        // Cleared before the reload because a static flag outlives scene loads.
        PlayerShip.PlayersDoomed = false;
        Application.LoadLevel(0);
    }
}
