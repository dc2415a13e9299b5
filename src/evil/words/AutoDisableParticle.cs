/*
 * Each time its object is enabled, it waits on Utils.WaitForEndFrame. It then polls every frame
 * until the watched particle system and its children finish, and deactivates its own GameObject.
 */
namespace evil.words
{
	using System.Collections;
	using UnityEngine;

	public class AutoDisableParticle : MonoBehaviour
	{
		public ParticleSystem WatchedSystem;

		private void OnEnable()
		{
			StartCoroutine("WatchLife");
		}

    	private IEnumerator WatchLife()
        {
            yield return Utils.WaitForEndFrame;

            while(WatchedSystem.IsAlive(true))
            {
                yield return null;
            }

            gameObject.SetActive(false);
        }
	}
}
