/*
 * Keeps the single puck inside the table, its speed within limits and its motion frozen whenever
 * the game is not running. Update clamps the local position. While Game's state is GameStarted, it
 * restores any saved motion and holds the speed between velocityMinLimit and velocityMaxLimit. In
 * any other state it saves the Rigidbody2D values into the serialized fields and zeroes the body
 * every frame. Init and InitPhysics, called by GameTable and PlayerGate, reset the puck to rest,
 * so the next resume starts without motion.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace ObnoNex {

	/// <summary>
	/// The key and the main game object. A player must to beat this thing to opponent gate to make a goal.
	/// </summary>
	[RequireComponent (typeof(Rigidbody2D))]
	public class Puck : MonoBehaviour {
		public List<SpriteRenderer> glowOverlays;
		public float velocityMaxLimit = 45;
		public float velocityMinLimit = 11;
		public float leftLimitPosX = -2.59f;
		public float rightLimitPosX = 2.59f;
		public float leftCenterPosX = -1.5f;
		public float rightCenterPosX = 1.5f;
		public float downLimitPosY = -4.22f;
		public float upLimitPosY = 4.22f;
		public string soundNameOnCollision = "puck_hit";
		public float secondsToWaitGlow = 0.17f;
		private SpriteRenderer _spriteRenderer;
		private Vector3 _initialPosition;
		private Vector3 _initialScale;
		private Vector3 _v3;

		/// <summary>
		/// Motion saved on pause and given back to the body on resume; InitPhysics clears it to
		/// zero.
		/// </summary>
		[SerializeField]
		private Vector2 _velocity;
		[SerializeField]
		private float _angularVelocity;
		[SerializeField]
		private float _angularDrag;
		[SerializeField]
		private float _inertia;
		[SerializeField]
		private bool _isSleeping;
	
		private static Puck _instance;

		public static Puck Instance {
			get {
				return _instance;
			}
		}

		private void Awake() {		
			// A later puck destroys itself at once, leaving the first one as Instance.
			if (null != _instance) {
				DestroyImmediate (gameObject);
				return;
			}
			
			_instance = this;
			// Captured once, so Init always returns the puck to where it stood when the scene
			// loaded.
			_initialPosition = transform.position;
			_initialScale = transform.localScale;
			_spriteRenderer = GetComponent<SpriteRenderer> ();

			if (null == glowOverlays || glowOverlays.Count == 0) {
				glowOverlays = new List<SpriteRenderer> (GetComponentsInChildren<SpriteRenderer> ());
				glowOverlays.Remove (_spriteRenderer);
			}
		}

		public void Init() {
			InitPhysics ();
			transform.position = _initialPosition;
			transform.localScale = _initialScale;
			EnableGlowOverlays (false);
		}

		public void InitPhysics() {
			// Marks the body as paused with zero saved motion, so the first Update in GameStarted
			// wakes it with nothing to restore and the puck starts from rest.
			_isSleeping = true;
			_velocity = Vector2.zero;
			_angularVelocity = 0;
			_angularDrag = 0;
			_inertia = 0;
			Sleep ();
		}

		private void Sleep() {
			GetComponent<Rigidbody2D> ().velocity = Vector2.zero;
			GetComponent<Rigidbody2D> ().angularVelocity = 0;
			GetComponent<Rigidbody2D> ().angularDrag = 0;
			GetComponent<Rigidbody2D> ().inertia = 0;
		}

		private void Update() {
			// Zeroing every frame keeps collisions and forces from moving the puck during a pause.
			if (_isSleeping) {
				Sleep ();
			}

			_v3 = transform.localPosition;
			_v3.x = Mathf.Clamp (_v3.x, leftLimitPosX, rightLimitPosX);
			// Y is clamped only outside the central band, so the puck can pass the y limits into a
			// goal. At x = 2.0 a y of 5 becomes 4.22; at x = 0.5 it stays 5.
			if (_v3.x < leftCenterPosX || _v3.x > rightCenterPosX) {
				_v3.y = Mathf.Clamp (_v3.y, downLimitPosY, upLimitPosY);
			}
			transform.localPosition = _v3;

			if (Game.Instance.gameState == Game.State.GameStarted) {
				if (_isSleeping) {
					_isSleeping = false;
					GetComponent<Rigidbody2D>().velocity = _velocity;
					GetComponent<Rigidbody2D>().angularVelocity = _angularVelocity;
					GetComponent<Rigidbody2D>().angularDrag = _angularDrag;
					GetComponent<Rigidbody2D>().inertia = _inertia;
				}

				// A zero velocity stays zero because its normalized vector is zero. Otherwise,
				// with the defaults, a speed of 5 becomes 11 and 60 becomes 45, keeping the
				// direction.
				if (GetComponent<Rigidbody2D>().velocity.magnitude < velocityMinLimit) {
					GetComponent<Rigidbody2D>().velocity = GetComponent<Rigidbody2D>().velocity.normalized * velocityMinLimit;
				}
				else if (GetComponent<Rigidbody2D>().velocity.magnitude > velocityMaxLimit) {
					GetComponent<Rigidbody2D>().velocity = GetComponent<Rigidbody2D>().velocity.normalized * velocityMaxLimit;
				}
			}
			else {
				// Saving only on the first non-started frame keeps the values from before the
				// pause, not the zeroed ones.
				if (!_isSleeping) {
					_isSleeping = true;
					_velocity = GetComponent<Rigidbody2D>().velocity;
					_angularVelocity = GetComponent<Rigidbody2D>().angularVelocity;
					_angularDrag = GetComponent<Rigidbody2D>().angularDrag;
					_inertia = GetComponent<Rigidbody2D>().inertia;
					Sleep ();
				}
			}
		}

		private void OnCollision2D(Collision2D collision) {
			StopCoroutine ("GlowOnCollision");
			StartCoroutine ("GlowOnCollision");
		}

		private void OnCollisionEnter2D(Collision2D collision) {
			AudioController.Instance.PlaySound (soundNameOnCollision);
			OnCollision2D (collision);
		}

		private void OnCollisionStay2D(Collision2D collision) {
			OnCollision2D (collision);
		}

		private IEnumerator GlowOnCollision() {
			EnableGlowOverlays (true);

			yield return new WaitForSeconds (secondsToWaitGlow);
			
			// As on the paddles, the glow is held on while the game is not started.
			while (Game.Instance.gameState != Game.State.GameStarted) {
				yield return new WaitForSeconds (secondsToWaitGlow);
			}
			
			EnableGlowOverlays (false);
		}

		private void EnableGlowOverlays(bool flag) {
			if (null == glowOverlays || glowOverlays.Count == 0) {
				return;
			}
			
			foreach (SpriteRenderer overlay in glowOverlays) {
				overlay.enabled = flag;
			}
		}
	}
}
