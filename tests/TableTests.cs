/*
 * Plays the air hockey table end to end as Scenes.Table builds it, one frame of 1/60 s per
 * Host.Step. StartTable builds the scene for a mode and steps the first frame, in which the match
 * starts. StartTableWithPuckPlaced then steps until the puck placing ends and clears Host.log, so
 * each test sees only its own sounds, vibrations and animator flags. Collisions and goals are sent
 * straight to the scripts with SendMessage, and the pointer is pressed at world points through the
 * camera caught at start. Tests check Host.log, the static Game scores and state,
 * PlayerGate.isPlacingPuckNow and the transforms of objects found by name.
 */
using System;
using ObnoNex;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

/// <summary>
/// The table's scene as the example builds it, advanced in frames of 1/60 s.
/// </summary>
public class TableTests : SceneTest {
	private const float Frame = 1 / 60f;
	/// <summary>
	/// Caught once at start, so Press keeps mapping points through the first camera even after the
	/// camera button makes another current.
	/// </summary>
	private Camera _screen;

	/// <summary>
	/// Builds the table and steps its first frame, in which the match starts.
	/// </summary>
	private void StartTable(Game.Mode mode = Game.Mode.Easy) {
		Scenes.Table (mode);
		_screen = Camera.main;
		Host.Step (Frame);
	}

	private static void StepFor(float seconds) {
		// The count of frames is rounded, so 0.1 s gives 6 steps and 0.35 s gives 21.
		for (int i = 0; i < Math.Round (seconds / Frame); i++) {
			Host.Step (Frame);
		}
	}

	/// <summary>
	/// Steps until the puck is placed and awake.
	/// </summary>
	private void StartTableWithPuckPlaced(Game.Mode mode = Game.Mode.Easy) {
		StartTable (mode);
		while (PlayerGate.isPlacingPuckNow) {
			Host.Step (Frame);
		}
		// One more step after placing ends lets the puck wake before the test goes on.
		Host.Step (Frame);
		Host.log.Clear ();
	}

	/// <summary>
	/// Mouse button 0 pressed or held at a point of the table for a frame.
	/// </summary>
	private void Press(Vector3 worldPoint) {
		Host.mousePosition = _screen.WorldToScreenPoint (worldPoint);
		// The button is left down after the step, so a later Press is a drag unless a test
		// releases it first.
		Host.mouseButtons [0] = true;
		Host.Step (Frame);
	}

	private static T Find<T>(string name) where T : Component {
		// Only components of active objects are searched, and the first with that object name
		// wins; none gives null.
		return Array.Find (Object.FindObjectsOfType<T> (), c => c.gameObject.name == name);
	}

	private static Paddle PaddleOf(Game.Player player) {
		return Find<Paddle> ("Paddle " + player);
	}

	private static Rigidbody2D PuckBody {
		get { return Puck.Instance.GetComponent<Rigidbody2D> (); }
	}

	private static Collision2D Contact(Component other, float y, float normalY) {
		// The contact point sits on the y axis at y, and the normal points along y with normalY.
		return new Collision2D (other.gameObject, new Vector2 (0, y), new Vector2 (0, normalY));
	}

	private static void Goal(string gate) {
		// The puck's own collider is passed, as in a real goal; RequireReceiver makes a gate
		// without the handler throw.
		Find<PlayerGate> (gate).SendMessage ("OnTriggerEnter2D", Puck.Instance.GetComponent<Collider2D> (), SendMessageOptions.RequireReceiver);
	}

	[Theory]
	[InlineData (Game.Mode.Easy, 5)]
	[InlineData (Game.Mode.Medium, 7)]
	[InlineData (Game.Mode.Hard, 11)]
	[InlineData (Game.Mode.Insane, 17)]
	[InlineData (Game.Mode.TwoPlayers, 0)]
	public void MatchStartsWithTheTableResetAndTheComputersSpeedOfTheMode(Game.Mode mode, float speedAI) {
		// A leftover score is set before building to show that the match start resets both scores
		// to 0.
		Game.playerOneScore = 3;
		Scenes.Table (mode);
		// The paddle is moved before the first frame, so the check at (0, -2) shows the match
		// start puts it back.
		PaddleOf (Game.Player.PlayerOne).transform.position = new Vector3 (1, -1, 0);
		Host.Step (Frame);

		Assert.Equal ("sound game_start", Host.log [0]);
		Assert.Equal (Game.State.GameStarted, Game.Instance.gameState);
		Assert.Equal (0, Game.playerOneScore + Game.playerTwoScore);
		Assert.Equal (speedAI, GameTable.gameSpeedAI);
		AssertNear (new Vector3 (0, -2, 0), PaddleOf (Game.Player.PlayerOne).transform.position);
		Assert.False (Find<Border> ("Border PlayerOne").GetComponent<SpriteRenderer> ().enabled);
		Assert.True (GameTable.Instance.tapToPauseAnimator.GetBool ("CanPlayAnim"));
		// The puck starts at this large scale while it is placed, and shrinks to (0.5, 0.5, 1)
		// when placing ends.
		AssertNear (new Vector3 (1.375f, 1.375f, 2.75f), Puck.Instance.transform.localScale);

		StepFor (0.1f);
		Assert.False (GameTable.Instance.tapToPauseAnimator.GetBool ("CanPlayAnim"));
	}

