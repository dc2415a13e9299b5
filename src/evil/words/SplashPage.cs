using System.Collections;
using UnityEngine;

namespace evil.words
{
	/// <summary>
	/// The page shown while the game starts. It hides itself once the first scene has had time to
	/// come up; until then, dialogs and sounds that would play under it wait on IsActive.
	/// </summary>
	public class SplashPage : MonoBehaviour
	{
		public static bool IsActive { get; private set; }

		public float ShowSeconds = 1.5f;

		private void Awake()
		{
			IsActive = true;
		}

		private IEnumerator Start()
		{
			yield return Utils.GetWaitForSeconds(ShowSeconds);
			IsActive = false;
			gameObject.SetActive(false);
		}

		private void OnDestroy()
		{
			IsActive = false;
		}
	}
}
