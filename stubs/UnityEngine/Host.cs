// A stand-in for the Unity engine: Unity's part, which the example and the tests play. It steps the
// frames, takes the input for the next frame, unloads the scene, and keeps what a player would see
// and hear, to be read back.
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.ExceptionServices;

namespace UnityEngine {
	public static class Host {
		/// <summary>
		/// Input for the next frame: the mouse stays as it is set; touches, keys and axes last a frame.
		/// </summary>
		public static Vector3 mousePosition;
		public static readonly bool[] mouseButtons = new bool[3];
		public static readonly List<Touch> touches = new List<Touch> ();
		public static readonly List<KeyCode> keysDown = new List<KeyCode> ();
		public static readonly Dictionary<string, float> axes = new Dictionary<string, float> ();

		/// <summary>
		/// Sounds, vibrations, animator values and levels loaded, in order.
		/// </summary>
		public static readonly List<string> log = new List<string> ();

		/// <summary>
		/// The labels that the last frame's OnGUI drew.
		/// </summary>
		public static readonly List<string> labels = new List<string> ();

		/// <summary>
		/// Builds the scene of the level that Application.LoadLevel names.
		/// </summary>
		public static Action<string> levelLoader;

		internal static readonly bool[] _mouseButtonsBefore = new bool[3];
		internal static readonly List<GameObject> _objects = new List<GameObject> ();
		internal static readonly List<(Object obj, float time)> _destroys = new List<(Object, float)> ();
		internal static string _levelToLoad;

		/// <summary>
		/// One frame: bodies move by their velocity, then Start for new behaviours, Update, coroutines,
		/// due Destroys and OnGUI; a level asked for loads at the end.
		/// </summary>
		public static void Step(float deltaTime) {
			Time.deltaTime = deltaTime;
			Time.time += deltaTime;
			Time.realtimeSinceStartup += deltaTime;
			foreach (Rigidbody2D body in Object.FindObjectsOfType<Rigidbody2D> ()) {
				body.transform.position += (Vector3)(body.velocity * deltaTime);
			}
			foreach (MonoBehaviour behaviour in Behaviours ()) {
				if (!behaviour._started) {
					behaviour._started = true;
					Send (behaviour, "Start", null);
				}
			}
			foreach (MonoBehaviour behaviour in Behaviours ()) {
				Send (behaviour, "Update", null);
			}
			foreach (MonoBehaviour behaviour in Behaviours ()) {
				behaviour.ResumeCoroutines ();
			}
			foreach (var due in _destroys.FindAll (d => d.time <= Time.time)) {
				_destroys.Remove (due);
				Object.DestroyImmediate (due.obj);
			}
			labels.Clear ();
			foreach (MonoBehaviour behaviour in Behaviours ()) {
				Send (behaviour, "OnGUI", null);
			}
			Array.Copy (mouseButtons, _mouseButtonsBefore, mouseButtons.Length);
			touches.Clear ();
			keysDown.Clear ();
			axes.Clear ();
			if (null != _levelToLoad) {
				string level = _levelToLoad;
				_levelToLoad = null;
				DestroyAll ();
				levelLoader (level);
			}
		}

		/// <summary>
		/// Destroys the scene and clears time, input and what was seen and heard, so that the next
		/// scene starts fresh.
		/// </summary>
		public static void Unload() {
			DestroyAll ();
			Time.time = Time.realtimeSinceStartup = 0;
			mousePosition = Vector3.zero;
			Array.Clear (mouseButtons);
			Array.Clear (_mouseButtonsBefore);
			touches.Clear ();
			keysDown.Clear ();
			axes.Clear ();
			log.Clear ();
			labels.Clear ();
			_levelToLoad = null;
		}

		private static void DestroyAll() {
			foreach (GameObject gameObject in _objects.ToArray ()) {
				gameObject.DestroyTree ();
			}
			_destroys.Clear ();
		}

		/// <summary>
		/// The enabled behaviours of the active objects, each checked again as its turn comes.
		/// </summary>
		private static IEnumerable<MonoBehaviour> Behaviours() {
			foreach (MonoBehaviour behaviour in Object.FindObjectsOfType<MonoBehaviour> ()) {
				if (behaviour != null && behaviour.enabled && behaviour.gameObject.activeInHierarchy) {
					yield return behaviour;
				}
			}
		}

		/// <summary>
		/// Calls the behaviour's method of that name, whatever its access, with the value when it takes
		/// one; false when it has none.
		/// </summary>
		internal static bool Send(MonoBehaviour behaviour, string methodName, object value) {
			MethodInfo method = Find (behaviour, methodName);
			if (null == method) {
				return false;
			}
			Call (behaviour, method, value);
			return true;
		}

		/// <summary>
		/// The behaviour's method of that name, whatever its access.
		/// </summary>
		internal static MethodInfo Find(MonoBehaviour behaviour, string methodName) {
			return behaviour.GetType ().GetMethod (methodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
		}

		/// <summary>
		/// Calls the method with the value when it takes one, and gives back what it returns.
		/// </summary>
		internal static object Call(MonoBehaviour behaviour, MethodInfo method, object value) {
			try {
				return method.Invoke (behaviour, method.GetParameters ().Length == 0 ? null : new[] { value });
			}
			catch (TargetInvocationException e) {
				ExceptionDispatchInfo.Throw (e.InnerException);
				return null;
			}
		}
	}
}