	[Fact]
	public void AudioControllerPlaysOnlyTheClipsItHas() {
		StartTable ();
		Host.log.Clear ();

		AudioController.Instance.PlaySound ("goal");
		AudioController.Instance.PlaySound ("no such clip");
		Assert.Equal (new[] { "sound goal" }, Host.log);
	}

	[Fact]
	public void PlayerOnesPaddleFollowsThePointerAndTheComputerMovesPlayerTwos() {
		StartTableWithPuckPlaced ();
		Transform one = PaddleOf (Game.Player.PlayerOne).transform, two = PaddleOf (Game.Player.PlayerTwo).transform;

		Press (new Vector3 (1, -3, 0));
		AssertNear (new Vector3 (1, -3, 0), one.position);
		Press (new Vector3 (0.5f, -1, 0));
		AssertNear (new Vector3 (0.5f, -1, 0), one.position);

		// In player two's half the puck draws the computer at 5 units a second; the pointer there
		// moves neither paddle.
		Puck.Instance.transform.position = new Vector3 (2, 4, 0);
		for (int i = 0; i < 6; i++) {
			Press (new Vector3 (-1, 1, 0));
		}
		AssertNear (new Vector3 (0.5f, -1, 0), one.position);
		// Six frames are 0.1 s, so at 5 units a second paddle two goes 0.5 from (0, 2) towards the
		// puck at (2, 4): 0.5 along (1, 1)/√2 is about (0.35, 0.35).
		AssertNear (new Vector3 (0.35f, 2.35f, 0), two.position);

		Puck.Instance.transform.position = new Vector3 (0, -3, 0);
		StepFor (0.1f);
		// Back from (0.35, 2.35) is a distance of 0.5, which 5 units a second covers in the 0.1 s
		// stepped.
		AssertNear (new Vector3 (0, 2, 0), two.position);
	}

	[Fact]
	public void InTwoPlayersBothPaddlesAreMovedByHand() {
		StartTableWithPuckPlaced (Game.Mode.TwoPlayers);
		Puck.Instance.transform.position = new Vector3 (2, 4, 0);

		Press (new Vector3 (-1, 1, 0));
		StepFor (0.1f);
		// In two player mode the pointer in the upper half takes player two's paddle to itself.
		AssertNear (new Vector3 (-1, 1, 0), PaddleOf (Game.Player.PlayerTwo).transform.position);
	}

	[Fact]
	public void PaddleHittingThePuckSoundsGlowsPushesItAndSparks() {
		StartTableWithPuckPlaced ();
		Paddle paddle = PaddleOf (Game.Player.PlayerOne);
		Puck.Instance.transform.position = new Vector3 (0, 0, -1);

		paddle.SendMessage ("OnCollisionEnter2D", Contact (Puck.Instance, -0.3f, -1), SendMessageOptions.RequireReceiver);
		Assert.Equal (new[] { "sound paddle_hit" }, Host.log);
		Assert.True (paddle.glowOverlays [0].enabled);
		// The push is 12.5 a second over one frame, about 0.208 upwards.
		AssertNear (new Vector3 (0, 12.5f * Frame, 0), PuckBody.velocity);
		SpriteRenderer spark = Find<SpriteRenderer> ("Puck Hit Effect(Clone)");
		// The spark appears at the contact point, at the puck's depth of -1.
		AssertNear (new Vector3 (0, -0.3f, -1), spark.transform.position);

		StepFor (0.2f);
		Assert.False (paddle.glowOverlays [0].enabled);
		Vector2 velocity = PuckBody.velocity;
		paddle.SendMessage ("OnCollisionStay2D", Contact (Puck.Instance, -0.3f, -1), SendMessageOptions.RequireReceiver);
		// Each step of contact adds the same push again on top of the speed left after 0.2 s.
		Assert.Equal (velocity.y + 12.5f * Frame, PuckBody.velocity.y, 4);

		// A contact that goes on holds the glow from its last step.
		StepFor (0.1f);
		paddle.SendMessage ("OnCollisionStay2D", Contact (Puck.Instance, -0.3f, -1), SendMessageOptions.RequireReceiver);
		StepFor (0.1f);
		Assert.True (paddle.glowOverlays [0].enabled);

		StepFor (3);
		// Within 3 s the spark is destroyed, and a destroyed object compares equal to null.
		Assert.True (null == spark);
	}

