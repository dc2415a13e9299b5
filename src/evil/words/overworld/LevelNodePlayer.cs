/*
 * The overworld player marker. It keeps one static Instance and passes the NodeUser's move events
 * on as static events that nodes listen to. While idle, it bobs the marker and scales its shadow
 * in a looping tween. On the first level-data load, it teleports to the saved puzzle's node or the
 * start node. After one second it walks to the current_level puzzle's node, or to the next-world
 * node once that puzzle is past this world, flipping a completed start node when the move ends.
 */
using UnityEngine;
using DG.Tweening;

using System;
using System.Collections;
using System.Collections.Generic;

using evil.words.models;
using evil.words.ui;

using Overworld;

namespace evil.words.overworld
{
    public class LevelNodePlayer : NodePlayer
    {
        public static event Action<LevelNodePlayer> OnPlayerMoveStart;
        public static event Action<LevelNodePlayer> OnPlayerMoveEnd;
        public static event Action<LevelNodePlayer> OnPlayerMove;
        public static event Action<LevelNodePlayer> OnPlayerTeleport;
        public static event Action OnLeavingWorldmap;

		public Node CurrentNode { get { return NodeUserObject.parentNode; } }

        public static LevelNodePlayer Instance = null;

        Sequence moveUpDown;
        public Transform MarkerTransform;
        public RectTransform ShadowTransform;

        bool isDirty = true;

		/// <summary>
		/// A duplicate leaves the first as Instance and queues its own GameObject for destruction.
		/// Its OnDestroy later removes the subscriptions made below.
		/// </summary>
		void Awake() {
            // Check if instance already exists
            if (Instance == null)
                Instance = this;
            else if (Instance != this)
                Destroy(gameObject);

            LevelDataManager.OnLevelDataLoaded += OnLevelDataLoaded;
            NodeUserObject.OnMoveStart += OnUserMoveStart;
            NodeUserObject.OnMoveEnd += OnUserMoveEnd;
            NodeUserObject.OnMove += OnUserMove;
		}

        void OnDestroy () {
            LevelDataManager.OnLevelDataLoaded -= OnLevelDataLoaded;
            NodeUserObject.OnMoveStart -= OnUserMoveStart;
            NodeUserObject.OnMoveEnd -= OnUserMoveEnd;
            NodeUserObject.OnMove -= OnUserMove;
        }

		void Update () {
			DoMovement();
		}

		/// <summary>
		/// A swipe sets moveVector, the normalized start-to-end direction, only when interaction is
		/// enabled and the user is idle. OnUserMoveEnd clears it.
		/// </summary>
		void OnSwiped(TKSwipeRecognizer recognizer)
		{
            if (OverworldManager.InteractionEnabled && !NodeUserObject.Moving) {
                moveVector = ( recognizer.endPoint - recognizer.startPoint ).normalized;
            }
        }

