/*
 * The visual chip of a map node. Setting State shows the number text except for COMPLETE, and sets
 * the frame animator to the frame whose index is the state's numeric value. Assigning the same
 * state skips both updates.
 */
using UnityEngine;
using SVGImporter;

using TMPro;

namespace evil.words.overworld
{
    [ExecuteInEditMode]
    public class LevelNodeChip : MonoBehaviour
    {

        NodeState _state;
        public NodeState State
        {
            get { return _state; }
            set
            {
                if (_state != value)
                {

                    if(Textbox){

                        if(value.Equals(NodeState.COMPLETE)){
                            Textbox.gameObject.SetActive(false);
                        }else{
                            Textbox.gameObject.SetActive(true);
                        }
                    }

                    if (FrameAnimator != null)
                    {
                        // The enum's underlying value is the frame index, so NodeState members
                        // must be ordered like the animator's frames.
                        FrameAnimator.frameIndex = (int)value;
                    }
				}
                _state = value;
            }
        }

        public SVGFrameAnimator FrameAnimator;
        public TextMeshProUGUI Textbox;
    }
}