	[Fact]
	public void PaddleGlowsForAnyCollisionButPushesAndSparksOnlyForThePuckWithParticlesOn() {
		StartTableWithPuckPlaced ();
		Paddle paddle = PaddleOf (Game.Player.PlayerOne);

		paddle.SendMessage ("OnCollisionEnter2D", Contact (PaddleOf (Game.Player.PlayerTwo), 0, -1), SendMessageOptions.RequireReceiver);
		Game.Instance.areParticlesEnabled = false;
		paddle.SendMessage ("OnCollisionEnter2D", Contact (Puck.Instance, -0.3f, -1), SendMessageOptions.RequireReceiver);
		Assert.Equal (new[] { "sound paddle_hit", "sound paddle_hit" }, Host.log);
		// The hit from the other paddle and the puck hit with particles off both sound, but
		// neither leaves a spark.
		Assert.Null (Find<SpriteRenderer> ("Puck Hit Effect(Clone)"));

		// The glow is held while the game is not started.
		Game.Instance.gameState = Game.State.GameFinished;
		StepFor (0.5f);
		Assert.True (paddle.glowOverlays [0].enabled);
		Game.Instance.gameState = Game.State.GameStarted;
		StepFor (0.2f);
		Assert.False (paddle.glowOverlays [0].enabled);
	}

	[Fact]
	public void PuckKeepsItsSpeedWithinLimitsAndSoundsAndGlowsOnAnyCollision() {
		StartTableWithPuckPlaced ();

		Puck.Instance.SendMessage ("OnCollisionEnter2D", Contact (Find<Border> ("Border PlayerOne"), 0, 1), SendMessageOptions.RequireReceiver);
		Assert.Equal (new[] { "sound puck_hit" }, Host.log);
		Assert.True (Puck.Instance.glowOverlays [0].enabled);
		StepFor (0.1f);
		Puck.Instance.SendMessage ("OnCollisionStay2D", Contact (Find<Border> ("Border PlayerOne"), 0, 1), SendMessageOptions.RequireReceiver);
		StepFor (0.1f);
		Assert.True (Puck.Instance.glowOverlays [0].enabled);

		PuckBody.velocity = new Vector2 (0, 100);
		Host.Step (Frame);
		// A speed of 100 is cut down to the top limit of 45.
		Assert.Equal (45, PuckBody.velocity.magnitude, 3);
		PuckBody.velocity = new Vector2 (1, 0);
		Host.Step (Frame);
		// A speed of 1 is raised to the low limit of 11, along its own direction.
		Assert.Equal (11, PuckBody.velocity.magnitude, 3);
		PuckBody.velocity = Vector2.zero;
		Host.Step (Frame);
		// A zero speed has no direction to raise, so it stays 0.
		Assert.Equal (0, PuckBody.velocity.magnitude);
	}

	[Theory]
	[InlineData (5, 0, 2.59f, 0)]
	[InlineData (-2, -6, -2, -4.22f)]
	[InlineData (1, 6, 1, 6)]
	public void PuckStaysOnTheTableButLeavesAlongYInTheCentreStrip(float x, float y, float clampedX, float clampedY) {
		StartTableWithPuckPlaced ();

		Puck.Instance.transform.position = new Vector3 (x, y, 0);
		Host.Step (Frame);
		AssertNear (new Vector3 (clampedX, clampedY, 0), Puck.Instance.transform.position);
	}

	[Fact]
	public void PuckIsFrozenWhileTheGameIsNotStartedAndMovesOnWhenItStarts() {
		StartTableWithPuckPlaced ();
		PuckBody.velocity = new Vector2 (0, 20);

		Game.Instance.gameState = Game.State.GameFinished;
		StepFor (0.5f);
		Assert.Equal (Vector2.zero, PuckBody.velocity);
		Game.Instance.gameState = Game.State.GameStarted;
		Host.Step (Frame);
		// The speed held before the stop comes back once the game starts again.
		Assert.Equal (new Vector2 (0, 20), PuckBody.velocity);
	}

