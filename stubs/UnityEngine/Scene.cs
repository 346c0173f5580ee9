// Stand-in for the Unity engine: objects, the scene's GameObjects with their components and
// transforms, behaviours and the camera. A destroyed object compares equal to null, as in the
// engine.
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;

[assembly: InternalsVisibleTo("UnityPlayer")]

namespace UnityEngine
{
	public class Object
	{
		public string name;
		internal bool destroyed;

		public static void Destroy(Object obj)
		{
			// Marks the object destroyed at once, whereas Unity destroys it after the current
			// Update loop and calls a script's OnDestroy, which this stub never calls.
			if ((object)obj != null && !obj.destroyed)
				obj.OnDestroyed();
		}

		internal virtual void OnDestroyed() { destroyed = true; }

		/// <summary>Copies GameObjects with their components and children, and any other object field by field.</summary>
		public static Object Instantiate(Object original)
		{
			return original.Copy();
		}

		internal virtual Object Copy()
		{
			Object o = (Object)MemberwiseClone();
			o.destroyed = false;
			return o;
		}

		static bool IsNull(Object o) { return (object)o == null || o.destroyed; }

		public static bool operator ==(Object a, Object b)
		{
			if (IsNull(a) || IsNull(b)) return IsNull(a) && IsNull(b);
			return ReferenceEquals(a, b);
		}
		public static bool operator !=(Object a, Object b) { return !(a == b); }
		public override bool Equals(object o) { return ReferenceEquals(this, o); }
		public override int GetHashCode() { return RuntimeHelpers.GetHashCode(this); }
		public override string ToString() { return name; }
	}

	public class GameObject : Object
	{
		/// <summary>The live GameObjects of the scene, in the order they were made.</summary>
		internal static List<GameObject> all = new List<GameObject>();

		List<Component> components = new List<Component>();
		bool active = true;
		public Transform transform;

		public GameObject() : this("New Game Object") { }
		public GameObject(string name) : this(name, true) { }

		/// <summary>inScene false makes a template, as a loaded prefab is, that is not in the scene.</summary>
		internal GameObject(string name, bool inScene)
		{
			this.name = name;
			transform = AddComponent<Transform>();
			if (inScene) all.Add(this);
		}

		public T AddComponent<T>() where T : Component, new()
		{
			T c = new T();
			Attach(c);
			MonoBehaviour b = c as MonoBehaviour;
			if (b != null) b.Call("Awake");
			return c;
		}

		void Attach(Component c)
		{
			c.gameObject = this;
			c.name = name;
			components.Add(c);
		}

		public T GetComponent<T>() where T : Component
		{
			foreach (Component c in components)
				if (c is T) return (T)c;
			return null;
		}

		public Component GetComponent(string type)
		{
			foreach (Component c in components)
				for (System.Type t = c.GetType(); t != null; t = t.BaseType)
					if (t.Name == type) return c;
			return null;
		}

		internal List<Component> Components { get { return components; } }

		public Renderer renderer { get { return GetComponent<Renderer>(); } }
		public Animation animation { get { return GetComponent<Animation>(); } }

		public void SetActive(bool value) { active = value; }
		public bool activeSelf { get { return active; } }
		internal bool activeInHierarchy
		{
			get { return active && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); }
		}

		public static GameObject Find(string name)
		{
			foreach (GameObject g in all)
				if (g.name == name && g.activeInHierarchy) return g;
			return null;
		}

		internal override void OnDestroyed()
		{
			base.OnDestroyed();
			foreach (Transform child in transform.children.ToArray())
				Destroy(child.gameObject);
			foreach (Component c in components)
				c.destroyed = true;
			transform.parent = null;
			all.Remove(this);
		}

