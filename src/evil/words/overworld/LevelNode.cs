/*
 * A map node tied to one puzzle. When level data loads, each node shows its level-pack number and
 * resolves the player's current puzzle index once, into a static that all nodes share. It then
 * marks itself COMPLETE or INCOMPLETE against that index and exempts the Player tag on attachments
 * that lead to later puzzles. Move-end events mark the node the player stopped on as CURRENT.
 * AnimateCompletionFlip plays a flip-and-hop effect, and MovePlayerToNode walks a NodeUser along
 * its path one step at a time.
 */
using UnityEngine;
using DG.Tweening;

using System;
using System.Collections;
using System.Collections.Generic;

using evil.words.models;

using Overworld;

namespace evil.words.overworld
{
    [ExecuteInEditMode]
    public class LevelNode : Node
    {
        public delegate int LevelNodeEvent(string levelId);
        /// <summary>
        /// -1 means not yet resolved: the first node that handles the level-data load computes it
        /// and the rest reuse it. OnDestroy sets it back to -1 for the next map.
        /// </summary>
        public static int PlayerCurrentPuzzleIndex = -1;

        private static string PlayerTag = "Player";

        LevelNodeChip NodeChip;

        NodeState _currentState;
        public NodeState CurrentState
        {
            get { return _currentState; }
            set
            {
                // The chip update and the completion recheck (which rewrites PersistentState) run
                // only on a real change, but the value is stored either way.
                if (!_currentState.Equals(value))
                {
                    if (NodeChip)
                    {
                        NodeChip.State = value;
                    }
                    CheckCompletionStatus();
                }
                _currentState = value;
            }
        }

        /// <summary>
        /// Written by CheckCompletionStatus and OnLevelDataLoaded. It is COMPLETE only when
        /// PuzzleIndex is below PlayerCurrentPuzzleIndex.
        /// </summary>
        public NodeState PersistentState;

        int _puzzleIndex = -1;

        /// <summary>
        /// Adds the tag at most once, so repeated loads do not stack duplicates.
        /// </summary>
        private static void AddTagExemption(Attachment attachment, string tag) {
            if( !attachment.passExemptions.Contains( tag )) attachment.passExemptions.Add( tag );
        }

        public int PuzzleIndex
        {
            get { return _puzzleIndex; }
            set { _puzzleIndex = value; }
        }

        protected override void Awake()
        {
            // Because of ExecuteInEditMode this also runs in the editor, so the subscriptions and
            // the clearing happen only in play mode. Clearing starts the exemptions empty before
            // OnLevelDataLoaded re-adds them.
            if (Application.isPlaying)
            {
                LevelDataManager.OnLevelDataLoaded += OnLevelDataLoaded;
                LevelNodePlayer.OnPlayerMoveEnd += OnPlayerMoveEnd;

                foreach (var attachment in attachments) {
                    attachment.passExemptions.Clear();
                }
            }

            NodeChip = GetComponentInChildren<LevelNodeChip>();

            base.Awake();
        }

        public override void OnDestroy()
        {
            // These are static events, so each node must unsubscribe or it would keep receiving
            // them after being destroyed.
            LevelDataManager.OnLevelDataLoaded -= OnLevelDataLoaded;
            LevelNodePlayer.OnPlayerMoveEnd -= OnPlayerMoveEnd;
            PlayerCurrentPuzzleIndex = -1;

            base.OnDestroy();
        }

        void OnLevelDataLoaded(){

            // Shows the one-based level-pack index of this node's puzzle; pack index 4 shows "5".
            string displayNumber = (LevelDataManager.Instance.GetLevelPackIndexOfPuzzle(PuzzleIndex) + 1).ToString();

            NodeChip.Textbox.text = displayNumber;

            if (PlayerCurrentPuzzleIndex == -1)
            {
                // do some assumptions to get the player's puzzle's index.
                int current_level = PlayerSaveManager.Instance.GetSaveProperty<int>(PlayerSaveProperty.current_level);

                // current_level indexes the whole puzzle list. GetNodeForId returns the first node
                // when that puzzle lies outside this world, and the shared index then becomes that
                // node's.
                string puzzle = LevelDataManager.Instance.Puzzles[current_level].Id;

                var puzzleNode = LevelNodeManager.GetNodeForId(puzzle);

                PlayerCurrentPuzzleIndex = puzzleNode.PuzzleIndex;
            }

            // A node already set to CURRENT by OnPlayerMoveEnd keeps that state. With the player
            // at index 12, a node at 11 becomes COMPLETE and nodes at 12 or 13 become INCOMPLETE.
            if (CurrentState != NodeState.CURRENT)
            {
				if(CheckCompletionStatus()) {
					CurrentState = NodeState.COMPLETE;
				}
				else {
					CurrentState = NodeState.INCOMPLETE;
				}
            }

            // Every attachment becomes passable by default. An attachment leading to a later
            // puzzle than the player's gets the Player tag exempted, and this node's states are
            // then forced to INCOMPLETE, even over CURRENT. Any other attachment has the tag
            // removed.
            foreach (var attachment in attachments)
            {
                attachment.passableByDefault = true;

                var nextNode = attachment.To as LevelNode;

                // With the player at 12, an attachment to node index 15 gets the exemption and one
                // to index 8 loses it. A target that is not a LevelNode casts to null and always
                // loses it.
                if (nextNode && nextNode.PuzzleIndex > PlayerCurrentPuzzleIndex)
                {
                    AddTagExemption(attachment, PlayerTag);

                    CurrentState = NodeState.INCOMPLETE;
                    PersistentState = NodeState.INCOMPLETE;
                }
                else
                {
                    attachment.passExemptions.RemoveAll(x => x.Equals(PlayerTag));
                }
            }
        }

