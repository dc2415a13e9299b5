/*
 * A drop target that holds placed LetterTile children in order and keeps their summed letter width
 * within MaxTiles. While a tile is dragged over it, the pointer enter and exit handlers set the
 * tile's DropParent to this zone and slide a placeholder child to the sibling index the tile would
 * land at. LetterTile later calls AddChild to reparent itself at that index. Tiles is rebuilt
 * lazily from the children when isDirty is set, and isDirty also gates CheckPhrase, which raises
 * OnPhraseUpdated after a tile finishes moving.
 */
using System;
using System.Collections.Generic;
using System.Text;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using DG.Tweening;
using SVGImporter;

namespace evil.words{
	public class DropZone : MonoBehaviour, IPointerClickHandler, IPointerExitHandler, IPointerEnterHandler{

		public static event DropZoneEvent OnDropZoneClick;
		public delegate void DropZoneEvent(DropZone target);

		/// <summary>
		/// Raised by CheckPhrase with this zone and the tile whose move just completed.
		/// </summary>
		public static event Action<DropZone, LetterTile> OnPhraseUpdated;

		/// <summary>
		/// Shared by every DropZone; AddChild adds to it, and only ResetPlayedTiles removes
		/// entries.
		/// </summary>
		public static HashSet<LetterTile> PlayedTiles=new HashSet<LetterTile>();

		private static Color32 NeutralColor=new Color32(51, 52, 61, 255);
		private static Color32 HighlightColor=new Color32(110, 238, 0, 255);
		private static Color32 FullColor=new Color32(255, 0, 0, 255);


		public static void ResetPlayedTiles(){
			PlayedTiles.Clear();
		}

		public PlaceholderTile PlaceHolderTile;
		public SVGImage SVGCanvas;
		public TextMeshProUGUI InstructionText;
		public LocaleKeys InstructionTextKey;
		/// <summary>
		/// Running total of tile widths in letters, not a child count: AddChild adds to it,
		/// LetterTile subtracts when a tile is picked up, and Clear zeroes it.
		/// </summary>
		public int NumTiles = 0;
		public int MaxTiles=6;

		public Bounds Bounds{
			get{ return Collider.bounds; }
		}
		private BoxCollider2D Collider{
			get{
				if (_collider == null){
					_collider=GetComponent<BoxCollider2D>();
				}
				return _collider;
			}
		}
		private BoxCollider2D _collider;

		/// <summary>
		/// Joins each tile's Text in child order; e.g. tiles "CA" and "T" give "CAT".
		/// </summary>
		public string CurrentPhrase{
			get{
				int numPhrases=Tiles.Count;
				StringBuilder phraseString=new StringBuilder();
				for (var i=0; i < numPhrases; i++){
					phraseString.Append(Tiles[i].Text);
				}
				return phraseString.ToString();
			}
		}
		public List<LetterTile> Tiles{
			get{
				// Rebuilds only after SetDirty(true), AddChild or Clear. Reading this clears
				// isDirty, which CheckPhrase also needs, so a read between a change and the
				// move-complete event stops OnPhraseUpdated from being raised.
				if ((_tiles == null)||(isDirty)){
					_tiles=new List<LetterTile>(GetComponentsInChildren<LetterTile>());	
					isDirty=false;
				}
				return _tiles;
			}
		}
		private bool isDirty;
		private List<LetterTile> _tiles;

