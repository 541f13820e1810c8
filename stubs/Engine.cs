// Stand-in for the Unity engine (UnityEngine), which does not run here and is not rebuilt: its
// objects and components, and the frame loop that calls Awake, Start, Update and coroutines as
// Unity does. The host registers the scenes, loads them and runs the frames through Engine.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public static class Engine
    {
        private const BindingFlags METHODS = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;

        private static readonly Dictionary<int, Action> scenes = new Dictionary<int, Action>();
        internal static readonly List<GameObject> objects = new List<GameObject>();
        private static readonly List<Routine> routines = new List<Routine>();
        private static int sceneToLoad = -1;
        internal static int activeScene;
        internal static float time;
        internal static int frameCount;

        public static bool QuitRequested { get; internal set; }

        public static IEnumerable<GameObject> Objects => objects;

        public static void AddScene(int _buildIndex, Action _build)
        {
            scenes[_buildIndex] = _build;
        }

        internal static void RequestLoad(int _buildIndex)
        {
            sceneToLoad = _buildIndex;
        }

        /// <summary>
        /// Destroys the old scene but what was kept, builds the new one and wakes its active
        /// components once their fields are set.
        /// </summary>
        public static void Load(int _buildIndex)
        {
            foreach (GameObject obj in objects.ToArray())
                if (!obj.Root.kept)
                    Object.Destroy(obj);
            activeScene = _buildIndex;
            scenes[_buildIndex]();
            foreach (MonoBehaviour behaviour in Behaviours())
                Wake(behaviour);
        }

        /// <summary>
        /// One frame: Start where it has not run, Update, then the coroutines that are due, and at
        /// the end the scene that was asked for.
        /// </summary>
        public static void Step(float _seconds)
        {
            frameCount++;
            Time.deltaTime = _seconds * Time.timeScale;
            time += Time.deltaTime;
            foreach (MonoBehaviour behaviour in Behaviours()) {
                Wake(behaviour);
                if (Runs(behaviour) && !behaviour.started) {
                    behaviour.started = true;
                    Call(behaviour, "Start");
                }
            }
            foreach (MonoBehaviour behaviour in Behaviours())
                if (Runs(behaviour) && behaviour.started)
                    Call(behaviour, "Update");
            foreach (Routine routine in routines.ToArray()) {
                if (!routine.owner.Alive || (routine.frame < frameCount && time >= routine.resumeAt && !routine.Advance()))
                    routines.Remove(routine);
            }
            Input.pressed.Clear();
            if (sceneToLoad >= 0) {
                int index = sceneToLoad;
                sceneToLoad = -1;
                Load(index);
            }
        }

        /// <summary>
        /// Starts afresh: every object destroyed, kept ones included, and time, input, saved values,
        /// ads and store back to how a new run finds them.
        /// </summary>
        public static void Reset(int _seed)
        {
            foreach (GameObject obj in objects.ToArray())
                Object.Destroy(obj);
            routines.Clear();
            sceneToLoad = -1;
            QuitRequested = false;
            time = 0;
            frameCount = 0;
            Time.deltaTime = 0;
            Time.timeScale = 1;
            Input.pressed.Clear();
            Random.generator = new System.Random(_seed);
            PlayerPrefs.Reload();
            Advertisements.Advertisement.Reset();
            Purchasing.UnityPurchasing.paying = false;
        }

        internal static void StartRoutine(MonoBehaviour _owner, IEnumerator _routine)
        {
            Routine routine = new Routine { owner = _owner, enumerator = _routine };
            if (routine.Advance())
                routines.Add(routine);
        }

        internal static object Call(object _target, string _method)
        {
            MethodInfo method = _target.GetType().GetMethod(_method, METHODS, Type.EmptyTypes);
            return method?.Invoke(_target, BindingFlags.DoNotWrapExceptions, null, null, null);
        }

        private static List<MonoBehaviour> Behaviours()
        {
            List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
            foreach (GameObject obj in objects)
                foreach (Component component in obj.components)
                    if (component is MonoBehaviour behaviour)
                        behaviours.Add(behaviour);
            return behaviours;
        }

        private static bool Runs(MonoBehaviour _behaviour)
        {
            return _behaviour.Alive && _behaviour.gameObject.activeInHierarchy;
        }

        private static void Wake(MonoBehaviour _behaviour)
        {
            if (_behaviour.awoken || !Runs(_behaviour))
                return;
            _behaviour.awoken = true;
            Call(_behaviour, "Awake");
        }

        private class Routine
        {
            public MonoBehaviour owner;
            public IEnumerator enumerator;
            public int frame;
            public float resumeAt;

            /// <summary>
            /// Runs to the next yield; false once the coroutine has ended.
            /// </summary>
            public bool Advance()
            {
                if (!enumerator.MoveNext())
                    return false;
                frame = frameCount;
                resumeAt = time + (enumerator.Current is WaitForSeconds wait ? wait.seconds : 0);
                return true;
            }
        }
    }

    public class Object
    {
        internal bool destroyed;

        public string name { get; set; }

        internal virtual bool Alive => !destroyed;

        public static void Destroy(Object _obj)
        {
            // Unity delays destruction until after the current Update loop; this stub marks the
            // object dead and drops it from Engine's list at once.
            _obj.destroyed = true;
            if (_obj is GameObject gameObject) {
                Engine.objects.Remove(gameObject);
                for (int i = 0; i < gameObject.transform.childCount; i++)
                    Destroy(gameObject.transform.GetChild(i).gameObject);
            }
        }

        public static void DontDestroyOnLoad(Object _target)
        {
            GameObject gameObject = _target as GameObject ?? ((Component)_target).gameObject;
            // Unity keeps only root objects this way and warns for a child; this stub marks the
            // root of whatever object it is given, so that object's whole hierarchy survives Load.
            gameObject.Root.kept = true;
        }

        /// <summary>
        /// As in Unity, a destroyed object equals null.
        /// </summary>
        public static bool operator ==(Object _a, Object _b)
        {
            bool aIsNull = _a is null || !_a.Alive;
            bool bIsNull = _b is null || !_b.Alive;
            return aIsNull || bIsNull ? aIsNull && bIsNull : ReferenceEquals(_a, _b);
        }

        public static bool operator !=(Object _a, Object _b)
        {
            return !(_a == _b);
        }

        public override bool Equals(object _other)
        {
            return ReferenceEquals(this, _other);
        }

        public override int GetHashCode()
        {
            return base.GetHashCode();
        }
    }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool kept;

        public GameObject(string _name)
        {
            name = _name;
            transform = AddComponent<Transform>();
            Engine.objects.Add(this);
        }

        public Transform transform { get; }

        public bool activeSelf { get; private set; } = true;

        public bool activeInHierarchy => activeSelf && (transform.parent is null || transform.parent.gameObject.activeInHierarchy);

        internal GameObject Root => transform.parent is null ? this : transform.parent.gameObject.Root;

        public void SetActive(bool _value)
        {
            // Only the flag changes: unlike Unity, no OnEnable or OnDisable is called, and a first
            // activation wakes the scripts at the next Step instead of at once.
            activeSelf = _value;
        }

        public T AddComponent<T>() where T : Component, new()
        {
            // Unlike Unity, adding a script to an active object does not call its Awake here;
            // Engine.Load or the next Step does.
            T component = new T { gameObject = this };
            components.Add(component);
            return component;
        }

        public T GetComponent<T>()
        {
            return (T)(object)GetComponent(typeof(T));
        }

        public Component GetComponent(Type _type)
        {
            return components.Find(component => _type.IsInstanceOfType(component) && component.Alive);
        }

        /// <summary>
        /// Looks at this object first, then up its parents.
        /// </summary>
        public T GetComponentInParent<T>()
        {
            T found = GetComponent<T>();
            if (found != null || transform.parent is null)
                return found;
            return transform.parent.gameObject.GetComponentInParent<T>();
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }

        public Transform transform => gameObject.transform;

        internal override bool Alive => !destroyed && !gameObject.destroyed;

        public T GetComponent<T>()
        {
            return gameObject.GetComponent<T>();
        }
    }

    public sealed class Transform : Component
    {
        private readonly List<Transform> children = new List<Transform>();
        private Transform parentTransform;

        public Vector3 localScale = new Vector3(1, 1, 1);

        public Transform parent
        {
            get { return parentTransform; }
            set {
                parentTransform?.children.Remove(this);
                parentTransform = value;
                value?.children.Add(this);
            }
        }

        public int childCount => children.Count;

        public Transform Find(string _name)
        {
            // Only a direct child with exactly this name is found; Unity's Find also follows paths
            // such as a/b.
            return children.Find(child => child.gameObject.name == _name);
        }

        public Transform GetChild(int _index)
        {
            return children[_index];
        }
    }

    public class MonoBehaviour : Component
    {
        internal bool awoken;
        internal bool started;

        /// <summary>
        /// Runs the named method of this script, private ones included, to its first yield.
        /// </summary>
        public void StartCoroutine(string _methodName)
        {
            Engine.StartRoutine(this, (IEnumerator)Engine.Call(this, _methodName));
        }
    }
}
