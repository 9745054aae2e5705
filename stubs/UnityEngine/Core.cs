// Stand-in for the Unity engine (namespace UnityEngine): a plain scene of game objects and their
// components, run frame by frame by the host. It is not the engine; it does only the work that the
// game's scripts rely on (see README).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        internal bool mDestroyed;

        private string mName;

        public virtual string name
        {
            get { return mName; }
            set { mName = value; }
        }

        /// <summary>
        /// A destroyed object equals null, as the singletons' lazy look-ups need.
        /// </summary>
        public static bool operator ==(Object __a, Object __b)
        {
            bool lANull = ((object)__a == null) || __a.mDestroyed;
            bool lBNull = ((object)__b == null) || __b.mDestroyed;
            if (lANull || lBNull)
                return lANull && lBNull;
            return ReferenceEquals(__a, __b);
        }

        public static bool operator !=(Object __a, Object __b)
        {
            return !(__a == __b);
        }

        public static implicit operator bool(Object __object)
        {
            return __object != null;
        }

        public override bool Equals(object __other)
        {
            return ReferenceEquals(this, __other) || (__other == null && mDestroyed);
        }

        public override int GetHashCode()
        {
            return base.GetHashCode();
        }

        public override string ToString()
        {
            // Only the name is returned; Unity adds the type in parentheses, as "Cube
            // (UnityEngine.GameObject)".
            return name;
        }

        public static void Destroy(Object __object)
        {
            Engine.sDestroyLater.Add(__object);
        }

        public static void DestroyImmediate(Object __object)
        {
            Engine.DestroyNow(__object);
        }

        public static Object Instantiate(Object __original)
        {
            // The cast throws InvalidCastException for anything but a GameObject; Unity also
            // accepts a component, clones its game object and returns the matching component of
            // the clone.
            GameObject lOriginal = (GameObject)__original;
            return Engine.Clone(lOriginal, lOriginal.transform.position, lOriginal.transform.rotation);
        }

        public static Object Instantiate(Object __original, Vector3 __position, Quaternion __rotation)
        {
            return Engine.Clone((GameObject)__original, __position, __rotation);
        }
    }

    public sealed class GameObject : Object
    {
        internal List<Component> mComponents = new List<Component>();

        internal bool mActive = true;

        internal bool mInScene;

        public string tag = "Untagged";

        public int layer;

        public GameObject(string __name)
        {
            name = __name;
            AddComponent<Transform>();
            mInScene = true;
            Engine.sObjects.Add(this);
        }

        public Transform transform
        {
            get { return (Transform)mComponents[0]; }
        }

        public T AddComponent<T>() where T : Component
        {
            return (T)AddComponent(typeof(T));
        }

        internal Component AddComponent(Type __type)
        {
            // The new component is not woken here. It gets no Awake, Start or Update until an
            // Awaken pass reaches it (Load, a clone, or SetActive on an active object in a loaded
            // scene). Unity calls Awake inside AddComponent when the object is active.
            Component lComponent = (Component)Activator.CreateInstance(__type, true);
            lComponent.mGameObject = this;
            mComponents.Add(lComponent);
            return lComponent;
        }

        public T GetComponent<T>()
        {
            foreach (Component lComponent in mComponents)
            {
                if (lComponent is T && !lComponent.mDestroyed)
                    return (T)(object)lComponent;
            }
            return default(T);
        }

        public bool activeSelf
        {
            get { return mActive; }
        }

        public bool activeInHierarchy
        {
            get
            {
                Transform lParent = transform.mParent;
                return mActive && !mDestroyed && ((object)lParent == null || lParent.gameObject.activeInHierarchy);
            }
        }

        /// <summary>
        /// Deactivating stops the coroutines in the hierarchy; activating wakes scripts that never
        /// woke.
        /// </summary>
        public void SetActive(bool __active)
        {
            mActive = __active;
            if (!mInScene || !Engine.sLoaded)
                return;
            if (activeInHierarchy)
                Engine.Awaken(this);
            else
                Engine.sRoutines.RemoveAll(r => r.mOwner.transform.IsUnder(transform));
        }

        public void SendMessage(string __methodName, object __value)
        {
            // A script without the method is skipped silently; Unity's SendMessage with this
            // signature requires a receiver and logs an error when none has the method.
            foreach (Component lComponent in mComponents.ToArray())
            {
                if (lComponent is MonoBehaviour)
                    Engine.Call(lComponent, __methodName, __value);
            }
        }

        public Renderer renderer { get { return GetComponent<Renderer>(); } }

        public Rigidbody2D rigidbody2D { get { return GetComponent<Rigidbody2D>(); } }

        public Collider2D collider2D { get { return GetComponent<Collider2D>(); } }

        /// <summary>
        /// The first active object by name, or by a path of names from a root ("a/b").
        /// </summary>
        public static GameObject Find(string __name)
        {
            foreach (GameObject lObject in Engine.sObjects)
            {
                if (lObject.activeInHierarchy && lObject.PathEndsWith(__name))
                    return lObject;
            }
            return null;
        }

        private bool PathEndsWith(string __path)
        {
            string[] lNames = __path.Split('/');
            Transform lTransform = transform;
            for (int i = lNames.Length - 1; i >= 0; i--)
            {
                if ((object)lTransform == null || lTransform.name != lNames[i])
                    return false;
                lTransform = lTransform.mParent;
            }
            return true;
        }

        public static GameObject[] FindGameObjectsWithTag(string __tag)
        {
            // Any tag string is accepted, and one that no object carries gives an empty array;
            // Unity throws a UnityException for a tag that is not defined in the project.
            return Engine.sObjects.Where(o => o.tag == __tag && o.activeInHierarchy).ToArray();
        }
    }

    public class Component : Object
    {
        internal GameObject mGameObject;

        public GameObject gameObject
        {
            get { return mGameObject; }
        }

        public Transform transform
        {
            get { return mGameObject.transform; }
        }

        public override string name
        {
            get { return mGameObject.name; }
            set { mGameObject.name = value; }
        }

        public T GetComponent<T>()
        {
            return mGameObject.GetComponent<T>();
        }

        public Renderer renderer { get { return GetComponent<Renderer>(); } }

        public Collider collider { get { return GetComponent<Collider>(); } }

        public Collider2D collider2D { get { return GetComponent<Collider2D>(); } }

        public Rigidbody2D rigidbody2D { get { return GetComponent<Rigidbody2D>(); } }

        public Camera camera { get { return GetComponent<Camera>(); } }
    }

    public class Behaviour : Component
    {
        [SerializeField]
        private bool mEnabled = true;

        public bool enabled
        {
            get { return mEnabled; }
            set { mEnabled = value; }
        }
    }

    public class Coroutine
    {
        internal MonoBehaviour mOwner;
        internal string mName;
        internal IEnumerator mRoutine;
        internal int mResumeFrame;
        internal bool mAtEndOfFrame;
    }

    public class YieldInstruction
    {
    }

    public sealed class WaitForEndOfFrame : YieldInstruction
    {
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool mAwoken;

        internal bool mStarted;

        public Coroutine StartCoroutine(IEnumerator __routine)
        {
            return Engine.StartRoutine(this, null, __routine);
        }

        public Coroutine StartCoroutine(string __methodName)
        {
            return Engine.StartRoutine(this, __methodName, (IEnumerator)Engine.Call(this, __methodName, null));
        }

        public void StopCoroutine(string __methodName)
        {
            Engine.sRoutines.RemoveAll(r => r.mOwner == this && r.mName == __methodName);
        }

        /// <summary>
        /// Calls the named method after __time seconds of game time.
        /// </summary>
        public void Invoke(string __methodName, float __time)
        {
            Engine.sInvokes.Add(new Engine.Pending { mOwner = this, mName = __methodName, mTime = Time.time + __time });
        }

        public void CancelInvoke(string __methodName)
        {
            Engine.sInvokes.RemoveAll(i => i.mOwner == this && i.mName == __methodName);
        }

        public static void print(object __message)
        {
            Debug.Log(__message);
        }
    }

    /// <summary>
    /// World position = parent's world position + local position; rotation and scale do not pass
    /// down.
    /// </summary>
    public class Transform : Component, IEnumerable
    {
        [SerializeField]
        private Vector3 mLocalPosition;

        [SerializeField]
        private Vector3 mLocalScale = Vector3.one;

        [SerializeField]
        private Quaternion mLocalRotation = Quaternion.identity;

        internal Transform mParent;

        internal List<Transform> mChildren = new List<Transform>();

        public Vector3 localPosition
        {
            get { return mLocalPosition; }
            set { mLocalPosition = value; }
        }

        public Vector3 position
        {
            // Unity's position also applies the parents' rotation and scale to localPosition, and
            // its rotation combines the parents' rotations, while rotation here is the local one.
            // For a parent at (1,0,0) with scale (2,2,2), a local (1,0,0) gives (2,0,0) here and
            // (3,0,0) in Unity.
            get { return (object)mParent == null ? mLocalPosition : mParent.position + mLocalPosition; }
            set { mLocalPosition = (object)mParent == null ? value : value - mParent.position; }
        }

        public Vector3 localScale
        {
            get { return mLocalScale; }
            set { mLocalScale = value; }
        }

        public Quaternion localRotation
        {
            get { return mLocalRotation; }
            set { mLocalRotation = value; }
        }

        public Quaternion rotation
        {
            get { return mLocalRotation; }
            set { mLocalRotation = value; }
        }

        /// <summary>
        /// Setting the parent keeps the world position.
        /// </summary>
        public Transform parent
        {
            get { return mParent; }
            set
            {
                Vector3 lWorld = position;
                if ((object)mParent != null)
                    mParent.mChildren.Remove(this);
                mParent = value;
                if ((object)value != null)
                    value.mChildren.Add(this);
                position = lWorld;
            }
        }

        public void Translate(Vector3 __translation)
        {
            position = position + mLocalRotation * __translation;
        }

        /// <summary>
        /// Finds a child by a path of names; ".." goes up to the parent. Inactive children count.
        /// </summary>
        public Transform FindChild(string __path)
        {
            Transform lTransform = this;
            foreach (string lName in __path.Split('/'))
            {
                if (lName == "..")
                    lTransform = lTransform.mParent;
                else
                    lTransform = lTransform.mChildren.FirstOrDefault(c => c.name == lName);
                if ((object)lTransform == null)
                    return null;
            }
            return lTransform;
        }

        internal bool IsUnder(Transform __root)
        {
            for (Transform lTransform = this; (object)lTransform != null; lTransform = lTransform.mParent)
            {
                if (ReferenceEquals(lTransform, __root))
                    return true;
            }
            return false;
        }

        public IEnumerator GetEnumerator()
        {
            return mChildren.ToList().GetEnumerator();
        }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class SerializeField : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class HideInInspector : Attribute
    {
    }

    /// <summary>
    /// The host's side of the engine: the scene, the frame loop, loading, prefabs and quitting.
    /// </summary>
    public static class Engine
    {
        internal class Pending
        {
            internal MonoBehaviour mOwner;
            internal string mName;
            internal float mTime;
        }

        internal static List<GameObject> sObjects = new List<GameObject>();
        internal static List<Object> sDestroyLater = new List<Object>();
        internal static List<Coroutine> sRoutines = new List<Coroutine>();
        internal static List<Pending> sInvokes = new List<Pending>();
        internal static bool sLoaded;

        private static Dictionary<string, MethodInfo> sMethods = new Dictionary<string, MethodInfo>();

        /// <summary>
        /// Exceptions thrown by scripts; like the engine, the frame logs them and goes on.
        /// </summary>
        public static List<Exception> errors = new List<Exception>();

        public static bool quitRequested;

        public static bool hasQuit;

        internal static int frameCount;

        public static IEnumerable<GameObject> objects
        {
            get { return sObjects.ToArray(); }
        }

        /// <summary>
        /// Empties the scene and the engine's state, for a new scene in the same process.
        /// </summary>
        public static void Reset()
        {
            foreach (GameObject lObject in sObjects)
            {
                lObject.mDestroyed = true;
                lObject.mComponents.ForEach(c => c.mDestroyed = true);
            }
            sObjects.Clear();
            sDestroyLater.Clear();
            sRoutines.Clear();
            sInvokes.Clear();
            errors.Clear();
            sLoaded = false;
            quitRequested = false;
            hasQuit = false;
            frameCount = 0;
            Time.Reset();
            Input.Reset();
            Debug.isDebugBuild = true;
            Physics2D.sIgnored.Clear();
            PlayerPrefs.sValues = null;
            Holoville.HOTween.HOTween.sTweeners.Clear();
            tk2dUIManager.allCameras.Clear();
        }

        /// <summary>
        /// Takes a built hierarchy out of the scene so that it serves as a prefab.
        /// </summary>
        public static GameObject Prefab(GameObject __root)
        {
            foreach (Transform lTransform in Hierarchy(__root.transform))
            {
                sObjects.Remove(lTransform.gameObject);
                lTransform.gameObject.mInScene = false;
            }
            return __root;
        }

        /// <summary>
        /// Wakes every script of the scene, as loading a scene does.
        /// </summary>
        public static void Load()
        {
            sLoaded = true;
            foreach (GameObject lObject in sObjects.ToArray())
                Awaken(lObject);
        }

        internal static void Awaken(GameObject __root)
        {
            foreach (Transform lTransform in Hierarchy(__root.transform))
            {
                // Only Awake is sent on waking. Unity follows Awake with OnEnable and sends
                // OnDisable on deactivation, and neither message is called here.
                if (!lTransform.gameObject.activeInHierarchy)
                    continue;
                foreach (MonoBehaviour lScript in lTransform.gameObject.mComponents.OfType<MonoBehaviour>().ToArray())
                {
                    if (!lScript.mAwoken)
                    {
                        lScript.mAwoken = true;
                        Call(lScript, "Awake", null);
                    }
                }
            }
        }

        internal static List<Transform> Hierarchy(Transform __root)
        {
            List<Transform> lAll = new List<Transform> { __root };
            for (int i = 0; i < lAll.Count; i++)
                lAll.AddRange(lAll[i].mChildren);
            return lAll;
        }

        private static IEnumerable<MonoBehaviour> ActiveScripts()
        {
            foreach (GameObject lObject in sObjects.ToArray())
            {
                if (!lObject.activeInHierarchy)
                    continue;
                foreach (MonoBehaviour lScript in lObject.mComponents.OfType<MonoBehaviour>().ToArray())
                {
                    if (!lScript.mDestroyed && lScript.mAwoken && lObject.activeInHierarchy)
                        yield return lScript;
                }
            }
        }

        /// <summary>
        /// One frame: Start for new scripts, FixedUpdate, Update, invokes, coroutines, tweens, the
        /// end of the frame, deferred destroys and quitting.
        /// </summary>
        public static void Frame()
        {
            frameCount++;
            Time.Advance();
            Input.Advance();

            bool lStarted = true;
            while (lStarted)
            {
                lStarted = false;
                foreach (MonoBehaviour lScript in ActiveScripts())
                {
                    // enabled is not checked, so a disabled script starts here; Unity holds Start
                    // back until the script is enabled.
                    if (!lScript.mStarted && lScript.gameObject.activeInHierarchy)
                    {
                        lScript.mStarted = true;
                        lStarted = true;
                        // A Start declared as IEnumerator only returns an iterator, which is
                        // dropped, so its body never runs; Unity runs such a Start as a coroutine.
                        Call(lScript, "Start", null);
                    }
                }
            }

            // FixedUpdate runs exactly once per frame, whatever the frame's length, while Unity
            // runs it zero or more times at its fixed timestep. No LateUpdate is sent in this
            // frame.
            foreach (MonoBehaviour lScript in ActiveScripts())
            {
                if (lScript.mStarted && lScript.enabled)
                    Call(lScript, "FixedUpdate", null);
            }
            foreach (MonoBehaviour lScript in ActiveScripts())
            {
                if (lScript.mStarted && lScript.enabled)
                    Call(lScript, "Update", null);
            }

            foreach (Pending lInvoke in sInvokes.ToArray())
            {
                if (lInvoke.mTime <= Time.time && sInvokes.Remove(lInvoke) && !lInvoke.mOwner.mDestroyed)
                    Call(lInvoke.mOwner, lInvoke.mName, null);
            }

            foreach (Coroutine lRoutine in sRoutines.ToArray())
            {
                if (!lRoutine.mAtEndOfFrame && lRoutine.mResumeFrame <= frameCount && sRoutines.Contains(lRoutine))
                    Step(lRoutine);
            }

            Holoville.HOTween.HOTween.Advance(Time.unscaledDeltaTime);

            foreach (Coroutine lRoutine in sRoutines.ToArray())
            {
                if (lRoutine.mAtEndOfFrame && sRoutines.Contains(lRoutine))
                    Step(lRoutine);
            }

            foreach (Object lObject in sDestroyLater.ToArray())
                DestroyNow(lObject);
            sDestroyLater.Clear();

            if (quitRequested && !hasQuit)
            {
                foreach (MonoBehaviour lScript in ActiveScripts())
                    Call(lScript, "OnApplicationQuit", null);
                PlayerPrefs.Save();
                hasQuit = true;
            }
        }

        internal static Coroutine StartRoutine(MonoBehaviour __owner, string __name, IEnumerator __routine)
        {
            Coroutine lRoutine = new Coroutine { mOwner = __owner, mName = __name, mRoutine = __routine };
            sRoutines.Add(lRoutine);
            Step(lRoutine);
            return lRoutine;
        }

        private static void Step(Coroutine __routine)
        {
            bool lMore = false;
            try
            {
                lMore = __routine.mRoutine.MoveNext();
            }
            catch (Exception lException)
            {
                Report(lException);
            }
            if (!lMore)
            {
                sRoutines.Remove(__routine);
                return;
            }
            // Any other yielded value, a nested Coroutine included, resumes on the next frame; in
            // Unity, yielding a Coroutine waits until that coroutine has ended.
            __routine.mAtEndOfFrame = __routine.mRoutine.Current is WaitForEndOfFrame;
            __routine.mResumeFrame = frameCount + 1;
        }

        /// <summary>
        /// Calls a message by name on a script, private and inherited methods included; a script
        /// without it is skipped.
        /// </summary>
        internal static object Call(Component __script, string __methodName, object __value)
        {
            MethodInfo lMethod = FindMethod(__script.GetType(), __methodName);
            if (lMethod == null)
                return null;
            try
            {
                object[] lArguments = lMethod.GetParameters().Length == 0 ? null : new object[] { __value };
                return lMethod.Invoke(__script, lArguments);
            }
            catch (TargetInvocationException lException)
            {
                Report(lException.InnerException);
                return null;
            }
        }

        internal static void Report(Exception __exception)
        {
            errors.Add(__exception);
            Console.WriteLine("Exception: " + __exception);
        }

        private static MethodInfo FindMethod(Type __type, string __methodName)
        {
            string lKey = __type.FullName + ":" + __methodName;
            MethodInfo lMethod;
            if (sMethods.TryGetValue(lKey, out lMethod))
                return lMethod;
            for (Type lType = __type; lType != null && lMethod == null; lType = lType.BaseType)
            {
                lMethod = lType.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .FirstOrDefault(m => m.Name == __methodName && m.GetParameters().Length <= 1);
            }
            sMethods[lKey] = lMethod;
            return lMethod;
        }

        internal static void DestroyNow(Object __object)
        {
            if ((object)__object == null || __object.mDestroyed)
                return;
            GameObject lRoot = __object as GameObject;
            if (lRoot == null)
            {
                // A texture or other asset has no scene part: it is only marked destroyed.
                Component lComponent = __object as Component;
                if (lComponent == null)
                {
                    __object.mDestroyed = true;
                    return;
                }
                // OnDestroy is sent even to a script that never woke, which Unity does not do. A
                // Transform is removed like any other component, though Unity refuses to destroy
                // one and logs an error.
                Call(lComponent, "OnDestroy", null);
                lComponent.mDestroyed = true;
                lComponent.gameObject.mComponents.Remove(lComponent);
                return;
            }
            List<Transform> lAll = Hierarchy(lRoot.transform);
            foreach (Transform lTransform in lAll)
            {
                foreach (MonoBehaviour lScript in lTransform.gameObject.mComponents.OfType<MonoBehaviour>().ToArray())
                {
                    if (lScript.mAwoken)
                        Call(lScript, "OnDestroy", null);
                }
            }
            foreach (Transform lTransform in lAll)
            {
                GameObject lObject = lTransform.gameObject;
                lObject.mDestroyed = true;
                lObject.mComponents.ForEach(c => c.mDestroyed = true);
                sObjects.Remove(lObject);
            }
            sRoutines.RemoveAll(r => r.mOwner.mDestroyed);
            sInvokes.RemoveAll(i => i.mOwner.mDestroyed);
            if ((object)lRoot.transform.mParent != null)
                lRoot.transform.mParent.mChildren.Remove(lRoot.transform);
        }

        /// <summary>
        /// Clones a hierarchy with its components' serialized fields; references into the original
        /// hierarchy are pointed at the clones. The clone enters the scene and wakes.
        /// </summary>
        internal static GameObject Clone(GameObject __original, Vector3 __position, Quaternion __rotation)
        {
            Dictionary<Object, Object> lMap = new Dictionary<Object, Object>();
            List<Transform> lOriginals = Hierarchy(__original.transform);
            foreach (Transform lTransform in lOriginals)
            {
                GameObject lSource = lTransform.gameObject;
                GameObject lCopy = new GameObject(lSource.name);
                lCopy.tag = lSource.tag;
                lCopy.layer = lSource.layer;
                lCopy.mActive = lSource.mActive;
                lMap[lSource] = lCopy;
                lMap[lTransform] = lCopy.transform;
                foreach (Component lComponent in lSource.mComponents.Skip(1))
                    lMap[lComponent] = lCopy.AddComponent(lComponent.GetType());
                if ((object)lTransform.mParent != null && lTransform != __original.transform)
                    ((Transform)lMap[lTransform.mParent]).mChildren.Add(lCopy.transform);
            }
            foreach (KeyValuePair<Object, Object> lPair in lMap)
            {
                if (lPair.Key is Component)
                    CopyFields(lPair.Key, lPair.Value, lMap);
            }
            foreach (Transform lTransform in lOriginals)
            {
                Transform lCopy = (Transform)lMap[lTransform];
                if (lTransform != __original.transform)
                    lCopy.mParent = (Transform)lMap[lTransform.mParent];
            }
            GameObject lClone = (GameObject)lMap[__original];
            lClone.name = __original.name + "(Clone)";
            lClone.transform.position = __position;
            lClone.transform.rotation = __rotation;
            if (lClone.activeInHierarchy)
                Awaken(lClone);
            return lClone;
        }

        private static void CopyFields(Object __source, Object __target, Dictionary<Object, Object> __map)
        {
            for (Type lType = __source.GetType(); lType != typeof(Component); lType = lType.BaseType)
            {
                foreach (FieldInfo lField in lType.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    bool lSerialized = lField.IsPublic || lField.IsDefined(typeof(SerializeField), false);
                    // Public readonly fields are copied too, though Unity does not serialize
                    // readonly fields.
                    if (!lSerialized || lField.IsNotSerialized || typeof(Delegate).IsAssignableFrom(lField.FieldType))
                        continue;
                    lField.SetValue(__target, Remap(lField.GetValue(__source), __map));
                }
            }
        }

        private static object Remap(object __value, Dictionary<Object, Object> __map)
        {
            Object lObject = __value as Object;
            if ((object)lObject != null)
                return __map.ContainsKey(lObject) ? __map[lObject] : lObject;
            Array lArray = __value as Array;
            if (lArray != null)
            {
                Array lCopy = Array.CreateInstance(lArray.GetType().GetElementType(), lArray.Length);
                for (int i = 0; i < lArray.Length; i++)
                    lCopy.SetValue(Remap(lArray.GetValue(i), __map), i);
                return lCopy;
            }
            IList lList = __value as IList;
            if (lList != null)
            {
                IList lCopy = (IList)Activator.CreateInstance(lList.GetType());
                foreach (object lItem in lList)
                    lCopy.Add(Remap(lItem, __map));
                return lCopy;
            }
            // Any other reference, such as an instance of a plain class or a Dictionary, is shared
            // by the original and the clone. Unity deep-copies a [Serializable] class and leaves a
            // type it cannot serialize, such as Dictionary, at the value the new instance was
            // built with.
            return __value;
        }
    }
}
