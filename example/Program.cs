// Unity's part: builds the scenes with blank placeholder art, feeds scripted input, advances frames
// and prints what a player would see and hear.
using System;
using System.Collections.Generic;
using ObnoNex;
using UnityEngine;
using Object = UnityEngine.Object;

/// <summary>
/// The scenes, as Unity's editor would hold them.
/// </summary>
public static class Scenes {
	/// <summary>
	/// The General scene sets only component fields: a spinner with axisSpeed (0, 90, 0), a ball
	/// whose Spawner has startPosition (0, 5, 5) and underY -5, and an exit whose LevelJump names
	/// "Table".
	/// </summary>
	public static void General() {
		// The scene's only camera sits at (0, 1, -10), so Camera.main finds it once it is active.
		Make ("Main Camera", new Vector3 (0, 1, -10), null, o => {
			o.AddComponent<Camera> ();
			o.AddComponent<Rigidbody> ();
			o.AddComponent<MouseLook> ();
			o.AddComponent<FpsCounter> ();
			o.AddComponent<Fog> ().fogColor = new Color (0.5f, 0.6f, 0.7f);
		});
		Make ("Billboard", new Vector3 (3, 1, 5), null, o => {
			o.AddComponent<SpriteRenderer> ();
			o.AddComponent<BillboardLaub> ();
		});
		Make ("Spinner", new Vector3 (-3, 1, 5), null, o => o.AddComponent<RotateObject> ().axisSpeed = new Vector3 (0, 90, 0));
		Make ("Ball", Vector3.zero, null, o => {
			o.AddComponent<Spawner> ().startPosition = new Vector3 (0, 5, 5);
			// AddComponent's result takes just one assignment in the lambda, so the second Spawner
			// field is set through GetComponent, which finds the component just added.
			o.GetComponent<Spawner> ().underY = -5;
		});
		// The level name is passed on, but Main's Host.levelLoader ignores it and always builds
		// Table in Easy mode.
		Make ("Exit", new Vector3 (0, 0, 20), null, o => o.AddComponent<LevelJump> ().levelName = "Table");
	}