		public bool ContainsPoint(Vector2 point){
			Vector3 colliderMin=Collider.bounds.min;
			Vector3 colliderMax=Collider.bounds.max;
			// Inclusive test on x and y only; z is ignored.
			return ((point.x >= colliderMin.x)&&(point.x <= colliderMax.x)&&(point.y >= colliderMin.y)&&(point.y <= colliderMax.y));
		}
		private void Start(){
			// Runs for every drop zone whenever any tile finishes a move; the isDirty check keeps
			// zones that did not change from raising the event.
			LetterTile.OnLetterMoveCompleted+=CheckPhrase;
			InstructionText.text=LocaleManager.GetLocalizedString(InstructionTextKey);
		}
		private void OnDestroy(){
			LetterTile.OnLetterMoveCompleted-=CheckPhrase;
		}
		private void OnRectTransformDimensionsChange(){
			// Matches the collider's height to the rect's height and keeps its width.
			Collider.size=new Vector2(Collider.size.x, ((RectTransform)transform).rect.height);
		}
		public void AddChild(LetterTile tile, int childIndex){
			// Marks Tiles for rebuild and arms CheckPhrase for the move-complete event that
			// follows.
			isDirty=true;
			NumTiles+=tile.NumTiles;
			PlayedTiles.Add(tile);
			tile.transform.SetParent(transform);
			tile.transform.SetSiblingIndex(childIndex);
			// The first placed tile fades the instruction out over half a second, then hides it.
			if (InstructionText.gameObject.activeSelf){
				DOTween.To(()=>InstructionText.alpha, x=>InstructionText.alpha=x, 0, 0.5f).OnComplete(()=>{
					InstructionText.gameObject.SetActive(false);
				});
			}
		}
		public void PlayBonkAnim(bool full=false){
			// Killing the running tweens first makes repeated bonks restart from the neutral
			// colour instead of stacking.
			SVGCanvas.DOKill();
			SVGCanvas.color=NeutralColor;
			// Four yoyo loops of 0.1s flash to the target colour and back twice, then restore the
			// alpha last stored by SetAlpha.
			SVGCanvas.DOColor(full?FullColor:HighlightColor, 0.1f).SetLoops(4, LoopType.Yoyo).OnComplete(()=>{
				SetAlpha(alpha);
			});
			// On an empty zone with the instruction hidden, the instruction fades in over 0.5s,
			// holds for 2s, fades out over 0.5s and is then deactivated.
			if ((NumTiles <= 0)&&(!InstructionText.gameObject.activeSelf)){
				InstructionText.alpha=0f;
				InstructionText.gameObject.SetActive(true);
				InstructionText.DOKill();
				Sequence instructionSequence=DOTween.Sequence();
				instructionSequence.Append(DOTween.To(()=>InstructionText.alpha, x=>InstructionText.alpha=x, 1, 0.5f));
				instructionSequence.AppendInterval(2f);
				instructionSequence.Append(DOTween.To(()=>InstructionText.alpha, x=>InstructionText.alpha=x, 0, 0.5f).OnComplete(()=>{
					InstructionText.gameObject.SetActive(false);
				}));	
			}			
		}
		public void Highlight(){
			SVGCanvas.DOKill();
			// Two yoyo loops of 0.5s go to the highlight colour and back once.
			SVGCanvas.DOColor(HighlightColor, 0.5f).SetLoops(2, LoopType.Yoyo).OnComplete(()=>{
				SetAlpha(alpha);
			});
		}
		public void SetDirty(bool value){
			isDirty=value;
		}
		public void CheckPhrase(LetterTile tile){
			// Nothing here resets isDirty, so it stays set until the Tiles getter runs.
			if ((isDirty)&&(OnPhraseUpdated != null)){
				OnPhraseUpdated(this, tile);
			}
		}
		public void Clear(){
			// Placeholder and instruction children are kept. Destroy takes effect at the end of
			// the frame, so GetComponentsInChildren may still find those tiles until then.
			foreach (Transform child in transform){
				if (!child.GetComponent<PlaceholderTile>()&&(child != InstructionText.transform)){
					Destroy(child.gameObject);
				}
			}
			NumTiles=0;
			isDirty=true;
		}
		public bool CanFitTile(int tileWidth){
			// E.g. with MaxTiles 6 and NumTiles 4, a two-letter tile fits (6) and a three-letter
			// tile does not (7).
			int nextNumTile=NumTiles+tileWidth;
			return (nextNumTile <= MaxTiles);
		}
		public void OnPointerEnter(PointerEventData eventData){
			LetterTile droppedTile=null;

			// pointerDrag is set only during a drag, so a plain hover carries no tile and is
			// ignored.
			var selectedObject=eventData.pointerDrag;
			if (selectedObject){
				droppedTile=selectedObject.GetComponent<LetterTile>();
			}
			if (droppedTile != null){
				// The tile claims this zone even when it does not fit; only the placeholder move
				// is skipped.
				droppedTile.DropParent=this;
				droppedTile.IsHovering=true;
				if (CanFitTile(droppedTile.NumTiles)){
					UpdateTilePositions(droppedTile);
				}
			}
		}
		public void OnPointerExit(PointerEventData eventData){
			LetterTile exitedTile=null;
			var selectedObject=eventData.pointerDrag;
			if (selectedObject){
				exitedTile=selectedObject.GetComponent<LetterTile>();
			}
			if (exitedTile != null){
				SetPlaceholderActivation(false);
				exitedTile.DropParent=null;
				exitedTile.IsHovering=false;
			}
		}

