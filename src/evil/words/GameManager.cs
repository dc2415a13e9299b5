/*
 * Runs a two-word puzzle round. Start waits for the level data to refresh, subscribes to tile,
 * drop-zone, timer, tutorial and dialog events, and then either opens the saved puzzle or returns
 * to the world map. Dragging and dropping a letter tile flows through the grab, drag and drop
 * handlers, which share the active drop zone, the previous zone and a zone-full flag to choose
 * between placing the tile, returning it or playing a bonk. Each phrase change is checked against
 * the answer pair, and a win records progress, analytics and the next puzzle index for LoadNext.
 * The first instance is kept in a static, and the level-pack bounds are worked out lazily from the
 * current puzzle.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;


using DG.Tweening;
using PathologicalGames;
using DebugUtils;

using evil.words;
using evil.words.ui;
using evil.analytics;
using evil.pushNotification;
using evil.words.models;
using TMPro;

namespace evil.words
{
	public class GameManager : MonoBehaviour {

		public static SpawnPool PrefabPool;

		public static Transform PlaceholderTilePrefab, LetterTilePrefab, TileBlockPrefab, TileConnectorPrefab,
		TileConnectorShadowPrefab, TilePlaceholderBlockPrefab, DropZonePlaceholderBlockPrefab, DropTileConnectorPrefab, HintBlockPrefab;

		/// <summary>
		/// Active zone that tapped or dropped tiles go into; read and written through
		/// CurrentDropZone so alpha and toggle events stay in step.
		/// </summary>
		private DropZone _currentDropZone;
		/// <summary>
		/// Zone that was active when the current tile was grabbed, restored when a drop does not
		/// fit.
		/// </summary>
		private DropZone _previousDropZone;

		/// <summary>
		/// Set by CheckOverlap when the tile is over a zone that cannot take it, and read by
		/// OnLetterDropped to decide on a bonk.
		/// </summary>
		private bool _dropZoneFull;

		public DropZone FirstWordDropZone;
		public DropZone SecondWordDropZone;

		public TextMeshProUGUI QuestionText;
		public LetterGrid Grid;

		public GameObject GameScreen;
		public SwitchButton SwitchButton;

		public Button SkellyButton;

		public GameObject HeaderContainer;

		public evil.words.ui.LevelCounter CurrentLevelCounter;
		private bool IsRoundOver;

		private List<WordPuzzle> wordPuzzles;
		private WordPuzzle _currentPuzzle;

		/// <summary>
		/// Answer texts cached by the CurrentPuzzle setter so OnPhraseUpdated can compare them
		/// without going back to the puzzle.
		/// </summary>
		private string[] currentAnswer;

		private readonly Color32 CorrectAnswerFlashColor = new Color32(151, 255, 131, 255);

		public static WaitForEndOfFrame WaitForFrame = new WaitForEndOfFrame();

		public delegate void GameManagerEvent(WordPuzzle pair);

		private int currentPuzzleIndex;

		/// <summary>
		/// -1 means not yet computed; the property getters fill this and the final index together
		/// on first read.
		/// </summary>
		private static int _startLevelPuzzleIndex = -1;

		public static int _finalLevelPuzzleIndex = -1;

		/// <summary>
		/// Recorded per round and sent as "bonked" in the completion analytics.
		/// </summary>
		private bool didBonk;

		private Dictionary<string, object> eventData;

		public static event GameManagerEvent OnWin;
		public static event GameManagerEvent OnRoundStart;
		public static event Action OnToggleDropZone;
		public static event Action OnBeforeMoveTile;

		#region Projection Properties
		public DropZone CurrentDropZone
		{
			get{	return _currentDropZone;	}
			// Dims the outgoing zone to 0.2 alpha and raises OnToggleDropZone only on a real
			// change, but always sets the new zone fully opaque. The old zone is dereferenced, so
			// the backing field must be non-null before the first assignment.
			set{
				if(value != _currentDropZone)
				{
					_currentDropZone.SetAlpha(0.2f);
					if(OnToggleDropZone != null) OnToggleDropZone();
				}

				_currentDropZone = value;
				_currentDropZone.SetAlpha(1);
			}
		}

		public static int StartLevelPuzzleIndex
		{
			get 
			{
				// The lazy fill goes through Instance and reads the puzzle list, so it only works
				// after Start has loaded wordPuzzles.
				if(_startLevelPuzzleIndex == -1) {
					GameManager.Instance.GetStartingData();
				}

				return _startLevelPuzzleIndex;
			}
			
			set 	{	_startLevelPuzzleIndex = value;	}
		}

		public static int FinalLevelPuzzleIndex
		{
			get 
			{
				if(_finalLevelPuzzleIndex == -1) {
					GameManager.Instance.GetStartingData();
				}
				
				return _finalLevelPuzzleIndex;
			}
			
			set 	{	_finalLevelPuzzleIndex = value;	}
		}

		public static int LevelPackSize {
			get {
				// Inclusive count, so a pack running from index 10 to index 19 has 10 puzzles.
				return FinalLevelPuzzleIndex - StartLevelPuzzleIndex + 1;
			}
		}

		public WordPuzzle CurrentPuzzle
		{
			get{	return _currentPuzzle;	}
			set
			{
				_currentPuzzle = value;
				// Requires at least two answers; only the first two are used as the word pair.
				currentAnswer = new string[] { value.Answers[0].text, value.Answers[1].text };
			}
		}

		public int numPuzzles
		{
			get{	return wordPuzzles.Count;	}
		}
		#endregion

		private static GameManager _instance;

		public static GameManager Instance
		{
			get{	return _instance;	}
		}

		public void Awake()
		{
			// Only the first GameManager registers as Instance; a later duplicate removes its own
			// component but still runs the rest of Awake.
			if(_instance == null)
				_instance = this;
			else
				Destroy(this);

			Application.targetFrameRate = 60;
			eventData = new Dictionary<string, object>();

			// Seeds the backing field with the second zone so the setter below has a non-null zone
			// to dim and treats the first zone as a change.
			_currentDropZone = SecondWordDropZone;
			CurrentDropZone = FirstWordDropZone;
			_previousDropZone = CurrentDropZone;

			// Caches the pooled tile prefabs in statics by name so other tile code can spawn them
			// without reaching the pool.
			PrefabPool = PoolManager.Pools["Tiles"];
			
			PlaceholderTilePrefab = PrefabPool.prefabs["Placeholder-Tile"];
			LetterTilePrefab = PrefabPool.prefabs["Letter-Tile-Container"];
			TileBlockPrefab = PrefabPool.prefabs["Tile-Block"];
			TileConnectorPrefab = PrefabPool.prefabs["Tile-Connector"];
			TileConnectorShadowPrefab = PrefabPool.prefabs["Tile-Connector-Shadow"];
			TilePlaceholderBlockPrefab = PrefabPool.prefabs["Placeholder-Tile-Block"];
			DropZonePlaceholderBlockPrefab = PrefabPool.prefabs["Placeholder-Drop-Block"];
			DropTileConnectorPrefab = PrefabPool.prefabs["Drop-Placeholder-Tile-Connector"];
			HintBlockPrefab = PrefabPool.prefabs["Hint-Block"];
			PushNotificationManager.OnRegistered += OnPushNotificationRegistered;
		}

		public IEnumerator Start()
		{
			// Waits for the level data refresh so the puzzle list is filled before any round or
			// lazy pack lookup reads it.
			yield return LevelDataManager.Instance.Refresh();
			wordPuzzles = LevelDataManager.Instance.Puzzles;
			
			LetterTile.OnLetterGrabbed += OnLetterGrabbed;
			LetterTile.OnLetterDropped += OnLetterDropped;
			LetterTile.OnLetterDragged += OnLetterDragged;

			DropZone.OnPhraseUpdated += OnPhraseUpdated;
			DropZone.OnDropZoneClick += SetCurrentDropZone;

			TimedLevelManager.OnTimedLevelInit += OnTimedLevelInit;

			FTUEManager.OnFTUEStarted += OnFTUEStarted;
			FTUEManager.OnFTUEFinished += OnFTUEFinished;
			SystemAlertScreen.OnSystemAlertClosed += OnSystemAlertClosed;
			DialogManager.OnBackButton += OnBackButton;

			currentPuzzleIndex = PlayerSaveManager.Instance.GetSaveProperty<int>(PlayerSaveProperty.current_level);

			// A saved level of -1 means no puzzle is selected, so the map is shown instead of a
			// round.
			if (currentPuzzleIndex == -1)
			{
				ReturnToMap();
			} 
			else 
			{
				SetupRound(currentPuzzleIndex);
			}
		}

		private void GetStartingData()
		{
			// Sets CurrentPuzzle as a side effect, then takes the first and last puzzles of its
			// pack to find the global start and final indices.
			CurrentPuzzle = wordPuzzles[currentPuzzleIndex];
			List<WordPuzzle> levelPack = LevelDataManager.Instance.GetLevelPackOfPuzzle(CurrentPuzzle);
			int startPuzzleIndex = LevelDataManager.Instance.GetPuzzleIndex(levelPack[0].Id);
			int finalPuzzleIndex = LevelDataManager.Instance.GetPuzzleIndex(levelPack.Last().Id);

			StartLevelPuzzleIndex = startPuzzleIndex;
			FinalLevelPuzzleIndex = finalPuzzleIndex;
		}

		public void OnDestroy()
		{
			LetterTile.OnLetterGrabbed -= OnLetterGrabbed;
			LetterTile.OnLetterDropped -= OnLetterDropped;
			LetterTile.OnLetterDragged -= OnLetterDragged;

			DropZone.OnPhraseUpdated -= OnPhraseUpdated;
			DropZone.OnDropZoneClick -= SetCurrentDropZone;

			TimedLevelManager.OnTimedLevelInit -= OnTimedLevelInit;

			FTUEManager.OnFTUEStarted -= OnFTUEStarted;
			FTUEManager.OnFTUEFinished -= OnFTUEFinished;
			SystemAlertScreen.OnSystemAlertClosed -= OnSystemAlertClosed;
			PushNotificationManager.OnRegistered -= OnPushNotificationRegistered;
			DialogManager.OnBackButton -= OnBackButton;
		}

		/// <summary>
		/// Saves the level and world on quit so the next launch resumes where play stopped.
		/// </summary>
		public void OnApplicationQuit() {
			SaveCurrentMapState();
		}

		public void ReturnToMap()
		{
			Worlds world = PlayerSaveManager.Instance.GetSaveProperty<Worlds>(PlayerSaveProperty.current_world);
			OverworldManager.LoadWorldScene(LevelDataManager.WorldScenes[world]);
		}

		private void SetupRound(int wordPairIndex)
		{
			IsRoundOver = false;
			
			currentPuzzleIndex = wordPairIndex;
			CurrentPuzzle = wordPuzzles[currentPuzzleIndex];
			// Before ResetScene, the puzzle is stored and its id is saved; the zones, grid and
			// question are then cleared before the new content is filled.
			CurrentLevelCounter.UpdateLevelNumber(wordPairIndex);
			PlayerSaveManager.Instance.DoSaveData(PlayerSaveProperty.current_level_id, CurrentPuzzle.Id);
			
			ResetScene();

			// Timed puzzles let TimedLevelManager set up first, and the round-start event is only
			// sent later from OnTimedLevelInit. Untimed puzzles show the header and start at once.
			if (CurrentPuzzle.TimeDuration > 0)
			{
				TimedLevelManager.Instance.SetupTimedElements(CurrentPuzzle.TimeDuration);
			}
			else
			{
				HeaderContainer.SetActive(true);
				DialogManager.Instance.CloseAllDialogs();
				SendRoundStart();
			}

			QuestionText.text = CurrentPuzzle.Question.text;
			Grid.PopulateTiles(CurrentPuzzle.TileData);

			LetterTile.CanGrab = true;

			didBonk = false;
			// Starts the analytics timing that ShowWinScreen stops when the puzzle is solved.
			AnalyticsManager.Instance.StartEvent(evil.analytics.EventType.PUZZLE_COMPLETE);
		}

		private void OnTimedLevelInit()
		{		
			HeaderContainer.SetActive(false);
			SendRoundStart();
		}

		private void SendRoundStart()
		{
			if (OnRoundStart != null)
				OnRoundStart(CurrentPuzzle);
		}

		public void OnLevelSelected(int newLevel)
		{
			// Picking the level already being played does nothing. Otherwise any timer is left,
			// the round is rebuilt, the pack bounds are recomputed for the new puzzle and the
			// choice is saved.
			if(newLevel != currentPuzzleIndex)
			{
				TimedLevelManager.Instance.Exit();
				SetupRound(newLevel);
				GetStartingData();
				SaveCurrentMapState();
			}
		}

		public void SaveCurrentMapState()
		{
			PlayerSaveManager.Instance.DoSaveData(PlayerSaveProperty.current_level, currentPuzzleIndex);
			// Saves the world derived from the index along with the index, so ReturnToMap loads
			// the matching world scene.
			PlayerSaveManager.Instance.DoSaveData(PlayerSaveProperty.current_world, LevelDataManager.Instance.GetWorldFromPuzzleIndex(currentPuzzleIndex));
		}

		#region Button Calls
		public void ToggleCurrentDropZone()
		{
			if(CurrentDropZone == FirstWordDropZone)
				SetCurrentDropZone(SecondWordDropZone);
			else
				SetCurrentDropZone(FirstWordDropZone);

			SoundManager.Instance.PlaySequence(SFXType.DROP, true);
		}

		public void SetCurrentDropZone(DropZone dz)
		{
			CurrentDropZone = dz;
			
			SoundManager.Instance.PlaySound(SFXType.SWITCH);
		}
		#endregion

		private void OnLetterGrabbed(LetterTile letterTile)
		{
			// Remembers the zone at grab time so a failed drop can switch back to it, and clears
			// the full flag from the previous tile.
			_previousDropZone = CurrentDropZone;
			_dropZoneFull = false;

			if(CheckOverlap(letterTile)) {
				letterTile.IsHovering = true;
			}
		}

		private void OnLetterDropped(LetterTile letterTile)
		{		
			// A tapped tile that already has a zone is sent there directly. A tapped tile with no
			// zone falls through to the placement checks below, which use the active zone.
			if(letterTile.Clicked) {
				if(letterTile.DropParent != null) {
					SoundManager.Instance.PlaySound(SFXType.DROP);
					letterTile.Move();
					return;
				}
				else  letterTile.DropParent = null;
			}
			else if(!letterTile.IsHovering) {
				SoundManager.Instance.PlaySound(SFXType.DROP);
				if(_dropZoneFull) OnDropZoneFull(letterTile);
				
				letterTile.Move();
				return;
			}

			// A dragged tile over a zone that fits already has its parent from OnLetterDragged; a
			// tapped tile gets the active zone if it fits.
			if(letterTile.DropParent != null) MoveTile(letterTile);
			else if(CurrentDropZone.CanFitTile(letterTile.NumTiles)) {
				letterTile.DropParent = CurrentDropZone;
				MoveTile(letterTile);
			}
			else {
				// When the tile does not fit, the zone switched to during the drag is reverted
				// before the bonk, so OnDropZoneFull compares against the zone the tile came from.
				if(CurrentDropZone != _previousDropZone) CurrentDropZone = _previousDropZone;
				OnDropZoneFull(letterTile);
				letterTile.Move();
			}
		}

		private void OnDropZoneFull(LetterTile letterTile)
		{
			SoundManager.Instance.PlaySound(SFXType.INCORRECT);

			// If the other zone can take the tile, the switch button bonks to point the player
			// there; if not, both zones bonk.
			DropZone nextDropZone = (CurrentDropZone == FirstWordDropZone) ? SecondWordDropZone : FirstWordDropZone;
			bool didFit = nextDropZone.CanFitTile(letterTile.NumTiles);

			nextDropZone.PlayBonkAnim(!didFit);
			if (!didFit) {
				CurrentDropZone.PlayBonkAnim(true);
			} else {
				SwitchButton.PlayBonkAnim();
			}

			didBonk = true;
		}

		private void OnLetterDragged(LetterTile letterTile)
		{
			// Runs for each drag update. Over a zone that fits, the tile is parented there and the
			// zone rearranges around it; elsewhere, both zones hide their placeholders.
			if(CheckOverlap(letterTile)) {
				letterTile.DropParent = CurrentDropZone;
				letterTile.IsHovering = true;
				CurrentDropZone.UpdateTilePositions(letterTile);
			}
			else {
				letterTile.DropParent = null;
				letterTile.IsHovering = false;
				FirstWordDropZone.SetPlaceholderActivation(false);
				SecondWordDropZone.SetPlaceholderActivation(false);
			}
		}

		private void OnPhraseUpdated(DropZone zone, LetterTile tile)
		{
			// Guards against a second win, or an auto switch, after the round has already ended.
			if(IsRoundOver) return;

			string firstWord = currentAnswer[0];
			string secondWord = currentAnswer[1];

			string firstDropCurrentPhrase = FirstWordDropZone.CurrentPhrase;
			string secondDropCurrentPhrase = SecondWordDropZone.CurrentPhrase;

			//did you win
			bool isAnswersReversed = false;

			// A win is either zone order. With the answers "SNOW" and "MAN", a first zone of "MAN"
			// and a second of "SNOW" is still a win and sets isAnswersReversed.
			if(!(firstWord.Equals(firstDropCurrentPhrase) && secondWord.Equals(secondDropCurrentPhrase)))
			{
				bool reversedAnswer = (firstWord.Equals(secondDropCurrentPhrase) && secondWord.Equals(firstDropCurrentPhrase));
				isAnswersReversed = reversedAnswer;

				if(!reversedAnswer)
				{
					// If the updated zone alone now spells either answer word, the active zone
					// moves to the other one so the next tiles go there.
					if(zone == FirstWordDropZone) 
					{
						if(firstDropCurrentPhrase.Equals(firstWord) || firstDropCurrentPhrase.Equals(secondWord)) {
							AutoSwitchDropzone(FirstWordDropZone);
						}
					}
					else if(zone == SecondWordDropZone) 
					{
						if(secondDropCurrentPhrase.Equals(firstWord) || secondDropCurrentPhrase.Equals(secondWord)) {
							AutoSwitchDropzone(SecondWordDropZone);
						}
					}

					return;
				}
			}

			//you did win
			ShowWinScreen(isAnswersReversed);
		}

		private void AutoSwitchDropzone(DropZone zone)
		{
			DropZone otherZone = (FirstWordDropZone == zone) ? SecondWordDropZone : FirstWordDropZone;
			SetCurrentDropZone(otherZone);
			otherZone.Highlight();

			List<LetterTile> letterTiles = zone.Tiles;
			foreach(LetterTile tile in letterTiles) {

				SVGImporter.SVGImage[] tileImages = tile.GetComponentsInChildren<SVGImporter.SVGImage>();
				foreach(SVGImporter.SVGImage image in tileImages) {
					// Each flash is a 0.1 second tween looped 6 times as a yoyo, which gives three
					// green-and-back pulses of about 0.6 seconds that end on the original colour.
					image.DOColor(CorrectAnswerFlashColor, 0.1f).SetLoops(6, LoopType.Yoyo);
				}
			}
		}

		private void ShowWinScreen(bool isAnswersReversed)
		{
			IsRoundOver = true;

			// Cleared before and after use because this dictionary is shared across rounds.
			eventData.Clear();

			DialogManager.Instance.ShowDialog(DialogId.WIN_LEVEL, OverlayId.CELEBRATION, CurrentPuzzle);
			EffectsManager.Instance.PlayEffect(EffectId.VICTORY_CONFETTI);

			if (CurrentPuzzle.TimeDuration > 0)
			{
				TimedLevelManager.Instance.StopTimer();

				// Time left on the clock earns one hint; a timed win with no time left shows the
				// failure badge instead.
				bool isTimerWin = TimedLevelManager.Instance.currentTime > 0;
				if (isTimerWin)
				{
					HintManager.AddHints(1, true, false);
				} 
				else 
				{
					DialogManager.Instance.ShowDialog(DialogId.BADGE, OverlayId.DEFAULT, new BadgeData(BadgeScreen.ScreenMode.FAILURE, LocaleKeys.BUMMER, LocaleKeys.NO_HINTS));
				}

				eventData.Add("timed", true);
				eventData.Add("timer_win", isTimerWin);
				eventData.Add("time_duration", CurrentPuzzle.TimeDuration);
			}

			if (OnWin != null) 
				OnWin(CurrentPuzzle);

			eventData.Add("puzzle_id", CurrentPuzzle.Id);

			eventData.Add("hints_used", Hint.Instance.GetUsedHintCount().ToString());
			eventData.Add("question", CurrentPuzzle.Question.text);
			eventData.Add("answer", CurrentPuzzle.Answer);
			eventData.Add("tiles_dragged", LetterTile.RoundDragCount);
			eventData.Add("tiles_tapped", LetterTile.RoundClickCount);
			eventData.Add("hints_remaining", HintManager.Instance.GetAvailableHints());
			eventData.Add("reversed_answers", isAnswersReversed);

			// The gap between tiles played this round and tiles still in the two zones. For
			// example, 9 played and 7 placed gives 2.
			double extraTiles = Mathf.Abs(DropZone.PlayedTiles.Count - (FirstWordDropZone.Tiles.Count + SecondWordDropZone.Tiles.Count));
			eventData.Add("extra_tiles", extraTiles);

			PlayerSaveManager saveManager = PlayerSaveManager.Instance;
			saveManager.DoSaveData(PlayerSaveProperty.previous_level_id, CurrentPuzzle.Id);

			// Follows the puzzle's Next id. If no puzzle has that id, the saved current level is
			// kept and an end-of-levels event is sent with the running total.
			int nextPuzzleIndex = wordPuzzles.FindIndex(wp => wp.Id == CurrentPuzzle.Next);

			int puzzlesCompleted = saveManager.GetSaveProperty<int>(PlayerSaveProperty.puzzles_completed);

			if (nextPuzzleIndex == -1){
				nextPuzzleIndex = saveManager.GetSaveProperty<int>(PlayerSaveProperty.current_level);
				Dictionary<string, object> endLevelsData = new Dictionary<string, object>();
				endLevelsData.Add("puzzle_id", CurrentPuzzle.Id);
				endLevelsData.Add("total_puzzles_completed", puzzlesCompleted);
				AnalyticsManager.Instance.SendEvent(evil.analytics.EventType.END_OF_LEVELS, endLevelsData);
			}

			// Stored here so LoadNext knows which puzzle to open after the win dialog.
			currentPuzzleIndex = nextPuzzleIndex;

			// Increments the completion count only when it is below the 1-based position of the
			// puzzle just won, so replaying completed levels does not raise it.
			if(puzzlesCompleted < wordPuzzles.IndexOf(CurrentPuzzle) + 1) {
				puzzlesCompleted = saveManager.AddPropertyValue(PlayerSaveProperty.puzzles_completed, 1);
			}

			eventData.Add("total_puzzles_completed", puzzlesCompleted);
			if(didBonk) eventData.Add("bonked", didBonk);
			
			// Saves the next index, not the one just won, so a relaunch opens the following
			// puzzle.
			saveManager.DoSaveData(PlayerSaveProperty.current_level, nextPuzzleIndex);

			//Analytics stuff
			AnalyticsManager.Instance.UpdateUserData("total_puzzles_completed", puzzlesCompleted);
			AnalyticsManager.Instance.SendEvent(evil.analytics.EventType.PUZZLE_COMPLETE, eventData);
			AnalyticsManager.Instance.StopEvent(evil.analytics.EventType.PUZZLE_COMPLETE);

			eventData.Clear();

			PushNotificationManager.Instance.SetTag("total_puzzles_completed", puzzlesCompleted.ToString());
		}

		public void LoadNext()
		{
			TimedLevelManager.Instance.ResetElements();

			// Returns to the map once the next index passes the pack's final index (with a final
			// of 19, a next index of 20) or when every level is done.
			if(currentPuzzleIndex > FinalLevelPuzzleIndex || LevelDataManager.Instance.AllLevelsCompleted())
            {
				Worlds world = PlayerSaveManager.Instance.GetSaveProperty<Worlds>(PlayerSaveProperty.current_world);
				OverworldManager.LoadWorldScene(LevelDataManager.WorldScenes[world]);
            } 
			else 
			{
				SetupRound(currentPuzzleIndex);
			}
		}

		public void OnFeedback()
		{
			PopupMenu.SendFeedbackEmail();
		}

		private void OnFTUEStarted()
		{
			SkellyButton.interactable = false;
			CanvasGroup canvasGroup = SkellyButton.GetComponent<CanvasGroup>();
			// Stops any fade still running, such as the one from OnFTUEFinished, so the button
			// stays hidden.
			canvasGroup.DOKill();
			canvasGroup.alpha = 0;
		}

		private void OnFTUEFinished()
		{
			CanvasGroup canvasGroup = SkellyButton.GetComponent<CanvasGroup>();
			// Fades the button back in over 0.3 seconds after a 1 second delay, and makes it
			// clickable only once the fade is done.
			canvasGroup.DOFade(1, 0.3f).SetDelay(1).OnComplete(() => { SkellyButton.interactable = true; } );
		}

		#region Housekeeping
		private void ResetScene()
		{
			// Resets the drag and tap counters and the played-tile list so the win analytics count
			// only this round.
			LetterTile.ResetCounters();
			DropZone.ResetPlayedTiles();
			
			FirstWordDropZone.Clear();
			SecondWordDropZone.Clear();

			// Each round starts with the first zone active.
			CurrentDropZone = FirstWordDropZone;
			
			Grid.Clear();
			QuestionText.text = string.Empty;
		}

		private void OnSystemAlertClosed(SystemAlertTag alertTag, bool wasConfirmed, object userData) {

			if(alertTag.Equals(SystemAlertTag.REGISTER_FOR_PUSH)) {
				PushNotificationManager.Instance.OnUserAllowPush(wasConfirmed);
			}
		}

		#endregion

		#region Housekeeping
		private bool CheckOverlap(LetterTile tile)
		{
			// Checks the first zone before the second. The zone under the tile becomes active even
			// when it is full, and in that case only the full flag is set.
			int tileSize = tile.NumTiles;
			Vector3 tilePos = tile.transform.position;

			bool foundDrop = false;
			_dropZoneFull = false;

			if(FirstWordDropZone.ContainsPoint(tilePos)) {
				CurrentDropZone = FirstWordDropZone;
				if(FirstWordDropZone.CanFitTile(tileSize)) {
					foundDrop = true;
				}
				else {
					_dropZoneFull = true;
				}
			}
			else if(SecondWordDropZone.ContainsPoint(tilePos)) {
				CurrentDropZone = SecondWordDropZone;
				if(SecondWordDropZone.CanFitTile(tileSize)) {
					foundDrop = true;
				}
				else {
					_dropZoneFull = true;
				}
			}

			return foundDrop;
		}
		
		private void MoveTile(LetterTile letterTile)
		{
			// The OnBeforeMoveTile event is raised before any layout change, whether or not the
			// tile ends up in a zone.
			if(OnBeforeMoveTile != null) OnBeforeMoveTile();

			if(letterTile.DropParent != null) {
				Transform placeholder = CurrentDropZone.PlaceHolderTile.transform;
				// A tile that is not hovering has not opened a gap, so the placeholder is shown at
				// the end of the zone, sized by the tile's text length.
				if(!letterTile.IsHovering) {
					CurrentDropZone.SetPlaceholderActivation(true, letterTile.Text.Length);
					placeholder.SetAsLastSibling();
				}
				
				// Forces the canvas layout to update so the placeholder's position and sibling
				// index are current before the tile is moved to them.
				Canvas.ForceUpdateCanvases();
				Vector3 newPos = placeholder.position;
				Transform newParent = CurrentDropZone.gameObject.transform;
				int newIndex = placeholder.GetSiblingIndex();
				
				SoundManager.Instance.PlaySequence(SFXType.DROP);
				letterTile.Move(newPos, newParent, newIndex);
			}
			else {
				SoundManager.Instance.PlaySound(SFXType.DROP);
				letterTile.Move();
			}
		}
		#endregion

		private void OnPushNotificationRegistered() {
			// Saves the push service's user identifier once registration is reported.
			PlayerSaveManager.Instance.DoSaveData(PlayerSaveProperty.push_notification_id, PushNotificationManager.Instance.service.userIdentifier);
		}

		private bool OnBackButton() {
			// Unsubscribes first so this handler runs once per scene, then goes to the world map.
			DialogManager.OnBackButton -= OnBackButton;
			ReturnToMap();
			return true;
		}
	}
}
