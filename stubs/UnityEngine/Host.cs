// Stand-in only, not part of the engine's surface: the player loop that the engine runs, driven by
// the host program (example/) and the tests. A frame is 0.02 s.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace UnityEngine
{
    public static class Host
    {
        private class Routine
        {
            public MonoBehaviour owner;
            public IEnumerator body;
            public double resumeTime;
            public int frame;
        }

        /// <summary>
        /// Each frame advances scaled time by 0.02 times Time.timeScale and runs FixedUpdate at
        /// most once. In Unity, frame length varies and FixedUpdate can run zero or several times
        /// per frame.
        /// </summary>
        internal const float frameTime = 0.02f;

        /// <summary>
        /// Builds the named scene; the host program sets it.
        /// </summary>
        public static Action<string> sceneLoader;

        public static string sceneName { get; private set; }

        public static bool quitFlag { get; internal set; }

        internal static readonly List<GameObject> roots = new List<GameObject>();

        internal static bool inFixedStep;

        internal static double scaledTime;

        internal static double levelLoadTime;

        internal static string pendingScene;

        internal static readonly HashSet<KeyCode> keysDown = new HashSet<KeyCode>();

        private static readonly HashSet<KeyCode> keysPressed = new HashSet<KeyCode>();

        private static int frameCount;

        private static List<Routine> routines = new List<Routine>();

        private static HashSet<(Collider2D, Collider2D)> triggerPairs = new HashSet<(Collider2D, Collider2D)>();

        private static HashSet<(Collider2D, Collider2D)> contactPairs = new HashSet<(Collider2D, Collider2D)>();

        private static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();

        /// <summary>
        /// One frame: pending Starts; while time runs, FixedUpdate then the physics messages;
        /// Update; the coroutines that are due; a pending scene load.
        /// </summary>
        public static void Step()
        {
            frameCount++;
            scaledTime += frameTime * Time.timeScale;
            keysDown.Clear();
            keysDown.UnionWith(keysPressed);
            keysPressed.Clear();
            foreach (MonoBehaviour behaviour in Behaviours())
            {
                CallStart(behaviour);
            }
            if (Time.timeScale > 0f)
            {
                inFixedStep = true;
                CallAll("FixedUpdate");
                Physics();
                inFixedStep = false;
            }
            CallAll("Update");
            foreach (Routine routine in routines.ToArray())
            {
                // Only a destroyed owner ends a coroutine here; Unity also stops a behaviour's
                // coroutines when its object is deactivated.
                if (routine.owner.gameObject.destroyed)
                {
                    routines.Remove(routine);
                }
                else if (routine.frame < frameCount && scaledTime + 1e-6 >= routine.resumeTime)
                {
                    routines.Remove(routine);
                    Resume(routine);
                }
            }
            if (pendingScene != null)
            {
                LoadScene();
            }
        }

        /// <summary>
        /// Steps that much unscaled time, or until Application.Quit.
        /// </summary>
        public static void Run(float seconds)
        {
            for (int i = 0; i < Math.Round(seconds / frameTime) && !quitFlag; i++)
            {
                Step();
            }
        }

        /// <summary>
        /// Selects obj, then invokes its Button, or sends OnMouseDown and OnMouseUpAsButton.
        /// </summary>
        public static void Click(GameObject obj)
        {
            EventSystem.current.SetSelectedGameObject(obj);
            Button button = obj.GetComponent<Button>();
            if (button is null)
            {
                Send(obj, "OnMouseDown", null);
                Send(obj, "OnMouseUpAsButton", null);
                return;
            }
            try
            {
                button.onClick.Invoke();
            }
            catch (Exception ex)
            {
                Console.WriteLine("[Exception] " + ex);
            }
        }

        /// <summary>
        /// Input.GetKeyDown sees the key in the next frame.
        /// </summary>
        public static void PressKey(KeyCode key)
        {
            keysPressed.Add(key);
        }

        /// <summary>
        /// Removes every object, kept ones included, and starts the clock and the settings anew, as
        /// a new launch of the player would.
        /// </summary>
        public static void Reset()
        {
            foreach (GameObject root in roots)
            {
                Destroy(root);
            }
            roots.Clear();
            routines.Clear();
            triggerPairs.Clear();
            contactPairs.Clear();
            keysPressed.Clear();
            pendingScene = null;
            sceneName = null;
            quitFlag = false;
            Time.timeScale = 1f;
            Screen.width = 1920;
            Screen.height = 1080;
            EventSystem.current.SetSelectedGameObject(null);
        }

        internal static void StartCoroutine(MonoBehaviour owner, IEnumerator body)
        {
            Resume(new Routine { owner = owner, body = body });
        }

        private static void Resume(Routine routine)
        {
            try
            {
                if (routine.body.MoveNext())
                {
                    WaitForSeconds wait = routine.body.Current as WaitForSeconds;
                    // Any yield other than WaitForSeconds just resumes next frame. Unity waits on
                    // other yield instructions, such as a yielded coroutine, until they finish.
                    routine.resumeTime = wait != null ? scaledTime + wait.seconds : 0;
                    routine.frame = frameCount;
                    routines.Add(routine);
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine("[Exception] " + ex);
            }
        }

        private static void LoadScene()
        {
            string name = pendingScene;
            pendingScene = null;
            foreach (GameObject root in roots.ToArray())
            {
                if (!root.kept)
                {
                    Destroy(root);
                    roots.Remove(root);
                }
            }
            levelLoadTime = scaledTime;
            sceneName = name;
            sceneLoader(name);
        }

        private static void Destroy(GameObject obj)
        {
            // Only flags the object and its children. Unity sends OnDisable and OnDestroy to a
            // destroyed object's behaviours, which this stub never does.
            obj.destroyed = true;
            foreach (Transform child in obj.transform.children)
            {
                Destroy(child.gameObject);
            }
        }

        /// <summary>
        /// Every active object of the loaded scene and of the kept ones.
        /// </summary>
        internal static List<GameObject> AllActive()
        {
            List<GameObject> found = new List<GameObject>();
            foreach (GameObject root in roots.ToArray())
            {
                AddActive(root, found);
            }
            return found;
        }

        private static void AddActive(GameObject obj, List<GameObject> found)
        {
            if (obj.activeSelf && !obj.destroyed)
            {
                found.Add(obj);
                foreach (Transform child in obj.transform.children)
                {
                    AddActive(child.gameObject, found);
                }
            }
        }

        private static List<MonoBehaviour> Behaviours()
        {
            List<MonoBehaviour> found = new List<MonoBehaviour>();
            foreach (GameObject obj in AllActive())
            {
                foreach (Component component in obj.components)
                {
                    if (component is MonoBehaviour behaviour)
                    {
                        found.Add(behaviour);
                    }
                }
            }
            return found;
        }

        private static void CallStart(MonoBehaviour behaviour)
        {
            if (!behaviour.started && behaviour.enabled && behaviour.gameObject.activeInHierarchy)
            {
                behaviour.started = true;
                Call(behaviour, "Start", null);
            }
        }

        private static void CallAll(string methodName)
        {
            foreach (MonoBehaviour behaviour in Behaviours())
            {
                if (behaviour.gameObject.activeInHierarchy)
                {
                    CallStart(behaviour);
                    Call(behaviour, methodName, null);
                }
            }
        }

        /// <summary>
        /// Sends the message to each behaviour of obj and, from the root, of its active children.
        /// </summary>
        internal static void Notify(GameObject obj, string methodName, bool root)
        {
            if (root || obj.activeSelf)
            {
                Send(obj, methodName, null);
                foreach (Transform child in obj.transform.children.ToArray())
                {
                    Notify(child.gameObject, methodName, false);
                }
            }
        }

        internal static void Send(GameObject obj, string methodName, object argument)
        {
            foreach (Component component in obj.components.ToArray())
            {
                if (component is MonoBehaviour behaviour)
                {
                    Call(behaviour, methodName, argument);
                }
            }
        }

        /// <summary>
        /// Calls the method of that name whatever its access; an exception is printed and the loop
        /// goes on, as the engine does.
        /// </summary>
        internal static void Call(MonoBehaviour behaviour, string methodName, object argument)
        {
            if (!behaviour.enabled)
            {
                return;
            }
            (Type, string) key = (behaviour.GetType(), methodName);
            if (!methods.TryGetValue(key, out MethodInfo method))
            {
                method = behaviour.GetType().GetMethod(methodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
                methods[key] = method;
            }
            if (method == null)
            {
                return;
            }
            try
            {
                method.Invoke(behaviour, method.GetParameters().Length == 0 ? null : new object[] { argument });
            }
            catch (TargetInvocationException ex)
            {
                Console.WriteLine("[Exception] " + ex.InnerException);
            }
        }

        /// <summary>
        /// Trigger pairs get OnTriggerStay2D on both sides while they overlap and OnTriggerExit2D
        /// once when they stop; two solid colliders that start to overlap get OnCollisionEnter2D.
        /// </summary>
        private static void Physics()
        {
            // Messages here need only box colliders, not a Rigidbody2D. Solid pairs get only
            // OnCollisionEnter2D, triggers get no OnTriggerEnter2D, and solid boxes are never
            // pushed apart. Unity needs a Rigidbody2D on one side, sends the other enter, stay and
            // exit messages, and separates solid bodies.
            List<BoxCollider2D> colliders = new List<BoxCollider2D>();
            foreach (GameObject obj in AllActive())
            {
                BoxCollider2D box = obj.GetComponent<BoxCollider2D>();
                if (box != null && box.enabled)
                {
                    colliders.Add(box);
                }
            }
            colliders.Sort((a, b) => a.id.CompareTo(b.id));
            HashSet<(Collider2D, Collider2D)> triggers = new HashSet<(Collider2D, Collider2D)>();
            HashSet<(Collider2D, Collider2D)> contacts = new HashSet<(Collider2D, Collider2D)>();
            for (int i = 0; i < colliders.Count; i++)
            {
                for (int j = i + 1; j < colliders.Count; j++)
                {
                    if (Overlap(colliders[i], colliders[j]))
                    {
                        (colliders[i].isTrigger || colliders[j].isTrigger ? triggers : contacts).Add((colliders[i], colliders[j]));
                    }
                }
            }
            foreach ((Collider2D a, Collider2D b) in triggers)
            {
                Send(a.gameObject, "OnTriggerStay2D", b);
                Send(b.gameObject, "OnTriggerStay2D", a);
            }
            foreach ((Collider2D a, Collider2D b) in triggerPairs)
            {
                if (!triggers.Contains((a, b)) && !a.gameObject.destroyed && !b.gameObject.destroyed)
                {
                    Send(a.gameObject, "OnTriggerExit2D", b);
                    Send(b.gameObject, "OnTriggerExit2D", a);
                }
            }
            foreach ((Collider2D a, Collider2D b) in contacts)
            {
                if (!contactPairs.Contains((a, b)))
                {
                    Send(a.gameObject, "OnCollisionEnter2D", new Collision2D(b.gameObject));
                    Send(b.gameObject, "OnCollisionEnter2D", new Collision2D(a.gameObject));
                }
            }
            triggerPairs = triggers;
            contactPairs = contacts;
        }

        /// <summary>
        /// Uses only box size times scale, at the objects' positions; the collider offset and
        /// rotation that Unity's box collider applies are ignored.
        /// </summary>
        private static bool Overlap(BoxCollider2D a, BoxCollider2D b)
        {
            Vector3 pa = a.transform.position;
            Vector3 pb = b.transform.position;
            float width = Math.Abs(a.size.x * a.transform.localScale.x) + Math.Abs(b.size.x * b.transform.localScale.x);
            float height = Math.Abs(a.size.y * a.transform.localScale.y) + Math.Abs(b.size.y * b.transform.localScale.y);
            return Math.Abs(pa.x - pb.x) * 2 < width && Math.Abs(pa.y - pb.y) * 2 < height;
        }
    }
}
