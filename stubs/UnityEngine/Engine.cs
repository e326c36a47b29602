// The engine's own side of the stand-in, for a host and the tests: scenes, frames, input and
// messages. Nothing is rendered and no physics runs; the host reports what physics would.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public static class Engine
	{
		// Unscaled seconds in one frame.
		public const float step = 0.02f;
		public static readonly List<KeyValuePair<string, Action>> scenes = new List<KeyValuePair<string, Action>> ();
		public static readonly List<GameObject> objects = new List<GameObject> ();
		static readonly Dictionary<string, MethodInfo> methods = new Dictionary<string, MethodInfo> ();
		static int pendingLevel = -1;
		static bool inFrame;

		// What the host feeds in for the next frame; released keys by name, such as "escape".
		public static Touch[] touches = new Touch[0];
		public static readonly List<string> keysUp = new List<string> ();
		public static readonly Dictionary<string, float> axes = new Dictionary<string, float> ();
		public static bool quit;

		// Scenes are numbered in the order they are added, as in the build settings.
		public static void AddScene (string name, Action build)
		{
			scenes.Add (new KeyValuePair<string, Action> (name, build));
		}

		// Start once for each behaviour on an active object, then Update, then LateUpdate; then scaled
		// time advances, and a level loaded during the frame replaces the scene.
		public static void Frame ()
		{
			inFrame = true;
			SendToAll ("Start");
			SendToAll ("Update");
			SendToAll ("LateUpdate");
			Time.deltaTime = step * Time.timeScale;
			Time.timeSinceLevelLoad += Time.deltaTime;
			keysUp.Clear ();
			inFrame = false;
			if (pendingLevel >= 0)
				Load (pendingLevel);
		}

		// To every behaviour on an active object that has started, or, for "Start", that has not.
		public static void SendToAll (string message, params object[] args)
		{
			foreach (GameObject o in objects.ToArray ())
				foreach (Component component in o.components.ToArray ()) {
					MonoBehaviour behaviour = component as MonoBehaviour;
					if (!behaviour || !o.activeInHierarchy || behaviour.started != (message != "Start"))
						continue;
					behaviour.started = true;
					Send (behaviour, message, args);
				}
		}

		// To each behaviour on the object, as Unity sends a message: by name, to private methods too.
		public static void Message (GameObject o, string message, params object[] args)
		{
			foreach (Component component in o.components.ToArray ())
				Send (component, message, args);
		}

		internal static void Send (Component component, string message, params object[] args)
		{
			if (!(component is MonoBehaviour))
				return;
			string key = component.GetType ().FullName + "." + message;
			MethodInfo method;
			if (!methods.TryGetValue (key, out method))
				methods [key] = method = component.GetType ().GetMethod (message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
			if (method != null)
				method.Invoke (component, method.GetParameters ().Length == 0 ? null : args);
		}

		internal static void Broadcast (GameObject o, string message)
		{
			Message (o, message);
			foreach (Transform child in o.transform.children.ToArray ())
				if (child.gameObject.activeSelf)
					Broadcast (child.gameObject, message);
		}

		internal static void Destroy (GameObject o)
		{
			if (o.activeInHierarchy)
				Broadcast (o, "OnDisable");
			o.transform.parent = null;
			Remove (o);
		}

		static void Remove (GameObject o)
		{
			o.destroyed = true;
			objects.Remove (o);
			foreach (Transform child in o.transform.children)
				Remove (child.gameObject);
		}

		// Outside a frame at once, else when the frame ends.
		internal static void Load (int index)
		{
			pendingLevel = inFrame ? index : -1;
			if (inFrame)
				return;
			foreach (GameObject o in objects.ToArray ())
				if (!o.destroyed && o.transform.parent == null)
					Destroy (o);
			Application.loadedLevel = index;
			Application.loadedLevelName = scenes [index].Key;
			Time.timeSinceLevelLoad = 0;
			scenes [index].Value ();
		}
	}
}
