/*
 * Gives each paddle its hit on the puck and its visual feedback. On every contact, entering or
 * staying, it restarts a glow coroutine and, if the other body is the puck, pushes the puck with
 * force. The first contact alone also plays a sound and may spawn a short-lived particle effect at
 * the contact point. The glow stays lit while the game is not in the started state.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace ObnoNex {
	/// <summary>
	/// Paddle class for managing each player's paddle or gamer.
	/// </summary>
	public class Paddle : MonoBehaviour {
		public GameObject puckCollisionEffectPrefab;
		public float puckEffectDuration = 3;
		public float force = 500;
		/// <summary>
		/// Inspector value kept from Awake, so InitCurrentForce can rebuild force from it each
		/// time.
		/// </summary>
		[HideInInspector] public float forceInit;
		public string soundNameOnCollision = "paddle_hit";
		public float secondsToWaitGlow = 0.17f;
		public List<SpriteRenderer> glowOverlays;
		private SpriteRenderer _spriteRenderer;
		private GameObject _go;
		private Vector2 _v2;
		public static float forceDelta = 0.1f; // это скорость удара по шайбе

		private void Awake() {
			_spriteRenderer = GetComponent<SpriteRenderer>();
			forceInit = force;

			if (null == glowOverlays || glowOverlays.Count == 0) {
				// GetComponentsInChildren includes this object's own renderer, so it is removed to
				// leave only the overlays to glow.
				glowOverlays = new List<SpriteRenderer> (GetComponentsInChildren<SpriteRenderer> ());
				glowOverlays.Remove (_spriteRenderer);
			}
		}

		private void OnEnable() {
			InitCurrentForce ();
		}

		public void InitCurrentForce() {
			// With the defaults, 500 × 0.1 × 0.25 gives 12.5; changing the shared forceDelta
			// affects each paddle at its next OnEnable or InitCurrentForce call.
			force = forceInit * forceDelta * 0.25f;
		}

		private void OnCollision2D(Collision2D collision) {
			StopCoroutine ("GlowOnCollision");
			StartCoroutine ("GlowOnCollision");

			if (collision.gameObject != Puck.Instance.gameObject) {
				return;
			}
			
			// Applied again on every stay frame, so a puck held against the paddle keeps being
			// pushed opposite the first contact's normal.
			collision.rigidbody.AddForce (-collision.contacts [0].normal * force);
		}

		private void OnCollisionEnter2D(Collision2D collision) {
			AudioController.Instance.PlaySound (soundNameOnCollision);
			CustomOnCollisionEnter2D (collision);
			OnCollision2D (collision);
		}

		private void OnCollisionStay2D(Collision2D collision) {
			OnCollision2D (collision);
		}

		private void CustomOnCollisionEnter2D(Collision2D collision) {
			if (null == puckCollisionEffectPrefab || collision.transform != Puck.Instance.transform) {
				return;
			}
			
			if (Game.Instance.areParticlesEnabled) {
				_v2 = collision.contacts [0].point;
				_go = Instantiate (puckCollisionEffectPrefab, new Vector3 (_v2.x, _v2.y, Puck.Instance.transform.position.z), Quaternion.identity) as GameObject;
				// The clone is removed after puckEffectDuration seconds, 3 by default.
				Destroy (_go, puckEffectDuration);
			}
		}

		private IEnumerator GlowOnCollision() {
			EnableGlowOverlays (true);
			yield return new WaitForSeconds (secondsToWaitGlow);
			
			// While the game is paused or finished, the glow is held on and checked every
			// secondsToWaitGlow; it clears once play resumes.
			while (Game.Instance.gameState != Game.State.GameStarted) {
				yield return new WaitForSeconds (secondsToWaitGlow);
			}
			EnableGlowOverlays (false);
		}

		public void EnableGlowOverlays(bool flag) {
			if (null == glowOverlays || glowOverlays.Count == 0) {
				return;
			}
			
			foreach (SpriteRenderer overlay in glowOverlays) {
				overlay.enabled = flag;
			}
		}
	}
}
