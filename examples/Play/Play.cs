// The example host: does the engine's loader part, building the Title and Game scenes in code, and runs their frames on typed input.
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using UnityEngine;

/// <summary>
/// Builds the two scenes in code; each build action creates live objects, turns the templates it
/// needs into prefabs, and wires the game's non-public fields by reflection through Set.
/// </summary>
public static class Scenes
{
    /// <summary>
    /// Length of one simulated frame in seconds; Play.Run and the tests step by it, so one second
    /// is 50 steps.
    /// </summary>
    public const float FrameTime = 0.02f;

    /// <summary>
    /// Must run before any LoadLevel call; Engine finds a level by index or by name, so
    /// LoadLevel(0) and LoadLevel("Title") both pick BuildTitle.
    /// </summary>
    public static void Register()
    {
        Engine.AddLevel(0, "Title", BuildTitle);
        Engine.AddLevel(1, "Game Scene", BuildGame);
    }

    static void BuildTitle()
    {
        GameObject camera = Make("Main Camera", Vector3.up * 20);
        camera.AddComponent<Camera>();
        camera.AddComponent<Title>();
    }

    /// <summary>
    /// Templates are built first because later Set calls store them in fields. Each is marked as a
    /// prefab only after its children exist, since MarkAsPrefab takes the whole hierarchy out of
    /// the scene so none of it updates or collides.
    /// </summary>
    static void BuildGame()
    {
        GameObject spark = Effect("Spark"), explosion = Effect("Explosion"), sparkle = Effect("Sparkle");
        GameObject[] geoms = { Geom("Geom 0", new Color(0.2f, 0.6f, 1), sparkle), Geom("Geom 1", new Color(1, 0.5f, 0.2f), sparkle) };
        GameObject drone = Make("Drone", Vector3.zero);
        drone.AddComponent<Rigidbody>();
        drone.AddComponent<Collider>().radius = 0.8f;
        Set(drone.AddComponent<Enemy>(), "maxTurnSpeed", 2f, "hpToStart", 3f, "destructionEffect", explosion, "geoms", geoms);
        // Chain runs before MarkAsPrefab, so the three joints leave the scene together with the
        // drone.
        Set(drone.AddComponent<Drone>(), "m_joints", Chain(drone.transform, -0.4f, 3));
        drone.MarkAsPrefab();
        GameObject bullet = Make("Bullet", Vector3.zero);
        bullet.AddComponent<Collider>().radius = 0.25f;
        Set(bullet.AddComponent<Bullet>(), "destructionEffect", spark, "sqrMagToDieAt", 200f);
        bullet.MarkAsPrefab();

        GameObject camera = Make("Main Camera", Vector3.up * 20);
        camera.transform.rotation = Quaternion.Euler(90, 0, 0);
        camera.AddComponent<Camera>().orthographicSize = 10;
        camera.AddComponent<CameraController>();
        Set(Make("Enemy Spawner", Vector3.zero).AddComponent<EnemySpawner>(), "enemy", drone);
        GameObject announcer = Make("Announcer", Vector3.forward * 8);
        Set(announcer.AddComponent<AnnouncerText>(), "text", announcer.AddComponent<TextMesh>(), "animator", announcer.AddComponent<Animator>());
        for (int player = 0; player < 2; ++player)
        {
            // Places player 0 at x = -3 and player 1 at x = 3.
            GameObject ship = Make("Player Ship", new Vector3(6 * player - 3, 0, 0));
            ship.AddComponent<Rigidbody>().drag = 2;
            ship.AddComponent<Collider>().radius = 0.5f;
            // Muzzle offsets are taken in the ship's frame; with the ship unrotated, player 0's
            // muzzles land at (-3.3, 0, 0.6) and (-2.7, 0, 0.6).
            Transform[] muzzles = { Make("Muzzle", new Vector3(-0.3f, 0, 0.6f), ship.transform).transform, Make("Muzzle", new Vector3(0.3f, 0, 0.6f), ship.transform).transform };
            // The Bullet component is stored, not its GameObject; Instantiate on a component
            // clones its whole GameObject and returns the copied component.
            Set(ship.AddComponent<PlayerShip>(), "playerNumber", player, "muzzles", muzzles, "bullet", bullet.GetComponent<Bullet>(),
                "laserSight", Make("Laser Sight", Vector3.zero, ship.transform).AddComponent<LineRenderer>(), "runningLights", Make("Running Lights", Vector3.zero, ship.transform));
        }
        GameObject nemesis = Make("Nemesis", Vector3.forward * -20);
        nemesis.AddComponent<AudioSource>();
        nemesis.AddComponent<Collider>().radius = 1.2f;
        GameObject body = Make("Body", Vector3.zero, nemesis.transform);
        // The material getter hands this renderer its own copy, so the gray tint changes only the
        // body.
        body.AddComponent<MeshRenderer>().material.color = Color.gray;
        for (int i = 0; i < 4; ++i)
        {
            GameObject arm = Make("Arm", Vector3.zero, nemesis.transform);
            arm.transform.localRotation = Quaternion.Euler(0, 90 * i, 0);
            // Each joint sits one unit past the previous one along the arm, at 1, 2 and 3 units,
            // and the talon one unit further, at 4 units from the center.
            Transform[] joints = Chain(arm.transform, 1, 3);
            GameObject talon = Make("Talon", Vector3.forward, joints[2]);
            talon.AddComponent<Collider>().radius = 0.5f;
            talon.AddComponent<NemesisTalon>();
            Set(arm.AddComponent<NemesisArm>(), "m_joints", joints, "m_offset", (float)i);
        }
        Set(nemesis.AddComponent<Nemesis>(), "body", body.transform);
    }

