// Stand-in for the Unity engine: the object model (Object, GameObject, Component, Behaviour, MonoBehaviour, ScriptableObject, Transform, RectTransform), messages, Instantiate/Destroy and the script attributes.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Threading;

namespace UnityEngine
{
	[Flags]
	public enum HideFlags
	{
		HideAndDontSave = 61
	}

	public class Object
	{
		private static int s_NextInstanceID;

		[NonSerialized] private int m_InstanceID;
		[NonSerialized] internal bool m_Destroyed;
		[NonSerialized] private string m_Name = string.Empty;
		[NonSerialized] private HideFlags m_HideFlags;

		public Object()
		{
			// Ids here count up from 1 in creation order, and the clones and assets made later do
			// the same. In Unity, objects created at runtime get negative instance ids.
			m_InstanceID = Interlocked.Increment(ref s_NextInstanceID);
		}

		// Unique for the process and never 0.
		public int GetInstanceID() { return m_InstanceID; }

		public string name
		{
			get { return GetName(); }
			set { SetName(value); }
		}

		internal virtual string GetName() { return m_Name; }
		internal virtual void SetName(string value) { m_Name = value ?? string.Empty; }

		public HideFlags hideFlags { get { return m_HideFlags; } set { m_HideFlags = value; } }

		// A destroyed object compares equal to null, like the engine's objects.
		public static bool operator ==(Object x, Object y) { return CompareObjects(x, y); }
		public static bool operator !=(Object x, Object y) { return !CompareObjects(x, y); }

		private static bool CompareObjects(Object a, Object b)
		{
			bool aNull = (object)a == null;
			bool bNull = (object)b == null;
			if (aNull && bNull) return true;
			if (bNull) return a.m_Destroyed;
			if (aNull) return b.m_Destroyed;
			return a.m_InstanceID == b.m_InstanceID;
		}

		public override bool Equals(object other)
		{
			if (other == null) return m_Destroyed;
			return other is Object o && CompareObjects(this, o);
		}

		public override int GetHashCode() { return m_InstanceID; }

		public override string ToString() { return name + " (" + GetType().FullName + ")"; }

		// Copy of an asset-like object (sprites, textures, clips) with its own id.
		internal Object CloneAsset()
		{
			Object copy = (Object)MemberwiseClone();
			copy.m_InstanceID = Interlocked.Increment(ref s_NextInstanceID);
			copy.m_Destroyed = false;
			return copy;
		}

		public static Object Instantiate(Object original)
		{
			return Cloner.Instantiate(original, null, false, null, null);
		}

		public static T Instantiate<T>(T original) where T : Object
		{
			return (T)Cloner.Instantiate(original, null, false, null, null);
		}

		// Takes effect at the end of the frame in which t seconds (scaled) have passed.
		public static void Destroy(Object obj, float t = 0f)
		{
			if ((object)obj == null) return;
			Engine.ScheduleDestroy(obj, t);
		}

		/// <summary>
		/// allowDestroyingAssets is ignored here. Unity refuses to destroy a project asset unless
		/// it is true.
		/// </summary>
		public static void DestroyImmediate(Object obj, bool allowDestroyingAssets = false)
		{
			if ((object)obj == null) return;
			Engine.DestroyNow(obj);
		}

		// Scenes are never unloaded here, so this keeps nothing extra.
		public static void DontDestroyOnLoad(Object target)
		{
		}
	}

	public sealed class GameObject : Object
	{
		[NonSerialized] internal readonly List<Component> m_Components = new List<Component>();
		[NonSerialized] internal Transform m_Transform;
		[NonSerialized] internal bool m_ActiveSelf = true;
		[NonSerialized] private string m_Tag = "Untagged";
		[NonSerialized] private int m_Layer;

		public GameObject(string name)
		{
			this.name = name;
			Engine.RegisterGameObject(this);
			Transform t = new Transform();
			Attach(t);
			m_Transform = t;
		}

		public Transform transform { get { return m_Transform; } }
		public GameObject gameObject { get { return this; } }

		/// <summary>
		/// Any string is stored here, and null becomes "Untagged". Unity rejects a tag that is not
		/// defined in the project's tag list.
		/// </summary>
		public string tag { get { return m_Tag; } set { m_Tag = value ?? "Untagged"; } }
		/// <summary>
		/// Any int is stored here. Unity accepts only layers 0 to 31 and logs an error for other
		/// values.
		/// </summary>
		public int layer { get { return m_Layer; } set { m_Layer = value; } }
		/// <summary>
		/// This stub only compares the strings. Unity also logs an error when the tag is not
		/// defined in the project.
		/// </summary>
		public bool CompareTag(string tag) { return m_Tag == tag; }

		public bool activeSelf { get { return m_ActiveSelf; } }

		public bool activeInHierarchy
		{
			get
			{
				if (m_Destroyed || !m_ActiveSelf) return false;
				Transform parent = m_Transform.m_Parent;
				return (object)parent == null || parent.m_GameObject.activeInHierarchy;
			}
		}

