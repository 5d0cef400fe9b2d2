// A stand-in for the Unity engine: objects, game objects, components, the transform hierarchy and
// coroutines. Host plays the rest of Unity's part.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine {
	public class Object {
		public string name;
		internal bool _destroyed;

		/// <summary>
		/// A destroyed object equals null, as in Unity.
		/// </summary>
		public static bool operator ==(Object a, Object b) {
			bool aIsNull = ReferenceEquals (a, null) || a._destroyed;
			bool bIsNull = ReferenceEquals (b, null) || b._destroyed;
			return aIsNull || bIsNull ? aIsNull && bIsNull : ReferenceEquals (a, b);
		}

		public static bool operator !=(Object a, Object b) { return !(a == b); }
		public static implicit operator bool(Object o) { return o != null; }
		public override bool Equals(object other) { return other is Object o && this == o; }
		public override int GetHashCode() { return base.GetHashCode (); }

		/// <summary>
		/// A copy of a game object and its components, their Awake and OnEnable run.
		/// </summary>
		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) {
			// The stub takes only a game object and copies none of its children, each component
			// being a shallow member copy; Unity also clones a lone component and the whole child
			// hierarchy.
			GameObject source = (GameObject)original;
			GameObject copy = new GameObject (source.name + "(Clone)");
			copy.transform.position = position;
			copy.transform.rotation = rotation;
			copy.transform.localScale = source.transform.localScale;
			foreach (Component component in source._components) {
				if (!(component is Transform)) {
					Component clone = (Component)component.MemberwiseClone ();
					if (clone is MonoBehaviour behaviour) {
						behaviour._coroutines = new List<Coroutine> ();
						behaviour._awoken = behaviour._started = false;
					}
					copy.Attach (clone);
				}
			}
			return copy;
		}

		public static void Destroy(Object obj, float t) {
			Host._destroys.Add ((obj, Time.time + t));
		}

		/// <summary>
		/// No OnDisable or OnDestroy reaches the removed behaviours in this stub, unlike Unity,
		/// which sends both.
		/// </summary>
		public static void DestroyImmediate(Object obj) {
			if (obj is GameObject gameObject) {
				gameObject.transform.parent = null;
				gameObject.DestroyTree ();
			}
			else {
				Component component = (Component)obj;
				component.gameObject._components.Remove (component);
				component._destroyed = true;
			}
		}

		/// <summary>
		/// The components of the active objects, in the order they were created.
		/// </summary>
		public static T[] FindObjectsOfType<T>() where T : Object {
			List<T> found = new List<T> ();
			foreach (GameObject gameObject in Host._objects) {
				if (gameObject.activeInHierarchy) {
					found.AddRange (gameObject._components.FindAll (c => c is T).ConvertAll (c => (T)(Object)c));
				}
			}
			return found.ToArray ();
		}

		public static Object FindObjectOfType(Type type) {
			return Array.Find (FindObjectsOfType<Component> (), type.IsInstanceOfType);
		}
	}

	public class GameObject : Object {
		public readonly Transform transform;
		internal readonly List<Component> _components = new List<Component> ();
		private bool _activeSelf = true;

		public GameObject(string name) {
			this.name = name;
			Host._objects.Add (this);
			transform = new Transform ();
			Attach (transform);
		}

		public bool activeInHierarchy {
			get { return _activeSelf && (null == transform.parent || transform.parent.gameObject.activeInHierarchy); }
		}

		/// <summary>
		/// On activation the components that have not woken get Awake, then the enabled ones OnEnable.
		/// </summary>
		public void SetActive(bool value) {
			bool wasActive = activeInHierarchy;
			_activeSelf = value;
			if (!wasActive && activeInHierarchy) {
				foreach (MonoBehaviour behaviour in transform.GetComponentsInChildren<MonoBehaviour> ()) {
					if (behaviour.gameObject.activeInHierarchy) {
						behaviour.Wake ();
					}
				}
			}
		}

		public T GetComponent<T>() where T : Component {
			return (T)GetComponent (typeof(T));
		}

		public Component GetComponent(Type type) {
			return _components.Find (type.IsInstanceOfType);
		}

		public T AddComponent<T>() where T : Component {
			return (T)AddComponent (typeof(T));
		}

		/// <summary>
		/// Components that the type requires are added first.
		/// </summary>
		public Component AddComponent(Type type) {
			foreach (RequireComponent required in type.GetCustomAttributes (typeof(RequireComponent), true)) {
				if (null == GetComponent (required._type)) {
					AddComponent (required._type);
				}
			}
			return Attach ((Component)Activator.CreateInstance (type));
		}

		internal Component Attach(Component component) {
			component.gameObject = this;
			_components.Add (component);
			if (component is MonoBehaviour behaviour && activeInHierarchy) {
				behaviour.Wake ();
			}
			return component;
		}

		public void SendMessage(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver) {
			bool received = false;
			foreach (MonoBehaviour behaviour in _components.FindAll (c => c is MonoBehaviour)) {
				received |= Host.Send (behaviour, methodName, value);
			}
			// A missing receiver throws here, unlike Unity, which logs an error and goes on.
			if (!received && options == SendMessageOptions.RequireReceiver) {
				throw new MissingMethodException (name + " has no receiver for " + methodName);
			}
		}

		internal void DestroyTree() {
			_destroyed = true;
			Host._objects.Remove (this);
			_components.ForEach (c => c._destroyed = true);
			transform._children.ForEach (child => child.gameObject.DestroyTree ());
		}
	}

	public class Component : Object {
		public GameObject gameObject;

		public Transform transform { get { return gameObject.transform; } }

		public T GetComponent<T>() where T : Component { return gameObject.GetComponent<T> (); }

		/// <summary>
		/// The object's own components first, then its children's, depth first.
		/// </summary>
		public T[] GetComponentsInChildren<T>() where T : Component {
			List<T> found = gameObject._components.FindAll (c => c is T).ConvertAll (c => (T)c);
			foreach (Transform child in transform._children) {
				found.AddRange (child.GetComponentsInChildren<T> ());
			}
			return found.ToArray ();
		}

		public void SendMessage(string methodName, object value, SendMessageOptions options) {
			gameObject.SendMessage (methodName, value, options);
		}
	}

	public class Behaviour : Component {
		private bool _enabled = true;

		/// <summary>
		/// Enabling an active behaviour sends it OnEnable.
		/// </summary>
		public bool enabled {
			get { return _enabled; }
			// Disabling sends no OnDisable in this stub, unlike Unity.
			set {
				bool wasEnabled = _enabled;
				_enabled = value;
				if (value && !wasEnabled && gameObject.activeInHierarchy && this is MonoBehaviour behaviour) {
					Host.Send (behaviour, "OnEnable", null);
				}
			}
		}
	}

	public class MonoBehaviour : Behaviour {
		internal bool _awoken, _started;
		internal List<Coroutine> _coroutines = new List<Coroutine> ();

		internal void Wake() {
			if (!_awoken) {
				_awoken = true;
				Host.Send (this, "Awake", null);
			}
			if (this != null && enabled) {
				Host.Send (this, "OnEnable", null);
			}
		}

		/// <summary>
		/// The routine runs at once up to its first yield, then on in the frame steps.
		/// </summary>
		public Coroutine StartCoroutine(IEnumerator routine) {
			Coroutine coroutine = new Coroutine (routine);
			_coroutines.Add (coroutine);
			coroutine.Resume ();
			return coroutine;
		}

		/// <summary>
		/// Starts the method of that name, with the value when it takes one.
		/// </summary>
		public Coroutine StartCoroutine(string methodName, object value = null) {
			Coroutine coroutine = StartCoroutine ((IEnumerator)Host.Call (this, Host.Find (this, methodName), value));
			coroutine._methodName = methodName;
			return coroutine;
		}

		/// <summary>
		/// As in Unity, stops by name only the coroutines started by that name.
		/// </summary>
		public void StopCoroutine(string methodName) {
			_coroutines.ForEach (c => c._done |= c._methodName == methodName);
		}

		internal void ResumeCoroutines() {
			foreach (Coroutine coroutine in _coroutines.ToArray ()) {
				if (!coroutine._done && Time.time >= coroutine._resumeAt) {
					coroutine.Resume ();
				}
			}
			_coroutines.RemoveAll (c => c._done);
		}
	}

	public class Coroutine {
		private readonly IEnumerator _routine;
		internal float _resumeAt;
		internal string _methodName;
		internal bool _done;

		internal Coroutine(IEnumerator routine) {
			_routine = routine;
		}

		internal void Resume() {
			_done = !_routine.MoveNext ();
			// Any yielded value but WaitForSeconds, a Coroutine included, resumes at the next
			// frame step here; Unity waits for a yielded coroutine to finish.
			_resumeAt = Time.time + (_routine.Current is WaitForSeconds wait ? wait._seconds : 0);
		}
	}

	/// <summary>
	/// Waits in game time, as Time.time counts it.
	/// </summary>
	public class WaitForSeconds {
		internal readonly float _seconds;

		public WaitForSeconds(float seconds) {
			_seconds = seconds;
		}
	}

	public class Transform : Component {
		public Vector3 localPosition;
		public Quaternion localRotation = Quaternion.identity;
		public Vector3 localScale = Vector3.one;
		private Transform _parent;
		internal readonly List<Transform> _children = new List<Transform> ();

		/// <summary>
		/// A new parent keeps the world position and rotation.
		/// </summary>
		public Transform parent {
			get { return _parent; }
			set {
				Vector3 worldPosition = position;
				Quaternion worldRotation = rotation;
				_parent?._children.Remove (this);
				_parent = value;
				_parent?._children.Add (this);
				position = worldPosition;
				rotation = worldRotation;
			}
		}

		public Vector3 position {
			get { return null == _parent ? localPosition : _parent.position + _parent.rotation * Vector3.Scale (_parent.lossyScale, localPosition); }
			set { localPosition = null == _parent ? value : _parent.InverseTransformPoint (value); }
		}

		public Quaternion rotation {
			get { return null == _parent ? localRotation : _parent.rotation * localRotation; }
			set { localRotation = null == _parent ? value : Quaternion.Inverse (_parent.rotation) * value; }
		}

		public Vector3 localEulerAngles {
			get { return localRotation.eulerAngles; }
			set { localRotation = Quaternion.Euler (value); }
		}

		public Vector3 lossyScale {
			get { return null == _parent ? localScale : Vector3.Scale (_parent.lossyScale, localScale); }
		}

		public Vector3 InverseTransformPoint(Vector3 position) {
			Vector3 local = Quaternion.Inverse (rotation) * (position - this.position);
			return new Vector3 (local.x / lossyScale.x, local.y / lossyScale.y, local.z / lossyScale.z);
		}

		public void Rotate(float xAngle, float yAngle, float zAngle) {
			Rotate (new Vector3 (xAngle, yAngle, zAngle));
		}

		/// <summary>
		/// Turns about the object's own axes.
		/// </summary>
		public void Rotate(Vector3 eulers) {
			localRotation = localRotation * Quaternion.Euler (eulers);
		}

		public void LookAt(Vector3 worldPosition) {
			rotation = Quaternion.LookRotation (worldPosition - position, Vector3.up);
		}
	}

	public enum SendMessageOptions { RequireReceiver, DontRequireReceiver }

	[AttributeUsage (AttributeTargets.Class, AllowMultiple = true)]
	public class RequireComponent : Attribute {
		internal readonly Type _type;

		public RequireComponent(Type requiredComponent) {
			_type = requiredComponent;
		}
	}

	public class AddComponentMenu : Attribute {
		public AddComponentMenu(string menuName) {
		}
	}

	public class RangeAttribute : Attribute {
		public RangeAttribute(float min, float max) {
		}
	}

	public class HideInInspector : Attribute {
	}

	public class SerializeField : Attribute {
	}
}
