using UnityEngine;
using Xunit;

public class GeneralScriptsTests : SceneTest {
	[Fact]
	public void BillboardTurnsAboutTheVerticalToFaceTheCameraAndHidesBehindIt() {
		new GameObject ("Camera").AddComponent<Camera> ().transform.position = new Vector3 (0, 0, -10);
		GameObject billboard = new GameObject ("Billboard");
		billboard.AddComponent<SpriteRenderer> ();
		billboard.AddComponent<BillboardLaub> ();
		billboard.transform.position = new Vector3 (3, 2, 0);

		Host.Step (0.02f);
		// The camera's direction from (3, 2, 0) is (-3, -2, -10); with the height dropped it is
		// (-3, 0, -10), of length about 10.44, which normalises to (-0.287, 0, -0.958).
		AssertNear (new Vector3 (-0.287f, 0, -0.958f), billboard.transform.rotation * Vector3.forward);
		Assert.True (billboard.GetComponent<Renderer> ().enabled);

		// A z of -11 lies behind the camera at z -10, so the renderer is turned off.
		billboard.transform.position = new Vector3 (3, 2, -11);
		Host.Step (0.02f);
		Assert.False (billboard.GetComponent<Renderer> ().enabled);
	}

	[Fact]
	public void FogSetsTheScenesFogColourAtStart() {
		new GameObject ("Fog").AddComponent<Fog> ().fogColor = new Color (0.2f, 0.3f, 0.4f);

		Host.Step (0.02f);
		Assert.Equal (new Color (0.2f, 0.3f, 0.4f), RenderSettings.fogColor);
	}

	[Fact]
	public void FpsCounterShowsTheFramesOfEachSecondAndF1TogglesIt() {
		new GameObject ("Counter").AddComponent<FpsCounter> ();

		// 61 frames of 0.0165 s make the first span longer than a second; the frame that starts the
		// count is counted in the first span only.
		for (int i = 0; i < 123; i++) {
			Host.Step (0.0165f);
		}
		Assert.Equal (new[] { "(0, 0, 200, 20) FPS : 61.00" }, Host.labels);

		Host.keysDown.Add (KeyCode.F1);
		Host.Step (0.0165f);
		// The second empty step shows that hiding holds after the key press, until F1 comes again.
		Assert.Empty (Host.labels);
		Host.Step (0.0165f);
		Assert.Empty (Host.labels);

		Host.keysDown.Add (KeyCode.F1);
		Host.Step (0.0165f);
		Assert.Single (Host.labels);
	}

	[Fact]
	public void LevelJumpLoadsItsLevelWhenAnyColliderEnters() {
		string loaded = null;
		Host.levelLoader = level => loaded = level;
		LevelJump exit = new GameObject ("Exit").AddComponent<LevelJump> ();
		exit.levelName = "Table";

		// The trigger carries no collider at all, which shows that any entry loads the level.
		exit.SendMessage ("OnTriggerEnter", null, SendMessageOptions.RequireReceiver);
		Host.Step (0.02f);
		Assert.Equal ("Table", loaded);
		// The exit is destroyed by the step, and the stub's equality makes a destroyed object
		// equal null.
		Assert.True (null == exit);
	}

	[Theory]
	[InlineData (MouseLook.RotationAxes.MouseXAndY, 300, 15)]
	[InlineData (MouseLook.RotationAxes.MouseX, 0, 15)]
	[InlineData (MouseLook.RotationAxes.MouseY, 300, 0)]
	public void MouseLookTurnsByItsAxesWithThePitchClamped(MouseLook.RotationAxes axes, float pitch, float yaw) {
		GameObject head = new GameObject ("Head");
		head.AddComponent<Rigidbody> ();
		head.AddComponent<MouseLook> ().axes = axes;

		// Mouse Y of 10 at sensitivity 15 asks for a pitch of 150, clamped to maximumY 60.
		Host.axes ["Mouse X"] = 1;
		Host.axes ["Mouse Y"] = 10;
		Host.Step (0.02f);
		// The clamped pitch of 60 turns the other way and reads 300 in 0 to 360 degrees; the yaw
		// of 15 is Mouse X 1 times sensitivity 15.
		AssertNear (new Vector3 (pitch, yaw, 0), head.transform.localEulerAngles);
		Assert.True (head.GetComponent<Rigidbody> ().freezeRotation);
	}

	[Fact]
	public void RotateObjectSpinsByItsDegreesPerSecond() {
		RotateObject spinner = new GameObject ("Spinner").AddComponent<RotateObject> ();
		spinner.axisSpeed = new Vector3 (0, 90, 0);

		Host.Step (0.5f);
		// 90 degrees a second over 0.5 s gives 45.
		AssertNear (new Vector3 (0, 45, 0), spinner.transform.localEulerAngles);
	}

	[Fact]
	public void SpawnerPutsTheObjectBackAtItsStartOnceBelowUnderY() {
		Spawner spawner = new GameObject ("Ball").AddComponent<Spawner> ();
		spawner.startPosition = new Vector3 (1, 5, 0);
		spawner.underY = -10;

		Host.Step (0.02f);
		AssertNear (new Vector3 (1, 5, 0), spawner.transform.position);

		spawner.transform.position = new Vector3 (1, -9, 0);
		Host.Step (0.02f);
		// -9 is still above underY -10, so the object is left where it is.
		AssertNear (new Vector3 (1, -9, 0), spawner.transform.position);

		spawner.transform.position = new Vector3 (1, -11, 0);
		Host.Step (0.02f);
		AssertNear (new Vector3 (1, 5, 0), spawner.transform.position);
	}
}
