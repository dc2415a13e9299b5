/*
 * A draggable word tile built from pooled letter blocks with connectors between them; its width is
 * its letter count. Pointer down lifts it to the root and leaves a placeholder of matching width,
 * either in its original parent or in the DropZone it sat in. Drag follows the pointer, and
 * pointer up records a tap or a drag and raises OnLetterDropped. Move then runs a short tween that
 * ends in OnTileMoveComplete, which places the tile and raises OnLetterMoveCompleted. The static
 * CanGrab flag blocks input on all tiles while a move tween runs.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using DG.Tweening;
using TMPro;
using UnityEngine.UI;
using PathologicalGames;

namespace evil.words{
    public class LetterTile : MonoBehaviour, IPointerDownHandler, IDragHandler, IPointerUpHandler{

        public delegate void LetterTileEvent(LetterTile letterTile);
        public static event LetterTileEvent OnLetterGrabbed;
        public static event LetterTileEvent OnLetterDropped;
        public static event LetterTileEvent OnLetterDragged;
        public static event LetterTileEvent OnLetterMoveCompleted;

        /// <summary>
        /// Cleared only by ResetCounters.
        /// </summary>
        public static int RoundDragCount=0;
        public static int RoundClickCount=0;
        
        /// <summary>
        /// A release counts as a tap when it comes within 0.4 seconds of the press and less than 50
        /// pixels from the press position; any other release counts as a drag.
        /// </summary>
        private static float TapBuffer=0.4f;
        private static float TapDistanceMax=50f;
        
        public static Color32 ActiveColor=new Color32(154, 214, 206, 255);
        public static Color32 NeutralColor=new Color32(252, 252, 249, 255);
        public static Color32 SetColor=new Color32(11, 12, 11, 255);
        public static Color32 BlankColor=new Color32(51, 52, 61, 255);

        /// <summary>
        /// Starts false, so no tile reacts to the pointer until some Move tween completes; each
        /// Move sets it false again for the tween's duration.
        /// </summary>
        public static bool CanGrab=false;

        public static void ResetCounters(){
            RoundDragCount=RoundClickCount=0;
        }

        public bool Clicked{
            get{return _isClicked;}
            set{_isClicked=value;}
        }
        
        public Transform OriginalParent{
            get;
            private set;
        }
        public DropZone DropParent{
            get{ return _dropParent; }
            set{
                // Leaving a previous zone hides that zone's placeholder; assigning the same zone
                // again changes nothing.
                if ((_dropParent != null)&&(_dropParent != value)){
                    _dropParent.SetPlaceholderActivation(false);
                }
                _dropParent=value;
            }
        }
        [SerializeField]
        private DropZone _dropParent;
        public bool IsHovering=false;
        private Vector3 TouchOffset;
        private float pointerDownTime;

        public enum TileState{
            NEUTRAL, ACTIVE, SET, PLACEHOLDER
        }
        private static Dictionary<TileState, float> StateScales=new Dictionary<TileState, float>(){
            {TileState.NEUTRAL, 1f}, {TileState.ACTIVE, 1.1f}, {TileState.SET, 1f}
        };
        public static Dictionary<TileState, Color32> StateColors=new Dictionary<TileState, Color32>(){
            {TileState.NEUTRAL,NeutralColor}, {TileState.ACTIVE,ActiveColor}, {TileState.SET,SetColor}, {TileState.PLACEHOLDER, BlankColor}
        };

        public TileState CurrentState{
            get{ return _currentState; }
            set{
                // Every assignment starts new colour and scale tweens, even when the state is
                // unchanged.
                _currentState=value;
                DoStateTween(value);
            }
        }
        private TileState _currentState;
        public Image TileImage;
        public CanvasGroup CanvasGroup;
        private bool _isClicked=false;

        public int NumTiles{
            get{
                return Text.Length;
            }
        }
        public string Text{
            get{
                return _text;
            }
            set{
                // Walks a copy, since each despawn moves a child out from under this transform.
                foreach(Transform child in transform.Cast<Transform>().ToList()){
                    if (child.gameObject.activeSelf){
                        GameManager.PrefabPool.Despawn(child, GameManager.PrefabPool.transform);
                    }
                }
                // Each character gets a block, and every block after the first also gets a
                // connector inserted at the block's own index, which puts it between that block
                // and the one before; e.g. "AB" ends as A, connector, B.
                foreach (var c in value){
                    Transform tileInstance=GameManager.PrefabPool.Spawn(GameManager.TileBlockPrefab);
                    tileInstance.GetComponentInChildren<TextMeshProUGUI>().text=c.ToString();
                    tileInstance.position=Vector3.zero;
                    tileInstance.SetParent(transform, false);
                    int currentChildIndex=tileInstance.GetSiblingIndex();
                    if (currentChildIndex != 0){
                        Transform tileConnector=GameManager.PrefabPool.Spawn(GameManager.TileConnectorPrefab);
                        tileConnector.position=Vector3.zero;
                        tileConnector.SetParent(transform, false);
                        tileConnector.SetSiblingIndex(currentChildIndex);
                    }
                }
                _text=value;
            }
        }
        private string _text;
        public bool TouchEnabled{
            get{
                return CanvasGroup.blocksRaycasts;
            }
            set{
                CanvasGroup.blocksRaycasts=value;
            }
        }

        public void Start(){
            // The parent at Start counts as home; Reset and the no-argument Move both return here.
            OriginalParent=transform.parent;
            CurrentState=TileState.NEUTRAL;
            Clicked=false;
            GameManager.OnWin+=OnRoundWin;
        }
        public void OnDestroy(){
            GameManager.OnWin-=OnRoundWin;
        }
        private void OnRoundWin(object value){
            TouchEnabled=false;
        }
        private void KillTweens(){
            // Completing the tweens instead of dropping them leaves colour and scale at their
            // targets.
            TileImage.DOKill(true);
            transform.DOKill(true);
        }

        private void DoStateTween(TileState newState){
            TileImage.DOColor(StateColors[newState], 0.5f);

            transform.DOScale(StateScales[newState], 0.5f).SetEase(Ease.OutElastic);
        }

        public void Reset(){
            DropParent=null;
            CurrentState=TileState.NEUTRAL;
            transform.position=Vector3.zero;
            transform.SetParent(OriginalParent, false);
        }
        public void Move(Vector3 position, Transform newParent, int newIndex){
            // Input on every tile stays blocked for the 0.08-second tween, and the completion
            // callback restores it before placing the tile.
            CanGrab=false;
            transform.DOMove(position, 0.08f, false).SetEase(Ease.OutQuad).OnComplete(()=>{
                CanGrab=true;
                OnTileMoveComplete(newParent, newIndex);
            });
        }

        public void Move(){
            // Releasing from a zone hides its placeholder, detaches the tile and restores the
            // neutral look before it flies back to index 0 of its original parent.
            if (DropParent != null){
                DropParent.SetPlaceholderActivation(false);
                DropParent=null;
                CurrentState=TileState.NEUTRAL;
            }
            Move(OriginalParent.position, OriginalParent, 0);
        }

        public void OnPointerDown(PointerEventData eventData){

            // A tile that is already active, that is already held, ignores another press.
            if ((!CanGrab)||(CurrentState == TileState.ACTIVE)){
                return;
            }
            Clicked=false;

            pointerDownTime=Time.realtimeSinceStartup;
            Vector3 tilePosition=transform.position;
            var screenPointerPosition=new Vector3(eventData.position.x, eventData.position.y, tilePosition.z);
            // The gap between the pointer's world point and the tile keeps the grab point under
            // the pointer during the drag, so the tile's centre does not snap to it.
            TouchOffset=Camera.main.ScreenToWorldPoint(screenPointerPosition)-tilePosition;

            // Taken from the grid, the tile leaves a pooled placeholder of the same width in the
            // slot it vacated. Taken from a zone, the zone's own placeholder takes the tile's
            // sibling index, and the zone's width total and dirty flag are updated.
            if (DropParent == null){
                Transform placeholderInstance=GameManager.PrefabPool.Spawn(GameManager.PlaceholderTilePrefab);
                placeholderInstance.position=Vector3.zero;
                placeholderInstance.SetParent(OriginalParent, false);
                PlaceholderTile placeholderTile=placeholderInstance.GetComponent<PlaceholderTile>();
                placeholderTile.SetWidth(Text.Length);
            }
            else{
                DropParent.NumTiles -= NumTiles;
                DropParent.SetDirty(true);
                DropParent.SetPlaceholderActivation(true, Text.Length);
                DropParent.PlaceHolderTile.transform.SetSiblingIndex(transform.GetSiblingIndex());
            }
            // Reparenting to the root lifts the tile out of its container; the default SetParent
            // keeps its world position.
            transform.SetParent(transform.root);

            CurrentState=TileState.ACTIVE;
            if (OnLetterGrabbed != null){
                OnLetterGrabbed(this);
            }
            SoundManager.Instance.PlaySound(SFXType.GRAB);
        }
        public void OnDrag(PointerEventData eventData){
            
            if ((CurrentState != TileState.ACTIVE)||(!CanGrab)){
                return;
            }

            Vector3 pointerPosition3D=eventData.position;
            Vector3 pointerPosition=Camera.main.ScreenToWorldPoint(pointerPosition3D)-TouchOffset;

            // Depth is kept at the tile's own z, so only x and y follow the pointer.
            pointerPosition.z=transform.position.z;
            transform.position=pointerPosition;

            if (OnLetterDragged != null){
                OnLetterDragged(this);
            }
        }

        public void OnPointerUp(PointerEventData eventData){
            if ((CurrentState != TileState.ACTIVE)||(!CanGrab)){
                return;
            }
            // E.g. a release after 0.3s and 20 pixels counts as a tap; one after 0.5s, or at 60
            // pixels, counts as a drag.
            if ((Time.realtimeSinceStartup-pointerDownTime <= TapBuffer)&&(Vector3.Distance(eventData.pressPosition, eventData.position) < TapDistanceMax)){
                Clicked=true;
                RoundClickCount++;
            }
            else{
                RoundDragCount++;
            }
            KillTweens();
            CurrentState=TileState.NEUTRAL;
            // The tile stays where it was released until Move is called.
            if (OnLetterDropped != null){
                OnLetterDropped(this);
            }           
        }

        private void OnTileMoveComplete(Transform finalParent, int finalIndex){
            // A DropParent set by a zone's pointer enter takes precedence over finalParent: the
            // tile goes into that zone at finalIndex and shows the set state.
            if (DropParent != null){
                DropParent.SetPlaceholderActivation(false);
                CurrentState=TileState.SET;
                DropParent.AddChild(this, finalIndex);
            }
            else{
                // Otherwise every active child of finalParent, such as the placeholder spawned on
                // pointer down, goes back to the pool before the tile takes its place.
                if (finalParent.childCount > 0){
                    foreach(Transform child in finalParent){
                        if (child.gameObject.activeInHierarchy){
                            GameManager.PrefabPool.Despawn(child, GameManager.PrefabPool.transform);
                        }
                    }
                }
                transform.SetParent(finalParent);
                transform.SetSiblingIndex(finalIndex);
            }
            IsHovering=false;
            // Raised after placement in both cases; drop zones run CheckPhrase on this event.
            if (OnLetterMoveCompleted != null){
                OnLetterMoveCompleted(this);
            }
        }
    }
}
