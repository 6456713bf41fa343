// Stand-in for the Unity engine (not rebuilt): the player loop. Engine is the host's entry, used by
// the example and the tests only: it runs frames, plays the inspector and unloads the scene.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public static class Engine
    {
        class Routine { public MonoBehaviour owner; public IEnumerator body; public int frame; }

        class Invocation { public MonoBehaviour owner; public string method; public float next; public float rate; }

        static readonly List<Routine> routines = new List<Routine>();
        static readonly List<Invocation> invocations = new List<Invocation>();
        static int frameCount;

        /// <summary>
        /// Runs one frame: time moves on by deltaTime, new scripts get Start, active ones Update, due
        /// invokes run, then each coroutine resumes whose wait is over (one frame, or a download).
        /// </summary>
        public static void Frame(float deltaTime = 1f / 30)
        {
            frameCount++;
            Time.Advance(deltaTime);
            foreach (MonoBehaviour script in Scripts())
            {
                if (script.isOn && !script.started)
                {
                    script.started = true;
                    script.Message("Start");
                }
            }
            foreach (MonoBehaviour script in Scripts())
            {
                if (script.isOn && script.started) script.Message("Update");
            }
            foreach (Invocation invocation in invocations.ToArray())
            {
                if (invocations.Contains(invocation) && invocation.next <= Time.time)
                {
                    invocation.next += invocation.rate;
                    invocation.owner.Message(invocation.method);
                }
            }
            foreach (Routine routine in routines.ToArray())
            {
                // Only a download is waited on. Any other yielded value, nested coroutines
                // included, resumes the routine on the next frame, whereas Unity waits for a
                // yielded coroutine to finish.
                WWW download = routine.body.Current as WWW;
                if (routines.Contains(routine) && routine.frame < frameCount && (download == null || download.isDone)) Step(routine);
            }
        }

        /// <summary>The inspector's part: sets a script's serialized field.</summary>
        public static void Set(object target, string field, object value)
        {
            target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).SetValue(target, value);
        }

        /// <summary>Unloads everything: each object is destroyed, prefabs and time are forgotten.</summary>
        public static void Reset()
        {
            foreach (GameObject gameObject in GameObject.all.ToArray())
            {
                if (gameObject.transform.parent == null) Destroy(gameObject);
            }
            Resources.assets.Clear();
            Time.time = Time.realtimeSinceStartup = 0;
            SceneManagement.SceneManager.requestedScene = -1;
            Application.openedURL = null;
        }

        static List<MonoBehaviour> Scripts()
        {
            List<MonoBehaviour> scripts = new List<MonoBehaviour>();
            foreach (GameObject gameObject in GameObject.all.ToArray())
            {
                foreach (Component component in gameObject.components)
                {
                    if (component is MonoBehaviour) scripts.Add((MonoBehaviour)component);
                }
            }
            return scripts;
        }

        // Brings each script of the object and its children in line with whether it is active now:
        // Awake once, then OnEnable or OnDisable; an object going inactive stops its coroutines.
        internal static void Sync(GameObject gameObject)
        {
            foreach (Component component in gameObject.components.ToArray())
            {
                if (component is MonoBehaviour) Sync((MonoBehaviour)component);
            }
            foreach (Transform child in gameObject.transform)
            {
                Sync(child.gameObject);
            }
        }

        internal static void Sync(MonoBehaviour script)
        {
            bool on = !script.destroyed && script.gameObject.activeInHierarchy;
            if (on == script.isOn) return;
            if (on && !script.awoken)
            {
                script.awoken = true;
                script.Message("Awake");
                if (script.destroyed || !script.gameObject.activeInHierarchy) return;
            }
            script.isOn = on;
            if (on)
            {
                script.Message("OnEnable");
            }
            else
            {
                routines.RemoveAll(routine => routine.owner == script);
                script.Message("OnDisable");
            }
        }

        internal static void Destroy(Object obj)
        {
            // Destroying a Transform is silently ignored here, while Unity refuses it with an
            // error message.
            if (obj == null || obj is Transform) return;
            GameObject gameObject = obj as GameObject;
            if (gameObject != null)
            {
                foreach (Transform child in gameObject.transform)
                {
                    Destroy(child.gameObject);
                }
                foreach (Component component in gameObject.components.ToArray())
                {
                    Destroy(component);
                }
                gameObject.transform.Reparent(null);
                gameObject.transform.destroyed = true;
                GameObject.all.Remove(gameObject);
            }
            MonoBehaviour script = obj as MonoBehaviour;
            if (script != null)
            {
                routines.RemoveAll(routine => routine.owner == script);
                invocations.RemoveAll(invocation => invocation.owner == script);
                if (script.isOn)
                {
                    script.isOn = false;
                    script.Message("OnDisable");
                }
                if (script.awoken) script.Message("OnDestroy");
            }
            if (obj is Component) ((Component)obj).gameObject.components.Remove((Component)obj);
            obj.destroyed = true;
        }

        // Copies the object and its children with their scripts' fields; a field that points into the
        // original points into the copy. Events are not copied, as Unity does not serialize them.
        internal static GameObject Instantiate(GameObject original, Transform parent)
        {
            Dictionary<Object, Object> copies = new Dictionary<Object, Object>();
            GameObject copy = Clone(original, copies);
            foreach (KeyValuePair<Object, Object> pair in copies)
            {
                // Every instance field of the script classes is copied, private unserialized ones
                // included. Unity copies only serialized fields and leaves the rest as the
                // constructor sets them. Of the engine's own state, only activeSelf, localScale
                // and sizeDelta are carried over.
                for (Type type = pair.Key.GetType(); type.Namespace != "UnityEngine"; type = type.BaseType)
                {
                    foreach (FieldInfo field in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    {
                        object value = field.GetValue(pair.Key);
                        Object reference = value as Object;
                        if (value is Delegate) continue;
                        if ((object)reference != null && copies.ContainsKey(reference)) value = copies[reference];
                        field.SetValue(pair.Value, value);
                    }
                }
            }
            copy.transform.Reparent(parent);
            Sync(copy);
            return copy;
        }

        static GameObject Clone(GameObject original, Dictionary<Object, Object> copies)
        {
            GameObject copy = new GameObject(original.name, original.transform.GetType());
            copy.activeSelf = original.activeSelf;
            copy.transform.localScale = original.transform.localScale;
            if (original.transform is RectTransform) ((RectTransform)copy.transform).sizeDelta = ((RectTransform)original.transform).sizeDelta;
            foreach (Component component in original.components)
            {
                copies[component] = component is Transform ? copy.transform : copy.Attach(component.GetType());
            }
            foreach (Transform child in original.transform)
            {
                Clone(child.gameObject, copies).transform.Reparent(copy.transform);
            }
            return copy;
        }

        internal static void StartCoroutine(MonoBehaviour owner, IEnumerator body)
        {
            Routine routine = new Routine { owner = owner, body = body };
            routines.Add(routine);
            Step(routine);
        }

        static void Step(Routine routine)
        {
            routine.frame = frameCount;
            if (!routine.body.MoveNext()) routines.Remove(routine);
        }

        internal static void InvokeRepeating(MonoBehaviour owner, string method, float time, float repeatRate)
        {
            invocations.Add(new Invocation { owner = owner, method = method, next = Time.time + time, rate = repeatRate });
        }

        internal static void CancelInvoke(MonoBehaviour owner, string method)
        {
            invocations.RemoveAll(invocation => invocation.owner == owner && invocation.method == method);
        }
    }
}
