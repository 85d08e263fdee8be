// A plain stand-in of the Unity engine's frame loop, levels, time and input, with the few members a host needs to drive them.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public static class Engine
    {
        internal static List<GameObject> objects = new List<GameObject>();
        internal static List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        internal static List<Coroutine> routines = new List<Coroutine>();
        internal static List<(Object target, double time)> destroys = new List<(Object, double)>();
        internal static Dictionary<string, float> axes = new Dictionary<string, float>();
        internal static bool anyKey;
        internal static int frame;
        internal static object levelToLoad;
        static readonly List<(int index, string name, Action build)> levels = new List<(int, string, Action)>();

        public static string levelName { get; private set; }
        public static IEnumerable<GameObject> roots => objects.Where(g => g.transform.parent == null);

        public static void AddLevel(int index, string name, Action build) => levels.Add((index, name, build));

        public static void SetInput(Dictionary<string, float> axes, bool anyKey)
        {
            Engine.axes = axes;
            Engine.anyKey = anyKey;
        }

        public static void Step(float deltaTime)
        {
            ++frame;
            Time.deltaTime = deltaTime;
            Time.now += deltaTime;
            foreach (MonoBehaviour b in behaviours.Where(b => !b.started).ToList())
            {
                b.started = true;
                if (b.Call("Start") is IEnumerator routine)
                {
                    b.StartCoroutine(routine);
                }
            }
            // Physics moves once per step by the frame's deltaTime, unlike Unity, which steps
            // physics on its own fixed timestep apart from the frame rate.
            Physics.Step(deltaTime);
            foreach (MonoBehaviour b in behaviours.Where(b => b.started).ToList())
            {
                b.Call("Update");
            }
            foreach (Coroutine c in routines.ToList())
            {
                c.done |= !c.owner;
                if (!c.done && c.ready)
                {
                    c.Resume();
                }
            }
            routines.RemoveAll(c => c.done);
            foreach (var due in destroys.Where(d => d.time <= Time.now + 1e-6).ToList())
            {
                destroys.Remove(due);
                Remove(due.target);
            }
            anyKey = false;
            if (levelToLoad != null)
            {
                var level = levels.First(l => l.index.Equals(levelToLoad) || l.name.Equals(levelToLoad));
                levelToLoad = null;
                roots.ToList().ForEach(Remove);
                destroys.Clear();
                levelName = level.name;
                level.build();
            }
        }

        internal static void Add(GameObject g)
        {
            g.inScene = true;
            objects.Add(g);
            behaviours.AddRange(g.components.OfType<MonoBehaviour>());
        }

        internal static IEnumerable<T> All<T>() where T : Component => objects.SelectMany(g => g.components.OfType<T>()).ToList();

        static void Remove(Object target)
        {
            if (target is GameObject g)
            {
                g.transform.parent?.children.Remove(g.transform);
                foreach (GameObject o in g.transform.Walk().Select(t => t.gameObject))
                {
                    o.destroyed = true;
                    objects.Remove(o);
                    o.components.ForEach(c => c.destroyed = true);
                    behaviours.RemoveAll(b => b.gameObject == o);
                }
            }
            else if (target is Component c)
            {
                c.destroyed = true;
                c.gameObject.components.Remove(c);
                behaviours.Remove(c as MonoBehaviour);
            }
        }
    }

    public static class Time
    {
        internal static double now;
        public static float time => (float)now;
        public static float deltaTime { get; internal set; }
    }

    public static class Input
    {
        public static bool anyKeyDown => Engine.anyKey;
        /// <summary>
        /// An axis the host did not set reads as 0, and GetAxis applies no smoothing, so it equals
        /// GetAxisRaw; Unity smooths GetAxis and throws for an axis name that is not set up.
        /// </summary>
        public static float GetAxis(string axisName) => Engine.axes.TryGetValue(axisName, out float value) ? value : 0;
        public static float GetAxisRaw(string axisName) => GetAxis(axisName);
    }

    public static class Application
    {
        public static void LoadLevel(int index) => Engine.levelToLoad = index;
        public static void LoadLevel(string name) => Engine.levelToLoad = name;
    }
}
