using UnityEngine;
using DG.Tweening;
using DG.Tweening.Plugins.Options;


/// <summary>
/// Makes the animator's RectTransform bob endY above its resting anchored Y while the state is
/// active.
/// </summary>
public class BobbleStateBehaviour : StateMachineBehaviour 
{
	private float startingYPos;
	public float endY = 0.4f;
	private Transform animTrans;
	private RectTransform rectTransf;
	private float defaultY;

	// OnStateEnter is called when a transition starts and the state machine starts to evaluate this state
	override public void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) 
	{
		// The resting Y is captured only on the first entry, so later entries never use a mid-bob
		// position as the base.
		if( animTrans == null)
		{
			animTrans = animator.transform;
			startingYPos = animator.transform.localPosition.y;
			rectTransf = animator.GetComponent<RectTransform>();
			defaultY = rectTransf.anchoredPosition.y;

		}
		// Kills any running tween first so the bob and the return tween never overlap.
		rectTransf.DOKill();
		// A 0.1s leg that loops forever, going up by endY and back.
		rectTransf.DOAnchorPosY( defaultY + endY, 0.1f).SetLoops(-1,LoopType.Yoyo);
	}

	// OnStateExit is called when a transition ends and the state machine finishes evaluating this state
	override public void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) 
	{
		rectTransf.DOKill();
		// Settles back to the captured resting Y.
		rectTransf.DOAnchorPosY(defaultY, 0.2f);
	}
}
