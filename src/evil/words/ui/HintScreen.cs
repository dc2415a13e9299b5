/*
 * Shows a hint string, keeps Visible in step with the object's active state and plays the hint
 * sound on showing.
 */
using UnityEngine;
using UnityEngine.UI;

namespace evil.words.ui
{
public class HintScreen : MonoBehaviour
{
	public Text HintText;

	public bool Visible {get; set;}

	public void Show(string hintString)
	{
		Visible = true;

        HintText.text = hintString;
        this.gameObject.SetActive(true);
		SoundManager.Instance.PlaySound(SFXType.HINT_USE);
	}

	public void Hide()
	{
		Visible = false;
		this.gameObject.SetActive(false);
	}
}

}
