/*
 * Two-button like/dislike toggle: clicking one records the choice in feedback, tints that button
 * as selected and locks it, and greys out the other while leaving it clickable so the choice can
 * be switched. ResetButtons makes both clickable again in black and clears the choice.
 */
using UnityEngine;
using UnityEngine.UI;

namespace evil.words.ui
{
	public class FeedbackSelector : MonoBehaviour
	{
		private static readonly Color SelectedColor = new Color32(110, 238, 0, 255);
		private static readonly Color DisabledColor = new Color32(200, 200, 200, 128);

		public Button DislikeButton;
		public Button LikeButton;

		public Feedback feedback { get; private set; }

		public void OnButtonClick(bool isLiked)
		{
			var selectedColorBlock = ColorBlock.defaultColorBlock;
			selectedColorBlock.highlightedColor = SelectedColor;
			// The chosen button becomes non-interactable, so Unity draws it with disabledColor;
			// setting that to SelectedColor keeps it highlighted.
			selectedColorBlock.disabledColor = SelectedColor;

			var disabledColorBlock = ColorBlock.defaultColorBlock;
			disabledColorBlock.highlightedColor = DisabledColor;
			disabledColorBlock.normalColor = DisabledColor;

			if (isLiked)
			{
				feedback = Feedback.Like;
				LikeButton.colors = selectedColorBlock;
				DislikeButton.colors = disabledColorBlock;

				LikeButton.interactable = false;
				DislikeButton.interactable = true;
			}
			else
			{
				feedback = Feedback.Dislike;
				LikeButton.colors = disabledColorBlock;
				DislikeButton.colors = selectedColorBlock;

				LikeButton.interactable = true;
				DislikeButton.interactable = false;
			}
		}

		public void ResetButtons()
		{
			var colorBlock = ColorBlock.defaultColorBlock;
			colorBlock.normalColor = Color.black;
			colorBlock.highlightedColor = Color.black;

			LikeButton.interactable = true;
			LikeButton.colors = colorBlock;

			DislikeButton.interactable = true;
			DislikeButton.colors = colorBlock;

			feedback = Feedback.None;
		}
	}
}