		public void OnPointerClick(PointerEventData eventData){
			if (OnDropZoneClick != null){
				OnDropZoneClick(this);
			}
		}

		public void UpdateTilePositions(LetterTile letterTile){
			// Converts the dragged tile's world position to screen space so its x can be compared
			// with each child's.
			Vector3 pointerPosition=Camera.main.WorldToScreenPoint(letterTile.transform.position);
			Transform placeholderTransform=PlaceHolderTile.transform;
			int finalPlaceholderIndex=0;
			int currentPlaceholderIndex=placeholderTransform.GetSiblingIndex();
			int numTiles=transform.childCount;
			SetPlaceholderActivation(true, letterTile.Text.Length);
			// Scans from the last child back for the first visible non-placeholder child whose
			// screen x is left of the dragged tile. If no child matches, the index stays 0 and the
			// placeholder goes first.
			for (int i=numTiles-1; i >= 0; i--){
				RectTransform childTileTransform=transform.GetChild(i).GetComponent<RectTransform>();
				if ((placeholderTransform == childTileTransform)||(!childTileTransform.gameObject.activeSelf)){
					continue;
				}
				Vector3 tilePosition=Camera.main.WorldToScreenPoint(childTileTransform.position);
				if (pointerPosition.x > tilePosition.x){
					// A placeholder sitting before i leaves a gap when it moves, so index i itself
					// is the slot after the matched tile; e.g. placeholder at 0 and a match at 3
					// gives 3, while placeholder at 4 and a match at 2 gives 3.
					if (currentPlaceholderIndex < i){
						finalPlaceholderIndex=i;
					}
					else{
						finalPlaceholderIndex=i+1;
					}
					break;
				}
			}
			if (finalPlaceholderIndex != currentPlaceholderIndex){
				placeholderTransform.SetSiblingIndex(finalPlaceholderIndex);
				// Limits the rearrange sound to one per 0.1 seconds.
				if (Time.time-lastSoundTime > 0.1f){
					SoundManager.Instance.PlaySound(SFXType.REARRANGE);
					lastSoundTime=Time.time;
				}
			}	
		}

		public void SetPlaceholderActivation(bool isActive){
			PlaceHolderTile.gameObject.SetActive(isActive);
			if (!isActive){
				PlaceHolderTile.transform.SetAsLastSibling();
			}
		}
		public void SetPlaceholderActivation(bool isActive, int tileWidth){
			// The width is set before activation, so the placeholder appears at the dragged tile's
			// letter count.
			PlaceHolderTile.SetWidth(tileWidth);
			SetPlaceholderActivation(isActive);
		}
		public void SetAlpha(float value){
			// Stored so the bonk and highlight tweens can restore this alpha when they finish.
			alpha=value;
			SVGCanvas.DOFade(value, 0.3f);
		}
		private float alpha=1f;
		private float lastSoundTime=-1f;
	}
}