        void OnPlayerMoveEnd( LevelNodePlayer player )
        {
            // Every node hears every move end, but only the node the player stopped on changes, to
            // CURRENT.
            if (player.CurrentNode == this)
            {
                CurrentState = NodeState.CURRENT;
            }
        }

        public bool CheckCompletionStatus()
        {
            // Strictly below, so the node holding the player's own puzzle stays INCOMPLETE.
            bool isComplete = false;
            // if current puzzle does not have a greater index than the player, it's complete!
            if (PuzzleIndex < PlayerCurrentPuzzleIndex)
            {
                PersistentState = NodeState.COMPLETE;
                isComplete = true;
            }
            else
            {
                PersistentState = NodeState.INCOMPLETE;
            }

            return isComplete;
        }

        /// <summary>
        /// Runs two pairs of sequences side by side, on the chip transform and its text box. The
        /// width pair waits 0.1 s, squashes X to 0 (switching the chip to COMPLETE at that point),
        /// grows to 1.5x and settles, ending at 0.4 s. The translate pair lifts 5 units while
        /// growing to 2x, then drops back, also ending at 0.4 s. Its completion reruns
        /// CheckCompletionStatus.
        /// </summary>
        public void AnimateCompletionFlip()
        {
            Transform t = NodeChip.GetComponent<Transform>();
            RectTransform rt = NodeChip.Textbox.GetComponent<RectTransform>();
            // This holds the whole localScale, but only its x is used, as the base for every axis,
            // so the chip ends with a uniform scale equal to its original X.
            var orig_scaleX = t.localScale;

            //on puzzle completion, the icon revolves when user gets there
            Sequence s_yTranslate = DOTween.Sequence();
            Sequence s_yTranslate_ui = DOTween.Sequence();
            Sequence s_widthAll = DOTween.Sequence();
            Sequence s_widthAll_ui = DOTween.Sequence();

            //flip animation.. part 1 -> scale x to 0 (y stays the same)
            s_widthAll.Append(
                t.DOScaleX( 0, 0.1f ).SetEase(Ease.InSine).OnComplete(() => 
                                                                     {NodeChip.State = NodeState.COMPLETE;})
            );

            s_widthAll_ui.Append(
                rt.DOScaleX( 0, 0.1f ).SetEase(Ease.InSine)
            );


            //part 2 -> scale back up
            s_widthAll.Append(
                t.DOScale(1.5f*orig_scaleX.x, 0.1f).SetEase(Ease.OutSine)
            );
            s_widthAll_ui.Append(
                rt.DOScale(1.5f, 0.1f).SetEase(Ease.OutSine)
            );

            //part 3 -> scale back down
            s_widthAll.Append(
                t.DOScale(orig_scaleX.x, 0.1f).SetEase(Ease.Linear)
            );           
            s_widthAll_ui.Append(
                rt.DOScale(1.0f, 0.1f).SetEase(Ease.Linear)
            );


            //TRANSLATION
            s_widthAll.SetDelay(0.1f);
            s_widthAll_ui.SetDelay(0.1f);

            s_yTranslate.Append(
                //UP
                t.DOLocalMoveY(t.localPosition.y+5.0f, 0.2f).SetEase(Ease.OutQuad)
            );
            s_yTranslate_ui.Append(
                //UP
                rt.DOAnchorPosY(rt.anchoredPosition.y + 5.0f, 0.2f).SetEase(Ease.OutQuad)
            );

            s_yTranslate.Join(
                t.DOScale(2.0f*orig_scaleX.x, 0.2f).SetEase(Ease.OutQuad)
            );

            s_yTranslate_ui.Join(
                rt.DOScale(2.0f, 0.2f).SetEase(Ease.OutQuad)
            );

            // The target Y was read when the sequence was built, before any movement, so the hop
            // lands back at the original height.
            s_yTranslate.Append(
                //DOWN
                t.DOLocalMoveY(t.localPosition.y, 0.2f).SetEase(Ease.InSine)            );

            s_yTranslate_ui.Append(
                //DOWN
                rt.DOAnchorPosY(rt.anchoredPosition.y, 0.2f).SetEase(Ease.InSine)
            );

            s_yTranslate.OnComplete(() => {
                CheckCompletionStatus();
            });
        }

        public void MovePlayerToHere(NodeUser nUser){
            MovePlayerToNode(this, nUser);
        }

        /// <summary>
        /// Does nothing while the user is already moving or overworld interaction is off. The
        /// coroutine runs on the target node, so it ends if that node's GameObject is disabled or
        /// destroyed.
        /// </summary>
        public static void MovePlayerToNode(Node node, NodeUser nUser ){
            if (nUser.Moving || !OverworldManager.InteractionEnabled) return;
            nUser.setGoal(node);
            nUser.recalculatePath();
            node.StartCoroutine(MovePlayer(nUser));
        }

        /// <summary>
        /// Each pass waits out the current movement, pauses 0.1 s, then calls
        /// NodeHelper.advanceTime. The loop ends only once attachmentPath is empty.
        /// </summary>
        static IEnumerator MovePlayer(NodeUser nodeUser)
        {
            while(nodeUser.attachmentPath.Count > 0){
                while (nodeUser.Moving){
                    yield return 0;
                }
                yield return Utils.GetWaitForSeconds(0.1f);
                NodeHelper.advanceTime();
            }
        }
    }

}
