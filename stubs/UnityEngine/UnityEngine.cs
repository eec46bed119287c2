// Stand-in for the Unity engine (UnityEngine.dll): the types and members that the game's scripts,
// the start program and the tests call, behaving as the scripts rely on Unity behaving. Engine is
// the host's part: the host builds the scene, then runs it one frame at a time.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine.Events;

namespace UnityEngine {
  public class Object {
    public string name;

    /// <summary>
    /// Copies the whole hierarchy with its components; references inside it point into the copy.
    /// </summary>
    public static GameObject Instantiate(GameObject original) {
      var map = new Dictionary<object, object>();
      var copy = Engine.Copy(original, map);
      copy.transform.position = original.transform.position;
      foreach (var c in map.Values.OfType<Component>().Where(c => c is not Transform))
        for (var t = c.GetType(); t != typeof(Object); t = t.BaseType)
          foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)) {
            var v = f.GetValue(c);
            if (v is UnityEvent e) f.SetValue(c, e.Copy());
            else if (v != null && map.TryGetValue(v, out var n)) f.SetValue(c, n);
          }
      Engine.Wake(copy);
      return copy;
    }

    /// <summary>
    /// Takes effect at the end of the frame.
    /// </summary>
    public static void Destroy(GameObject obj) {
      Engine.destroyed.Add(obj);
    }

    /// <summary>
    /// Does nothing here, while Unity moves the object into a scene that outlives scene loads.
    /// </summary>
    public static void DontDestroyOnLoad(GameObject target) { }
  }

  public class GameObject : Object {
    internal bool active = true;
    internal List<Component> components = new List<Component>();
    public Transform transform;

    public GameObject(string name, bool ui = false) : this(name, ui ? new RectTransform() : new Transform()) { }

    internal GameObject(string name, Transform t) {
      this.name = name;
      transform = t;
      t.gameObject = this;
      t.parent = null;
      t.children = new List<Transform>();
      Engine.roots.Add(t);
    }

    public bool activeSelf => active;
    public bool activeInHierarchy => active && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

    /// <summary>
    /// No OnEnable or OnDisable is called here, unlike Unity.
    /// </summary>
    public void SetActive(bool value) {
      active = value;
      if (value) Engine.Wake(this);
    }

    public T GetComponent<T>() => transform is T t ? t : components.OfType<T>().FirstOrDefault();

    /// <summary>
    /// No Awake runs here, unlike Unity, which calls it at once on an active object; a behaviour
    /// added while the game runs still gets Start on the next frame, and gets Awake only if its
    /// object is later activated.
    /// </summary>
    public T AddComponent<T>() where T : Component, new() {
      var c = new T { gameObject = this };
      components.Add(c);
      return c;
    }
  }

  public class Component : Object {
    public GameObject gameObject;
    public Transform transform => gameObject.transform;
    public T GetComponent<T>() => gameObject.GetComponent<T>();
    internal Component Clone() => (Component)MemberwiseClone();
  }

  public class Behaviour : Component {
    public bool enabled = true;
    internal bool awoken, started;
  }

  public class MonoBehaviour : Behaviour {
    public void StartCoroutine(IEnumerator routine) {
      Engine.StartCoroutine(this, routine);
    }
  }

  /// <summary>
  /// Position is kept relative to the parent, so children follow it; SetParent keeps the world
  /// position.
  /// </summary>
  public class Transform : Component, IEnumerable {
    Vector3 local;
    public Vector3 eulerAngles;
    public Transform parent { get; internal set; }
    internal List<Transform> children;

    public Vector3 position {
      // World position is the parent's plus the local offset, with no rotation or scale of the
      // parent applied, unlike Unity.
      get => parent == null ? local : parent.position + local;
      set => local = parent == null ? value : value - parent.position;
    }
    public int childCount => children.Count;
    public Transform GetChild(int index) => children[index];
    public IEnumerator GetEnumerator() => children.ToList().GetEnumerator();

    public void SetParent(Transform p) {
      var world = position;
      Attach(p);
      position = world;
    }

    internal void Attach(Transform p) {
      (parent?.children ?? Engine.roots).Remove(this);
      parent = p;
      (p?.children ?? Engine.roots).Add(this);
    }
  }

  public class RectTransform : Transform {
    public Vector2 sizeDelta, anchoredPosition, offsetMin, offsetMax;
    /// <summary>
    /// The rect is sizeDelta alone; in Unity that holds only when the anchors meet at one point, as
    /// spread anchors add part of the parent's size.
    /// </summary>
    public Rect rect => new Rect(sizeDelta.x, sizeDelta.y);
  }

  public struct Rect(float width, float height) {
    public float width = width, height = height;
  }

  public struct Vector2(float x, float y) {
    public float x = x, y = y;
    public static implicit operator Vector2(Vector3 v) => new Vector2(v.x, v.y);
  }

  public struct Vector3(float x, float y, float z = 0) {
    public float x = x, y = y, z = z;
    public static Vector3 zero => default;
    public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
    public static Vector3 operator -(Vector3 a, Vector3 b) => new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
  }

  public struct Color(float r, float g, float b, float a) {
    public float r = r, g = g, b = b, a = a;
    public static Color operator +(Color x, Color y) => new Color(x.r + y.r, x.g + y.g, x.b + y.b, x.a + y.a);
  }

  public static class Mathf {
    public static float Abs(float f) => Math.Abs(f);
    public static float Ceil(float f) => MathF.Ceiling(f);
    public static float Round(float f) => MathF.Round(f);
    public static float Min(float a, float b) => Math.Min(a, b);
  }

  public static class Random {
    static System.Random random = new System.Random();
    /// <summary>
    /// Never 1 here, while Unity's value can be 1.
    /// </summary>
    public static float value => random.NextSingle();
  }

  public static class Time {
    public static float deltaTime { get; internal set; }
    public static float timeScale = 1;
  }

  /// <summary>
  /// Kept in a file beside the program, so values survive a restart.
  /// </summary>
  public static class PlayerPrefs {
    static string path = Path.Combine(AppContext.BaseDirectory, "PlayerPrefs.txt");

    static Dictionary<string, int> Load() =>
      File.Exists(path) ? File.ReadAllLines(path).Select(l => l.Split('=')).ToDictionary(p => p[0], p => int.Parse(p[1])) : new Dictionary<string, int>();

    public static int GetInt(string key, int defaultValue = 0) => Load().TryGetValue(key, out var v) ? v : defaultValue;

    public static void SetInt(string key, int value) {
      var prefs = Load();
      prefs[key] = value;
      File.WriteAllLines(path, prefs.Select(p => p.Key + "=" + p.Value));
    }

    public static void DeleteAll() {
      File.Delete(path);
    }
  }

  public enum SystemLanguage { English, Russian }

  public static class Application {
    /// <summary>
    /// Russian when the machine's LANG starts with ru, English otherwise.
    /// </summary>
    public static SystemLanguage systemLanguage =>
      (Environment.GetEnvironmentVariable("LANG") ?? "").StartsWith("ru") ? SystemLanguage.Russian : SystemLanguage.English;

    public static void OpenURL(string url) {
      Debug.Log("OpenURL: " + url);
    }
  }

  public enum KeyCode { None, Escape }

  public static class Input {
    internal static KeyCode held;
    public static bool GetKey(KeyCode key) => key != KeyCode.None && key == held;
  }

  public static class Debug {
    public static void Log(object message) {
      Console.WriteLine(message);
    }
  }

  public class WaitForSeconds(float seconds) {
    internal float seconds = seconds;
  }

  public class Sprite : Object {
    public Sprite(string name) {
      this.name = name;
    }
  }

  public class SpriteRenderer : Component {
    public bool enabled = true;
    public Color color = new Color(1, 1, 1, 1);
    public Sprite sprite;
  }

  public class Camera : Behaviour {
    /// <summary>
    /// Here the first Camera in scene order, whatever its tag or state; Unity's is the enabled
    /// camera tagged MainCamera.
    /// </summary>
    public static Camera main => Engine.Objects().Select(g => g.GetComponent<Camera>()).FirstOrDefault(c => c != null);
  }

  public class AudioSource : Behaviour {
    public bool mute;
    public bool isPlaying { get; private set; }
    public void Play() { isPlaying = true; }
    public void Stop() { isPlaying = false; }
  }

  /// <summary>
  /// Remembers the state played and the bools set; an event attached to a state runs when that
  /// state's clip ends.
  /// </summary>
  public class Animator : Behaviour {
    Dictionary<string, (float length, Action<GameObject> end)> events = new Dictionary<string, (float, Action<GameObject>)>();
    Dictionary<string, bool> bools = new Dictionary<string, bool>();
    string state;
    float time;

    public void AddEvent(string state, float length, Action<GameObject> end) {
      events[state] = (length, end);
    }

    public void Play(string state) {
      this.state = state;
      time = 0;
    }

    public void SetBool(string name, bool value) {
      bools[name] = value;
    }

    public bool GetBool(string name) => bools.TryGetValue(name, out var v) && v;

    void Update() {
      if (state != null && events.TryGetValue(state, out var e) && (time += Time.deltaTime) >= e.length) {
        state = null;
        e.end(gameObject);
      }
    }
  }

  /// <summary>
  /// The host's part: runs the scene one frame at a time and closes it.
  /// </summary>
  public static class Engine {
    class Routine {
      public MonoBehaviour owner;
      public IEnumerator routine;
      public float wait;
    }

    internal static List<Transform> roots = new List<Transform>();
    internal static List<GameObject> destroyed = new List<GameObject>();
    static List<Routine> routines = new List<Routine>();
    static Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();
    static bool running;
    static float fixedTime;

    /// <summary>
    /// Empties the scene, for a new one to be built.
    /// </summary>
    public static void Reset() {
      roots.Clear();
      destroyed.Clear();
      routines.Clear();
      running = false;
      fixedTime = 0;
      Time.timeScale = 1;
    }

    /// <summary>
    /// Every object in scene order: each root, then its children depth first.
    /// </summary>
    public static IEnumerable<GameObject> Objects() => roots.ToList().SelectMany(r => Tree(r.gameObject));

    public static IEnumerable<GameObject> Tree(GameObject g) => new[] { g }.Concat(g.transform.children.ToList().SelectMany(c => Tree(c.gameObject)));

    /// <summary>
    /// Runs one frame of the given length, with the given key held down: Awake for every active
    /// behaviour on the first frame, Start before a behaviour's first Update, FixedUpdate every
    /// 0.02 s of scaled time, Update, coroutines, then the frame's destroys.
    /// </summary>
    public static void Frame(float seconds, KeyCode held = KeyCode.None) {
      Input.held = held;
      if (!running) {
        running = true;
        foreach (var r in roots.ToList()) Wake(r.gameObject);
      }
      foreach (var b in Behaviours(Objects()))
        if (!b.started && Live(b)) {
          b.started = true;
          Call(b, "Start");
        }
      Time.deltaTime = seconds * Time.timeScale;
      for (fixedTime += Time.deltaTime; fixedTime > 0.0199f; fixedTime -= 0.02f) Run("FixedUpdate");
      Run("Update");
      foreach (var r in routines.ToList())
        if (Live(r.owner) && (r.wait -= Time.deltaTime) <= 0 && !Advance(r)) routines.Remove(r);
      foreach (var g in destroyed.ToList()) Remove(g);
      destroyed.Clear();
    }

    /// <summary>
    /// Closes the game: every object is destroyed, so OnDestroy runs.
    /// </summary>
    public static void Close() {
      foreach (var r in roots.ToList()) Remove(r.gameObject);
    }

    internal static void Wake(GameObject g) {
      if (!running) return;
      foreach (var b in Behaviours(Tree(g)))
        if (!b.awoken && b.gameObject.activeInHierarchy) {
          b.awoken = true;
          Call(b, "Awake");
        }
    }

    internal static GameObject Copy(GameObject o, Dictionary<object, object> map) {
      var g = new GameObject(o.name, (Transform)o.transform.Clone()) { active = o.active };
      map[o] = g;
      map[o.transform] = g.transform;
      foreach (var c in o.components) {
        // Fields are copied shallowly, so a list or dictionary held by a component is shared by
        // the original and its copy, whereas Unity's Instantiate gives the copy its own serialized
        // lists and arrays.
        var k = c.Clone();
        k.gameObject = g;
        if (k is Behaviour b) b.awoken = b.started = false;
        g.components.Add(k);
        map[c] = k;
      }
      foreach (var child in o.transform.children) Copy(child.gameObject, map).transform.Attach(g.transform);
      return g;
    }

    internal static void StartCoroutine(MonoBehaviour owner, IEnumerator routine) {
      var r = new Routine { owner = owner, routine = routine };
      if (Advance(r)) routines.Add(r);
    }

    static bool Advance(Routine r) {
      if (!r.routine.MoveNext()) return false;
      r.wait = (r.routine.Current as WaitForSeconds)?.seconds ?? 0;
      return true;
    }

    static void Remove(GameObject g) {
      (g.transform.parent?.children ?? roots).Remove(g.transform);
      foreach (var b in Behaviours(Tree(g)))
        if (b.awoken) Call(b, "OnDestroy");
    }

    static List<Behaviour> Behaviours(IEnumerable<GameObject> objects) => objects.SelectMany(g => g.components.OfType<Behaviour>()).ToList();

    static bool Live(Behaviour b) => b.enabled && b.gameObject.activeInHierarchy;

    static void Run(string method) {
      foreach (var b in Behaviours(Objects()))
        if (b.started && Live(b)) Call(b, method);
    }

    /// <summary>
    /// Calls a behaviour's own method by name, private ones included, as Unity does.
    /// </summary>
    static void Call(Behaviour b, string method) {
      var key = (b.GetType(), method);
      if (!methods.TryGetValue(key, out var m))
        methods[key] = m = b.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, Type.EmptyTypes);
      // An exception from a script's method propagates and ends the run here, where Unity logs it
      // and goes on with the frame.
      m?.Invoke(b, BindingFlags.DoNotWrapExceptions, null, null, null);
    }
  }
}

namespace UnityEngine.Events {
  public delegate void UnityAction();

  public class UnityEvent {
    List<UnityAction> calls = new List<UnityAction>();

    public void AddListener(UnityAction call) {
      calls.Add(call);
    }

    public void Invoke() {
      foreach (var call in calls.ToList()) call();
    }

    internal UnityEvent Copy() => new UnityEvent { calls = calls.ToList() };
  }
}

namespace UnityEngine.EventSystems {
  public class PointerEventData { }

  public interface IEndDragHandler {
    void OnEndDrag(PointerEventData eventData);
  }
}

namespace UnityEngine.UI {
  public class Button : MonoBehaviour {
    public UnityEvent onClick = new UnityEvent();
    public bool interactable = true;
  }

  public class Image : MonoBehaviour {
    public Sprite sprite;
  }

  public class Text : MonoBehaviour {
    public string text = "";
    public int fontSize;
  }

  public class ScrollRect : MonoBehaviour {
    public Vector2 normalizedPosition;
  }
}

namespace AOT {
  class Marker { }
}
