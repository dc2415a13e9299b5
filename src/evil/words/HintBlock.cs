/*
 * A pooled hint letter cell. On spawn the whole block is hidden, and so is its letter unless it
 * was already revealed. AnimateIn fades the block in after a delay, and Show reveals the letter
 * with a flash from the highlight colour to neutral. Despawning clears the revealed flag.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using TMPro;
using DG.Tweening;
using PathologicalGames;

namespace evil.words{
	public class HintBlock : MonoBehaviour{

		public TextMeshProUGUI LetterText;
		public CanvasGroup RenderGroup;

		private static Color NeutralColor=new Color32(50, 50, 50, 255);
		private static Color HighlightedColor=new Color32(69, 247, 255, 255);

		private bool isOpen=false;

		public void SetLetter(string letter){
			LetterText.text=letter;
		}

		public void Show(){
			isOpen=true;
			LetterText.color=HighlightedColor;
			LetterText.CrossFadeAlpha(1f, 0.5f, true);
			DOTween.To(()=>LetterText.color, x=>LetterText.color=x, NeutralColor, 0.5f).SetDelay(0.1f);
		}

		public void AnimateIn(float delay){
			LetterText.alpha=0f;
			StartCoroutine(WaitAndFade(delay));
		}
		IEnumerator WaitAndFade(float delay){
			float count=0f;
			while (count < 1){
				// Adds deltaTime/delay each frame until it reaches 1, so it waits about delay
				// seconds; a delay of 0 gives infinity and ends after one frame.
				count += Time.deltaTime/delay;
				yield return null;
			}
			RenderGroup.DOFade(1f, 0.5f);
		}
		private void OnDespawned(){
			isOpen=false;
		}
		private void OnSpawned(){

			RenderGroup.alpha=0f;
			if (!isOpen){
				LetterText.alpha=0f;
			}
		}
	}
}
