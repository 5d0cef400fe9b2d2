// A stand-in for the Unity engine: time, input, cameras, physics, rendering, sound and the rest of
// the engine's parts that the scripts call. What a player would see or hear goes to Host.
using System;
using System.Collections.Generic;
using N = System.Numerics.Vector3;

namespace UnityEngine {
	/// <summary>
	/// Host's frame steps advance these; the steps are this stand-in's real time too.
	/// </summary>
	public static class Time {
		public static float time { get; internal set; }
		public static float deltaTime { get; internal set; }
		public static float realtimeSinceStartup { get; internal set; }
	}

	/// <summary>
	/// Reads the input that the host set for this frame.
	/// </summary>
	public static class Input {
		public static Vector3 mousePosition { get { return Host.mousePosition; } }
		public static int touchCount { get { return Host.touches.Count; } }
		public static Touch GetTouch(int index) { return Host.touches [index]; }
		public static bool GetMouseButton(int button) { return Host.mouseButtons [button]; }
		public static bool GetMouseButtonDown(int button) { return Host.mouseButtons [button] && !Host._mouseButtonsBefore [button]; }
		public static bool GetMouseButtonUp(int button) { return !Host.mouseButtons [button] && Host._mouseButtonsBefore [button]; }
		public static float GetAxis(string axisName) { return Host.axes.GetValueOrDefault (axisName); }
		public static bool GetKeyDown(KeyCode key) { return Host.keysDown.Contains (key); }
	}

	public struct Touch {
		public TouchPhase phase;
		public Vector2 position;
	}

	public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

	public enum KeyCode { F1 = 282 }

	/// <summary>
	/// An orthographic camera looking along its forward axis, orthographicSize world units above and
	/// below its centre.
	/// </summary>
	public class Camera : Behaviour {
		public float orthographicSize = 5;
		public int pixelWidth = 1080;
		public int pixelHeight = 1920;

		/// <summary>
		/// The first enabled camera of the active objects.
		/// </summary>
		public static Camera main { get { return Array.Find (Object.FindObjectsOfType<Camera> (), c => c.enabled); } }

		private float WorldUnitsPerPixel { get { return orthographicSize * 2 / pixelHeight; } }

		public Vector3 ScreenToWorldPoint(Vector3 position) {
			Vector3 local = new Vector3 ((position.x - pixelWidth / 2f) * WorldUnitsPerPixel, (position.y - pixelHeight / 2f) * WorldUnitsPerPixel, position.z);
			return transform.position + transform.rotation * local;
		}

		public Vector3 WorldToScreenPoint(Vector3 position) {
			Vector3 local = transform.InverseTransformPoint (position);
			return new Vector3 (local.x / WorldUnitsPerPixel + pixelWidth / 2f, local.y / WorldUnitsPerPixel + pixelHeight / 2f, local.z);
		}

		public Ray ScreenPointToRay(Vector3 position) {
			return new Ray (ScreenToWorldPoint (new Vector3 (position.x, position.y, 0)), transform.rotation * Vector3.forward);
		}
	}

	public static class Physics {
		/// <summary>
		/// The nearest box collider that the ray meets within maxDistance.
		/// </summary>
		public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance) {
			hitInfo = new RaycastHit ();
			N origin = ray.origin, direction = ray.direction;
			foreach (BoxCollider box in Object.FindObjectsOfType<BoxCollider> ()) {
				N centre = box.transform.position, half = (N)box.transform.lossyScale / 2;
				N toLow = (centre - half - origin) / direction, toHigh = (centre + half - origin) / direction;
				N entry = N.Min (toLow, toHigh), exit = N.Max (toLow, toHigh);
				float distance = Math.Max (Math.Max (entry.X, entry.Y), Math.Max (entry.Z, 0));
				if (distance <= Math.Min (Math.Min (exit.X, exit.Y), exit.Z) && distance <= maxDistance) {
					maxDistance = distance;
					hitInfo.point = origin + direction * distance;
					hitInfo.transform = box.transform;
				}
			}
			return null != hitInfo.transform;
		}
	}

	/// <summary>
	/// A box of its transform's size about the transform's position, its axes the world's.
	/// </summary>
	public class BoxCollider : Component {
	}

	public class Rigidbody : Component {
		public bool freezeRotation;
	}

	/// <summary>
	/// Host's frame steps move the body by its velocity.
	/// </summary>
	public class Rigidbody2D : Component {
		public Vector2 velocity;
		public float angularVelocity, angularDrag, inertia;

		/// <summary>
		/// The force acts over the frame's time step on a body of mass 1.
		/// </summary>
		public void AddForce(Vector2 force) {
			velocity = velocity + force * Time.deltaTime;
		}

		public void Sleep() {
			velocity = Vector2.zero;
			angularVelocity = 0;
		}

		/// <summary>
		/// A body here never leaves the simulation, so there is nothing to wake.
		/// </summary>
		public void WakeUp() {
		}
	}

	public class Collider2D : Component {
	}

	public class BoxCollider2D : Collider2D {
	}

	/// <summary>
	/// What a body receives of a collision with the other object.
	/// </summary>
	public class Collision2D {
		public GameObject gameObject;
		public Transform transform;
		public Rigidbody2D rigidbody;
		public ContactPoint2D[] contacts;

		public Collision2D(GameObject other, Vector2 point, Vector2 normal) {
			gameObject = other;
			transform = other.transform;
			rigidbody = other.GetComponent<Rigidbody2D> ();
			contacts = new ContactPoint2D[] { new ContactPoint2D { point = point, normal = normal } };
		}
	}

	public struct ContactPoint2D {
		public Vector2 point, normal;
	}

	public class Renderer : Component {
		public bool enabled = true;
	}

	public class SpriteRenderer : Renderer {
		public Sprite sprite;
	}

	public class MeshRenderer : Renderer {
		public Material[] materials = { new Material () };

		public Material material { get { return materials [0]; } }
	}

	public class Material : Object {
		public Texture mainTexture;
	}

	public class Texture : Object {
	}

	public class Sprite : Object {
	}

	public class AudioClip : Object {
	}

	public class AudioSource : Behaviour {
		public void PlayOneShot(AudioClip clip) {
			Host.log.Add ("sound " + clip.name);
		}
	}

	public class Animator : Behaviour {
		private readonly Dictionary<string, bool> _bools = new Dictionary<string, bool> ();

		public void SetBool(string name, bool value) {
			if (GetBool (name) != value) {
				Host.log.Add (gameObject.name + " " + name + " " + value);
			}
			_bools [name] = value;
		}

		public bool GetBool(string name) {
			return _bools.GetValueOrDefault (name);
		}
	}

	public static class GUI {
		public static void Label(Rect position, string text) {
			Host.labels.Add (position + " " + text);
		}
	}

	public static class Application {
		/// <summary>
		/// The level loads at the end of the frame: the scene is unloaded and Host.levelLoader builds it.
		/// </summary>
		public static void LoadLevel(string name) {
			Host.log.Add ("load level " + name);
			Host._levelToLoad = name;
		}
	}

	public static class RenderSettings {
		public static Color fogColor;
	}

	public static class Handheld {
		public static void Vibrate() {
			Host.log.Add ("vibrate");
		}
	}

	public static class Debug {
		/// <summary>
		/// Unity draws the line in the editor's scene view only; there is none here.
		/// </summary>
		public static void DrawLine(Vector3 start, Vector3 end) {
		}
	}
}
