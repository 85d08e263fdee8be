/*
 * Drives the game through Play.Run one fixed frame at a time and checks scene state between runs,
 * with input given as the same words the console host reads. Scenes are registered once in the
 * static constructor. Each test loads a level through Load, which clears the static PlayersDoomed
 * flag and runs three frames so the level is built and its Start methods have run. Helpers query
 * only root objects, teleport bullets, drones or ships onto a target to force a contact on the
 * next frame, and measure how fast a chaser closes on ship 0. Engine state is static and shared,
 * so the assembly turns off parallel test runs.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class GameTests
{
    const float Frame = Scenes.FrameTime;

    static GameTests()
    {
        Scenes.Register();
    }

    static void Load(int level)
    {
        PlayerShip.PlayersDoomed = false;
        Application.LoadLevel(level);
        Run(3 * Frame);
    }

    static void Run(float seconds, params string[] input) => Play.Run(seconds, input);

    /// <summary>
    /// Reads only root objects and drops destroyed components through Object's bool conversion, so
    /// a destroyed drone no longer counts.
    /// </summary>
    static List<T> All<T>() where T : Component => Engine.roots.Select(g => g.GetComponent<T>()).Where(c => c).ToList();
    static List<GameObject> Named(string name) => Engine.roots.Where(g => g.name == name).ToList();

    /// <summary>
    /// Waits 0.3 s so player 0's shot cooldown has passed, then fires once. It moves the newest
    /// bullet onto the target (new objects go to the end of the scene list) and runs one frame for
    /// the contact.
    /// </summary>
    static void Hit(Component target)
    {
        Run(0.3f);
        Run(Frame, "AimVertical0=-1", "RightTrigger0=1");
        All<Bullet>().Last().transform.position = target.transform.position;
        Run(Frame);
    }

    static Enemy LoneDrone()
    {
        Enemy drone = All<Enemy>()[0];
        drone.transform.position = Vector3.forward * 6;
        return drone;
    }

    static void Ram(PlayerShip ship)
    {
        Enemy drone = All<Enemy>()[0];
        drone.transform.position = ship.transform.position;
        Run(Frame);
        Assert.False(drone);
    }

    /// <summary>
    /// Returns the share of the gap to ship 0 that is closed in one frame: a gap of 10 shrinking to
    /// 9.98 gives 0.002, which is 0.1 * Frame.
    /// </summary>
    static float Pace(Component chaser)
    {
        float distance = (PlayerShip.PlayerShips[0].transform.position - chaser.transform.position).magnitude;
        Run(Frame);
        return 1 - (PlayerShip.PlayerShips[0].transform.position - chaser.transform.position).magnitude / distance;
    }

    [Fact]
    public void TitleIgnoresKeysForTwoSecondsThenZoomsIntoTheGame()
    {
        Load(0);
        // Engine clears anyKey after the first step of each Run, so each key word here is a single
        // press at the start of its run.
        Run(2.5f, "key");
        Assert.Equal(5, Camera.main.orthographicSize);
        Run(0.5f, "key");
        Assert.InRange(Camera.main.orthographicSize, 2, 3);
        Assert.Equal("Title", Engine.levelName);
        Run(0.6f);
        Assert.Equal("Game Scene", Engine.levelName);
    }

    [Fact]
    public void MoveAxesThrustAndAimAxesTurnWithTheLaserShownWhileAiming()
    {
        Load(1);
        Transform ship0 = PlayerShip.PlayerShips[0].transform, ship1 = PlayerShip.PlayerShips[1].transform;
        Vector3 start0 = ship0.position, start1 = ship1.position;
        LineRenderer laser = ship1.GetComponentInChildren<LineRenderer>();
        Run(1, "Horizontal0=1", "Vertical0=1", "AimHorizontal1=-1");
        Assert.True(ship0.position.x > start0.x + 1 && ship0.position.z < start0.z - 1);
        Assert.Equal(start1, ship1.position);
        Assert.True(ship1.forward.x < -0.99f);
        Assert.True(laser.enabled);
        Run(Frame);
        Assert.False(laser.enabled);
    }

    [Fact]
    public void TriggerWithAimFiresFromMuzzlesInTurnAfterTheCooldown()
    {
        Load(1);
        Transform[] muzzles = PlayerShip.PlayerShips[0].GetComponentsInChildren<Transform>().Where(t => t.gameObject.name == "Muzzle").ToArray();
        Run(0.3f, "RightTrigger0=1");
        Assert.Empty(All<Bullet>());
        Run(Frame, "AimVertical0=-1", "RightTrigger0=1");
        Assert.Equal(muzzles[0].position, Assert.Single(All<Bullet>()).transform.position);
        int frames = 1;
        for (; All<Bullet>().Count < 2 && frames < 20; ++frames)
        {
            Run(Frame, "AimVertical0=-1", "RightTrigger0=1");
        }
        // frames counts the first shot's frame as 1; the range 0.25 to 0.3 s allows 13 to 15, so
        // the second shot comes 12 to 14 frames after the first.
        Assert.InRange(frames * Frame, 0.25f, 0.3f);
        Assert.Equal(muzzles[1].position, All<Bullet>()[1].transform.position);
        float z = All<Bullet>()[1].transform.position.z;
        Run(0.1f);
        // Five frames moving 2 units is 20 units per second along z, checked to 2 decimal places.
        Assert.Equal(z + 2, All<Bullet>()[1].transform.position.z, 2);
        Run(1);
        Assert.Empty(All<Bullet>());
    }

    [Fact]
    public void DronesTurnTowardTheNearerShipAndWaveTheirJoints()
    {
        Load(1);
        Enemy drone = All<Enemy>()[0];
        // Ship 1 at (3, 0, 0) is about 3.2 away and ship 0 about 7.6, so the drone should face
        // roughly (-1, 0, -3) / 3.2, whose z is near -0.95.
        drone.transform.position = new Vector3(4, 0, 3);
        // Index 0 is the drone's own Transform, because the walk lists the root first, so index 1
        // is the first joint.
        Transform joint = drone.GetComponentsInChildren<Transform>()[1];
        Quaternion before = joint.localRotation;
        Run(2);
        Assert.True(drone.transform.forward.z < -0.9f);
        Assert.NotEqual(before, joint.localRotation);
    }

    [Fact]
    public void WavesAreAnnouncedAndBringOneDroneMoreEachWaveLength()
    {
        Load(1);
        TextMesh announcer = All<TextMesh>()[0];
        Assert.Equal("Swarm 00", announcer.text);
        Assert.Equal(5, All<Enemy>().Count);
        Assert.All(All<Enemy>(), e => Assert.Equal(12, e.transform.position.magnitude, 3));
        Run(12 + Frame);
        Assert.Equal("Swarm 01", announcer.text);
        Assert.Equal(11, All<Enemy>().Count);
    }

    [Fact]
    public void BulletHitsDamageADroneAndTheKillLeavesTheShootersGeom()
    {
        Load(1);
        Enemy drone = LoneDrone();
        Hit(drone);
        Hit(drone);
        Assert.True(drone);
        // Each hit that does not kill leaves one spark, so there are two after two hits.
        Assert.Equal(2, Named("Spark").Count);
        Hit(drone);
        Assert.False(drone);
        Assert.Single(Named("Explosion"));
        Assert.Single(Named("Geom 0"));
    }

    [Fact]
    public void AShipsOwnBulletNeverHitsIt()
    {
        Load(1);
        // The bullet starts at a muzzle about 0.67 from the ship's center, inside the summed radii
        // of 0.75, so physics sees the two overlap.
        Run(Frame, "AimVertical0=-1", "RightTrigger0=1");
        Run(Frame);
        Assert.Single(All<Bullet>());
        Assert.Empty(Named("Spark"));
    }

    [Fact]
    public void ARammingDroneDiesAndStunsTheShipLongerOnARestun()
    {
        Load(1);
        PlayerShip ship = PlayerShip.PlayerShips[0];
        GameObject lights = ship.GetComponentsInChildren<Transform>().Single(t => t.gameObject.name == "Running Lights").gameObject;
        Vector3 start = ship.transform.position;
        Ram(ship);
        // The stun lasts at least this 0.5 s run: no thrust and no shot get through.
        Run(0.5f, "Horizontal0=1", "AimVertical0=-1", "RightTrigger0=1");
        Assert.Equal(start, ship.transform.position);
        Assert.Empty(All<Bullet>());
        Ram(ship);
        Run(2.2f);
        Assert.False(lights.activeSelf);
        Run(0.6f);
        Assert.True(lights.activeSelf);
    }

    [Fact]
    public void GeomsFlashAndSpinAndAShipCollectsThem()
    {
        Load(1);
        All<Enemy>()[0].Damage(3, 1);
        Run(Frame);
        Geom geom = Named("Geom 1").Single().GetComponent<Geom>();
        Color color = geom.renderer.material.color;
        Quaternion rotation = geom.transform.rotation;
        Run(0.5f);
        Assert.NotEqual(color, geom.renderer.material.color);
        Assert.NotEqual(rotation, geom.transform.rotation);
        geom.transform.position = PlayerShip.PlayerShips[0].transform.position;
        Run(Frame);
        Assert.False(geom);
        Assert.Single(Named("Sparkle"));
    }

    [Fact]
    public void NemesisChasesPulsesAndSpinsAndEachBulletSlowsItForAWhile()
    {
        Load(1);
        Nemesis nemesis = All<Nemesis>()[0];
        Transform body = nemesis.GetComponentsInChildren<Transform>()[1];
        Quaternion spin = body.rotation;
        Vector3 scale = nemesis.transform.localScale;
        float pace = Pace(nemesis);
        // Unslowed, Nemesis closes 0.1 * Frame = 0.002 of the gap per frame, checked to 4 decimal
        // places.
        Assert.Equal(0.1 * Frame, pace, 4);
        Hit(nemesis);
        Assert.InRange(Pace(nemesis) / pace, 0.85, 0.95);
        Run(1);
        Assert.Equal(pace, Pace(nemesis), 4);
        Assert.NotEqual(spin, body.rotation);
        Assert.NotEqual(scale, nemesis.transform.localScale);
    }

    [Fact]
    public void ABulletOnATalonMakesItsArmFlinchHarmlessUntilItRegrows()
    {
        Load(1);
        NemesisTalon talon = All<Nemesis>()[0].GetComponentInChildren<NemesisTalon>();
        Hit(talon);
        Run(0.6f);
        Assert.False(talon.collider.enabled);
        Assert.InRange(talon.Arm.transform.localScale.x, 0, 0.1);
        Run(2.5f);
        Assert.False(talon.collider.enabled);
        Run(0.6f);
        Assert.True(talon.collider.enabled);
        Assert.InRange(talon.Arm.transform.localScale.x, 0.95, 1);
    }

    [Fact]
    public void ATalonCatchingAShipFreezesBothAndEndsTheGame()
    {
        Load(1);
        Nemesis nemesis = All<Nemesis>()[0];
        Transform other = PlayerShip.PlayerShips[0].transform;
        PlayerShip.PlayerShips[1].transform.position = nemesis.GetComponentInChildren<NemesisTalon>().transform.position;
        Run(Frame);
        Vector3 start = other.position;
        Run(1.1f, "Horizontal0=1");
        Assert.Equal(start, other.position);
        Assert.Equal(new Color(0.5f, 0, 0.5f), nemesis.GetComponentInChildren<MeshRenderer>().material.color);
        Assert.True(nemesis.audio.isPlaying);
        Assert.Empty(All<EnemySpawner>());
        // Counting from the catch frame, the announcement turns to DEAD between 5.9 and 6.1 s, and
        // the level is back at Title by 9.1 s.
        Run(4.8f);
        Assert.Equal(2, Camera.main.orthographicSize, 2);
        Assert.Equal("Swarm 00", All<TextMesh>()[0].text);
        Run(0.2f);
        Assert.Equal("DEAD", All<TextMesh>()[0].text);
        Run(3);
        Assert.Equal("Title", Engine.levelName);
        Assert.False(PlayerShip.PlayersDoomed);
    }

    [Fact]
    public void EffectsVanishAfterTheirTime()
    {
        Load(1);
        Hit(LoneDrone());
        // The spark comes from Hit's last frame; it is still there 4.8 s later and gone by 5.1 s,
        // so its lifetime falls between those two times.
        Run(4.8f);
        Assert.Single(Named("Spark"));
        Run(0.3f);
        Assert.Empty(Named("Spark"));
    }
}
