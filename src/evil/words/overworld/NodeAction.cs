/*
 * Plays an animation and invokes a UnityEvent when the player interacts with the Node on the same
 * GameObject, as chosen by triggerCondition. It listens to the player's static move-start,
 * move-end and teleport events: leaving, arriving, teleporting in or out, or teleporting past.
 * DoAction plays clipName if an Animator is set, then invokes the callback.
 */
using UnityEngine;
using UnityEngine.Events;
using Overworld;

namespace evil.words.overworld {
    [RequireComponent(typeof (Node))]
    public class NodeAction : MonoBehaviour
    {
        public NodeActionTrigger triggerCondition;

        [Space(20)]
        public Animator animationToPlay;
        public string clipName;

        [Space(20)]
        public UnityEvent callback;

		private Node node;

        // Use this for initialization

        private void Awake()
        {
            node = GetComponent<Node>();
			// Subscribed in Awake and removed in OnDestroy, so static events never reach a
			// destroyed component.
			LevelNodePlayer.OnPlayerMoveEnd += OnPlayerMoveEnd;
			LevelNodePlayer.OnPlayerMoveStart += OnPlayerMoveStart;
			LevelNodePlayer.OnPlayerTeleport += OnPlayerTeleport;
        }

		void OnDestroy()
		{
			LevelNodePlayer.OnPlayerMoveEnd -= OnPlayerMoveEnd;
			LevelNodePlayer.OnPlayerMoveStart -= OnPlayerMoveStart;
			LevelNodePlayer.OnPlayerTeleport -= OnPlayerTeleport;
		}

		void OnPlayerMoveStart(LevelNodePlayer player)
		{
			// A match at move start is treated as leaving this node; a match at move end, as
			// arriving.
			if(player.CurrentNode == node)
			{
				OnLeaveNode();
			}
		}

		void OnPlayerMoveEnd(LevelNodePlayer player)
		{
			if(player.CurrentNode == node)
			{
				OnArriveAtNode();
			}
		}

		void DoAction()
		{
			if(animationToPlay != null)
			{
				animationToPlay.Play(clipName);
			}
			callback.Invoke();
		}

		void OnPlayerTeleport(LevelNodePlayer player)
		{
			// After a teleport, CurrentNode is the destination, so a mismatch counts as teleported
			// away whether or not the player was on this node before.
			var teleportedAway = (player.CurrentNode != node);

			if(triggerCondition == NodeActionTrigger.TeleportOut)
			{
				if(teleportedAway) DoAction();
			}
			else if(triggerCondition == NodeActionTrigger.TeleportIn)
			{
				if(!teleportedAway) DoAction();
			}
			else if(triggerCondition == NodeActionTrigger.LeavingOrHavePassed || triggerCondition == NodeActionTrigger.ArrivingOrHavePassed)
			{
				// "Passed" compares sibling order: this node counts as passed if its index is
				// lower than the destination's. Example: this node at 2 with a landing at 5 fires;
				// a landing at 1 does not.
				if(teleportedAway && node.transform.GetSiblingIndex() < player.CurrentNode.transform.GetSiblingIndex())
				{
					DoAction();
				}
			}
		}

		private void OnArriveAtNode()
		{
			if(triggerCondition == NodeActionTrigger.ArriveAt || triggerCondition == NodeActionTrigger.ArrivingOrHavePassed)
			{
				DoAction();
			}
		}

		private void OnLeaveNode()
		{
			if(triggerCondition == NodeActionTrigger.Leave || triggerCondition == NodeActionTrigger.LeavingOrHavePassed)
			{
				DoAction();
			}
		}
    }
}
