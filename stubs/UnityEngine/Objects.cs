// Stand-in for Unity's object model: Object, GameObject, Component, MonoBehaviour, Transform, Renderer, Material, textures and TextMesh.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Object
	{
		public string name;
		internal bool destroyed;

		// Takes the object out at once: no more messages, Find no longer sees it, its coroutines stop.
		public static void Destroy(Object obj)
		{
			// Unity instead delays destruction until after the current frame's update loop.
			GameObject go = obj as GameObject;
			if (go != null) {
				go.Remove();
			} else if (obj is Component) {
				((Component)obj).gameObject.components.Remove((Component)obj);
				obj.destroyed = true;
			}
		}

		public static void DontDestroyOnLoad(Object target)
		{
			GameObject go = target as GameObject ?? ((Component)target).gameObject;
			go.kept = true;
		}
	}

	public class GameObject : Object
	{
		public string tag = "Untagged";
		public readonly Transform transform;
		internal readonly List<Component> components = new List<Component>();
		internal bool kept;
		bool active = true;

		public GameObject(string name)
		{
			this.name = name;
			transform = new Transform();
			transform.gameObject = this;
			components.Add(transform);
			Engine.objects.Add(this);
		}

		public GameObject gameObject { get { return this; } }
		public bool activeSelf { get { return active; } }

		public bool activeInHierarchy {
			get { return active && !destroyed && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); }
		}

		public void SetActive(bool value)
		{
			active = value;
		}

		public T GetComponent<T>() where T : class
		{
			foreach (Component c in components) {
				if (c is T) {
					return c as T;
				}
			}
			return null;
		}

		public T AddComponent<T>() where T : Component
		{
			return (T)AddComponent(typeof(T));
		}

		public Component AddComponent(Type type)
		{
			Component c = (Component)Activator.CreateInstance(type);
			c.gameObject = this;
			components.Add(c);
			return c;
		}

		public static GameObject Find(string name)
		{
			// Matches whole names only; Unity also treats a name containing slashes as a hierarchy
			// path.
			return Engine.objects.Find(go => go.name == name && go.activeInHierarchy);
		}

		public static GameObject[] FindGameObjectsWithTag(string tag)
		{
			return Engine.objects.FindAll(go => go.tag == tag && go.activeInHierarchy).ToArray();
		}

		internal void Remove()
		{
			foreach (Transform child in transform) {
				child.gameObject.Remove();
			}
			destroyed = true;
			transform.parent = null;
			Engine.objects.Remove(this);
		}

		internal IEnumerable<MonoBehaviour> Behaviours()
		{
			foreach (Component c in components.ToArray()) {
				if (c is MonoBehaviour && !c.destroyed && !destroyed) {
					yield return (MonoBehaviour)c;
				}
			}
		}
	}

	public class Component : Object
	{
		public GameObject gameObject;

		public Transform transform { get { return gameObject.transform; } }
		public Renderer renderer { get { return gameObject.GetComponent<Renderer>(); } }

		public T GetComponent<T>() where T : class
		{
			return gameObject.GetComponent<T>();
		}
	}

	public class Behaviour : Component
	{
	}

	public class MonoBehaviour : Behaviour
	{
		internal bool started;
		internal readonly List<Coroutine> coroutines = new List<Coroutine>();

		internal bool alive { get { return !destroyed && !gameObject.destroyed; } }

		// Runs the routine to its first yield; the frames resume it from there.
		public void StartCoroutine(IEnumerator routine)
		{
			Coroutine c = new Coroutine(routine);
			if (c.Step(this)) {
				coroutines.Add(c);
			}
		}

		public static void print(object message)
		{
			Debug.Log(message);
		}
	}

	public class Transform : Component, IEnumerable
	{
		public Vector3 position;
		Transform parentTransform;
		readonly List<Transform> children = new List<Transform>();

		public Transform parent {
			get { return parentTransform; }
			set {
				if (parentTransform != null) {
					parentTransform.children.Remove(this);
				}
				parentTransform = value;
				if (value != null) {
					value.children.Add(this);
				}
			}
		}

		public IEnumerator GetEnumerator()
		{
			return children.ToArray().GetEnumerator();
		}
	}

	public class Renderer : Component
	{
		public Material material = new Material();
	}

	public class Material
	{
		public Texture mainTexture;
		public Color color = new Color(1f, 1f, 1f);

		public void SetColor(string propertyName, Color c)
		{
			// Ignores the property name and always sets the main colour, unlike Unity, which sets
			// the named property.
			color = c;
		}
	}

	public class Texture : Object
	{
	}

	public class Texture2D : Texture
	{
		public byte[] bytes;

		public Texture2D(int width, int height)
		{
		}

		public bool LoadImage(byte[] data)
		{
			// Keeps the raw bytes and always returns true, where Unity decodes PNG or JPG data,
			// resizes the texture and returns false on bad data.
			bytes = data;
			return true;
		}
	}

	public class TextMesh : Component
	{
		public string text;
	}
}
