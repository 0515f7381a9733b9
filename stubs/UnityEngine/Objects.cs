// Stand-in for the Unity engine (not the engine): the object model. Objects of a scene, prefabs
// (objects kept out of the scene, cloned by Instantiate), components and the transform tree.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
	[AttributeUsage(AttributeTargets.Field)] public sealed class HideInInspector : Attribute { }
	[AttributeUsage(AttributeTargets.Field)] public sealed class SerializeField : Attribute { }
	[AttributeUsage(AttributeTargets.Method)] public sealed class RPC : Attribute { }

	public enum Space { World, Self }

	public class Object
	{
		string _name;
		[NonSerialized] internal bool destroyed;

		public virtual string name { get { return _name; } set { _name = value; } }

		// As in the engine, a destroyed object compares equal to null.
		static bool IsNull(Object o) => ReferenceEquals(o, null) || o.destroyed;
		public static implicit operator bool(Object o) => !IsNull(o);
		public static bool operator ==(Object a, Object b)
		{
			bool an = IsNull(a), bn = IsNull(b);
			return an || bn ? an && bn : ReferenceEquals(a, b);
		}
		public static bool operator !=(Object a, Object b) => !(a == b);
		public override bool Equals(object o) => o is Object other ? this == other : o == null && IsNull(this);
		public override int GetHashCode() => RuntimeHelpers.GetHashCode(this);
		/// <summary>
		/// Returns the bare name, whereas Unity appends the type in parentheses, as in "Cube
		/// (UnityEngine.GameObject)".
		/// </summary>
		public override string ToString() => name;

		public static Object Instantiate(Object original) => Engine.Clone(original, null, null);
		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) => Engine.Clone(original, position, rotation);
		public static void Destroy(Object obj) => Engine.Destroy(obj);

		public static T FindObjectOfType<T>() where T : Component
		{
			foreach (T found in FindObjectsOfType<T>()) return found;
			return null;
		}

		/// <summary>
		/// Gives a List here, while Unity's FindObjectsOfType returns an array.
		/// </summary>
		public static List<T> FindObjectsOfType<T>() where T : Component
		{
			List<T> found = new List<T>();
			foreach (GameObject go in Engine.objects)
				if (go.activeInHierarchy)
					foreach (Component c in go.components)
						if (c is T t) found.Add(t);
			return found;
		}
	}

	public sealed class GameObject : Object
	{
		internal readonly List<Component> components = new List<Component>();
		internal bool isPrefab;
		bool _active = true;

		internal void SetActiveSilently(bool value) { _active = value; }

		public GameObject() : this("New Game Object") { }

		public GameObject(string name) : this(name, false) { }

		internal GameObject(string name, bool prefab)
		{
			this.name = name;
			isPrefab = prefab;
			Transform t = new Transform();
			t.gameObject = this;
			components.Add(t);
			if (!prefab) Engine.objects.Add(this);
		}

		public Transform transform => (Transform)components[0];
		public bool activeSelf => _active;
		public bool activeInHierarchy => _active && !destroyed && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

		public void SetActive(bool value)
		{
			bool was = activeInHierarchy;
			_active = value;
			if (!was && activeInHierarchy) Engine.AwakeHierarchy(this);
		}

		public Rigidbody rigidbody => GetComponent<Rigidbody>();
		public Renderer renderer => GetComponent<Renderer>();
		public Collider collider => GetComponent<Collider>();
		public NetworkView networkView => GetComponent<NetworkView>();

		public T GetComponent<T>() where T : Component
		{
			foreach (Component c in components)
				if (c is T t && !c.destroyed) return t;
			return null;
		}

		public T GetComponentInChildren<T>() where T : Component
		{
			List<T> all = ComponentsInChildren<T>(false);
			return all.Count > 0 ? all[0] : null;
		}

		public T[] GetComponentsInChildren<T>() where T : Component => ComponentsInChildren<T>(false).ToArray();

		internal List<T> ComponentsInChildren<T>(bool includeInactive) where T : Component
		{
			List<T> found = new List<T>();
			Collect(this, includeInactive, found);
			return found;
		}

		static void Collect<T>(GameObject go, bool includeInactive, List<T> found) where T : Component
		{
			if (!includeInactive && !go.activeInHierarchy) return;
			foreach (Component c in go.components)
				if (c is T t && !c.destroyed) found.Add(t);
			foreach (Transform child in go.transform.children)
				Collect(child.gameObject, includeInactive, found);
		}

		public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

		public Component AddComponent(Type type)
		{
			Component c = (Component)Activator.CreateInstance(type, true);
			c.gameObject = this;
			components.Add(c);
			if (!isPrefab) Engine.Track(c);
			if (c is MonoBehaviour mb) Engine.Added(mb);
			return c;
		}
	}

	public class Component : Object
	{
		[NonSerialized] GameObject _gameObject;
		public GameObject gameObject { get { return _gameObject; } internal set { _gameObject = value; } }
		public Transform transform => gameObject.transform;
		public override string name { get { return gameObject.name; } set { gameObject.name = value; } }
		public Rigidbody rigidbody => gameObject.rigidbody;
		public Renderer renderer => gameObject.renderer;
		public Collider collider => gameObject.collider;
		public NetworkView networkView => gameObject.networkView;
		public T GetComponent<T>() where T : Component => gameObject.GetComponent<T>();
		public T GetComponentInChildren<T>() where T : Component => gameObject.GetComponentInChildren<T>();
		public T[] GetComponentsInChildren<T>() where T : Component => gameObject.GetComponentsInChildren<T>();
	}

	public class Behaviour : Component
	{
		/// <summary>
		/// A plain field in this stub, so setting it runs no callbacks. In Unity, enabled is a
		/// property whose change calls OnEnable or OnDisable.
		/// </summary>
		public bool enabled = true;
	}

	public class MonoBehaviour : Behaviour
	{
		[NonSerialized] internal bool awoken, started;
		[NonSerialized] internal Engine.Callbacks callbacks;

		public Coroutine StartCoroutine(IEnumerator routine) => Engine.StartCoroutine(this, routine, null);

		public Coroutine StartCoroutine(string methodName)
		{
			System.Reflection.MethodInfo method = Engine.FindMethod(GetType(), methodName);
			return Engine.StartCoroutine(this, (IEnumerator)method.Invoke(this, null), methodName);
		}

		public void StopCoroutine(string methodName) => Engine.StopCoroutines(this, methodName);
		public void StopAllCoroutines() => Engine.StopCoroutines(this, null);
		public static void print(object message) => Debug.Log(message);
	}

	public class YieldInstruction { }

	public sealed class Coroutine : YieldInstruction
	{
		internal MonoBehaviour owner;
		internal IEnumerator routine;
		internal string methodName;
		internal bool done;
		internal float resumeAt;
		internal int lastStep;
		internal Coroutine waitFor;
	}

	public sealed class WaitForSeconds : YieldInstruction
	{
		internal readonly float seconds;
		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}

	public class Transform : Component, IEnumerable
	{
		[NonSerialized] Transform _parent;
		[NonSerialized] internal readonly List<Transform> children = new List<Transform>();
		public Vector3 localPosition;
		public Quaternion localRotation = Quaternion.identity;

		internal void SetParentSilently(Transform value)
		{
			_parent = value;
			value.children.Add(this);
		}

		public Transform parent
		{
			get { return _parent; }
			set
			{
				// The world pose stays as it was, as in the engine.
				Vector3 p = position;
				Quaternion r = rotation;
				if (_parent != null) _parent.children.Remove(this);
				_parent = value;
				if (value != null)
				{
					value.children.Add(this);
					if (value.gameObject.isPrefab && !gameObject.isPrefab) Engine.MakePrefab(gameObject);
				}
				position = p;
				rotation = r;
			}
		}

		public Vector3 position
		{
			get { return _parent == null ? localPosition : _parent.position + _parent.rotation * localPosition; }
			set { localPosition = _parent == null ? value : Quaternion.Inverse(_parent.rotation) * (value - _parent.position); }
		}

		public Quaternion rotation
		{
			get { return _parent == null ? localRotation : _parent.rotation * localRotation; }
			set { localRotation = _parent == null ? value : Quaternion.Inverse(_parent.rotation) * value; }
		}

		public Vector3 eulerAngles { get { return rotation.eulerAngles; } set { rotation = Quaternion.Euler(value); } }
		public Vector3 forward => rotation * Vector3.forward;
		public Vector3 right => rotation * Vector3.right;
		public Vector3 up => rotation * Vector3.up;
		public int childCount => children.Count;
		public Transform GetChild(int index) => children[index];

		/// <summary>
		/// Matches only a direct child with exactly this name, while Unity's Find and FindChild
		/// also take a slash-separated path such as "Arm/Hand".
		/// </summary>
		public Transform FindChild(string name)
		{
			foreach (Transform child in children)
				if (child.name == name) return child;
			return null;
		}

		public void Rotate(Vector3 axis, float angle, Space relativeTo)
		{
			if (relativeTo == Space.Self) localRotation = localRotation * Quaternion.AngleAxis(angle, axis);
			else rotation = Quaternion.AngleAxis(angle, axis) * rotation;
		}

		public void LookAt(Transform target) => LookAt(target.position);
		public void LookAt(Vector3 point) { rotation = Quaternion.LookRotation(point - position, Vector3.up); }
		public IEnumerator GetEnumerator() => new List<Transform>(children).GetEnumerator();
	}
}
