/*
 * Waits for LevelDataManager to refresh before checking completion, and hides the play button once
 * every level is completed.
 */
namespace evil.words.ui
{
    using System.Collections;
    using System.Collections.Generic;
    using UnityEngine;
    using UnityEngine.UI; 
    using UnityEngine.EventSystems;
    using DG.Tweening;

    public class MapPlayButton : MonoBehaviour
    {
        public MapPlayButton() { }

        public IEnumerator Start()
        {
			yield return LevelDataManager.Instance.Refresh();

			if(LevelDataManager.Instance.AllLevelsCompleted())
			{
				gameObject.SetActive(false);
			}
        }
    }
}
