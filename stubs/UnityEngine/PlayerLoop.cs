// Stand-in for the Unity engine's player loop (not Unity itself): frames of 1/50 s with Start, FixedUpdate,
// 2D contacts, Update, coroutines, tweens, due destroys and scene loads. PlayerLoop is this stand-in's own
// class, through which a host plays a number of seconds of frames.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public static class PlayerLoop
    {
        public const float FrameTime = 0.02f;

        public static void Run(float seconds)
        {
            int frames = (int)Math.Round(seconds / FrameTime);
            for (int i = 0; i < frames; i++)
            {
                Frame();
            }
        }

        public static void Frame()
        {
            World.Frame();
        }
    }

    internal static class World
    {
        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        internal static readonly List<Collider2D> colliders = new List<Collider2D>();
        internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
        internal static readonly List<(Object target, double due)> destroys = new List<(Object, double)>();
        internal static double time;
        static double fixedTime;
        static int frame;
        static Dictionary<long, (Collider2D a, Collider2D b)> touching = new Dictionary<long, (Collider2D, Collider2D)>();
        static readonly Dictionary<(Type, string), MethodInfo> messages = new Dictionary<(Type, string), MethodInfo>();
        const double Epsilon = 1e-5;

        internal static void Frame()
        {
            frame++;
            Input.BeginFrame();
            Time.deltaTime = PlayerLoop.FrameTime * Time.timeScale;
            time += Time.deltaTime;
            int count = behaviours.Count;
            for (int i = 0; i < count; i++)
            {
                MonoBehaviour behaviour = behaviours[i];
                if (!behaviour.started && Runs(behaviour))
                {
                    behaviour.started = true;
                    // Start is invoked as a plain method, so a Start declared as IEnumerator only
                    // builds its iterator and none of its body runs, unlike Unity, which runs such
                    // a Start as a coroutine.
                    Send(behaviour, "Start", null);
                }
            }
            // Fixed steps follow scaled time: none while time stands still
            fixedTime += Time.deltaTime;
            while (fixedTime >= PlayerLoop.FrameTime - Epsilon)
            {
                fixedTime -= PlayerLoop.FrameTime;
                Each("FixedUpdate");
                Contacts();
            }
            Each("Update");
            count = coroutines.Count;
            for (int i = 0; i < count; i++)
            {
                Coroutine coroutine = coroutines[i];
                if (!coroutine.done && frame >= coroutine.wakeFrame && time + Epsilon >= coroutine.wakeTime)
                {
                    Step(coroutine);
                }
            }
            coroutines.RemoveAll(c => c.done);
            DG.Tweening.DOTween.Step();
            DestroyDue();
            SceneManager.Apply();
        }

        static bool Runs(MonoBehaviour behaviour)
        {
            // Only destroyed and activeInHierarchy are checked, not the behaviour's own enabled
            // flag, which Unity checks before sending Start, Update and FixedUpdate.
            return !behaviour.destroyed && behaviour.gameObject.activeInHierarchy;
        }

        static void Each(string message)
        {
            int count = behaviours.Count;
            for (int i = 0; i < count; i++)
            {
                MonoBehaviour behaviour = behaviours[i];
                if (behaviour.started && Runs(behaviour))
                {
                    Send(behaviour, message, null);
                }
            }
        }

        // Calls a message by name, private or public; an exception is logged, as Unity does, and the frame goes on
        internal static void Send(MonoBehaviour behaviour, string message, object argument)
        {
            MethodInfo method = Method(behaviour.GetType(), message);
            if (method == null)
            {
                return;
            }
            try
            {
                method.Invoke(behaviour, argument == null ? null : new[] { argument });
            }
            catch (TargetInvocationException e)
            {
                Debug.LogError(e.InnerException);
            }
        }

        static MethodInfo Method(Type type, string message)
        {
            if (!messages.TryGetValue((type, message), out MethodInfo method))
            {
                for (Type t = type; t != typeof(MonoBehaviour) && method == null; t = t.BaseType)
                {
                    foreach (MethodInfo candidate in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    {
                        if (candidate.Name == message && candidate.GetParameters().Length == (message.StartsWith("On") ? 1 : 0))
                        {
                            method = candidate;
                        }
                    }
                }
                messages[(type, message)] = method;
            }
            return method;
        }

        // A trigger, or a collider whose object answers collisions: a pair of two others sends nothing, so it is not looked for
        static bool Listens(Collider2D collider)
        {
            if (collider.isTrigger)
            {
                return true;
            }
            foreach (Component component in collider.gameObject.components)
            {
                if (component is MonoBehaviour && Method(component.GetType(), "OnCollisionEnter2D") != null)
                {
                    return true;
                }
            }
            return false;
        }

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            Coroutine coroutine = new Coroutine { owner = owner, routine = routine };
            coroutines.Add(coroutine);
            Step(coroutine);
            return coroutine;
        }

        static void Step(Coroutine coroutine)
        {
            bool more;
            try
            {
                more = coroutine.routine.MoveNext();
            }
            catch (Exception e)
            {
                Debug.LogError(e);
                more = false;
            }
            if (!more)
            {
                coroutine.done = true;
                return;
            }
            coroutine.wakeFrame = frame + 1;
            coroutine.wakeTime = time;
            // Any other yielded value, including a nested IEnumerator or Coroutine, resumes on the
            // next frame in this stub, whereas Unity waits for a nested coroutine to finish.
            if (coroutine.routine.Current is WaitForSeconds wait)
            {
                coroutine.wakeTime = time + wait.seconds;
            }
        }

        // A coroutine ends when its object is destroyed or deactivated
        internal static void StopInactiveCoroutines()
        {
            foreach (Coroutine coroutine in coroutines)
            {
                if (!Runs(coroutine.owner))
                {
                    coroutine.done = true;
                }
            }
        }

        // Trigger and collision messages for pairs of enabled circles on different active objects
        static void Contacts()
        {
            // Pairs are found here with no Rigidbody2D on either side, and only collision enter
            // and trigger enter and exit are sent; Unity needs a Rigidbody2D on one side and also
            // sends OnCollisionStay2D, OnCollisionExit2D and OnTriggerStay2D.
            List<(Collider2D collider, Vector2 centre, float radius)> live = new List<(Collider2D, Vector2, float)>();
            float widest = 0;
            foreach (Collider2D collider in colliders)
            {
                if (collider.enabled && !collider.destroyed && collider.gameObject.activeInHierarchy)
                {
                    float radius = collider.WorldRadius();
                    live.Add((collider, collider.WorldCentre(), radius));
                    widest = Math.Max(widest, radius);
                }
            }
            live.Sort((p, q) => p.centre.x.CompareTo(q.centre.x));
            Dictionary<long, (Collider2D, Collider2D)> now = new Dictionary<long, (Collider2D, Collider2D)>();
            List<(Collider2D, Collider2D)> entered = new List<(Collider2D, Collider2D)>();
            foreach ((Collider2D a, Vector2 centre, float radius) in live)
            {
                if (!Listens(a))
                {
                    continue;
                }
                // From the first circle whose centre is within reach along x
                int low = 0, high = live.Count;
                while (low < high)
                {
                    int middle = (low + high) / 2;
                    if (live[middle].centre.x < centre.x - radius - widest)
                    {
                        low = middle + 1;
                    }
                    else
                    {
                        high = middle;
                    }
                }
                for (int j = low; j < live.Count && live[j].centre.x <= centre.x + radius + widest; j++)
                {
                    Collider2D b = live[j].collider;
                    float reach = radius + live[j].radius;
                    Vector2 gap = centre - live[j].centre;
                    long key = a.id < b.id ? ((long)a.id << 32) | (uint)b.id : ((long)b.id << 32) | (uint)a.id;
                    if (ReferenceEquals(a.gameObject, b.gameObject) || gap.x * gap.x + gap.y * gap.y > reach * reach || now.ContainsKey(key))
                    {
                        continue;
                    }
                    now[key] = (a, b);
                    if (!touching.ContainsKey(key))
                    {
                        entered.Add((a, b));
                    }
                }
            }
            List<(Collider2D, Collider2D)> left = new List<(Collider2D, Collider2D)>();
            foreach (KeyValuePair<long, (Collider2D, Collider2D)> pair in touching)
            {
                if (!now.ContainsKey(pair.Key))
                {
                    left.Add(pair.Value);
                }
            }
            touching = now;
            foreach ((Collider2D a, Collider2D b) in left)
            {
                if (a.isTrigger || b.isTrigger)
                {
                    Deliver(a.gameObject, "OnTriggerExit2D", b);
                    Deliver(b.gameObject, "OnTriggerExit2D", a);
                }
            }
            foreach ((Collider2D a, Collider2D b) in entered)
            {
                if (a.isTrigger || b.isTrigger)
                {
                    Deliver(a.gameObject, "OnTriggerEnter2D", b);
                    Deliver(b.gameObject, "OnTriggerEnter2D", a);
                }
                else
                {
                    Deliver(a.gameObject, "OnCollisionEnter2D", new Collision2D(b.gameObject));
                    Deliver(b.gameObject, "OnCollisionEnter2D", new Collision2D(a.gameObject));
                }
            }
        }

        static void Deliver(GameObject target, string message, object argument)
        {
            foreach (Component component in target.components.ToArray())
            {
                if (component is MonoBehaviour behaviour && Runs(behaviour))
                {
                    Send(behaviour, message, argument);
                }
            }
        }

        static void DestroyDue()
        {
            List<(Object target, double due)> due = destroys.FindAll(d => time + Epsilon >= d.due);
            if (due.Count == 0)
            {
                return;
            }
            destroys.RemoveAll(d => time + Epsilon >= d.due);
            foreach ((Object target, double _) in due)
            {
                Kill(target);
            }
            Compact();
        }

        static void Kill(Object target)
        {
            if (target.destroyed)
            {
                return;
            }
            // No OnDisable or OnDestroy message is sent to the destroyed behaviours here, unlike
            // Unity, which sends both.
            target.destroyed = true;
            if (target is GameObject gameObject)
            {
                foreach (Component component in gameObject.components)
                {
                    component.destroyed = true;
                }
                foreach (Transform child in gameObject.transform.children)
                {
                    Kill(child.gameObject);
                }
            }
            else if (target is Component component)
            {
                component.gameObject.components.Remove(component);
            }
        }

        static void Compact()
        {
            objects.RemoveAll(o => o.destroyed);
            behaviours.RemoveAll(b => b.destroyed);
            colliders.RemoveAll(c => c.destroyed);
            StopInactiveCoroutines();
            coroutines.RemoveAll(c => c.done);
        }

        // A scene load destroys every object; the host then fills the new scene
        internal static void Clear()
        {
            // Every listed object is killed, with no exception for objects that Unity keeps across
            // a Single load through DontDestroyOnLoad.
            foreach (GameObject gameObject in objects)
            {
                Kill(gameObject);
            }
            destroys.Clear();
            Compact();
        }
    }
}