		// Sends Awake/OnEnable or OnDisable down the hierarchy when activeInHierarchy changes;
		// deactivation also stops the coroutines of the affected behaviours.
		public void SetActive(bool value)
		{
			// Calling this on a destroyed object returns silently here. In Unity the call throws
			// MissingReferenceException.
			if (m_Destroyed || m_ActiveSelf == value) return;
			bool was = activeInHierarchy;
			m_ActiveSelf = value;
			bool now = activeInHierarchy;
			if (was != now) Engine.PropagateActivation(this, now);
		}

		internal void Attach(Component component)
		{
			component.m_GameObject = this;
			m_Components.Add(component);
			Engine.RegisterComponent(component);
		}

		public T AddComponent<T>() where T : Component
		{
			return (T)AddComponent(typeof(T));
		}

		public Component AddComponent(Type componentType)
		{
			if (m_Destroyed) throw new MissingReferenceException("The object of type 'GameObject' has been destroyed but you are still trying to access it.");
			if (componentType == null || !typeof(Component).IsAssignableFrom(componentType))
			{
				Debug.LogError("AddComponent asking for invalid type " + componentType);
				return null;
			}
			if (componentType.IsAbstract)
			{
				Debug.LogError("Cannot add component of abstract type " + componentType.Name);
				return null;
			}
			if (componentType == typeof(Transform)) return m_Transform;
			if (typeof(RectTransform).IsAssignableFrom(componentType)) return MakeRectTransform();

			foreach (RequireComponent require in componentType.GetCustomAttributes(typeof(RequireComponent), true))
			{
				foreach (Type needed in require.Types())
				{
					if (needed != null && GetComponent(needed) == null) AddComponent(needed);
				}
			}

			Component component = (Component)Activator.CreateInstance(componentType, true);
			Attach(component);
			if (component is Behaviour behaviour && activeInHierarchy) Engine.ActivateBehaviour(behaviour);
			return component;
		}

		// Swaps the plain Transform for a RectTransform that keeps the same place in the hierarchy.
		internal RectTransform MakeRectTransform()
		{
			if (m_Transform is RectTransform existing) return existing;
			Transform old = m_Transform;
			RectTransform rect = new RectTransform();
			rect.m_GameObject = this;
			Vector3 local = old.localPosition;
			rect.m_LocalRotation = old.m_LocalRotation;
			rect.m_LocalScale = old.m_LocalScale;
			rect.m_Parent = old.m_Parent;
			if ((object)old.m_Parent != null)
			{
				int index = old.m_Parent.m_Children.IndexOf(old);
				old.m_Parent.m_Children[index] = rect;
			}
			foreach (Transform child in old.m_Children)
			{
				child.m_Parent = rect;
				rect.m_Children.Add(child);
			}
			old.m_Children.Clear();
			rect.localPosition = local;
			m_Components[0] = rect;
			m_Transform = rect;
			old.m_Destroyed = true;
			return rect;
		}

		public T GetComponent<T>()
		{
			foreach (Component c in m_Components)
			{
				if (c is T t && !c.m_Destroyed) return t;
			}
			return default(T);
		}

		public Component GetComponent(Type type)
		{
			foreach (Component c in m_Components)
			{
				if (type.IsInstanceOfType(c) && !c.m_Destroyed) return c;
			}
			return null;
		}

		public T[] GetComponentsInChildren<T>(bool includeInactive = false)
		{
			List<T> list = new List<T>();
			m_Transform.CollectInChildren(list, includeInactive);
			return list.ToArray();
		}

		// First active object with this name ("a/b" paths are followed from a root object).
		public static GameObject Find(string name)
		{
			if (string.IsNullOrEmpty(name)) return null;
			string[] parts = name.Trim('/').Split('/');
			foreach (GameObject go in Engine.LiveGameObjects())
			{
				if (!go.activeInHierarchy || go.name != parts[0]) continue;
				if (parts.Length == 1) return go;
				if ((object)go.m_Transform.m_Parent != null) continue;
				Transform found = go.m_Transform.Find(string.Join("/", parts, 1, parts.Length - 1));
				if (found != null && found.gameObject.activeInHierarchy) return found.gameObject;
			}
			return null;
		}
	}

	public class Component : Object
	{
		[NonSerialized] internal GameObject m_GameObject;

		public GameObject gameObject { get { return m_GameObject; } }
		public Transform transform { get { return (object)m_GameObject == null ? null : m_GameObject.m_Transform; } }

		internal override string GetName() { return (object)m_GameObject == null ? base.GetName() : m_GameObject.name; }
		internal override void SetName(string value)
		{
			if ((object)m_GameObject == null) base.SetName(value);
			else m_GameObject.name = value;
		}

		public bool CompareTag(string tag) { return m_GameObject.CompareTag(tag); }