	/// <summary>
	/// The table, player one at the bottom and player two at the top, seen by an orthographic camera
	/// 10 units high.
	/// </summary>
	public static void Table(Game.Mode mode) {
		// Both cameras stand at the same spot, and the second is rolled 180 degrees about z. Both
		// stay active until the Camera Button below awakes and leaves only cameras[0] active.
		GameObject[] cameras = {
			Make ("Camera", new Vector3 (0, 0, -10), null, o => o.AddComponent<Camera> ()),
			Make ("Camera Turned", new Vector3 (0, 0, -10), null, o => {
				o.AddComponent<Camera> ();
				o.transform.rotation = Quaternion.Euler (new Vector3 (0, 0, 180));
			})
		};
		// These fields are set before Game's Awake. paddleTypePlayer1 is not set, so it keeps the
		// enum default PaddleOne.
		Make ("Game", Vector3.zero, null, o => {
			Game game = o.AddComponent<Game> ();
			game.gameMode = mode;
			game.areParticlesEnabled = true;
			game.puckType = Game.PuckType.PuckThree;
			game.paddleTypePlayer2 = Game.PaddleType.PaddleEight;
			game.tableType = Game.TableType.TableTwo;
		});
		// Array.ConvertAll gives each placeholder clip its name from the list, which is the name
		// that AudioController.PlaySound matches. A sound name outside this list plays nothing.
		Make ("Audio", Vector3.zero, null, o => o.AddComponent<AudioController> ().clips = Array.ConvertAll (
			new[] { "game_start", "goal", "placing_puck", "paddle_hit", "puck_hit" }, clip => new AudioClip { name = clip }));
		// materials[0] and materials[1] are read back in Main as the field and rim textures. Each
		// set has 7 textures, one for each TableType member.
		Make ("Table", new Vector3 (0, 0, 1), null, o => {
			o.AddComponent<MeshRenderer> ().materials = new[] { new Material (), new Material () };
			o.AddComponent<TableTypeView> ().tableTexturesFirst = Art<Texture> ("table field ", 7);
			o.GetComponent<TableTypeView> ().tableTexturesSecond = Art<Texture> ("table rim ", 7);
		});
		// The puck's localScale.x of 0.5 is its diameter in Collide, so its radius is 0.25.
		Make ("Puck", Vector3.zero, null, o => {
			o.transform.localScale = new Vector3 (0.5f, 0.5f, 1);
			o.AddComponent<Collider2D> ();
			// There are 8 sprites, named "puck 0" to "puck 7", one for each PuckType member in
			// order.
			o.AddComponent<PuckTypeView> ().puckSprites = Art<Sprite> ("puck ", 8);
			o.AddComponent<Puck> ();
			Make ("Puck Glow", Vector3.zero, o.transform, glow => glow.AddComponent<SpriteRenderer> ().enabled = false);
			Make ("Puck Mesh", Vector3.zero, o.transform, mesh => mesh.AddComponent<PuckTypeMeshView> ().puckTextures = Art<Texture> ("puck ", 8));
		});
		// The effect is made once, before the loop, so both paddles get the same object as
		// puckCollisionEffectPrefab.
		GameObject effect = Make ("Puck Hit Effect", new Vector3 (0, 0, -20), null, o => o.AddComponent<SpriteRenderer> ());
		foreach (Game.Player player in new[] { Game.Player.PlayerOne, Game.Player.PlayerTwo }) {
			// With side -1 for player one and 1 for player two, each player's objects mirror
			// across y 0. The paddles start at y -2 and 2, and the borders sit at x -2.8 and 2.8.
			float side = player == Game.Player.PlayerOne ? -1 : 1;
			// C# gives each foreach pass a fresh player variable, so each lambda keeps its own
			// player. Make runs the lambda at once, so the button's lambda below reads this paddle
			// already built.
			GameObject paddle = Make ("Paddle " + player, new Vector3 (0, 2 * side, 0), null, o => {
				o.transform.localScale = new Vector3 (0.7f, 0.7f, 1);
				o.AddComponent<Collider2D> ();
				o.AddComponent<PaddleTypeView> ().player = player;
				o.GetComponent<PaddleTypeView> ().paddleSprites = Art<Sprite> ("paddle ", 8);
				Make ("Glow", Vector3.zero, o.transform, glow => glow.AddComponent<SpriteRenderer> ().enabled = false);
				Make ("Mesh", Vector3.zero, o.transform, mesh => {
					mesh.AddComponent<PaddleTypeMeshView> ().player = player;
					mesh.GetComponent<PaddleTypeMeshView> ().paddleTextures = Art<Texture> ("paddle ", 8);
				});
				o.AddComponent<Paddle> ().puckCollisionEffectPrefab = effect;
			});
			// A box 5 high centred at y ±2.5 spans y 0 to ±5, which is that player's half of the
			// 10-unit view. A width of 5.6 spans x -2.8 to 2.8, out to the borders.
			Make ("Button " + player, new Vector3 (0, 2.5f * side, 0), null, o => {
				o.transform.localScale = new Vector3 (5.6f, 5, 1);
				o.AddComponent<InputController> ();
				o.AddComponent<ButtonPlayer> ().player = player;
				// ButtonPlayer's Awake reads paddle.transform.position, so paddle must be set
				// before activation. Make's inactive build guarantees this.
				o.GetComponent<ButtonPlayer> ().paddle = paddle.GetComponent<Paddle> ();
			});
			// Collide fires the gate when the puck's centre is strictly inside this box: |dx| <
			// 1.5 and |dy| < 0.2, which for player two spans y 4.6 to 5.0.
			Make ("Gate " + player, new Vector3 (0, 4.8f * side, 0), null, o => {
				o.transform.localScale = new Vector3 (3, 0.4f, 1);
				o.AddComponent<PlayerGate> ().player = player;
			});
			Make ("Score " + player, new Vector3 (2.2f, 0.6f * side, 0), null, o => {
				o.AddComponent<PlayerScoreView> ().player = player;
				o.GetComponent<PlayerScoreView> ().spriteDigits = Art<Sprite> ("digit ", 8);
				o.GetComponent<PlayerScoreView> ().rotations = new float[] { 0, 180 };
			});
			Make ("Border " + player, new Vector3 (2.8f * side, 0, 0), null, o => o.AddComponent<Border> ());
		}
		// This must come after cameras is built, because ButtonChangeCameraTable's Awake runs on
		// activation and indexes cameras.
		Make ("Camera Button", new Vector3 (2.3f, 4.5f, 0), null, o => {
			o.transform.localScale = new Vector3 (0.6f, 0.6f, 1);
			o.AddComponent<InputController> ();
			o.AddComponent<ButtonChangeCameraTable> ().cameras = cameras;
		});
		// The banners are made children of this empty object. Main prints its z rotation through
		// goalAnimator.transform.parent.
		GameObject banners = Make ("Banners", Vector3.zero, null, o => { });
		Make ("Game Table", Vector3.zero, null, o => {
			GameTable table = o.AddComponent<GameTable> ();
			table.tapToPauseAnimator = Make ("Tap To Pause", Vector3.zero, banners.transform, a => a.AddComponent<Animator> ()).GetComponent<Animator> ();
			table.goalAnimator = Make ("Goal", Vector3.zero, banners.transform, a => a.AddComponent<Animator> ()).GetComponent<Animator> ();
			table.youWinAnimator = Make ("You Win", Vector3.zero, banners.transform, a => a.AddComponent<Animator> ()).GetComponent<Animator> ();
			table.youLoseAnimator = Make ("You Lose", Vector3.zero, banners.transform, a => a.AddComponent<Animator> ()).GetComponent<Animator> ();
		});
	}

