/*
 * Checks how InputController turns mouse and touch input into pointer messages on its own object.
 * Recorder stands in for the receiving script, keeping each message name and the last InputTouch.
 * Each test starts from the constructor's camera at z -10 and builds pads whose position and scale
 * set the hit rectangle. It maps world points to screen points for Host.mousePosition or
 * Host.touches, steps the scene and compares the recorded sequence. The raycast test adds a
 * second, turned camera that the camera button makes current.
 */
using System.Collections.Generic;
using ObnoNex;
using UnityEngine;
using Xunit;

/// <summary>
/// Records the pointer messages that an InputController sends to its object.
/// </summary>
public class Recorder : MonoBehaviour {
	public readonly List<string> messages = new List<string> ();
	public InputController.InputTouch last;

	/// <summary>
	/// Only the newest touch is kept, so tests can check the last message's data but not earlier
	/// ones.
	/// </summary>
	private void Record(string message, InputController.InputTouch inputTouch) {
		messages.Add (message);
		last = inputTouch;
	}

	/// <summary>
	/// These are reached by name through SendMessage, so a renamed method drops its message from
	/// the record.
	/// </summary>
	private void TouchOnDown(InputController.InputTouch t) { Record ("TouchOnDown", t); }
	private void TouchOnDownOther(InputController.InputTouch t) { Record ("TouchOnDownOther", t); }
	private void TouchOnDrag(InputController.InputTouch t) { Record ("TouchOnDrag", t); }
	private void TouchOnDragOther(InputController.InputTouch t) { Record ("TouchOnDragOther", t); }
	private void TouchOnUp(InputController.InputTouch t) { Record ("TouchOnUp", t); }
	private void TouchOnUpOther(InputController.InputTouch t) { Record ("TouchOnUpOther", t); }
}

public class InputTests : SceneTest {
	private readonly Camera _camera;

	/// <summary>
	/// The base constructor runs first and empties the scene, so this camera is the only object
	/// each test starts with.
	/// </summary>
	public InputTests() {
		_camera = new GameObject ("Camera").AddComponent<Camera> ();
		_camera.transform.position = new Vector3 (0, 0, -10);
	}

	private static Recorder Pad(Vector3 position, Vector3 scale) {
		GameObject pad = new GameObject ("Pad");
		pad.transform.position = position;
		pad.transform.localScale = scale;
		pad.AddComponent<InputController> ();
		return pad.AddComponent<Recorder> ();
	}

	[Fact]
	public void MouseButtonsSendDownDragAndUpInsideTheScaledRectangleAndTheOtherNamesOutside() {
		// Centred at (2, 0), 4 by 2: x 0 to 4, and x 1 to 3 once width is 0.5.
		Recorder pad = Pad (new Vector3 (2, 0, 0), new Vector3 (4, 2, 1));
		Host.mousePosition = _camera.WorldToScreenPoint (new Vector3 (3.5f, 0.5f, 0));

		// Pressed for a step gives Down, held for a further step gives Drag, and released gives
		// Up.
		Host.mouseButtons [0] = true;
		Host.Step (0.02f);
		Host.Step (0.02f);
		Host.mouseButtons [0] = false;
		Host.Step (0.02f);
		Assert.Equal (new[] { "TouchOnDown", "TouchOnDrag", "TouchOnUp" }, pad.messages);
		// For the mouse the touch position is the world point itself, with z 0.
		AssertNear (new Vector3 (3.5f, 0.5f, 0), pad.last.touchPos);

		pad.messages.Clear ();
		// With width 0.5 the rectangle shrinks to x 1 to 3, so the same point at x 3.5 now falls
		// outside.
		pad.GetComponent<InputController> ().width = 0.5f;
		Host.mouseButtons [2] = true;
		Host.Step (0.02f);
		Assert.Equal (new[] { "TouchOnDownOther" }, pad.messages);
		// The touch index is the mouse button number, here 2.
		Assert.Equal (2, pad.last.touchIndex);
	}

	[Fact]
	public void TouchesWinOverTheMouse() {
		Recorder pad = Pad (new Vector3 (2, 0, 0), new Vector3 (4, 2, 1));
		Vector2 inside = _camera.WorldToScreenPoint (new Vector3 (1, 0, 0));
		// The mouse is held down outside the pad at x -1, while the touches land inside at x 1.
		Host.mousePosition = _camera.WorldToScreenPoint (new Vector3 (-1, 0, 0));
		Host.mouseButtons [0] = true;

		foreach (TouchPhase phase in new[] { TouchPhase.Began, TouchPhase.Moved, TouchPhase.Stationary, TouchPhase.Ended }) {
			Host.touches.Add (new Touch { phase = phase, position = inside });
			Host.Step (0.02f);
		}
		// Only touch names for the inside point appear, so the touch was used; its four phases
		// give three messages.
		Assert.Equal (new[] { "TouchOnDown", "TouchOnDrag", "TouchOnUp" }, pad.messages);
		// Unlike the mouse case, a touch position comes back at the camera's depth, z -10.
		AssertNear (new Vector3 (1, 0, -10), pad.last.touchPos);
	}

	[Fact]
	public void RaycastCheckerCastsThroughTheCurrentTableCameraAndSendsTheHitPoint() {
		GameObject turned = Scenes.Make ("Camera Turned", new Vector3 (0, 0, -10), null, o => o.AddComponent<Camera> ());
		// Turned 180 degrees about z, this camera maps the screen point that meets (2, 1) onto
		// (-2, -1).
		turned.transform.rotation = Quaternion.Euler (new Vector3 (0, 0, 180));
		ButtonChangeCameraTable button = Scenes.Make ("Camera Button", Vector3.zero, null, o =>
			o.AddComponent<ButtonChangeCameraTable> ().cameras = new[] { _camera.gameObject, turned }).GetComponent<ButtonChangeCameraTable> ();
		Recorder pad = Pad (new Vector3 (2, 1, 0), Vector3.one);
		pad.gameObject.AddComponent<BoxCollider> ();
		pad.GetComponent<InputController> ().isRayCastChecker = true;
		new GameObject ("Other").AddComponent<BoxCollider> ().transform.position = new Vector3 (-2, -1, 0);
		Host.mousePosition = _camera.WorldToScreenPoint (new Vector3 (2, 1, 0));

		Host.mouseButtons [0] = true;
		Host.Step (0.02f);
		Assert.Equal ("TouchOnDown", pad.messages [0]);
		// The hit is the front face of the unit box centred at z 0, half a unit towards the
		// camera.
		AssertNear (new Vector3 (2, 1, -0.5f), pad.last.touchPos);

		// Through the turned camera the same screen point meets the other box.
		button.SendMessage ("TouchOnDown", new InputController.InputTouch (), SendMessageOptions.RequireReceiver);
		Host.Step (0.02f);
		// The button stays pressed, so the step sends a drag, and as the ray now hits the other
		// box the Other name is used.
		Assert.Equal ("TouchOnDragOther", pad.messages [1]);
		AssertNear (new Vector3 (-2, -1, -0.5f), pad.last.touchPos);
	}
}