		public T GetComponent<T>() { return m_GameObject.GetComponent<T>(); }
		public T[] GetComponentsInChildren<T>(bool includeInactive = false) { return m_GameObject.GetComponentsInChildren<T>(includeInactive); }

		// Registration hooks for cameras and colliders.
		internal virtual void OnAttached() { }
		internal virtual void OnDetached() { }
	}

	public class Behaviour : Component
	{
		[NonSerialized] internal bool m_Enabled = true;
		[NonSerialized] internal bool m_Awoken;
		[NonSerialized] internal bool m_Started;
		[NonSerialized] internal bool m_EnabledSent;

		// OnEnable/OnDisable follow the flag while the object is active in the hierarchy.
		public bool enabled
		{
			get { return m_Enabled; }
			set
			{
				if (m_Enabled == value) return;
				m_Enabled = value;
				if (m_Destroyed || (object)m_GameObject == null || !m_GameObject.activeInHierarchy) return;
				if (value) Engine.ActivateBehaviour(this);
				else Engine.DeactivateBehaviour(this);
			}
		}

		public bool isActiveAndEnabled
		{
			get { return m_Enabled && !m_Destroyed && (object)m_GameObject != null && m_GameObject.activeInHierarchy; }
		}
	}

	public class MonoBehaviour : Behaviour
	{
		[NonSerialized] internal readonly List<Coroutine> m_Coroutines = new List<Coroutine>();

		// Runs the routine up to its first yield now; it then steps after Update each frame.
		public Coroutine StartCoroutine(IEnumerator routine)
		{
			if (routine == null)
			{
				Debug.LogError("StartCoroutine: routine is null");
				return null;
			}
			if (m_Destroyed || !m_GameObject.activeInHierarchy)
			{
				Debug.LogError("Coroutine couldn't be started because the the game object '" + name + "' is inactive!");
				return null;
			}
			return Coroutines.Start(this, routine);
		}

		public void StopCoroutine(Coroutine routine)
		{
			if (routine != null && routine.m_Owner == this) Coroutines.Stop(routine);
		}

		public void StopAllCoroutines()
		{
			foreach (Coroutine c in m_Coroutines.ToArray())
			{
				Coroutines.Stop(c);
			}
		}
	}

	public class ScriptableObject : Object
	{
		public static T CreateInstance<T>() where T : ScriptableObject
		{
			return (T)CreateInstance(typeof(T));
		}

		// Creates the asset and sends it Awake and OnEnable.
		public static ScriptableObject CreateInstance(Type type)
		{
			if (type == null || !typeof(ScriptableObject).IsAssignableFrom(type) || type.IsAbstract)
			{
				Debug.LogError("Instance of " + type + " couldn't be created because it is not a concrete ScriptableObject type.");
				return null;
			}
			ScriptableObject so = (ScriptableObject)Activator.CreateInstance(type, true);
			Engine.SendMessage(so, "Awake");
			if (!so.m_Destroyed) Engine.SendMessage(so, "OnEnable");
			return so;
		}
	}

	public class MissingReferenceException : Exception
	{
		public MissingReferenceException(string message) : base(message) { }
	}

	// Bookkeeping behind the object model: registries, messages, activation and destruction.
	internal static class Engine
	{
		internal static readonly List<GameObject> s_GameObjects = new List<GameObject>();
		internal static readonly List<Behaviour> s_Behaviours = new List<Behaviour>();
		private static readonly List<KeyValuePair<Object, double>> s_PendingDestroy = new List<KeyValuePair<Object, double>>();
		private static readonly Dictionary<(Type, string, int), MethodInfo> s_MessageCache = new Dictionary<(Type, string, int), MethodInfo>();

		internal static void RegisterGameObject(GameObject go) { s_GameObjects.Add(go); }

		internal static void RegisterComponent(Component c)
		{
			if (c is Behaviour b) s_Behaviours.Add(b);
			c.OnAttached();
		}

		internal static IEnumerable<GameObject> LiveGameObjects()
		{
			GameObject[] all = s_GameObjects.ToArray();
			foreach (GameObject go in all)
			{
				if (!go.m_Destroyed) yield return go;
			}
		}

		// Finds a message method of any visibility on the type or its bases; cached per type.
		private static MethodInfo FindMessage(Type type, string message, int argCount)
		{
			var key = (type, message, argCount);
			if (s_MessageCache.TryGetValue(key, out MethodInfo cached)) return cached;
			MethodInfo found = null;
			for (Type t = type; t != null && t != typeof(object); t = t.BaseType)
			{
				foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (m.Name == message && !m.IsGenericMethodDefinition && m.GetParameters().Length == argCount)
					{
						found = m;
						break;
					}
				}
				if (found != null) break;
			}
			s_MessageCache[key] = found;
			return found;
		}

