// Stand-in for the Unity engine's object model (plain, no rendering or physics): objects, the scene,
// game objects, components and behaviours, with the lifecycle that DESIGN.md describes.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public class Object
	{
		/// <summary>Every live object: scene objects, components and assets alike.</summary>
		internal static List<Object> all = new List<Object>();

		internal bool destroyed;

		public virtual string name { get; set; }

		public Object() { all.Add(this); }

		static bool Alive(Object o) => !ReferenceEquals(o, null) && !o.destroyed;

		public static implicit operator bool(Object o) => Alive(o);
		public static bool operator ==(Object a, Object b) => Alive(a) || Alive(b) ? ReferenceEquals(a, b) : true;
		public static bool operator !=(Object a, Object b) => !(a == b);
		public override bool Equals(object other) => other is Object o && this == o;
		public override int GetHashCode() => base.GetHashCode();

		/// <summary>A copy of this object; a game object is copied with its children and components.</summary>
		internal virtual Object Copy()
		{
			Object copy = (Object)MemberwiseClone();
			all.Add(copy);
			return copy;
		}

		public static T Instantiate<T>(T original) where T : Object
		{
			// For a component, Copy here is a shallow clone still pointing at the original's game
			// object and not in its component list, whereas Unity's Instantiate of a component
			// clones its whole game object.
			Object copy = original.Copy();
			copy.name = original.name + "(Clone)";
			return (T)copy;
		}

		public static void Destroy(Object obj)
		{
			// Destruction happens at once here, whereas Unity's Destroy defers it until after the
			// current Update loop.
			if (obj)
				obj.OnDestroyed();
		}

		internal virtual void OnDestroyed()
		{
			destroyed = true;
			all.Remove(this);
		}

		public static T FindObjectOfType<T>() where T : Object => FindObjectsOfType<T>().FirstOrDefault();

		/// <summary>Objects of the type in the scene, on active game objects.</summary>
		public static T[] FindObjectsOfType<T>() where T : Object => all.OfType<T>().Where(o =>
			o is GameObject go ? go.inScene && go.activeInHierarchy : o is Component c && c.gameObject.inScene && c.gameObject.activeInHierarchy).ToArray();
	}

	public sealed class GameObject : Object
	{
		internal readonly List<Component> components = new List<Component>();
		internal bool inScene;
		bool active = true;

		public string tag { get; set; } = "Untagged";
		public int layer { get; set; }
		public Transform transform { get; }
		public GameObject gameObject => this;

		public GameObject(string name) : this(name, true) { }

		internal GameObject(string name, bool inScene)
		{
			this.name = name;
			this.inScene = inScene;
			transform = new Transform();
			Attach(transform);
		}

		public bool activeSelf => active;
		public bool activeInHierarchy => active && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

		public void SetActive(bool value)
		{
			if (value == active) return;
			bool was = activeInHierarchy;
			active = value;
			if (was != activeInHierarchy)
				Engine.ActivationChanged(this, activeInHierarchy);
		}

		void Attach(Component c)
		{
			c.gameObject = this;
			components.Add(c);
		}

		public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

		public Component AddComponent(Type type)
		{
			Component c = (Component)Activator.CreateInstance(type, true);
			Attach(c);
			if (c is Behaviour b)
				Engine.Added(b);
			return c;
		}

		public T GetComponent<T>() => components.Where(c => !c.destroyed).OfType<T>().FirstOrDefault();

		public T GetComponentInChildren<T>() => GetComponentsInChildren<T>().FirstOrDefault();

		/// <summary>Components of this object and of its active descendants.</summary>
		public T[] GetComponentsInChildren<T>() => Hierarchy().Where(g => g == this || g.activeInHierarchy)
			.SelectMany(g => g.components.Where(c => !c.destroyed).OfType<T>()).ToArray();

		/// <summary>The descendant at the path of names, made where missing.</summary>
		internal GameObject Descendant(IEnumerable<string> names)
		{
			GameObject go = this;
			foreach (string name in names)
			{
				Transform child = go.transform.Find(name);
				if (child == null)
					(child = new GameObject(name, inScene).transform).SetParentLocal(go.transform);
				go = child.gameObject;
			}
			return go;
		}

		/// <summary>This object and all its descendants, depth first.</summary>
		internal IEnumerable<GameObject> Hierarchy() => new[] { this }.Concat(transform.children.SelectMany(t => t.gameObject.Hierarchy()));

		public void SendMessage(string methodName, object value)
		{
			// An object with no MonoBehaviour gets no call and no message here, while Unity's
			// SendMessage, by default requiring a receiver, logs an error when nothing receives
			// it.
			foreach (Component c in components.ToArray())
				if (c is MonoBehaviour b && !b.destroyed)
					Engine.Call(b, methodName, value);
		}

		/// <summary>
		/// An active object by name: a plain name at any depth, a name with '/' as a path from a root.
		/// </summary>
		public static GameObject Find(string name)
		{
			if (name.Contains('/'))
			{
				string[] parts = name.Split('/', 2);
				Transform t = Roots().Where(r => r.name == parts[0]).Select(r => r.transform.Find(parts[1])).FirstOrDefault(f => f != null);
				return t != null && t.gameObject.activeInHierarchy ? t.gameObject : null;
			}
			return Roots().SelectMany(r => r.Hierarchy()).FirstOrDefault(g => g.name == name && g.activeInHierarchy);
		}

		/// <summary>The scene's root objects, in the order they were made.</summary>
		internal static IEnumerable<GameObject> Roots() => all.OfType<GameObject>().Where(g => g.inScene && g.transform.parent == null).ToList();

		internal override Object Copy()
		{
			GameObject copy = new GameObject(name, true) { tag = tag, layer = layer, active = active };
			copy.transform.CopyPose(transform);
			foreach (Component c in components.Where(c => !c.destroyed && !(c is Transform)))
				copy.Attach((Component)c.Copy());
			foreach (Transform child in transform.children)
				((GameObject)child.gameObject.Copy()).transform.SetParentLocal(copy.transform);
			foreach (Behaviour b in copy.components.OfType<Behaviour>())
				Engine.Added(b);
			return copy;
		}

		internal override void OnDestroyed()
		{
			if (activeInHierarchy)
				Engine.ActivationChanged(this, false);
			active = false;
			foreach (Transform child in transform.children.ToArray())
				child.gameObject.OnDestroyed();
			foreach (Component c in components.ToArray())
				c.OnDestroyed();
			transform.SetParentLocal(null);
			base.OnDestroyed();
		}
	}

	public class Component : Object
	{
		public GameObject gameObject { get; internal set; }
		public Transform transform => gameObject.transform;

		public override string name { get => gameObject.name; set => gameObject.name = value; }

		public T GetComponent<T>() => gameObject.GetComponent<T>();

		internal override void OnDestroyed()
		{
			if (this is Behaviour b)
				Engine.Removed(b);
			base.OnDestroyed();
		}
	}

	public class Behaviour : Component
	{
		bool isEnabled = true;

		public bool enabled
		{
			get => isEnabled;
			set
			{
				if (value == isEnabled) return;
				isEnabled = value;
				if (gameObject.activeInHierarchy)
					Engine.Call(this, value ? "OnEnable" : "OnDisable", null);
			}
		}
	}

	public class MonoBehaviour : Behaviour
	{
		public Coroutine StartCoroutine(IEnumerator routine) => Engine.StartCoroutine(this, routine);
	}

	public sealed class Coroutine
	{
		internal MonoBehaviour owner;
		internal IEnumerator routine;
	}
}
