/*
 * Shows one player's score as a digit sprite and flashes it whenever that score changes. Update
 * compares the shared score in Game with the last value it saw and starts a flash on a change. It
 * then picks the sprite, clamped to the available digits. In two-player mode it also turns the
 * digit to the angle chosen by ButtonChangeCameraTable.Index.
 */
using UnityEngine;

namespace ObnoNex {
	/// <summary>
	/// Extra class for managing player' scores in a game.
	/// </summary>
	[RequireComponent (typeof(SpriteRenderer))]
	public class PlayerScoreView : MonoBehaviour {
		public Game.Player player;
		public Sprite[] spriteDigits;
		public float totalSecondsFlash = 2.3f;
		public float deltaSecondsFlash = 0.3f;
		public float[] rotations;
		private float _timeStartFlash;
		private float _timeDeltaFlash;
		private bool _isFlashing;
		private int _lastScore;

		private SpriteRenderer _spriteRenderer;

		private void Start() {
			// Starting at 0 means the first nonzero score, or a later reset back to 0, triggers a
			// flash.
			_lastScore = 0;
			_isFlashing = false;
			_spriteRenderer = GetComponent<SpriteRenderer> ();
		}

		private void Update() {
			// these things are only for 2 players mode - 
			// here we need to find out what is rotation level degree for score
			// and rotate it by this value
			if (Game.Instance.gameMode == Game.Mode.TwoPlayers) {
				if (null != rotations && rotations.Length > 0 && 
				    ButtonChangeCameraTable.Index >= 0 &&
				    ButtonChangeCameraTable.Index < rotations.Length) {
					// Only z is replaced; x and y keep their current Euler angles.
					transform.rotation = Quaternion.Euler (new Vector3 (transform.rotation.eulerAngles.x, transform.rotation.eulerAngles.y, rotations[ButtonChangeCameraTable.Index]));
				}
			}

			if (_isFlashing) {
				Flash ();
			}
			else {
				// Restores visibility after a flash ends, since a flash can stop on a hidden
				// phase.
				if (!_spriteRenderer.enabled) {
					_spriteRenderer.enabled = true;
				}
			}

			if (null == spriteDigits || spriteDigits.Length == 0) {
				return;
			}

			if (player == Game.Player.PlayerOne) {
				if (_lastScore != Game.playerOneScore) {
					_lastScore = Game.playerOneScore;
					StartFlash ();
				}

				// Scores above the last digit show the last sprite, so with ten digits a score of
				// 12 shows spriteDigits[9]; negative scores show the first sprite.
				_spriteRenderer.sprite = spriteDigits [Mathf.Clamp (Game.playerOneScore, 0, spriteDigits.Length - 1)];
			}
			else {
				if (_lastScore != Game.playerTwoScore) {
					_lastScore = Game.playerTwoScore;
					StartFlash ();
				}

				_spriteRenderer.sprite = spriteDigits [Mathf.Clamp (Game.playerTwoScore, 0, spriteDigits.Length - 1)];
			}
		}

		private void Flash() {
			// With the defaults the digit starts hidden and toggles every 0.3 seconds for 2.3
			// seconds, seven toggles in all, before Update shows it again.
			if (Time.time - _timeStartFlash >= totalSecondsFlash) {
				_isFlashing = false;
				return;
			}

			_timeDeltaFlash -= Time.deltaTime;
			if (_timeDeltaFlash <= 0) {
				_timeDeltaFlash = deltaSecondsFlash;
				_spriteRenderer.enabled = !_spriteRenderer.enabled;
			}
		}

		private void StartFlash() {
			_isFlashing = true;
			_timeStartFlash = Time.time;
			_timeDeltaFlash = deltaSecondsFlash;
			_spriteRenderer.enabled = false;
		}
	}
}