		// Calls the message if the object has it; exceptions are logged, as the engine does.
		internal static object SendMessage(Object target, string message, params object[] args)
		{
			MethodInfo method = FindMessage(target.GetType(), message, args.Length);
			if (method == null) return null;
			try
			{
				return method.Invoke(target, args.Length == 0 ? null : args);
			}
			catch (TargetInvocationException e)
			{
				Debug.LogException(e.InnerException ?? e);
				return null;
			}
		}

		internal static void ActivateBehaviour(Behaviour b)
		{
			if (b.m_Destroyed) return;
			if (!b.m_Awoken)
			{
				b.m_Awoken = true;
				SendMessage(b, "Awake");
			}
			if (b.m_Destroyed || !b.m_Enabled || b.m_EnabledSent || !b.m_GameObject.activeInHierarchy) return;
			b.m_EnabledSent = true;
			SendMessage(b, "OnEnable");
		}

		internal static void DeactivateBehaviour(Behaviour b)
		{
			if (!b.m_EnabledSent) return;
			b.m_EnabledSent = false;
			SendMessage(b, "OnDisable");
		}

		private static void CollectActiveSubtree(Transform t, List<GameObject> into)
		{
			if (!t.m_GameObject.m_ActiveSelf) return;
			into.Add(t.m_GameObject);
			foreach (Transform child in t.m_Children)
			{
				CollectActiveSubtree(child, into);
			}
		}

		internal static void PropagateActivation(GameObject root, bool active)
		{
			List<GameObject> objects = new List<GameObject>();
			objects.Add(root);
			foreach (Transform child in root.m_Transform.m_Children)
			{
				CollectActiveSubtree(child, objects);
			}
			foreach (GameObject go in objects)
			{
				foreach (Component c in go.m_Components.ToArray())
				{
					if (!(c is Behaviour b) || b.m_Destroyed) continue;
					if (active)
					{
						if (go.activeInHierarchy) ActivateBehaviour(b);
					}
					else
					{
						DeactivateBehaviour(b);
						if (b is MonoBehaviour mb) Coroutines.StopAll(mb);
					}
				}
			}
		}

		internal static void ScheduleDestroy(Object obj, float delay)
		{
			s_PendingDestroy.Add(new KeyValuePair<Object, double>(obj, Time.s_Time + Math.Max(0f, delay)));
		}

		internal static void RunPendingDestroys()
		{
			if (s_PendingDestroy.Count == 0) return;
			KeyValuePair<Object, double>[] pending = s_PendingDestroy.ToArray();
			s_PendingDestroy.Clear();
			foreach (var entry in pending)
			{
				if (entry.Value <= Time.s_Time + 1e-9) DestroyNow(entry.Key);
				else s_PendingDestroy.Add(entry);
			}
		}

		internal static void DestroyNow(Object obj)
		{
			if (obj.m_Destroyed) return;
			if (obj is GameObject go)
			{
				DestroyGameObject(go);
			}
			else if (obj is Transform)
			{
				Debug.LogError("Destroying the transform component is not permitted. Destroy the GameObject instead.");
			}
			else if (obj is Component c)
			{
				if (c is Behaviour b)
				{
					DeactivateBehaviour(b);
					if (b.m_Awoken) SendMessage(b, "OnDestroy");
					if (b is MonoBehaviour mb) Coroutines.StopAll(mb);
				}
				if ((object)c.m_GameObject != null) c.m_GameObject.m_Components.Remove(c);
				c.m_Destroyed = true;
				c.OnDetached();
			}
			else
			{
				if (obj is ScriptableObject)
				{
					SendMessage(obj, "OnDisable");
					SendMessage(obj, "OnDestroy");
				}
				obj.m_Destroyed = true;
			}
		}

		private static void CollectSubtree(Transform t, List<GameObject> into)
		{
			into.Add(t.m_GameObject);
			foreach (Transform child in t.m_Children)
			{
				CollectSubtree(child, into);
			}
		}

		private static void DestroyGameObject(GameObject root)
		{
			List<GameObject> objects = new List<GameObject>();
			CollectSubtree(root.m_Transform, objects);
			foreach (GameObject go in objects)
			{
				foreach (Component c in go.m_Components.ToArray())
				{
					if (c is Behaviour b && !b.m_Destroyed) DeactivateBehaviour(b);
				}
			}
			foreach (GameObject go in objects)
			{
				foreach (Component c in go.m_Components.ToArray())
				{
					if (c is Behaviour b && !b.m_Destroyed && b.m_Awoken) SendMessage(b, "OnDestroy");
					if (c is MonoBehaviour mb) Coroutines.StopAll(mb);
				}
			}
			Transform parent = root.m_Transform.m_Parent;
			if ((object)parent != null)
			{
				parent.m_Children.Remove(root.m_Transform);
				root.m_Transform.m_Parent = null;
			}
			foreach (GameObject go in objects)
			{
				go.m_Destroyed = true;
				foreach (Component c in go.m_Components)
				{
					c.m_Destroyed = true;
					c.OnDetached();
				}
			}
		}