		internal override Object Copy()
		{
			// The copy keeps the original's name and its scripts get no Awake call, whereas Unity
			// names the copy with a (Clone) suffix and runs Awake on it.
			GameObject g = new GameObject(name);
			g.active = active;
			foreach (Component c in components)
			{
				if (c is Transform) continue;
				Component cc = (Component)c.Copy();
				g.Attach(cc);
			}
			g.transform.localPosition = transform.localPosition;
			g.transform.localRotation = transform.localRotation;
			g.transform.localScale = transform.localScale;
			foreach (Transform child in transform.children)
				((GameObject)child.gameObject.Copy()).transform.parent = g.transform;
			return g;
		}
	}

	public class Component : Object
	{
		public GameObject gameObject;

		public Transform transform { get { return gameObject.transform; } }
		public Renderer renderer { get { return gameObject.renderer; } }
	}

	public class Transform : Component
	{
		Transform _parent;
		internal List<Transform> children = new List<Transform>();

		public Vector3 localPosition = Vector3.zero;
		public Quaternion localRotation = Quaternion.identity;
		public Vector3 localScale = Vector3.one;

		/// <summary>Setting the parent keeps the local position, rotation and scale.</summary>
		public Transform parent
		{
			get { return _parent; }
			// Unity's parent setter changes the local values so that the world position, rotation
			// and scale stay as they were; this one leaves them unchanged.
			set
			{
				if (_parent != null) _parent.children.Remove(this);
				_parent = value;
				if (value != null) value.children.Add(this);
			}
		}

		public Vector3 position
		{
			get { return _parent == null ? localPosition : _parent.TransformPoint(localPosition); }
			set { localPosition = _parent == null ? value : _parent.InverseTransformPoint(value); }
		}

		public Quaternion rotation
		{
			get { return _parent == null ? localRotation : _parent.rotation * localRotation; }
			set { localRotation = _parent == null ? value : Quaternion.Inverse(_parent.rotation) * value; }
		}

		public Vector3 localEulerAngles
		{
			set { localRotation = Quaternion.Euler(value.x, value.y, value.z); }
		}

		internal Vector3 forward { get { return rotation * new Vector3(0, 0, 1); } }

		public Vector3 TransformPoint(Vector3 p)
		{
			Vector3 local = localPosition + localRotation * new Vector3(p.x * localScale.x, p.y * localScale.y, p.z * localScale.z);
			return _parent == null ? local : _parent.TransformPoint(local);
		}

		internal Vector3 InverseTransformPoint(Vector3 p)
		{
			Vector3 v = Quaternion.Inverse(localRotation) * ((_parent == null ? p : _parent.InverseTransformPoint(p)) - localPosition);
			return new Vector3(v.x / localScale.x, v.y / localScale.y, v.z / localScale.z);
		}

		public void LookAt(Vector3 worldPosition, Vector3 worldUp)
		{
			rotation = Quaternion.LookRotation(worldPosition - position, worldUp);
		}
	}

	/// <summary>A script: the player calls Start before its first Update, then Update, FixedUpdate and OnGUI each frame.</summary>
	public class MonoBehaviour : Component
	{
		internal bool started;

		/// <summary>Calls the script's own method of that name, public or not, if it has one.</summary>
		internal void Call(string method)
		{
			MethodInfo m = GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, System.Type.EmptyTypes, null);
			if (m != null) m.Invoke(this, null);
		}
	}

	public class Camera : Component
	{
		/// <summary>The first camera in the scene.</summary>
		public static Camera main
		{
			get
			{
				// Takes the first camera of any tag, whereas Unity returns the first enabled
				// camera tagged MainCamera.
				foreach (GameObject g in GameObject.all)
				{
					Camera c = g.GetComponent<Camera>();
					if (c != null) return c;
				}
				return null;
			}
		}

		/// <summary>
		/// Both do nothing here, while in Unity they make the camera's matrices follow its
		/// transform and settings again.
		/// </summary>
		public void ResetWorldToCameraMatrix() { }
		public void ResetProjectionMatrix() { }
	}
}