	[Fact]
	public void GoalInPlayerOnesGateScoresForPlayerTwoAndPlacesThePuckOnPlayerOnesSide() {
		StartTableWithPuckPlaced ();
		PaddleOf (Game.Player.PlayerOne).transform.position = new Vector3 (1, -1, 0);

		Goal ("Gate PlayerOne");
		// The goal sounds, vibrates and sets the goal banner's flag, in that order.
		Assert.Equal (new[] { "sound goal", "vibrate", "Goal IsGoal True" }, Host.log);
		Assert.Equal (1, Game.playerTwoScore);
		Assert.Equal (0, Game.playerOneScore);
		AssertNear (new Vector3 (0, -2, 0), PaddleOf (Game.Player.PlayerOne).transform.position);
		// A goal in player one's gate turns the banner's parent 180 degrees; one in player two's
		// leaves it at 0.
		Assert.Equal (180, GameTable.Instance.goalAnimator.transform.parent.rotation.eulerAngles.z, 3);
		// The puck is placed on the side of the player who let the goal in, at the large placing
		// scale.
		AssertNear (new Vector3 (0, -3.5f, 0), Puck.Instance.transform.position);
		AssertNear (new Vector3 (1.375f, 1.375f, 2.75f), Puck.Instance.transform.localScale);

		StepFor (0.5f);
		Assert.DoesNotContain ("sound placing_puck", Host.log);
		StepFor (0.1f);
		// The placing sound comes between 0.5 and 0.6 s after the goal, and placing is over by 1
		// s.
		Assert.Contains ("sound placing_puck", Host.log);
		StepFor (0.4f);
		Assert.False (PlayerGate.isPlacingPuckNow);
		AssertNear (new Vector3 (0.5f, 0.5f, 1), Puck.Instance.transform.localScale);
		AssertNear (new Vector3 (0, -3.5f, 0), Puck.Instance.transform.position);
	}

	[Fact]
	public void GoalInPlayerTwosGateScoresForPlayerOneAndOnlyThePuckScores() {
		StartTableWithPuckPlaced ();

		Find<PlayerGate> ("Gate PlayerTwo").SendMessage ("OnTriggerEnter2D", PaddleOf (Game.Player.PlayerOne).GetComponent<Collider2D> (), SendMessageOptions.RequireReceiver);
		// Only the puck's collider counts; a paddle entering the gate logs nothing.
		Assert.Empty (Host.log);
		Goal ("Gate PlayerTwo");
		Assert.Equal (1, Game.playerOneScore);
		Assert.Equal (0, GameTable.Instance.goalAnimator.transform.parent.rotation.eulerAngles.z, 3);
		AssertNear (new Vector3 (0, 3.5f, 0), Puck.Instance.transform.position);
	}

	[Fact]
	public void GoalWhileThePuckIsPlacedStartsThePlacingAndTheBannerAgain() {
		StartTableWithPuckPlaced ();

		Goal ("Gate PlayerOne");
		StepFor (0.6f);
		// This goal falls while the first puck is still being placed, 0.6 s after the first goal.
		Goal ("Gate PlayerTwo");
		StepFor (0.3f);
		Assert.True (PlayerGate.isPlacingPuckNow);
		// The placing restarts on player two's side with the large scale, as a fresh goal's would.
		AssertNear (new Vector3 (0, 3.5f, 0), Puck.Instance.transform.position);
		AssertNear (new Vector3 (1.375f, 1.375f, 2.75f), Puck.Instance.transform.localScale);
		StepFor (1.2f);
		Assert.True (GameTable.Instance.goalAnimator.GetBool ("IsGoal"));
	}

	[Fact]
	public void SeventhGoalFinishesTheGameWithTheWinAndLoseBanners() {
		StartTableWithPuckPlaced ();
		// Six plus this goal makes seven, which ends the match, so no puck is placed.
		Game.playerTwoScore = 6;

		Goal ("Gate PlayerOne");
		Assert.Equal (Game.State.GameFinished, Game.Instance.gameState);
		Assert.True (GameTable.Instance.youWinAnimator.GetBool ("isWin"));
		Assert.True (GameTable.Instance.youLoseAnimator.GetBool ("isLose"));
		Assert.False (PlayerGate.isPlacingPuckNow);
		StepFor (1);
		Assert.DoesNotContain ("sound placing_puck", Host.log);
	}

