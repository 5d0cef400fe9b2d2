using UnityEngine;

namespace ObnoNex {
	/// <summary>
	/// A player's touch area: the InputController on this object sends it the touches that move the
	/// player's paddle. In the one-player modes the computer moves player two's paddle.
	/// </summary>
	public class ButtonPlayer : MonoBehaviour {
		public Game.Player player;
		public Paddle paddle;
		private Vector3 _paddleStartPosition;
		private Vector3 _v3;

		private void Awake() {
			_paddleStartPosition = paddle.transform.position;
		}

		public void Init() {
			InitPaddle ();
		}

		public void InitPaddle() {
			paddle.transform.position = _paddleStartPosition;
		}

		/// <summary>
		/// GameTable sets gameSpeedAI above 0 in the one-player modes only.
		/// </summary>
		private bool IsComputer() {
			return player == Game.Player.PlayerTwo && GameTable.gameSpeedAI > 0;
		}

		private void TouchOnDown(InputController.InputTouch inputTouch) {
			TouchOnDrag (inputTouch);
		}

		private void TouchOnDrag(InputController.InputTouch inputTouch) {
			if (IsComputer ()) {
				return;
			}

			paddle.transform.position = new Vector3 (inputTouch.touchPos.x, inputTouch.touchPos.y, paddle.transform.position.z);
		}

		/// <summary>
		/// The computer goes for the puck while it is in player two's half, above the centre line at
		/// y 0, and else back to the paddle's start.
		/// </summary>
		private void Update() {
			if (!IsComputer ()) {
				return;
			}

			_v3 = Puck.Instance.transform.position.y > 0 ? Puck.Instance.transform.position : _paddleStartPosition;
			_v3.z = paddle.transform.position.z;
			paddle.transform.position = Vector3.MoveTowards (paddle.transform.position, _v3, GameTable.gameSpeedAI * Time.deltaTime);
		}
	}
}