    /// <summary>
    /// The parent is set before the position, so the position setter turns the world point into
    /// local coordinates. The world point is the offset turned by the parent's rotation and added
    /// to the parent's position, with no parent scale applied. The GameObject constructor has
    /// already put the object in the scene.
    /// </summary>
    static GameObject Make(string name, Vector3 offset, Transform parent = null)
    {
        GameObject made = new GameObject { name = name };
        made.transform.parent = parent;
        made.transform.localRotation = Quaternion.identity;
        made.transform.position = parent == null ? offset : parent.position + parent.rotation * offset;
        return made;
    }

    /// <summary>
    /// Nests count joints, each parented to the previous one and spacing units ahead along its
    /// forward axis, and returns them root-first; root itself is not in the array.
    /// </summary>
    static Transform[] Chain(Transform root, float spacing, int count)
    {
        Transform[] joints = new Transform[count];
        for (int i = 0; i < count; ++i)
        {
            root = joints[i] = Make("Joint", Vector3.forward * spacing, root).transform;
            root.gameObject.AddComponent<MeshRenderer>();
        }
        return joints;
    }

    static GameObject Effect(string name)
    {
        GameObject effect = Make(name, Vector3.zero);
        effect.AddComponent<DieSoon>();
        effect.MarkAsPrefab();
        return effect;
    }

    static GameObject Geom(string name, Color color, GameObject collectionEffect)
    {
        GameObject geom = Make(name, Vector3.zero);
        geom.AddComponent<MeshRenderer>().material.color = color;
        geom.AddComponent<Rigidbody>();
        geom.AddComponent<Collider>().radius = 0.4f;
        Set(geom.AddComponent<Geom>(), "collectionEffect", collectionEffect);
        geom.MarkAsPrefab();
        return geom;
    }

    /// <summary>
    /// Takes alternating field names and values. Each name must be a non-public instance field that
    /// GetField finds on the target's runtime type, or GetField gives null and SetValue throws; an
    /// odd count reads past the array.
    /// </summary>
    static void Set(object target, params object[] fields)
    {
        for (int i = 0; i < fields.Length; i += 2)
        {
            target.GetType().GetField((string)fields[i], BindingFlags.Instance | BindingFlags.NonPublic).SetValue(target, fields[i + 1]);
        }
    }
}

public static class Play
{
    public static void Run(float seconds, IEnumerable<string> input)
    {
        // Words of the form name=value become axis values, e.g. "Horizontal0=1" gives Horizontal0
        // = 1, and the bare word key sets anyKey; a repeated axis name makes ToDictionary throw.
        // Axis values hold for the whole run, but Engine clears anyKey after the first step, so a
        // key press lasts one frame.
        Engine.SetInput(input.Where(w => w.Contains('=')).Select(w => w.Split('='))
            .ToDictionary(w => w[0], w => float.Parse(w[1], CultureInfo.InvariantCulture)), input.Contains("key"));
        // Runs round(seconds / 0.02) steps: 0.3 gives 15, and anything under half a frame gives
        // none.
        for (int i = 0; i < System.Math.Round(seconds / Scenes.FrameTime); ++i)
        {
            Engine.Step(Scenes.FrameTime);
        }
    }

    public static void Main()
    {
        Scenes.Register();
        // LoadLevel only queues the level. The zero-length Step builds Title at its end without
        // advancing time, and Title's Start runs in the next step.
        Application.LoadLevel(0);
        Engine.Step(0);
        // Each line is a number of seconds followed by input words, such as "1 Horizontal0=1 key";
        // blank lines are skipped.
        for (string line; (line = System.Console.ReadLine()) != null;)
        {
            string[] words = line.Split(' ', System.StringSplitOptions.RemoveEmptyEntries);
            if (words.Length == 0)
            {
                continue;
            }
            Run(float.Parse(words[0], CultureInfo.InvariantCulture), words.Skip(1));
            // Takes the first root object with a TextMesh; the Title scene has none, so the
            // null-conditional prints empty quotes.
            TextMesh announcer = Engine.roots.Select(g => g.GetComponent<TextMesh>()).FirstOrDefault(t => t != null);
            System.Console.WriteLine($"{Time.time:F2}s {Engine.levelName}: \"{announcer?.text}\"");
            // Groups root objects by name, so each line shows how many copies exist and their
            // positions to one decimal.
            foreach (IGrouping<string, GameObject> group in Engine.roots.GroupBy(g => g.name))
            {
                System.Console.WriteLine($"  {group.Key} x{group.Count()}: {string.Join(" ", group.Select(g => g.transform.position))}");
            }
        }
    }
}
