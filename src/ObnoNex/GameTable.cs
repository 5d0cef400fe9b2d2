/*
 * Sets up and runs one match on the table scene and plays its overlay animations. Awake registers
 * a single instance and caches the player buttons and borders. Start calls Init, then marks the
 * game started. Init resets the scores, the puck and the buttons, picks the AI speed from the game
 * mode and hands the puck to a PlayerGate for placement. After each goal, gates reach
 * InitPaddlesAndPuck and the goal, win and lose animations through Instance.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace ObnoNex {
	
	/// <summary>
	/// The main empty game object for calling and managing controllers and those things which work with stuffs together.
	/// </summary>
	public class GameTable : MonoBehaviour {
		/// <summary>
		/// Shared through the class rather than an instance; Init overwrites it with one of the
		/// four per-mode values below, or with 0 for two players.
		/// </summary>
		public static float gameSpeedAI = 0;
		public float gameSpeedEasyAI = 5;
		public float gameSpeedMediumAI = 7;
		public float gameSpeedHardAI = 11;
		public float gameSpeedInsaneAI = 17;
		public Animator tapToPauseAnimator;
		public Animator goalAnimator;
		public Animator youWinAnimator;
		public Animator youLoseAnimator;

		private ButtonPlayer[] _playerButtons;
		private Border[] _borders;
		private static GameTable _instance;
	
		public static GameTable Instance {
			get {
				return _instance;
			}
		}

		private void Awake() {		
			// A second table destroys its own object at once, so the first one stays Instance with
			// its caches untouched.
			if (null != _instance) {
				DestroyImmediate (gameObject);
				return;
			}
			
			_instance = this;
			// Found only once, here, so buttons or borders created after Awake are neither reset
			// by InitPaddlesAndPuck nor hidden by Init.
			_playerButtons = FindObjectsOfType<ButtonPlayer>();
			_borders = FindObjectsOfType<Border>();
		}	

		/// <summary>
		/// A match begins when the table's scene starts.
		/// </summary>
		private void Start() {
			Init ();
			// Set only after Init, so the state change comes once scores and positions are already
			// reset.
			Game.Instance.gameState = Game.State.GameStarted;
		}

		public void Init() {
			AudioController.Instance.PlaySound("game_start");
			Game.playerOneScore = Game.playerTwoScore = 0;

			// true takes the full ButtonPlayer.Init path; gates pass false after a goal.
			InitPaddlesAndPuck (true);

			foreach (Border brd in _borders) {
				brd.SetSpriteRenderer (false);
			}

			// A mode missing from these cases leaves gameSpeedAI at whatever value it held before.
			switch(Game.Instance.gameMode) {
				case Game.Mode.Easy:
				gameSpeedAI = gameSpeedEasyAI;
				break;
				case Game.Mode.Medium:
				gameSpeedAI = gameSpeedMediumAI;
				break;
				case Game.Mode.Hard:
				gameSpeedAI = gameSpeedHardAI;
				break;
				case Game.Mode.Insane:
				gameSpeedAI = gameSpeedInsaneAI;
				break;
				case Game.Mode.TwoPlayers:
				gameSpeedAI = 0;
				break;
			}

			StopCoroutine ("TapToPauseAnimation");
			StartCoroutine (TapToPauseAnimation (0.1f));
			
			// Puck.Init has just returned the puck to its initial position, so it is placed there.
			// StartPlacingPuck first stops placements on every gate, so only one placement runs
			// whichever gate is found.
			PlayerGate currentPlayerGate = FindObjectOfType (typeof(PlayerGate)) as PlayerGate;
			currentPlayerGate.StartPlacingPuck (Puck.Instance.transform.position);
		}

		/// <summary>
		/// Resets the puck first, then each cached button: Init when initButton is true, InitPaddle
		/// otherwise.
		/// </summary>
		public void InitPaddlesAndPuck(bool initButton) {
			Puck.Instance.Init ();
			foreach (ButtonPlayer btnPlayer in _playerButtons) {
				if (initButton) {
					btnPlayer.Init ();
				}
				else {
					btnPlayer.InitPaddle ();
				}
			}
		}

		private IEnumerator TapToPauseAnimation(float secondsToWait) {
			tapToPauseAnimator.SetBool ("CanPlayAnim", true);
			yield return new WaitForSeconds (secondsToWait);
			tapToPauseAnimator.SetBool ("CanPlayAnim", false);
		}

		/// <summary>
		/// Turns the goal banner's parent to degrees about z, and gates pass 0 or 180. Restarting
		/// the coroutine by name means a new goal cuts the old 1.7-second display short instead of
		/// overlapping it.
		/// </summary>
		public void StartGoalAnimation(float degrees) {
			goalAnimator.transform.parent.rotation = Quaternion.Euler (new Vector3 (0, 0, degrees));
			StopCoroutine ("GoalAnimation");
			StartCoroutine ("GoalAnimation", 1.7f);
		}
		private IEnumerator GoalAnimation(float secondsToWait) {
			goalAnimator.SetBool ("IsGoal", true);
			yield return new WaitForSeconds (secondsToWait);
			goalAnimator.SetBool ("IsGoal", false);
		}

		/// <summary>
		/// Same pattern as the goal banner, held for 0.5 seconds; PlayerGate calls it together with
		/// StartLoseAnimation using the same angle.
		/// </summary>
		public void StartWinAnimation(float degrees) {
			youWinAnimator.transform.parent.rotation = Quaternion.Euler (new Vector3 (0, 0, degrees));
			StopCoroutine ("WinAnimation");
			StartCoroutine ("WinAnimation", 0.5f);
		}
		private IEnumerator WinAnimation(float secondsToWait) {
			youWinAnimator.SetBool ("isWin", true);
			yield return new WaitForSeconds (secondsToWait);
			youWinAnimator.SetBool ("isWin", false);
		}

		public void StartLoseAnimation(float degrees) {
			youLoseAnimator.transform.parent.rotation = Quaternion.Euler (new Vector3 (0, 0, degrees));
			StopCoroutine ("LoseAnimation");
			StartCoroutine ("LoseAnimation", 0.5f);
		}
		private IEnumerator LoseAnimation(float secondsToWait) {
			youLoseAnimator.SetBool ("isLose", true);
			yield return new WaitForSeconds (secondsToWait);
			youLoseAnimator.SetBool ("isLose", false);
		}
	}
}
