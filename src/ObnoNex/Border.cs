using UnityEngine;

namespace ObnoNex {
	/// <summary>
	/// A border of the table, whose sprite the table shows or hides.
	/// </summary>
	[RequireComponent (typeof(SpriteRenderer))]
	public class Border : MonoBehaviour {
		public void SetSpriteRenderer(bool flag) {
			GetComponent<SpriteRenderer> ().enabled = flag;
		}
	}
}