		// Drops destroyed entries from the registries.
		internal static void Compact()
		{
			s_GameObjects.RemoveAll(go => go.m_Destroyed);
			s_Behaviours.RemoveAll(b => b.m_Destroyed);
			Coroutines.Compact();
		}

		// Objects made by OnDestroy handlers while tearing down are destroyed too (a few rounds).
		internal static void DestroyEverything()
		{
			for (int round = 0; round < 5 && s_GameObjects.Exists(go => !go.m_Destroyed); round++)
			{
				foreach (GameObject go in s_GameObjects.ToArray())
				{
					if (!go.m_Destroyed && (object)go.m_Transform.m_Parent == null) DestroyNow(go);
				}
				foreach (GameObject go in s_GameObjects.ToArray())
				{
					if (!go.m_Destroyed) DestroyNow(go);
				}
			}
			s_PendingDestroy.Clear();
			s_GameObjects.Clear();
			s_Behaviours.Clear();
		}
	}

	// Instantiate: a deep copy of a GameObject hierarchy (or of an asset) whose references into the
	// copied hierarchy point at the copies. Serialized fields are copied the engine's way: public or
	// [SerializeField] fields of serializable types; other fields keep their initial values.
	internal static class Cloner
	{
		internal static Object Instantiate(Object original, Transform parent, bool worldSpace, Vector3? position, Quaternion? rotation)
		{
			if ((object)original == null || original.m_Destroyed)
			{
				throw new ArgumentException("The Object you want to instantiate is null.");
			}

			if (original is GameObject || original is Component)
			{
				GameObject srcRoot = original is GameObject g ? g : ((Component)original).m_GameObject;
				Dictionary<Object, Object> map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
				List<Component> sources = new List<Component>();
				GameObject clone = CloneTree(srcRoot, map, sources);
				clone.name = srcRoot.name + "(Clone)";
				foreach (Component src in sources)
				{
					CopyFields(src, map[src], map, 0);
				}

				Transform t = clone.m_Transform;
				if ((object)parent != null)
				{
					if (worldSpace)
					{
						Vector3 wp = srcRoot.m_Transform.position;
						Quaternion wr = srcRoot.m_Transform.rotation;
						t.AttachTo(parent);
						t.position = wp;
						t.rotation = wr;
					}
					else
					{
						t.AttachTo(parent);
					}
				}
				if (position.HasValue) t.position = position.Value;
				if (rotation.HasValue) t.rotation = rotation.Value;

				if (clone.activeInHierarchy) Engine.PropagateActivation(clone, true);
				return map[original];
			}

			if (original is ScriptableObject so)
			{
				ScriptableObject copy = (ScriptableObject)Activator.CreateInstance(so.GetType(), true);
				copy.name = so.name + "(Clone)";
				CopyFields(so, copy, new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance), 0);
				Engine.SendMessage(copy, "Awake");
				Engine.SendMessage(copy, "OnEnable");
				return copy;
			}

			Object asset = original.CloneAsset();
			asset.name = original.name + "(Clone)";
			return asset;
		}

		private static GameObject CloneTree(GameObject src, Dictionary<Object, Object> map, List<Component> sources)
		{
			GameObject dst = new GameObject(src.name);
			dst.m_ActiveSelf = src.m_ActiveSelf;
			dst.tag = src.tag;
			dst.layer = src.layer;
			dst.hideFlags = src.hideFlags;
			map[src] = dst;

			Transform st = src.m_Transform;
			Transform dt;
			if (st is RectTransform srt)
			{
				RectTransform drt = dst.MakeRectTransform();
				drt.CopyRectFrom(srt);
				dt = drt;
			}
			else
			{
				dt = dst.m_Transform;
				dt.m_LocalPosition = st.m_LocalPosition;
			}
			dt.m_LocalRotation = st.m_LocalRotation;
			dt.m_LocalScale = st.m_LocalScale;
			map[st] = dt;

			foreach (Component c in src.m_Components)
			{
				if (c is Transform || c.m_Destroyed) continue;
				Component copy = (Component)Activator.CreateInstance(c.GetType(), true);
				if (c is Behaviour b) ((Behaviour)copy).m_Enabled = b.m_Enabled;
				dst.Attach(copy);
				map[c] = copy;
				sources.Add(c);
			}

			foreach (Transform child in st.m_Children)
			{
				GameObject childCopy = CloneTree(child.m_GameObject, map, sources);
				childCopy.m_Transform.m_Parent = dt;
				dt.m_Children.Add(childCopy.m_Transform);
			}
			return dst;
		}

		private static readonly HashSet<Type> s_StopTypes = new HashSet<Type>
		{
			typeof(Object), typeof(Component), typeof(Behaviour), typeof(MonoBehaviour), typeof(ScriptableObject), typeof(Transform), typeof(object)
		};

		internal static bool IsSerializedField(FieldInfo f)
		{
			if (f.IsStatic || f.IsInitOnly || f.IsLiteral || (f.Attributes & FieldAttributes.NotSerialized) != 0) return false;
			if (!f.IsPublic && !f.IsDefined(typeof(SerializeField), false)) return false;
			return IsSerializableType(f.FieldType);
		}

		internal static bool IsSerializableType(Type t)
		{
			if (t.IsPrimitive || t.IsEnum || t == typeof(string)) return true;
			if (typeof(Object).IsAssignableFrom(t)) return true;
			if (typeof(Delegate).IsAssignableFrom(t) || t.IsPointer || t.IsInterface) return false;
			if (t.IsArray) return t.GetArrayRank() == 1 && IsElementType(t.GetElementType());
			if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return IsElementType(t.GetGenericArguments()[0]);
			if (IsEngineStruct(t)) return true;
			if (t.IsAbstract || (t.Namespace != null && t.Namespace.StartsWith("System"))) return false;
			return t.IsDefined(typeof(SerializableAttribute), false);
		}

		// Vector2, Color, Rect, LayerMask and the other value types of the engine.
		internal static bool IsEngineStruct(Type t)
		{
			return t.IsValueType && !t.IsPrimitive && !t.IsEnum && t.Namespace == "UnityEngine" && t.Assembly == typeof(Object).Assembly;
		}

		private static bool IsElementType(Type t)
		{
			if (t.IsArray || (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))) return false;
			return IsSerializableType(t);
		}

		// The serialized fields of a type and its bases, base first, stopping at the engine's base types.
		internal static List<FieldInfo> SerializedFields(Type type)
		{
			List<Type> chain = new List<Type>();
			for (Type t = type; t != null && !s_StopTypes.Contains(t); t = t.BaseType)
			{
				chain.Add(t);
			}
			chain.Reverse();
			List<FieldInfo> fields = new List<FieldInfo>();
			foreach (Type t in chain)
			{
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (IsSerializedField(f)) fields.Add(f);
				}
			}
			return fields;
		}

		private static void CopyFields(object src, object dst, Dictionary<Object, Object> map, int depth)
		{
			foreach (FieldInfo f in SerializedFields(src.GetType()))
			{
				f.SetValue(dst, CopyValue(f.GetValue(src), map, depth));
			}
		}

		private static object CopyValue(object value, Dictionary<Object, Object> map, int depth)
		{
			if (value == null) return null;
			if (value is Object obj)
			{
				return map.TryGetValue(obj, out Object mapped) ? mapped : obj;
			}
			Type t = value.GetType();
			if (t.IsPrimitive || t.IsEnum || value is string) return value;
			if (IsEngineStruct(t)) return value;
			if (depth > 10) return null;
			if (value is Array array)
			{
				Array copy = Array.CreateInstance(t.GetElementType(), array.Length);
				for (int i = 0; i < array.Length; i++)
				{
					copy.SetValue(CopyValue(array.GetValue(i), map, depth + 1), i);
				}
				return copy;
			}
			if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
			{
				IList list = (IList)Activator.CreateInstance(t);
				foreach (object item in (IList)value)
				{
					list.Add(CopyValue(item, map, depth + 1));
				}
				return list;
			}
			if (!IsSerializableType(t)) return value;
			object instance = CreateInstanceOf(t);
			CopyFields(value, instance, map, depth + 1);
			return instance;
		}

		internal static object CreateInstanceOf(Type t)
		{
			if (t.IsValueType || t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null)
			{
				return Activator.CreateInstance(t, true);
			}
			return System.Runtime.CompilerServices.RuntimeHelpers.GetUninitializedObject(t);
		}
	}
}

