/*
 * Keeps the puck mesh's texture matched to the puck type chosen in Game, which both players share.
 * Each frame it maps the eight puck types in order onto puckTextures[0] to [7] and assigns the
 * texture only when it differs.
 */
using UnityEngine;

namespace ObnoNex {
	/// <summary>
	/// Controls the current type of puck mesh for specified Player.
	/// </summary>
	[RequireComponent (typeof(MeshRenderer))]
	public class PuckTypeMeshView : MonoBehaviour {
		public Texture[] puckTextures;
		private MeshRenderer _meshRenderer;

		private void Awake() {
			_meshRenderer = GetComponent<MeshRenderer>();
		}

		private void Update() {
			// Exactly eight textures are required because the cases index 0 to 7 directly; with
			// any other count, or with no renderer or material, nothing changes.
			if (null == _meshRenderer || null == _meshRenderer.material || puckTextures == null || puckTextures.Length != 8) {
				return;
			}

			// Read every frame rather than on an event, so a new selection shows on the next
			// frame; PuckFive, for example, selects puckTextures[4].
			switch (Game.Instance.puckType) {
				case Game.PuckType.PuckOne:
				if (_meshRenderer.material.mainTexture != puckTextures[0]) {
					_meshRenderer.material.mainTexture = puckTextures[0];
				}
				break;
				
				case Game.PuckType.PuckTwo:
				if (_meshRenderer.material.mainTexture != puckTextures[1]) {
					_meshRenderer.material.mainTexture = puckTextures[1];
				}
				break;
				
				case Game.PuckType.PuckThree:
				if (_meshRenderer.material.mainTexture != puckTextures[2]) {
					_meshRenderer.material.mainTexture = puckTextures[2];
				}
				break;
				
				case Game.PuckType.PuckFour:
				if (_meshRenderer.material.mainTexture != puckTextures[3]) {
					_meshRenderer.material.mainTexture = puckTextures[3];
				}
				break;
				
				case Game.PuckType.PuckFive:
				if (_meshRenderer.material.mainTexture != puckTextures[4]) {
					_meshRenderer.material.mainTexture = puckTextures[4];
				}
				break;
				
				case Game.PuckType.PuckSix:
				if (_meshRenderer.material.mainTexture != puckTextures[5]) {
					_meshRenderer.material.mainTexture = puckTextures[5];
				}
				break;
				
				case Game.PuckType.PuckSeven:
				if (_meshRenderer.material.mainTexture != puckTextures[6]) {
					_meshRenderer.material.mainTexture = puckTextures[6];
				}
				break;
				
				case Game.PuckType.PuckEight:
				if (_meshRenderer.material.mainTexture != puckTextures[7]) {
					_meshRenderer.material.mainTexture = puckTextures[7];
				}
				break;
			}
		}
	}
}
