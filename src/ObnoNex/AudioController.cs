using UnityEngine;

namespace ObnoNex {
	/// <summary>
	/// Plays the game's sounds by name through the AudioSource of its object.
	/// </summary>
	[RequireComponent (typeof(AudioSource))]
	public class AudioController : MonoBehaviour {
		public AudioClip[] clips;
		private AudioSource _audioSource;
		private static AudioController _instance;

		public static AudioController Instance {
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
			_audioSource = GetComponent<AudioSource> ();
		}

		/// <summary>
		/// A name that no clip has plays nothing.
		/// </summary>
		public void PlaySound(string soundName) {
			foreach (AudioClip clip in clips) {
				if (clip.name == soundName) {
					_audioSource.PlayOneShot (clip);
					return;
				}
			}
		}
	}
}