namespace UnityEngine
{
	public enum Space
	{
		Self = 1
	}

	public class Transform : Component, IEnumerable
	{
		[NonSerialized] internal Vector3 m_LocalPosition;
		[NonSerialized] internal Quaternion m_LocalRotation = Quaternion.identity;
		[NonSerialized] internal Vector3 m_LocalScale = Vector3.one;
		[NonSerialized] internal Transform m_Parent;
		[NonSerialized] internal readonly List<Transform> m_Children = new List<Transform>();

		internal virtual Vector3 GetLocalPosition() { return m_LocalPosition; }
		internal virtual void SetLocalPosition(Vector3 value) { m_LocalPosition = value; }

		public Vector3 localPosition { get { return GetLocalPosition(); } set { SetLocalPosition(value); } }
		public Quaternion localRotation { get { return m_LocalRotation; } set { m_LocalRotation = value.normalized; } }
		public Vector3 localScale { get { return m_LocalScale; } set { m_LocalScale = value; } }

		public Vector3 position
		{
			get { return (object)m_Parent == null ? GetLocalPosition() : m_Parent.TransformPoint(GetLocalPosition()); }
			set { SetLocalPosition((object)m_Parent == null ? value : m_Parent.InverseTransformPoint(value)); }
		}

		public Quaternion rotation
		{
			get { return (object)m_Parent == null ? m_LocalRotation : m_Parent.rotation * m_LocalRotation; }
			set
			{
				Quaternion q = (object)m_Parent == null ? value : Quaternion.Inverse(m_Parent.rotation) * value;
				m_LocalRotation = q.normalized;
			}
		}