	[Fact]
	public void ScoreViewShowsItsPlayersDigitAndFlashesOnAChange() {
		StartTableWithPuckPlaced ();
		SpriteRenderer view = Find<SpriteRenderer> ("Score PlayerTwo");

		Goal ("Gate PlayerOne");
		Host.Step (Frame);
		Assert.Equal ("digit 1", view.sprite.name);
		Assert.Equal ("digit 0", Find<SpriteRenderer> ("Score PlayerOne").sprite.name);
		// The changed score's view blinks: off right after the goal, on at 0.35 s, off again 0.3 s
		// later, then steady on.
		Assert.False (view.enabled);
		StepFor (0.35f);
		Assert.True (view.enabled);
		StepFor (0.3f);
		Assert.False (view.enabled);
		StepFor (1.8f);
		Assert.True (view.enabled);
		StepFor (0.3f);
		// Still on after another 0.3 s, so the blinking has stopped.
		Assert.True (view.enabled);
	}

	[Fact]
	public void ScoreViewShowsTheLastDigitForLargerScoresAndTurnsWithTheCameraInTwoPlayers() {
		StartTable (Game.Mode.TwoPlayers);
		Game.playerOneScore = 20;

		// The button is pressed by message, which switches to the turned camera without moving the
		// pointer.
		Find<ButtonChangeCameraTable> ("Camera Button").SendMessage ("TouchOnDown", new InputController.InputTouch (), SendMessageOptions.RequireReceiver);
		Host.Step (Frame);
		Assert.Equal ("digit 7", Find<SpriteRenderer> ("Score PlayerOne").sprite.name);
		// In two player mode the score view turns 180 degrees with the new camera.
		Assert.Equal (180, Find<Transform> ("Score PlayerOne").rotation.eulerAngles.z, 3);
	}

	[Fact]
	public void CameraButtonMakesTheNextCameraCurrentInTurn() {
		StartTable ();
		GameObject first = ButtonChangeCameraTable.currentCamera;

		// The camera button's place on the table; the release step between presses makes the
		// second one a fresh press.
		Press (new Vector3 (2.3f, 4.5f, 0));
		Host.mouseButtons [0] = false;
		Host.Step (Frame);
		Assert.Equal ("Camera Turned", ButtonChangeCameraTable.currentCamera.name);
		Assert.Equal (1, ButtonChangeCameraTable.Index);
		// The camera left behind is deactivated, and with two cameras the index goes 0, 1, 0.
		Assert.False (first.activeInHierarchy);

		Press (new Vector3 (2.3f, 4.5f, 0));
		Assert.Same (first, ButtonChangeCameraTable.currentCamera);
		Assert.Equal (0, ButtonChangeCameraTable.Index);
		Assert.True (first.activeInHierarchy);
	}

	[Fact]
	public void SkinViewsShowTheChosenTypes() {
		StartTable ();
		Transform paddleTwo = PaddleOf (Game.Player.PlayerTwo).transform;
		MeshRenderer table = Find<MeshRenderer> ("Table");

		Assert.Equal ("puck 2", Puck.Instance.GetComponent<SpriteRenderer> ().sprite.name);
		Assert.Equal ("puck 2", Find<MeshRenderer> ("Puck Mesh").material.mainTexture.name);
		Assert.Equal ("paddle 7", paddleTwo.GetComponent<SpriteRenderer> ().sprite.name);
		Assert.Equal ("paddle 7", paddleTwo.GetComponentsInChildren<MeshRenderer> () [0].material.mainTexture.name);
		Assert.Equal ("table field 1", table.materials [0].mainTexture.name);
		Assert.Equal ("table rim 1", table.materials [1].mainTexture.name);

		Game.Instance.paddleTypePlayer2 = Game.PaddleType.PaddleFive;
		Game.Instance.tableType = Game.TableType.TableSeven;
		// Disabling and enabling the table view runs its OnEnable again, which applies the new
		// table type; the paddle view takes its new type with the step alone.
		table.GetComponent<TableTypeView> ().enabled = false;
		table.GetComponent<TableTypeView> ().enabled = true;
		Host.Step (Frame);
		// The sprite names count one lower than the enum names: PaddleFive shows paddle 4 and
		// TableSeven table rim 6.
		Assert.Equal ("paddle 4", paddleTwo.GetComponent<SpriteRenderer> ().sprite.name);
		Assert.Equal ("table rim 6", table.materials [1].mainTexture.name);
	}
}
