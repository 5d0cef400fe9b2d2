/*
 * Turns the puck entering a gate's trigger into a goal for the other player and puts the puck back
 * in play. OnTriggerEnter2D resets the puck and paddles, credits the opposite score and plays the
 * goal banner. On reaching maxGoals it ends the game with the win and lose banners; otherwise it
 * shifts the puck from its reset position and calls StartPlacingPuck. PlacingPuck shows the puck
 * enlarged, shrinks it to normal size and wakes its physics, with isPlacingPuckNow set throughout.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace ObnoNex {
	/// <summary>
	/// Data class for logic of each player' gate trigger area.
	/// </summary>
	[RequireComponent (typeof(BoxCollider2D))]
	public class PlayerGate : MonoBehaviour {
		public Game.Player player;
		/// <summary>
		/// Each gate holds its own limit, compared with the opposing score after that score is
		/// raised; with 7, the seventh goal ends the game.
		/// </summary>
		public int maxGoals = 7;
		public float puckDeltaDistanceAfterGoal = 3.5f;
		private Vector3 _initPuckScale;
		public static bool isPlacingPuckNow = false;

		private void OnTriggerEnter2D(Collider2D col2D) {
			if (col2D.gameObject != Puck.Instance.gameObject) {
				return;
			}
			
			AudioController.Instance.PlaySound ("goal");
			Game.Instance.Vibrate ();

			if (null != GameTable.Instance) {
				// Puck.Init inside this call moves the puck to its initial position, so the
				// offsets below are measured from there.
				GameTable.Instance.InitPaddlesAndPuck (false);
			}

			if (player == Game.Player.PlayerOne) {
				// The gate belongs to the player who concedes, so a puck in PlayerOne's gate
				// scores for player two.
				Game.playerTwoScore++;

				if (null != GameTable.Instance) {
					GameTable.Instance.StartGoalAnimation (180);					
				}

				if (Game.playerTwoScore >= maxGoals) {
					Game.Instance.gameState = Game.State.GameFinished;

					if (null != GameTable.Instance) {
						GameTable.Instance.StartWinAnimation (180);
						GameTable.Instance.StartLoseAnimation (180);
					}
					// No placement starts after the final goal, so the puck stays at its reset
					// position.
					return;
				}
				else {
					// Example: from an initial y of 0, the default offset places the puck at y =
					// -3.5; a goal for player one places it at +3.5 instead.
					Puck.Instance.transform.position = new Vector3 (Puck.Instance.transform.position.x, Puck.Instance.transform.position.y - puckDeltaDistanceAfterGoal, Puck.Instance.transform.position.z);
				}
			}
			else {
				Game.playerOneScore++;

				if (null != GameTable.Instance) {
					GameTable.Instance.StartGoalAnimation (0);					
				}
				
				if (Game.playerOneScore >= maxGoals) {
					Game.Instance.gameState = Game.State.GameFinished;

					if (null != GameTable.Instance) {
						GameTable.Instance.StartWinAnimation (0);
						GameTable.Instance.StartLoseAnimation (0);
					}
					return;
				}
				else {
					Puck.Instance.transform.position = new Vector3 (Puck.Instance.transform.position.x, Puck.Instance.transform.position.y + puckDeltaDistanceAfterGoal, Puck.Instance.transform.position.z);
				}
			}

			StartPlacingPuck (Puck.Instance.transform.position);
		}

		public void StartPlacingPuck(Vector3 pos) {
			// The puck is one, so a placement that another gate started is stopped too.
			foreach (PlayerGate gate in FindObjectsOfType<PlayerGate> ()) {
				gate.StopCoroutine ("PlacingPuck");
			}
			StartCoroutine ("PlacingPuck", pos);
		}

		private IEnumerator PlacingPuck(Vector3 pos) {
			_initPuckScale = Puck.Instance.transform.localScale;
			isPlacingPuckNow = true;

			Puck.Instance.transform.position = pos;
			// Example: starting at 2.75 and shrinking by 0.11 of the initial scale per step, 16
			// steps of at least 0.01 seconds each reach 0.99, which ends the loop. The lines after
			// the loop then set the exact scale.
			Puck.Instance.transform.localScale = _initPuckScale * 2.75f;
			Puck.Instance.InitPhysics ();
			Puck.Instance.GetComponent<Rigidbody2D> ().Sleep ();
			yield return new WaitForSeconds (0.55f);

			AudioController.Instance.PlaySound ("placing_puck");

			// Position and physics are reset on each step, so nothing can move the puck while it
			// shrinks.
			while (Puck.Instance.transform.localScale.magnitude > _initPuckScale.magnitude) {
				Puck.Instance.transform.position = pos;
				Puck.Instance.transform.localScale -= _initPuckScale * 0.11f;
				Puck.Instance.InitPhysics ();
				Puck.Instance.GetComponent<Rigidbody2D> ().Sleep ();
				yield return new WaitForSeconds (0.01f);
			}

			Puck.Instance.transform.localScale = _initPuckScale;
			Puck.Instance.transform.position = pos;
			Puck.Instance.InitPhysics ();
			Puck.Instance.GetComponent<Rigidbody2D> ().WakeUp ();
			isPlacingPuckNow = false;
		}
	}
}
