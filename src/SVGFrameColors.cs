/*
 * Shows one SVGLayerColors entry per animation frame. During play, LateUpdate enables only the
 * entry at the animator's current frame index, and only when that index changes.
 * ReinitializeLayerColors fills the array from this object's components, adding or destroying some
 * to match its length; ClearFrameColors destroys them and nulls the array.
 */
using UnityEngine;
using SVGImporter;

[ExecuteInEditMode, RequireComponent(typeof(SVGFrameAnimator))]
public class SVGFrameColors : MonoBehaviour 
{
	public SVGLayerColors[] frameColors;
	
	SVGFrameAnimator animator;
	/// <summary>
	/// Because -1 matches no non-negative frame, the first LateUpdate in play applies the flags.
	/// </summary>
	int activeIndex = -1;

	//--------------------

	void LateUpdate()
	{
		if(Application.isPlaying)
		{
			if(activeIndex != (int)animator.frameIndex)
			{
				for(int i = 0; i < frameColors.Length; i++)
				{
					frameColors[i].enabled = i == (int)animator.frameIndex;
				}
				activeIndex = (int)animator.frameIndex;
			}
		}
	}

	//--------------------

	void Awake()
	{
		if(Application.isPlaying) animator = this.GetComponent<SVGFrameAnimator>();
	}

	//--------------------

	void ReinitializeLayerColors()
	{
		var existingComponents = this.GetComponents<SVGLayerColors>();
		for(int i = 0; i < frameColors.Length; i++)
		{
			// Existing components are reused in order: a length of 3 with 1 component keeps it and
			// adds 2.
			frameColors[i] = i < existingComponents.Length ? existingComponents[i] : this.gameObject.AddComponent<SVGLayerColors>();
		}
		if(existingComponents.Length > frameColors.Length)
		{
			for(int i = frameColors.Length; i < existingComponents.Length; i++)
			{
				Destroy(existingComponents[i]);
			}
		}
	}
	
	//--------------------

	void ClearFrameColors()
	{
		foreach(var frameColor in frameColors) DestroyImmediate(frameColor);
		frameColors = null;
	}
}
