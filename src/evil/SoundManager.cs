using System;
using System.Collections.Generic;
using UnityEngine;
using evil.words;
using evil.words.models;

namespace evil {

	/// <summary>
	/// Plays the game's sounds through one AudioSource, one SoundSequence per SFXType in the enum's
	/// order. Muting is kept in the save data's enable_sound.
	/// </summary>
	[RequireComponent (typeof(AudioSource))]
	public class SoundManager : MonoBehaviour {
		private static SoundManager _instance;
		public static SoundManager Instance {
			get { return _instance; }
		}

		/// <summary>
		/// Indexed by SFXType. Left empty, it is filled with blank clips named after each SFXType,
		/// PlaceholderClips per sound so that sequences have clips to step through.
		/// </summary>
		public List<SoundSequence> Sounds;

		private const int PlaceholderClips = 3;

		private AudioSource audioSource;
		private bool soundEnabled = true;

		private void Awake() {
			if(_instance != null && _instance != this) {
				Destroy(gameObject);
				return;
			}
			_instance = this;

			audioSource = GetComponent<AudioSource>();
			if(Sounds.Count == 0) {
				foreach(SFXType type in Enum.GetValues(typeof(SFXType))) {
					SoundSequence sound = new SoundSequence();
					sound.SequenceClips = new AudioClip[PlaceholderClips];
					for(int i = 0; i < PlaceholderClips; i++) {
						sound.SequenceClips[i] = AudioClip.Create(type + " " + (i + 1), 4410, 1, 44100, false);
					}
					Sounds.Add(sound);
				}
			}

			soundEnabled = PlayerSaveManager.Instance.GetSaveProperty<bool>(PlayerSaveProperty.enable_sound);
		}

		private void OnDestroy() {
			if(_instance == this) _instance = null;
		}

		public void PlaySound(SFXType type) {
			if(!soundEnabled) return;
			Sounds[(int)type].PlaySound(audioSource);
		}

		/// <summary>
		/// Each call within 0.8 s of the last one plays the sequence's next clip; after a pause it
		/// starts over. With restart, it starts over at once.
		/// </summary>
		public void PlaySequence(SFXType type, bool restart = false) {
			if(!soundEnabled) return;
			SoundSequence sequence = Sounds[(int)type];
			if(sequence.sequenceEnumerator != null) {
				StopCoroutine(sequence.sequenceEnumerator);
			}
			if(restart) sequence.IsLive = false;

			sequence.PlaySound(audioSource);
			StartCoroutine(sequence.StartSequence());
		}

		public void EnableSound(bool enable) {
			soundEnabled = enable;
			PlayerSaveManager.Instance.DoSaveData(PlayerSaveProperty.enable_sound, enable);
		}
	}
}