        void OnLevelDataLoaded(){

            // isDirty limits the placement to the first level-data load this instance sees.
            if (!isDirty)
                return;

            isDirty = false;

            //get the current level
            string currentID = PlayerSaveManager.Instance.GetSaveProperty<string>(PlayerSaveProperty.current_level_id);

            // An empty saved id marks a new player, and the first puzzle's id is then used for the
            // node lookup.
            bool wasNew = string.IsNullOrEmpty(currentID);

            if (wasNew)
            {
                //if the player id hasn't reached a new puzzle yet, make him stay at the initial room
                currentID = LevelDataManager.Instance.Puzzles[0].Id;
                
            }

            var currentLevel = LevelNodeManager.GetNodeForId(currentID);

            Node start;

            // The marker starts at the start node for a new player, or when the saved puzzle comes
            // before node 0's first puzzle in this world. Otherwise it starts at the saved
            // puzzle's node.
            if(wasNew || LevelDataManager.Instance.GetPuzzleIndex(currentID) < LevelDataManager.Instance.GetPuzzleIndexOfLevelNode(LevelNodeManager.currentWorld, 0))
            {
                // move user to start node
                start = LevelNodeManager.startNode;
            }
            else
            {
                start = currentLevel;
            }

            // Broadcasting UserEnter lets components on the start node, such as a world
            // transitioner, react as if it was walked into. Calling OnUserMoveEnd directly raises
            // OnPlayerMoveEnd, which marks that node CURRENT, and starts the bob.
            NodeUserObject.teleportToNode(start);
            if (OnPlayerTeleport != null) OnPlayerTeleport.Invoke(this);

            start.BroadcastMessage("UserEnter", NodeUserObject.gameObject, SendMessageOptions.DontRequireReceiver);

            OnUserMoveEnd();



            //get the player's current puzzle's index
            int current_level = PlayerSaveManager.Instance.GetSaveProperty<int>(PlayerSaveProperty.current_level);

            // The walk target comes from current_level, a puzzle-list index, not the
            // current_level_id used for the start. When the two resolve to different nodes, the
            // marker walks between them.
            string puzzle = LevelDataManager.Instance.Puzzles[current_level].Id;

            Node enterWorldMap = LevelNodeManager.GetNodeForId(puzzle);



            //get the destination node possibilities
            var puzzleIndex = LevelDataManager.Instance.GetPuzzleIndex(puzzle);
            // One past the last puzzle of node 9: puzzle indices at or above it mean this world
            // is done, so the marker heads for the exit.
            var puzzleIndexBound = LevelDataManager.Instance.GetPuzzleIndexOfLevelNode(LevelNodeManager.currentWorld, 9) + LevelDataManager.PACK_LENGTH;

            if (puzzleIndex >= puzzleIndexBound)
            {
                enterWorldMap = LevelNodeManager.nextWorldNode;

                if (OnLeavingWorldmap != null) OnLeavingWorldmap.Invoke();
            }

            // If start and target are the same node there is no walk, and the bob is just rebuilt.
            if( start != enterWorldMap) {

                if(currentLevel.PersistentState == NodeState.COMPLETE){

                    // flipNode is declared before it is assigned so the lambda can unsubscribe
                    // itself, which makes the flip run only on the first move end.
                    Action flipNode = null;

                    flipNode = () => {
                        currentLevel.AnimateCompletionFlip();
                        NodeUserObject.OnMoveEnd -= flipNode;
                    };

                    NodeUserObject.OnMoveEnd += flipNode;
                }

                StartCoroutine( WaitAndMovePlayer(enterWorldMap) );
            } else {
                CreateUpDownAnimation();
            }



        }

        /// <summary>
        /// The one second wait comes before the walk. MovePlayerToNode still drops the request if,
        /// by then, interaction is off or the user is moving.
        /// </summary>
        IEnumerator WaitAndMovePlayer ( Node nodeObject ) {
            yield return Utils.GetWaitForSeconds(1.0f);
            LevelNode.MovePlayerToNode(nodeObject, NodeUserObject);
        }

        void OnUserMoveStart () {

            // Pausing freezes the bob mid-cycle; CreateUpDownAnimation rewinds and rebuilds it at
            // move end.
            moveUpDown.Pause();

            if(!SplashPage.IsActive)
            {
                SoundManager.Instance.PlaySound ( SFXType.WORLDMAP_MOVE );
            }


            if ( OnPlayerMoveStart != null ) OnPlayerMoveStart( this );
        }

        void OnUserMoveEnd () {
            moveVector = Vector2.zero;
            if ( OnPlayerMoveEnd != null ) OnPlayerMoveEnd( this );
            CreateUpDownAnimation();
        }

        void OnUserMove () {
            if ( OnPlayerMove != null ) OnPlayerMove( this );
        }

        /// <summary>
        /// Each cycle lifts the marker 0.2 units over 0.5 s while the shadow scales to 0.75,
        /// yo-yoing without end (-1 loops). The lift is measured from the marker's local Y when the
        /// sequence is built.
        /// </summary>
        void CreateUpDownAnimation() {
            if ( moveUpDown != null ) { 
                // Rewound first, so a bob stopped partway up starts the new one from the base.
                moveUpDown.Rewind();
                moveUpDown.Kill( false ); 
                moveUpDown = null; 
            }
            Transform t = MarkerTransform;
            RectTransform rt = ShadowTransform;
            moveUpDown = DOTween.Sequence();
            moveUpDown.Append( 
                t.DOLocalMoveY( t.localPosition.y + 0.2f, 0.5f ).SetEase( Ease.InOutQuad )
            ).Insert( 
                0.0f,
                rt.DOScale( 0.75f, 0.5f ).SetEase( Ease.InOutQuad )
            ).SetLoops(-1, LoopType.Yoyo).Play();
        }
    }

}
