using UnityEngine;

namespace ObnoNex {
	/// <summary>
	/// The button that switches between the table's cameras; tapped, the next camera is the current one.
	/// </summary>
	public class ButtonChangeCameraTable : MonoBehaviour {
		public static GameObject currentCamera;
		public GameObject[] cameras;
		private static int _index;

		public static int Index {
			get {
				return _index;
			}
		}

		private void Awake() {
			_index = 0;
			ShowCurrentCamera ();
		}

		private void TouchOnDown(InputController.InputTouch inputTouch) {
			_index = (_index + 1) % cameras.Length;
			ShowCurrentCamera ();
		}

		private void ShowCurrentCamera() {
			for (int i = 0; i < cameras.Length; i++) {
				cameras [i].SetActive (i == _index);
			}
			currentCamera = cameras [_index];
		}
	}
}