		public Vector3 eulerAngles { get { return rotation.eulerAngles; } set { rotation = Quaternion.Euler(value); } }
		public Vector3 localEulerAngles { get { return m_LocalRotation.eulerAngles; } set { m_LocalRotation = Quaternion.Euler(value); } }

		// Product of the scales up the hierarchy (rotation skew is ignored).
		public Vector3 lossyScale
		{
			get { return (object)m_Parent == null ? m_LocalScale : Vector3.Scale(m_Parent.lossyScale, m_LocalScale); }
		}

		public Vector3 up { get { return rotation * Vector3.up; } set { rotation = Quaternion.FromToRotation(Vector3.up, value); } }

		public Vector3 TransformPoint(Vector3 point)
		{
			Vector3 local = GetLocalPosition() + m_LocalRotation * Vector3.Scale(m_LocalScale, point);
			return (object)m_Parent == null ? local : m_Parent.TransformPoint(local);
		}

		public Vector3 InverseTransformPoint(Vector3 point)
		{
			Vector3 inParent = (object)m_Parent == null ? point : m_Parent.InverseTransformPoint(point);
			Vector3 v = Quaternion.Inverse(m_LocalRotation) * (inParent - GetLocalPosition());
			return new Vector3(SafeDivide(v.x, m_LocalScale.x), SafeDivide(v.y, m_LocalScale.y), SafeDivide(v.z, m_LocalScale.z));
		}

		private static float SafeDivide(float a, float b) { return b == 0f ? 0f : a / b; }

		public void Rotate(Vector3 eulers, Space relativeTo = Space.Self)
		{
			Quaternion q = Quaternion.Euler(eulers);
			if (relativeTo == Space.Self) localRotation = m_LocalRotation * q;
			else rotation = q * rotation;
		}

		public Transform parent
		{
			get { return m_Parent; }
			set { SetParent(value, true); }
		}

		public void SetParent(Transform parent) { SetParent(parent, true); }

		// Reparents (appended as the last child); with worldPositionStays the world placement is kept.
		// Moving under an inactive parent, or out of one, sends OnDisable/OnEnable.
		public void SetParent(Transform parent, bool worldPositionStays)
		{
			if ((object)parent != null && parent.m_Destroyed) parent = null;
			if ((object)parent == (object)m_Parent) return;
			for (Transform p = parent; (object)p != null; p = p.m_Parent)
			{
				if ((object)p == this)
				{
					Debug.LogError("Cannot make a transform a child of itself or of its own descendant.");
					return;
				}
			}
			bool wasActive = m_GameObject.activeInHierarchy;
			Vector3 worldPosition = position;
			Quaternion worldRotation = rotation;
			Vector3 worldScale = lossyScale;
			AttachTo(parent);
			if (worldPositionStays)
			{
				position = worldPosition;
				rotation = worldRotation;
				if ((object)parent == null)
				{
					m_LocalScale = worldScale;
				}
				else
				{
					Vector3 ps = parent.lossyScale;
					m_LocalScale = new Vector3(SafeDivide(worldScale.x, ps.x), SafeDivide(worldScale.y, ps.y), SafeDivide(worldScale.z, ps.z));
				}
			}
			bool nowActive = m_GameObject.activeInHierarchy;
			if (wasActive != nowActive) Engine.PropagateActivation(m_GameObject, nowActive);
		}

		// Moves this transform under parent keeping its local values (a RectTransform keeps its
		// anchored position), with no messages.
		internal void AttachTo(Transform parent)
		{
			if ((object)m_Parent != null) m_Parent.m_Children.Remove(this);
			m_Parent = parent;
			if ((object)parent != null) parent.m_Children.Add(this);
		}

		public int childCount { get { return m_Children.Count; } }

		public Transform GetChild(int index)
		{
			if (index < 0 || index >= m_Children.Count) throw new UnityException("Transform child out of bounds");
			return m_Children[index];
		}

		// Searches the children (active or not) by name; "a/b" walks a path.
		public Transform Find(string n)
		{
			if (n == null) return null;
			Transform current = this;
			foreach (string part in n.Split('/'))
			{
				if (part.Length == 0) continue;
				Transform next = null;
				foreach (Transform child in current.m_Children)
				{
					if (child.m_GameObject.name == part)
					{
						next = child;
						break;
					}
				}
				if ((object)next == null) return null;
				current = next;
			}
			return current;
		}

		public IEnumerator GetEnumerator() { return m_Children.ToArray().GetEnumerator(); }

