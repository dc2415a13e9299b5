using System.Collections.Generic;
using UnityEngine;
using evil.words.models;
using evil.words.ui;

namespace evil.words
{
	/// <summary>
	/// Lays the round's answer letters out as hidden blocks and reveals the next one for each hint
	/// used. The hint button's click calls OnHintButtonClick.
	/// </summary>
	public class Hint : MonoBehaviour
	{
		private static Hint _instance;

		public static Hint Instance
		{
			get { return _instance; }
		}

		/// <summary>
		/// Parent of the round's HintBlocks, one per answer letter.
		/// </summary>
		public Transform BlockContainer;

		private List<HintBlock> blocks = new List<HintBlock>();
		private int usedHintCount;

		private void Awake()
		{
			if (_instance == null)
			{
				_instance = this;
				GameManager.OnRoundStart += OnRoundStart;
				GameManager.OnWin += OnWin;
			}
			else
			{
				Destroy(this);
			}
		}

		private void OnDestroy()
		{
			if (_instance == this)
			{
				_instance = null;
				GameManager.OnRoundStart -= OnRoundStart;
				GameManager.OnWin -= OnWin;
			}
		}

		/// <summary>
		/// Hints used in the current round.
		/// </summary>
		public int GetUsedHintCount()
		{
			return usedHintCount;
		}

		/// <summary>
		/// With hints left, reveals the next letter and takes one hint; with none, opens the hint
		/// shop. Once every letter shows, a click does nothing.
		/// </summary>
		public void OnHintButtonClick()
		{
			if (HintManager.Instance.GetAvailableHints() <= 0)
			{
				DialogManager.Instance.ShowDialog(DialogId.HINT_MINT, OverlayId.DEFAULT, null);
				return;
			}

			PlayerSaveManager saveManager = PlayerSaveManager.Instance;
			int hintIndex = saveManager.GetSaveProperty<int>(PlayerSaveProperty.hint_index);
			if (hintIndex >= blocks.Count)
				return;

			blocks[hintIndex].Show();
			saveManager.DoSaveData(PlayerSaveProperty.hint_index, hintIndex + 1);
			saveManager.AddPropertyValue(PlayerSaveProperty.hints_used_total, 1);
			// Counted before the hint is taken, so the auto dialogs checked on the count change
			// see this hint.
			usedHintCount++;
			HintManager.Instance.SubtractHints(1);

			SoundManager.Instance.PlaySound(SFXType.HINT_USE);
		}

		/// <summary>
		/// hint_index is kept in the save data until the round is won, so a restart shows the
		/// letters already revealed.
		/// </summary>
		private void OnRoundStart(WordPuzzle puzzle)
		{
			ClearBlocks();
			usedHintCount = 0;

			string letters = puzzle.Answers[0].text + puzzle.Answers[1].text;
			for (int i = 0; i < letters.Length; i++)
			{
				Transform blockInstance = GameManager.PrefabPool.Spawn(GameManager.HintBlockPrefab);
				blockInstance.SetParent(BlockContainer, false);

				HintBlock block = blockInstance.GetComponent<HintBlock>();
				block.SetLetter(letters[i].ToString());
				block.AnimateIn(i * 0.05f);
				blocks.Add(block);
			}

			int hintIndex = Mathf.Min(PlayerSaveManager.Instance.GetSaveProperty<int>(PlayerSaveProperty.hint_index), blocks.Count);
			for (int i = 0; i < hintIndex; i++)
			{
				blocks[i].Show();
			}
		}

		private void OnWin(WordPuzzle puzzle)
		{
			PlayerSaveManager.Instance.DoSaveData(PlayerSaveProperty.hint_index, 0);
		}

		private void ClearBlocks()
		{
			foreach (HintBlock block in blocks)
			{
				GameManager.PrefabPool.Despawn(block.transform, GameManager.PrefabPool.transform);
			}
			blocks.Clear();
		}
	}
}
