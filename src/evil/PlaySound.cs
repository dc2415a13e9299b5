/*
 * When Play is called, it plays the chosen sound, the chosen sequence, both or neither through
 * SoundManager, as the two flags decide.
 */
using UnityEngine;
using UnityEngine.UI;

namespace evil
{
	public class PlaySound : MonoBehaviour
	{
		public bool UseSound;
		public SFXType Sound;
		
		[Space(25)]
		public bool UseSequence;
		public SFXType Sequence;

		public PlaySound()
		{
		}

		public void Play()
		{
			if(UseSound)
			{
				SoundManager.Instance.PlaySound(Sound);
			}

			if(UseSequence)
			{
				SoundManager.Instance.PlaySequence(Sequence);
			}
		}
	}
}
