/*
 * Every frame, reads the selected player's paddle type from Game and shows the matching one of
 * eight sprites, in order, on the SpriteRenderer. It writes the sprite only when it has changed.
 * Without exactly eight sprites it does nothing.
 */
using UnityEngine;

namespace ObnoNex {
	/// <summary>
	/// Controls the current type of paddle sprite for specified Player.
	/// </summary>
	[RequireComponent (typeof(SpriteRenderer))]
	public class PaddleTypeView : MonoBehaviour {
		public Sprite[] paddleSprites;
		/// <summary>
		/// PlayerOne follows paddleTypePlayer1; every other value follows paddleTypePlayer2.
		/// </summary>
		public Game.Player player;
		private Game.PaddleType _paddleType;

		private SpriteRenderer _spriteRenderer;

		private void Awake() {
			_spriteRenderer = GetComponent<SpriteRenderer>();
		}

		private void Update() {
			// Exactly eight sprites are required because the cases below index 0 to 7 directly.
			if (null == _spriteRenderer || paddleSprites == null || paddleSprites.Length != 8) {
				return;
			}

			if (player == Game.Player.PlayerOne) {
				_paddleType = Game.Instance.paddleTypePlayer1;
			}
			else {
				_paddleType = Game.Instance.paddleTypePlayer2;
			}
			
			// Example: PaddleEight shows paddleSprites[7]; a type outside these eight cases leaves
			// the current sprite as it is.
			switch (_paddleType) {
				case Game.PaddleType.PaddleOne:
				if (_spriteRenderer.sprite != paddleSprites [0]) {
					_spriteRenderer.sprite = paddleSprites [0];
				}
				break;

				case Game.PaddleType.PaddleTwo:
				if (_spriteRenderer.sprite != paddleSprites [1]) {
					_spriteRenderer.sprite = paddleSprites [1];
				}
				break;

				case Game.PaddleType.PaddleThree:
				if (_spriteRenderer.sprite != paddleSprites [2]) {
					_spriteRenderer.sprite = paddleSprites [2];
				}
				break;

				case Game.PaddleType.PaddleFour:
				if (_spriteRenderer.sprite != paddleSprites [3]) {
					_spriteRenderer.sprite = paddleSprites [3];
				}
				break;

				case Game.PaddleType.PaddleFive:
				if (_spriteRenderer.sprite != paddleSprites [4]) {
					_spriteRenderer.sprite = paddleSprites [4];
				}
				break;

				case Game.PaddleType.PaddleSix:
				if (_spriteRenderer.sprite != paddleSprites [5]) {
					_spriteRenderer.sprite = paddleSprites [5];
				}
				break;

				case Game.PaddleType.PaddleSeven:
				if (_spriteRenderer.sprite != paddleSprites [6]) {
					_spriteRenderer.sprite = paddleSprites [6];
				}
				break;

				case Game.PaddleType.PaddleEight:
				if (_spriteRenderer.sprite != paddleSprites [7]) {
					_spriteRenderer.sprite = paddleSprites [7];
				}
				break;
			}
		}
	}
}
