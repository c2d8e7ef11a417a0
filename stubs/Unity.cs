// Stand-in for the Unity engine and TextMeshPro, not the real ones: the members that the scripts call,
// run in frames with plain box physics.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public class Object
    {
        public string name;

        public static GameObject Instantiate(GameObject original, Vector3 position, Quaternion rotation)
        {
            GameObject copy = new GameObject(original.name) { tag = original.tag };
            copy.transform.position = position;
            copy.components = original.components.Select(c => (Component)c.MemberwiseClone()).ToList();
            copy.components.ForEach(c => c.gameObject = copy);
            Engine.scene.Add(copy);
            return copy;
        }

        public static void Destroy(GameObject obj) => Engine.destroyed.Add(obj);
    }

    public class GameObject : Object
    {
        public string tag = "Untagged";
        public Transform transform = new();
        internal List<Component> components = new();
        internal bool started;

        public GameObject(string name) => this.name = name;
        public T GetComponent<T>() where T : Component => components.OfType<T>().FirstOrDefault();
        public static GameObject Find(string name) => Engine.scene.FirstOrDefault(o => o.name == name);

        public T AddComponent<T>() where T : Component, new()
        {
            T component = new T { gameObject = this };
            components.Add(component);
            return component;
        }
    }

    public class Component : Object
    {
        public GameObject gameObject;
        public Transform transform => gameObject.transform;
        public T GetComponent<T>() where T : Component => gameObject.GetComponent<T>();
    }

    public class MonoBehaviour : Component { }
    public class Transform { public Vector3 position; }
    public class Rigidbody2D : Component { public RigidbodyType2D bodyType; }
    public enum RigidbodyType2D { Dynamic, Kinematic }
    public class Collider2D : Component { public float width = 1, height = 1; public bool isTrigger; }
    public class Collision2D : Component { }
    public class AudioClip : Object { }

    /// <summary>
    /// PlayOneShot writes "SE " and the clip's name to the console instead of playing a sound as
    /// Unity does.
    /// </summary>
    public class AudioSource : Component { public void PlayOneShot(AudioClip clip) => Console.WriteLine("SE " + clip.name); }

    public struct Quaternion { public static Quaternion identity; }

    public record struct Vector3(float x, float y, float z)
    {
        public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
        public static Vector3 operator *(Vector3 a, float d) => new Vector3(a.x * d, a.y * d, a.z * d);
    }

    public enum KeyCode { LeftArrow, RightArrow, Space }

    public static class Input
    {
        internal static KeyCode[] held = { }, before = { };
        public static bool GetKey(KeyCode key) => held.Contains(key);
        public static bool GetKeyDown(KeyCode key) => held.Contains(key) && !before.Contains(key);
    }

    /// <summary>
    /// deltaTime is fixed at 0.02 here, where Unity gives each frame's real duration.
    /// </summary>
    public static class Time { public static float deltaTime => 0.02f; }
    public static class Random { public static int Range(int min, int max) => System.Random.Shared.Next(min, max); }

    public static class Engine
    {
        public static List<GameObject> scene = new();
        internal static List<GameObject> destroyed = new();
        static HashSet<(Collider2D, Collider2D)> touching = new();

        // One frame with these keys held: Start, FixedUpdate, physics, Update, then Destroy and LoadScene.
        public static void Frame(params KeyCode[] keys)
        {
            Input.before = Input.held;
            Input.held = keys;
            scene.Where(o => !o.started).ToList().ForEach(o => { o.started = true; Send(o, "Start"); });
            List<GameObject> live = scene.Where(o => o.started).ToList();
            // FixedUpdate runs exactly once a frame here; Unity runs it on its own fixed clock,
            // zero or more times a frame.
            live.ForEach(o => Send(o, "FixedUpdate"));
            Step();
            live.ForEach(o => Send(o, "Update"));
            scene.RemoveAll(destroyed.Contains);
            destroyed.Clear();
            if (SceneManager.loading == null) return;
            scene = SceneManager.scenes[SceneManager.loading]().ToList();
            SceneManager.loading = null;
        }

        // Dynamic bodies fall onto the solid under them; pairs that start or stop touching are told.
        static void Step()
        {
            List<Collider2D> colliders = scene.Select(o => o.GetComponent<Collider2D>()).Where(c => c != null).ToList();
            List<Collider2D> solids = colliders.Where(c => !c.isTrigger).ToList();
            foreach (Collider2D body in solids.OrderBy(c => c.transform.position.y))
            {
                if (body.GetComponent<Rigidbody2D>()?.bodyType != RigidbodyType2D.Dynamic) continue;
                Vector3 p = body.transform.position;
                // A dynamic body drops a fixed 0.2 a frame and physics never moves it sideways,
                // unlike Unity's accelerating gravity.
                float y = p.y - 0.2f;
                foreach (Collider2D under in solids.Where(u => u.transform.position.y < p.y && Near(u, body, 0).x))
                    y = Math.Max(y, under.transform.position.y + (under.height + body.height) / 2);
                body.transform.position = new Vector3(p.x, y, p.z);
            }
            HashSet<(Collider2D, Collider2D)> now = new(from a in colliders from b in solids where a != b && Near(a, b, 0.01f) == (true, true) select (a, b));
            foreach ((Collider2D a, Collider2D b) in now.Except(touching))
                Send(a.gameObject, a.isTrigger ? "OnTriggerEnter2D" : "OnCollisionEnter2D", a.isTrigger ? b : new Collision2D { gameObject = b.gameObject });
            // Only triggers are told of an exit here; Unity also sends OnCollisionExit2D to
            // solids.
            foreach ((Collider2D a, Collider2D b) in touching.Except(now).Where(pair => pair.Item1.isTrigger))
                Send(a.gameObject, "OnTriggerExit2D", b);
            touching = now;
        }

        // Whether the boxes meet, give or take the margin, across x and across y.
        static (bool x, bool y) Near(Collider2D a, Collider2D b, float margin) =>
            (Math.Abs(a.transform.position.x - b.transform.position.x) < (a.width + b.width) / 2 + margin,
             Math.Abs(a.transform.position.y - b.transform.position.y) < (a.height + b.height) / 2 + margin);

        // Messages reach private methods by name, as in Unity.
        static void Send(GameObject o, string message, params object[] arguments)
        {
            foreach (MonoBehaviour behaviour in o.components.OfType<MonoBehaviour>())
                behaviour.GetType().GetMethod(message, BindingFlags.Instance | BindingFlags.NonPublic)?.Invoke(behaviour, arguments);
        }
    }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        // Each scene is built anew by the function that the start registers under its name.
        public static Dictionary<string, Func<GameObject[]>> scenes = new();
        internal static string loading;
        public static void LoadScene(string name) => loading = name;
    }
}

namespace TMPro
{
    public class TextMeshProUGUI : UnityEngine.Component { public string text; }
}