	/// <summary>
	/// A new object, inactive while build adds and sets its components, as a scene holds them before
	/// it loads; then their Awake and OnEnable run.
	/// </summary>
	public static GameObject Make(string name, Vector3 position, Transform parent, Action<GameObject> build) {
		// The object stays inactive until build has run, so the components find their fields set
		// when they awake. This is why ButtonPlayer.paddle and ButtonChangeCameraTable.cameras are
		// ready in their Awake.
		GameObject gameObject = new GameObject (name);
		gameObject.SetActive (false);
		gameObject.transform.parent = parent;
		gameObject.transform.position = position;
		build (gameObject);
		gameObject.SetActive (true);
		return gameObject;
	}

	/// <summary>
	/// Blank placeholder art, named in turn.
	/// </summary>
	private static T[] Art<T>(string name, int count) where T : Object, new() {
		// For example, Art<Sprite>("puck ", 8) gives sprites named "puck 0" to "puck 7", so an
		// index matches its enum member's position.
		T[] art = new T[count];
		for (int i = 0; i < count; i++) {
			art [i] = new T { name = name + i };
		}
		return art;
	}

	/// <summary>
	/// Holds the paddles that touched the puck in the last Collide, so that a first contact sends
	/// Enter and a continued one sends Stay. A paddle leaves the set as soon as it is apart.
	/// </summary>
	private static readonly HashSet<Paddle> _touching = new HashSet<Paddle> ();

	/// <summary>
	/// Unity's physics on the table: a paddle that touches the puck bounces it back, and both get the
	/// collision messages; the puck inside a gate's box triggers the gate.
	/// </summary>
	public static void Collide() {
		// The General scene has no puck, so Collide does nothing there.
		if (null == Puck.Instance) {
			return;
		}
		Transform puck = Puck.Instance.transform;
		Rigidbody2D body = puck.GetComponent<Rigidbody2D> ();
		foreach (Paddle paddle in Object.FindObjectsOfType<Paddle> ()) {
			Vector2 toPaddle = paddle.transform.position - puck.position;
			// Two circles touch when their centres are no farther apart than the sum of their
			// radii, each radius being localScale.x / 2. For paddle 0.7 and puck 0.5, that is 0.6.
			if (toPaddle.magnitude > (paddle.transform.localScale.x + puck.localScale.x) / 2) {
				_touching.Remove (paddle);
				continue;
			}
			Vector2 normal = toPaddle.normalized;
			// speedToPaddle is the dot product of the velocity with the unit normal toward the
			// paddle. Only an approaching puck is reflected, by v - 2(v·n)n: (0, 3) with n = (0,
			// 1) becomes (0, -3). A puck already moving away keeps its velocity.
			float speedToPaddle = body.velocity.x * normal.x + body.velocity.y * normal.y;
			if (speedToPaddle > 0) {
				body.velocity = body.velocity + normal * (-2 * speedToPaddle);
			}
			// HashSet.Add returns true only when the paddle was not already in the set, which
			// marks a new contact.
			string message = _touching.Add (paddle) ? "OnCollisionEnter2D" : "OnCollisionStay2D";
			// The contact point is on the puck's rim, half its scale along the normal toward the
			// paddle.
			Vector2 point = puck.position + (Vector3)(normal * (puck.localScale.x / 2));
			// Each side gets a Collision2D naming the other object, with the normal flipped for
			// the paddle. DontRequireReceiver lets objects without the handler pass silently.
			paddle.SendMessage (message, new Collision2D (puck.gameObject, point, normal), SendMessageOptions.DontRequireReceiver);
			puck.SendMessage (message, new Collision2D (paddle.gameObject, point, -normal), SendMessageOptions.DontRequireReceiver);
		}
		foreach (PlayerGate gate in Object.FindObjectsOfType<PlayerGate> ()) {
			Vector3 offset = puck.position - gate.transform.position;
			if (Math.Abs (offset.x) < gate.transform.localScale.x / 2 && Math.Abs (offset.y) < gate.transform.localScale.y / 2) {
				gate.SendMessage ("OnTriggerEnter2D", puck.GetComponent<Collider2D> (), SendMessageOptions.DontRequireReceiver);
			}
		}
	}
}

