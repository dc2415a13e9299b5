/*
 * Flashes the attached UI Graphic when enabled: after a short random delay it fades in, then fades
 * out, then starts again until Repeat flashes finish.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class Lightning : MonoBehaviour
{
	private Graphic graphic;
	private int repeatCount;
	public int Repeat = 3;
	public void Activate() { gameObject.SetActive(true); }
	/// <summary>
	/// Starts fully transparent, so the first fade-in rises from invisible.
	/// </summary>
	private void Awake(){graphic = GetComponent<Graphic> (); graphic.color = new Color (1, 1, 1, 0);}
	private void OnEnable()
	{
		graphic.DOFade(1, Random.Range(0.03f, 0.1f)).SetDelay(Random.Range(0.05f, 0.1f)).OnComplete(()=>{
			graphic.DOFade(0, Random.Range(0.2f, 0.4f)).OnComplete(()=>{ repeatCount++; if(repeatCount < Repeat){ OnEnable(); } });});
	}
}
