// Stand-in for the Unity engine: a plain scene of objects with only the members MainMenu calls and
// the host needs to build the scene and drive its frames. No renderer, no physics engine: Raycast
// tests 2D boxes, the camera maps a screen point to the same world point, and Input and Time are set
// by the host each frame.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine {

    public class Object {
        /// <summary>
        /// Every object of the scene, children included. Prefabs from Resources stay out of it.
        /// </summary>
        public static readonly List<GameObject> scene = new List<GameObject>();

        public string name;

        public static Object Instantiate(Object original) {
            GameObject go = (GameObject)original;
            GameObject clone = new GameObject(go.name + "(Clone)");
            clone.transform.position = go.transform.position;
            return clone;
        }

        public static void Destroy(Object obj) {
            GameObject go = (GameObject)obj;
            scene.Remove(go);
            foreach (Transform child in go.transform.children) {
                Destroy(child.gameObject);
            }
        }
    }

    public class GameObject : Object {
        public readonly Transform transform;
        public bool activeSelf = true;
        private readonly List<Component> components = new List<Component>();

        public GameObject(string name) {
            this.name = name;
            transform = AddComponent<Transform>();
            scene.Add(this);
        }

        public GameObject gameObject {
            get { return this; }
        }

        public bool activeInHierarchy {
            get { return activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); }
        }

        public T AddComponent<T>() where T : Component, new() {
            T component = new T();
            component.gameObject = this;
            components.Add(component);
            return component;
        }

        public T GetComponent<T>() where T : Component {
            return components.OfType<T>().FirstOrDefault();
        }

        public T[] GetComponents<T>() where T : Component {
            return components.OfType<T>().ToArray();
        }

        public void SetActiveRecursively(bool state) {
            activeSelf = state;
            foreach (Transform child in transform.children) {
                child.gameObject.SetActiveRecursively(state);
            }
        }

        public static GameObject Find(string name) {
            return scene.FirstOrDefault(go => go.name == name && go.activeInHierarchy);
        }
    }

    public class Component : Object {
        public GameObject gameObject;

        public Transform transform {
            get { return gameObject.transform; }
        }
    }

    public class Behaviour : Component {
    }

    public class MonoBehaviour : Behaviour {
        public AudioSource audio {
            get { return gameObject.GetComponent<AudioSource>(); }
        }
    }

    /// <summary>
    /// Keeps its place relative to its parent, so children move with it. Rotation is only kept.
    /// </summary>
    public class Transform : Component {
        public readonly List<Transform> children = new List<Transform>();
        public Vector3 localPosition;
        public Vector3 localScale = new Vector3(1, 1, 1);
        public Vector3 eulerAngles;
        private Transform parentTransform;

        public Vector3 position {
            get { return parentTransform == null ? localPosition : parentTransform.position + localPosition; }
            set { localPosition = parentTransform == null ? value : value - parentTransform.position; }
        }

        public Transform parent {
            get { return parentTransform; }
            set {
                Vector3 world = position;
                parentTransform?.children.Remove(this);
                parentTransform = value;
                parentTransform?.children.Add(this);
                position = world;
            }
        }

        public void Rotate(float x, float y, float z) {
            eulerAngles = eulerAngles + new Vector3(x, y, z);
        }

        public Transform FindChild(string name) {
            return children.FirstOrDefault(child => child.gameObject.name == name);
        }

        public Transform GetChild(int index) {
            return children[index];
        }
    }

    /// <summary>
    /// A box of the given size centred on its object, facing the camera.
    /// </summary>
    public class Collider : Component {
        public Vector2 size;
    }

    /// <summary>
    /// Orthographic, one world unit a pixel, with the screen's origin at its centre.
    /// </summary>
    public class Camera : Behaviour {
        public static Camera mainCamera {
            get { return scene.Select(go => go.GetComponent<Camera>()).FirstOrDefault(camera => camera != null); }
        }

        public Ray ScreenPointToRay(Vector3 position) {
            return new Ray(new Vector3(position.x, position.y, transform.position.z));
        }
    }

    /// <summary>
    /// Always looks along +z, into the screen.
    /// </summary>
    public struct Ray {
        public Vector3 origin;

        public Ray(Vector3 origin) {
            this.origin = origin;
        }
    }

    public struct RaycastHit {
        public Collider collider;
    }

    public static class Physics {
        /// <summary>
        /// Hits the nearest active collider in front of the ray whose box holds the ray's x and y.
        /// </summary>
        public static bool Raycast(Ray ray, out RaycastHit hit, float distance) {
            hit = new RaycastHit();
            foreach (GameObject go in Object.scene) {
                Collider collider = go.GetComponent<Collider>();
                Vector3 p = go.transform.position;
                if (collider == null || !go.activeInHierarchy || p.z < ray.origin.z || p.z - ray.origin.z > distance
                    || System.Math.Abs(p.x - ray.origin.x) > collider.size.x / 2 || System.Math.Abs(p.y - ray.origin.y) > collider.size.y / 2) {
                    continue;
                }
                if (hit.collider == null || p.z < hit.collider.transform.position.z) {
                    hit.collider = collider;
                }
            }
            return hit.collider != null;
        }
    }

    public struct Vector2 {
        public float x;
        public float y;

        public Vector2(float x, float y) {
            this.x = x;
            this.y = y;
        }

        public static Vector2 operator *(float d, Vector2 a) {
            return new Vector2(d * a.x, d * a.y);
        }

        public static Vector2 operator /(Vector2 a, float d) {
            return new Vector2(a.x / d, a.y / d);
        }
    }

    public struct Vector3 {
        public float x;
        public float y;
        public float z;

        public Vector3(float x, float y, float z) {
            this.x = x;
            this.y = y;
            this.z = z;
        }

        public static Vector3 operator +(Vector3 a, Vector3 b) {
            return new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
        }

        public static Vector3 operator -(Vector3 a, Vector3 b) {
            return new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
        }
    }

    public struct Color {
        public float r;
        public float g;
        public float b;
        public float a;

        public Color(float r, float g, float b, float a) {
            this.r = r;
            this.g = g;
            this.b = b;
            this.a = a;
        }
    }

    public static class Mathf {
        public const float Infinity = float.PositiveInfinity;

        public static float Sqrt(float f) {
            return (float)System.Math.Sqrt(f);
        }
    }

    public enum KeyCode {
        Escape,
        Mouse0
    }

    /// <summary>
    /// Set by the host each frame: the keys that went down and up in it, and the pointer.
    /// </summary>
    public static class Input {
        public static readonly HashSet<KeyCode> keysDown = new HashSet<KeyCode>();
        public static readonly HashSet<KeyCode> keysUp = new HashSet<KeyCode>();
        public static Vector3 mousePosition;

        public static bool GetKeyDown(KeyCode key) {
            return keysDown.Contains(key);
        }

        public static bool GetKeyUp(KeyCode key) {
            return keysUp.Contains(key);
        }
    }

    /// <summary>
    /// A simulated clock, set by the host each frame.
    /// </summary>
    public static class Time {
        public static float deltaTime;
        public static float realtimeSinceStartup;
    }

    public static class Random {
        private static System.Random generator = new System.Random(0);

        public static void InitState(int seed) {
            generator = new System.Random(seed);
        }

        /// <summary>
        /// max is excluded.
        /// </summary>
        public static int Range(int min, int max) {
            return max <= min ? min : generator.Next(min, max);
        }

        /// <summary>
        /// Both ends are included.
        /// </summary>
        public static float Range(float min, float max) {
            return min + (float)(generator.Next() / (double)(int.MaxValue - 1)) * (max - min);
        }
    }

    /// <summary>
    /// Ints kept in memory; a new scene starts with none, as a first run does.
    /// </summary>
    public static class PlayerPrefs {
        private static readonly Dictionary<string, int> values = new Dictionary<string, int>();

        public static bool HasKey(string key) {
            return values.ContainsKey(key);
        }

        public static int GetInt(string key) {
            return values.TryGetValue(key, out int value) ? value : 0;
        }

        public static void SetInt(string key, int value) {
            values[key] = value;
        }

        public static void DeleteAll() {
            values.Clear();
        }
    }

    public static class Resources {
        /// <summary>
        /// The art is missing: a blank placeholder prefab named path, kept out of the scene.
        /// </summary>
        public static Object Load(string path) {
            GameObject prefab = new GameObject(path);
            Object.scene.Remove(prefab);
            return prefab;
        }
    }

    public static class Debug {
        public static void Log(object message) {
            System.Console.WriteLine(message);
        }
    }

    public static class Application {
        public static int targetFrameRate;
        /// <summary>
        /// Set by Quit; the host stops after that frame.
        /// </summary>
        public static bool quitRequested;

        public static void Quit() {
            System.Console.WriteLine("quit");
            quitRequested = true;
        }

        public static void OpenURL(string url) {
            System.Console.WriteLine("open URL " + url);
        }

        public static void ExternalEval(string script) {
            System.Console.WriteLine("eval " + script);
        }
    }

    public class AudioClip : Object {
    }

    public class AudioSource : Behaviour {
        public AudioClip clip;

        public void Play() {
            PlayOneShot(clip);
        }

        public void PlayOneShot(AudioClip clip) {
            System.Console.WriteLine("sound " + clip.name);
        }
    }
}