public static class Program {
	/// <summary>
	/// Counts the Host.log entries printed so far. Main never calls Host.Unload, and a level load
	/// does not clear the log, so the count stays in step with it.
	/// </summary>
	private static int _printed;
	/// <summary>
	/// This is the camera used to turn world points into mouse positions. It is taken once, right
	/// after the table loads.
	/// </summary>
	private static Camera _screen;

	public static void Main() {
		Host.levelLoader = level => Scenes.Table (Game.Mode.Easy);
		Console.WriteLine ("== The general scripts' scene");
		Scenes.General ();
		// The first step runs every new behaviour's Start before its first Update.
		Step (1);
		Transform camera = Camera.main.transform;
		Transform billboard = Find<BillboardLaub> ();
		Console.WriteLine ("fog colour " + RenderSettings.fogColor + ", camera's rigidbody freezeRotation " + camera.GetComponent<Rigidbody> ().freezeRotation);
		Console.WriteLine ("billboard turned to the camera: angles " + billboard.rotation.eulerAngles + ", shown " + billboard.GetComponent<Renderer> ().enabled);

		// Host clears axes after each step, so this mouse movement lasts one frame.
		Host.axes ["Mouse X"] = 1;
		Host.axes ["Mouse Y"] = 10;
		Step (1);
		Console.WriteLine ("mouse moved right and far up: camera angles " + camera.localEulerAngles + ", the pitch clamped to 60");
		// 70 frames of 1/60 s make about 1.17 s.
		Step (70);
		Console.WriteLine ("after more than a second: label " + string.Join (", ", Host.labels));
		// keysDown is also cleared after each step, so each Add is one press.
		Host.keysDown.Add (KeyCode.F1);
		Step (1);
		Console.WriteLine ("F1: labels shown " + Host.labels.Count);
		Host.keysDown.Add (KeyCode.F1);
		Step (1);
		Console.WriteLine ("F1 again: label " + string.Join (", ", Host.labels));
		Host.axes ["Mouse X"] = 12;
		Step (1);
		Console.WriteLine ("mouse moved far right: camera angles " + camera.localEulerAngles + ", billboard behind it shown " + billboard.GetComponent<Renderer> ().enabled);
		Console.WriteLine ("spinner's angles at " + Time.time.ToString ("F2") + " s: " + Find<RotateObject> ().localEulerAngles);

		Transform ball = Find<Spawner> ();
		Console.Write ("ball at its start " + ball.position + " falls, y:");
		// From y 5, eleven moves of -1 reach -6, past the Spawner's underY of -5.
		for (int i = 0; i < 11; i++) {
			ball.position = ball.position + new Vector3 (0, -1, 0);
			Step (1);
			Console.Write (" " + ball.position.y);
		}
		Console.WriteLine (" (below -5 it is back at the start)");
		Console.WriteLine ("the camera walks into the exit's trigger");
		// Collide handles only the table, so the trigger message is sent by hand. LevelJump's load
		// then happens at the end of the next Host.Step: the scene is destroyed and levelLoader
		// builds Table.
		Find<LevelJump> ().SendMessage ("OnTriggerEnter", null, SendMessageOptions.DontRequireReceiver);
		Step (1);

		Console.WriteLine ("== The table's scene, Easy: the computer plays player two");
		// After the load, only cameras[0] is active, so Camera.main is the unrotated camera.
		_screen = Camera.main;
		Step (1);
		Transform puck = Puck.Instance.transform;
		Console.WriteLine ("match started: state " + Game.Instance.gameState + ", score " + Game.playerOneScore + " : " + Game.playerTwoScore + ", computer's speed " + GameTable.gameSpeedAI + ", puck's scale " + puck.localScale);
		Console.WriteLine ("skins: puck " + puck.GetComponent<SpriteRenderer> ().sprite.name + " / " + Find<PuckTypeMeshView> ().GetComponent<MeshRenderer> ().material.mainTexture.name
			+ ", paddles " + Find<PaddleTypeView> ().GetComponent<SpriteRenderer> ().sprite.name + " / " + Object.FindObjectsOfType<PaddleTypeView> () [1].GetComponent<SpriteRenderer> ().sprite.name
			+ ", table " + Find<TableTypeView> ().GetComponent<MeshRenderer> ().materials [0].mainTexture.name + " / " + Find<TableTypeView> ().GetComponent<MeshRenderer> ().materials [1].mainTexture.name);
		// 60 frames make one second.
		Step (60);
		Console.WriteLine ("puck placed at " + puck.position + ", scale " + puck.localScale);
		for (int i = 0; i < 2; i++) {
			// A tap is the button down for one frame and up for the next. GetMouseButtonDown is
			// true only in the frame where it turns on. Two taps take Index from 0 to 1 and back
			// to 0, so play goes on with the camera that _screen holds.
			Host.mousePosition = _screen.WorldToScreenPoint (Find<ButtonChangeCameraTable> ().position);
			Host.mouseButtons [0] = true;
			Step (1);
			Host.mouseButtons [0] = false;
			Step (1);
			Console.WriteLine ("camera button tapped: current camera " + ButtonChangeCameraTable.currentCamera.name + ", Index " + ButtonChangeCameraTable.Index);
		}
		// Rounds go on until gameState leaves GameStarted.
		while (Game.Instance.gameState == Game.State.GameStarted) {
			PlayRound (puck);
		}
		Console.WriteLine ("match over: state " + Game.Instance.gameState);
	}

