using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class JobTests
{
    const float Frame = Scenes.FrameTime;

    static JobTests()
    {
        Scenes.Register();
    }

    static void Load(int level)
    {
        Application.LoadLevel(level);
        Run(3 * Frame);
    }

    static void Run(float seconds, params string[] input)
    {
        Engine.SetInput(input.Where(i => i.Contains('=')).Select(i => i.Split('='))
            .ToDictionary(i => i[0], i => float.Parse(i[1], CultureInfo.InvariantCulture)), input.Contains("key"));
        for (int i = 0; i < System.Math.Round(seconds / Frame); ++i)
        {
            Engine.Step(Frame);
        }
    }

    static List<T> All<T>() where T : Component => Engine.roots.Select(g => g.GetComponent<T>()).Where(c => c).ToList();

    [Fact]
    public void TitleIgnoresKeysForTwoSecondsThenZoomsIntoTheGame()
    {
        Load(0);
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
        for (; All<Bullet>().Count < 2; ++frames)
        {
            Run(Frame, "AimVertical0=-1", "RightTrigger0=1");
        }
        Assert.InRange(frames * Frame, 0.25f, 0.3f);
        Assert.Equal(muzzles[1].position, All<Bullet>()[1].transform.position);
        float z = All<Bullet>()[1].transform.position.z;
        Run(0.1f);
        Assert.Equal(z + 2, All<Bullet>()[1].transform.position.z, 2);
        Run(1);
        Assert.Empty(All<Bullet>());
    }

    [Fact]
    public void DronesTurnTowardTheNearerShipAndWaveTheirJoints()
    {
        Load(1);
        Enemy drone = All<Enemy>()[0];
        drone.transform.position = new Vector3(6, 0, 0);
        Transform joint = drone.GetComponentsInChildren<Transform>()[1];
        Quaternion before = joint.localRotation;
        Run(1.5f);
        Assert.True(drone.transform.forward.x < -0.99f);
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
        Run(12);
        Assert.Equal("Swarm 01", announcer.text);
        Assert.Equal(11, All<Enemy>().Count);
    }
}
