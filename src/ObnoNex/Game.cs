/*
 * Keeps a match's setup and progress: mode, skins, particles and state in fields that the scene
 * builder fills before Awake, and both scores in static fields shared by every instance. Awake
 * keeps the first Game as Instance and destroys the whole object of any later one at once. Vibrate
 * hands on to Handheld.Vibrate.
 */
using UnityEngine;

namespace ObnoNex {
	/// <summary>
	/// The game's settings and state: the mode, the chosen skins, the scores and whether a match is on.
	/// </summary>
	public class Game : MonoBehaviour {
		public enum Mode { Easy, Medium, Hard, Insane, TwoPlayers }
		public enum State { GameStarted, GameFinished }
		public enum Player { PlayerOne, PlayerTwo }
		public enum PaddleType { PaddleOne, PaddleTwo, PaddleThree, PaddleFour, PaddleFive, PaddleSix, PaddleSeven, PaddleEight }
		public enum PuckType { PuckOne, PuckTwo, PuckThree, PuckFour, PuckFive, PuckSix, PuckSeven, PuckEight }
		public enum TableType { TableOne, TableTwo, TableThree, TableFour, TableFive, TableSix, TableSeven }

		/// <summary>
		/// The scores are static, so they belong to no Game object, and nothing in this class
		/// resets them.
		/// </summary>
		public static int playerOneScore;
		public static int playerTwoScore;
		public Mode gameMode;
		public State gameState;
		public PuckType puckType;
		public PaddleType paddleTypePlayer1;
		public PaddleType paddleTypePlayer2;
		public TableType tableType;
		public bool areParticlesEnabled;
		private static Game _instance;

		public static Game Instance {
			get {
				return _instance;
			}
		}

		private void Awake() {
			if (null != _instance) {
				DestroyImmediate (gameObject);
				return;
			}

			_instance = this;
		}

		public TableType GetTableType() {
			return tableType;
		}

		public void Vibrate() {
			Handheld.Vibrate ();
		}
	}
}
