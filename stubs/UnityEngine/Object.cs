// Stand-in for the Unity engine's objects and components: only what the game's scripts call.
using System.Collections.Generic;

namespace UnityEngine
{
	public class Object
	{
		public string name;
		internal bool destroyed;

		internal virtual bool IsDestroyed { get { return destroyed; } }

		// A destroyed or missing object tests false, as in Unity.
		public static implicit operator bool (Object o)
		{
			return o != null && !o.IsDestroyed;
		}

		/// <summary>
		/// Takes effect at once in this stub, unlike Unity, which leaves the object in place until
		/// after the current update loop.
		/// </summary>
		public static void Destroy (Object o)
		{
			GameObject gameObject = o as GameObject;
			if (gameObject != null)
				Engine.Destroy (gameObject);
			else
				o.destroyed = true;
		}
	}

	public class GameObject : Object
	{
		public string tag = "Untagged";
		public bool activeSelf { get; private set; }
		public Transform transform { get; private set; }
		internal readonly List<Component> components = new List<Component> ();

		public GameObject (string name)
		{
			this.name = name;
			activeSelf = true;
			transform = AddComponent<Transform> ();
			Engine.objects.Add (this);
		}

		public GameObject gameObject { get { return this; } }
		public bool activeInHierarchy { get { return activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); } }
		public GUIText guiText { get { return GetComponent<GUIText> (); } }
		public GUITexture guiTexture { get { return GetComponent<GUITexture> (); } }
		public Rigidbody rigidbody { get { return GetComponent<Rigidbody> (); } }

		/// <summary>
		/// No Awake is called in this stub, only OnEnable, unlike Unity, which calls Awake when the
		/// component is added, before OnEnable.
		/// </summary>
		public T AddComponent<T> () where T : Component, new()
		{
			T component = new T ();
			component.gameObject = this;
			components.Add (component);
			if (transform != null && activeInHierarchy)
				Engine.Send (component, "OnEnable");
			return component;
		}

		public T GetComponent<T> () where T : Component
		{
			foreach (Component component in components) {
				T found = component as T;
				if (found)
					return found;
			}
			return null;
		}

		public void SetActive (bool value)
		{
			bool wasActive = activeInHierarchy;
			activeSelf = value;
			if (wasActive != activeInHierarchy)
				Engine.Broadcast (this, value ? "OnEnable" : "OnDisable");
		}

		public static GameObject Find (string name)
		{
			return Engine.objects.Find (o => o.name == name && o.activeInHierarchy);
		}

		public static GameObject[] FindGameObjectsWithTag (string tag)
		{
			return Engine.objects.FindAll (o => o.tag == tag && o.activeInHierarchy).ToArray ();
		}
	}

	public class Component : Object
	{
		public GameObject gameObject { get; internal set; }
		internal override bool IsDestroyed { get { return destroyed || gameObject.destroyed; } }
		public Transform transform { get { return gameObject.transform; } }
		public string tag { get { return gameObject.tag; } }
		public GUIText guiText { get { return gameObject.guiText; } }
		public GUITexture guiTexture { get { return gameObject.guiTexture; } }
		public Rigidbody rigidbody { get { return gameObject.rigidbody; } }
		public AudioSource audio { get { return GetComponent<AudioSource> (); } }

		public T GetComponent<T> () where T : Component
		{
			return gameObject.GetComponent<T> ();
		}
	}

	public class MonoBehaviour : Component
	{
		internal bool started;
	}

	public class Transform : Component
	{
		Transform parentTransform;
		internal readonly List<Transform> children = new List<Transform> ();
		public Vector3 localPosition;
		public Quaternion localRotation = Quaternion.identity;

		public Transform parent {
			get { return parentTransform; }
			// Keeps localPosition as it is, so the world position follows the new parent, unlike
			// Unity's parent setter, which keeps the world position.
			set {
				if (parentTransform != null)
					parentTransform.children.Remove (this);
				parentTransform = value;
				if (value != null)
					value.children.Add (this);
			}
		}

		public Vector3 position {
			get { return parent == null ? localPosition : parent.position + parent.rotation * localPosition; }
		}

		public Quaternion rotation {
			get { return parent == null ? localRotation : parent.rotation * localRotation; }
			set { localRotation = parent == null ? value : Quaternion.Inverse (parent.rotation) * value; }
		}

		public Vector3 localEulerAngles {
			get { return localRotation.eulerAngles; }
			set { localRotation = Quaternion.Euler (value.x, value.y, value.z); }
		}

		public Vector3 forward { get { return rotation * Vector3.forward; } }

		public Transform GetChild (int index)
		{
			return children [index];
		}

		/// <summary>
		/// Searches inactive children too, unlike Unity's GetComponentInChildren, which by default
		/// looks only at active objects.
		/// </summary>
		public T GetComponentInChildren<T> () where T : Component
		{
			T found = GetComponent<T> ();
			for (int i = 0; !found && i < children.Count; i++)
				found = children [i].GetComponentInChildren<T> ();
			return found;
		}
	}
}
