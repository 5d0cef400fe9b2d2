/*
 * Keeps the paddle mesh's texture in line with the paddle type the chosen player has selected in
 * Game. Every frame it reads paddleTypePlayer1 or paddleTypePlayer2 and maps the eight paddle
 * types in order onto paddleTextures[0] to [7]. It assigns a texture only when it differs. Without
 * exactly eight textures, a renderer and a material, it changes nothing.
 */
using UnityEngine;

namespace ObnoNex {
	/// <summary>
	/// Controls the current type of paddle mesh for specified Player.
	/// </summary>
	[RequireComponent (typeof(MeshRenderer))]
	public class PaddleTypeMeshView : MonoBehaviour {
		public Texture[] paddleTextures;
		/// <summary>
		/// PlayerOne reads paddleTypePlayer1; any other value reads paddleTypePlayer2.
		/// </summary>
		public Game.Player player;
		private Game.PaddleType _paddleType;

		private MeshRenderer _meshRenderer;

		private void Awake() {
			_meshRenderer = GetComponent<MeshRenderer>();
		}

		private void Update() {
			// The length test guards the fixed indexes 0 to 7 below, so a ninth texture makes the
			// whole component do nothing.
			if (null == _meshRenderer || null == _meshRenderer.material || paddleTextures == null || paddleTextures.Length != 8) {
				return;
			}

			if (player == Game.Player.PlayerOne) {
				_paddleType = Game.Instance.paddleTypePlayer1;
			}
			else {
				_paddleType = Game.Instance.paddleTypePlayer2;
			}
			
			// Polled each frame, so a change of type in Game shows on the next frame without any
			// event; for example, PaddleThree selects paddleTextures[2].
			switch (_paddleType) {
				case Game.PaddleType.PaddleOne:
				if (_meshRenderer.material.mainTexture != paddleTextures [0]) {
					_meshRenderer.material.mainTexture = paddleTextures [0];
				}
				break;

				case Game.PaddleType.PaddleTwo:
				if (_meshRenderer.material.mainTexture != paddleTextures [1]) {
					_meshRenderer.material.mainTexture = paddleTextures [1];
				}
				break;

				case Game.PaddleType.PaddleThree:
				if (_meshRenderer.material.mainTexture != paddleTextures [2]) {
					_meshRenderer.material.mainTexture = paddleTextures [2];
				}
				break;

				case Game.PaddleType.PaddleFour:
				if (_meshRenderer.material.mainTexture != paddleTextures [3]) {
					_meshRenderer.material.mainTexture = paddleTextures [3];
				}
				break;

				case Game.PaddleType.PaddleFive:
				if (_meshRenderer.material.mainTexture != paddleTextures [4]) {
					_meshRenderer.material.mainTexture = paddleTextures [4];
				}
				break;

				case Game.PaddleType.PaddleSix:
				if (_meshRenderer.material.mainTexture != paddleTextures [5]) {
					_meshRenderer.material.mainTexture = paddleTextures [5];
				}
				break;

				case Game.PaddleType.PaddleSeven:
				if (_meshRenderer.material.mainTexture != paddleTextures [6]) {
					_meshRenderer.material.mainTexture = paddleTextures [6];
				}
				break;

				case Game.PaddleType.PaddleEight:
				if (_meshRenderer.material.mainTexture != paddleTextures [7]) {
					_meshRenderer.material.mainTexture = paddleTextures [7];
				}
				break;
			}
		}
	}
}