	/// <summary>
	/// Player one presses below the puck and drags the paddle up into it, then out of its way; the
	/// round ends with a goal.
	/// </summary>
	private static void PlayRound(Transform puck) {
		// The hand waits while the puck is being placed.
		while (PlayerGate.isPlacingPuckNow) {
			Step (1);
		}
		// The hand starts 1 unit below the puck and rises 0.05 per frame, 3 units a second. The
		// loop has no frame limit and ends only once the puck has some velocity.
		Vector3 hand = puck.position + new Vector3 (0, -1, 0);
		Host.mouseButtons [0] = true;
		while (puck.GetComponent<Rigidbody2D> ().velocity.magnitude == 0) {
			hand.y += 0.05f;
			Host.mousePosition = _screen.WorldToScreenPoint (hand);
			Step (1);
		}
		Console.WriteLine ("player one's paddle, dragged to " + hand + ", hits the puck at " + puck.position + ": its velocity " + puck.GetComponent<Rigidbody2D> ().velocity);
		// (2, -3) is in player one's half, away from the puck's path.
		Host.mousePosition = _screen.WorldToScreenPoint (new Vector3 (2, -3, 0));
		Step (1);
		Console.WriteLine ("the puck's velocity a frame later " + puck.GetComponent<Rigidbody2D> ().velocity + "; player one's paddle moved aside");
		Host.mouseButtons [0] = false;
		// goals holds the total score. The loop waits up to 600 frames, 10 s, for it to change.
		int goals = Game.playerOneScore + Game.playerTwoScore;
		for (int i = 0; i < 600 && goals == Game.playerOneScore + Game.playerTwoScore; i++) {
			Step (1);
		}
		Step (1);
		Console.WriteLine ("score " + Game.playerOneScore + " : " + Game.playerTwoScore + ", banners turned " + GameTable.Instance.goalAnimator.transform.parent.rotation.eulerAngles.z + ", the score views show "
			+ string.Join (" / ", Array.ConvertAll (Object.FindObjectsOfType<PlayerScoreView> (), v => v.GetComponent<SpriteRenderer> ().sprite.name)));
	}

	/// <summary>
	/// Find takes the first match, so it throws when no object has T.
	/// </summary>
	private static Transform Find<T>() where T : Component {
		return Object.FindObjectsOfType<T> () [0].transform;
	}

	/// <summary>
	/// Advances frames of 1/60 s, with the table's physics between them, and prints what was heard
	/// or loaded meanwhile.
	/// </summary>
	private static void Step(int frames) {
		for (int i = 0; i < frames; i++) {
			// Collide runs after each frame, so it sees the positions that the bodies and scripts
			// reached. The messages it sends are seen by the next frame's Update.
			Host.Step (1 / 60f);
			Scenes.Collide ();
			// Only log entries added since the last print are written, each with the time of the
			// frame that printed it.
			for (; _printed < Host.log.Count; _printed++) {
				Console.WriteLine (string.Format ("  {0,6:F2} s  {1}", Time.time, Host.log [_printed]));
			}
		}
	}
}
