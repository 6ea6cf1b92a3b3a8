// Stand-in for the Unity engine: the frame loop and scenes. Host is the host-side entry for the
// example and the tests; the game's scripts never call it.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public static class Host
    {
        /// <summary>Seconds of one frame before Time.timeScale.</summary>
        public static float Step = 1f / 30f;
        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
        internal static readonly List<(MonoBehaviour owner, string method, float at)> invokes = new List<(MonoBehaviour, string, float)>();
        internal static readonly List<(Object obj, float at)> destroys = new List<(Object, float)>();
        static readonly List<(string name, Action build)> scenes = new List<(string, Action)>();
        internal static bool building;
        internal static int frameCount;
        internal static string activeScene = "", pendingScene;
        internal static (float x, float y)? tap;
        static (float x, float y)? nextTap;

        /// <summary>Registers a scene by name, in build order, with the code that builds its objects.</summary>
        public static void AddScene(string name, Action build) => scenes.Add((name, build));

        internal static string SceneName(int buildIndex) => scenes[buildIndex].name;

        /// <summary>Builds objects as a scene load does: Awake and OnEnable wait until all stand.</summary>
        public static void Build(Action build)
        {
            building = true;
            try { build(); }
            finally { building = false; }
            foreach (var g in objects.Where(g => g.transform.parent == null).ToList()) g.Sync();
        }

        /// <summary>Keeps the object out of the scene, as a prefab that Instantiate copies.</summary>
        public static void MakePrefab(GameObject prefab)
        {
            prefab.prefab = true;
            foreach (var child in prefab.transform.children) MakePrefab(child.gameObject);
        }

        /// <summary>A tap at a screen point, seen by the next frame.</summary>
        public static void Tap(float x, float y) => nextTap = (x, y);

        public static void Run(float seconds)
        {
            for (int i = (int)Math.Round(seconds / Step); i > 0; i--) Frame();
        }

        public static void Frame()
        {
            if (pendingScene != null) LoadPending();
            tap = nextTap;
            nextTap = null;
            frameCount++;
            Time.time += Time.deltaTime;
            foreach (var c in Live<Component>()) c.Tick();
            Physics.Triggers();
            foreach (var m in Live<MonoBehaviour>().Where(m => m.live && !m.begun)) { m.begun = true; m.Call("Start"); }
            foreach (var m in Live<MonoBehaviour>()) if (m.live) m.Call("Update");
            foreach (var i in invokes.Where(i => Time.time >= i.at - 1e-4f).ToList()) { invokes.Remove(i); if (i.owner) i.owner.Call(i.method); }
            foreach (var c in coroutines.ToList()) c.Step();
            foreach (var m in Live<MonoBehaviour>()) if (m.live) m.Call("OnGUI");
            foreach (var d in destroys.Where(d => Time.time >= d.at - 1e-4f).ToList()) { destroys.Remove(d); Object.DestroyImmediate(d.obj); }
            tap = null;
        }

        internal static List<T> Live<T>() => objects.Where(g => g.activeInHierarchy).SelectMany(g => g.GetComponents<T>()).ToList();

        static void LoadPending()
        {
            activeScene = pendingScene;
            pendingScene = null;
            foreach (var g in objects.Where(g => g.transform.parent == null && !g.keep).ToList()) g.Kill();
            var scene = scenes.FirstOrDefault(s => s.name == activeScene);
            Debug.Log(scene.build == null ? $"scene \"{activeScene}\" has no builder: loaded empty" : $"scene \"{activeScene}\" loaded");
            Build(scene.build ?? (() => { }));
        }

        /// <summary>Empties the world: every object, scene, timer and setting of the engine back to the start.</summary>
        public static void Reset()
        {
            foreach (var g in objects.ToList()) g.Kill();
            scenes.Clear();
            coroutines.Clear();
            invokes.Clear();
            destroys.Clear();
            activeScene = "";
            pendingScene = null;
            nextTap = null;
            Time.time = 0;
            Time.timeScale = 1;
            AudioListener.volume = 1;
        }
    }
}

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public string name;
    }

    public static class SceneManager
    {
        public static Scene GetActiveScene() => new Scene { name = Host.activeScene };
        public static void LoadScene(string name) => Host.pendingScene = name;
        public static void LoadScene(int buildIndex) => LoadScene(Host.SceneName(buildIndex));
        public static void LoadSceneAsync(string name) => LoadScene(name);
    }
}