		internal void CollectInChildren<T>(List<T> into, bool includeInactive)
		{
			if (!includeInactive && !m_GameObject.activeInHierarchy) return;
			foreach (Component c in m_GameObject.m_Components)
			{
				if (c is T t && !c.m_Destroyed) into.Add(t);
			}
			foreach (Transform child in m_Children)
			{
				child.CollectInChildren(into, includeInactive);
			}
		}
	}

	// UI placement: the anchored position is kept relative to the anchor point inside the parent's
	// rect, so localPosition.xy = parentRect.min + parentRect.size * lerp(anchorMin, anchorMax, pivot)
	// + anchoredPosition. With the default centred anchors and pivots, anchoredPosition equals
	// localPosition.xy. One world unit is one screen pixel for UI objects (see RectTransformUtility).
	public sealed class RectTransform : Transform
	{
		[NonSerialized] private Vector2 m_AnchoredPosition;
		[NonSerialized] private Vector2 m_AnchorMin = new Vector2(0.5f, 0.5f);
		[NonSerialized] private Vector2 m_AnchorMax = new Vector2(0.5f, 0.5f);
		[NonSerialized] private Vector2 m_Pivot = new Vector2(0.5f, 0.5f);
		[NonSerialized] private Vector2 m_SizeDelta = new Vector2(100f, 100f);

		internal void CopyRectFrom(RectTransform other)
		{
			m_AnchoredPosition = other.m_AnchoredPosition;
			m_AnchorMin = other.m_AnchorMin;
			m_AnchorMax = other.m_AnchorMax;
			m_Pivot = other.m_Pivot;
			m_SizeDelta = other.m_SizeDelta;
			m_LocalPosition = other.m_LocalPosition;
		}

		private Vector2 AnchorReference()
		{
			if (!(m_Parent is RectTransform parentRect)) return Vector2.zero;
			Rect pr = parentRect.rect;
			float fx = m_AnchorMin.x + (m_AnchorMax.x - m_AnchorMin.x) * m_Pivot.x;
			float fy = m_AnchorMin.y + (m_AnchorMax.y - m_AnchorMin.y) * m_Pivot.y;
			return new Vector2(pr.x + pr.width * fx, pr.y + pr.height * fy);
		}

		internal override Vector3 GetLocalPosition()
		{
			Vector2 reference = AnchorReference();
			return new Vector3(m_AnchoredPosition.x + reference.x, m_AnchoredPosition.y + reference.y, m_LocalPosition.z);
		}

		internal override void SetLocalPosition(Vector3 value)
		{
			Vector2 reference = AnchorReference();
			m_AnchoredPosition = new Vector2(value.x - reference.x, value.y - reference.y);
			m_LocalPosition = value;
		}

		public Vector2 anchoredPosition { get { return m_AnchoredPosition; } set { m_AnchoredPosition = value; } }

		public Vector2 sizeDelta { get { return m_SizeDelta; } set { m_SizeDelta = value; } }

		// The rect in this transform's own space (the pivot is the origin).
		public Rect rect
		{
			get
			{
				Vector2 parentSize = m_Parent is RectTransform parentRect ? parentRect.rect.size : Vector2.zero;
				Vector2 size = m_SizeDelta + Vector2.Scale(parentSize, m_AnchorMax - m_AnchorMin);
				return new Rect(-m_Pivot.x * size.x, -m_Pivot.y * size.y, size.x, size.y);
			}
		}
	}

	public class UnityException : Exception
	{
		public UnityException(string message) : base(message) { }
	}
}

namespace UnityEngine
{
	// Marks a non-public field as serialized (copied by Instantiate, written by JsonUtility).
	[AttributeUsage(AttributeTargets.Field)]
	public sealed class SerializeField : Attribute
	{
	}

	[AttributeUsage(AttributeTargets.Field)]
	public sealed class HideInInspector : Attribute
	{
	}

	public abstract class PropertyAttribute : Attribute
	{
	}

	[AttributeUsage(AttributeTargets.Field, AllowMultiple = true)]
	public class HeaderAttribute : PropertyAttribute
	{
		public readonly string header;

		public HeaderAttribute(string header) { this.header = header; }
	}

	[AttributeUsage(AttributeTargets.Class)]
	public sealed class CreateAssetMenuAttribute : Attribute
	{
		public string menuName { get; set; }
	}

	[AttributeUsage(AttributeTargets.Class)]
	public sealed class ExecuteInEditMode : Attribute
	{
	}

	// AddComponent adds the listed components first when the object lacks them.
	[AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
	public sealed class RequireComponent : Attribute
	{
		public Type m_Type0;
		public Type m_Type1;
		public Type m_Type2;

		public RequireComponent(Type requiredComponent) { m_Type0 = requiredComponent; }

		internal Type[] Types() { return new[] { m_Type0, m_Type1, m_Type2 }; }
	}
}
