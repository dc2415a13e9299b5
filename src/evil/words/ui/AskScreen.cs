using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace evil.words.ui
{
	[Serializable]
	public class AskInfo
	{
		#if UNITY_EDITOR
		public string EditorName;
		#endif
		
		public string LevelId;
		public LocaleKeys QuestionTextKey;
		public AskType AskType;
	}
	
	public class AskScreen : Dialog
	{
		private static AskScreen instance;
		public static AskScreen Instance { get { return instance; } }
		public static Action OnOpen = null;
		
		public InputField InputBox;
		public Text QuestionBox;
		public Button CancelButton;
		public Button AcceptButton;
		
		public List<AskInfo> Asks;
		
		public CanvasGroup CanvasGroup;
		
		private AskInfo currentAsk;
		private Dictionary<string, object> eventData;
		
		public override void Awake()
		{
			if(instance == null)
			{
				instance = this;
			}
			else
			{
				Destroy(this.gameObject);
			}
			
			base.Awake();
		}
		
		public void Start()
		{
			this.gameObject.SetActive(false);
			CanvasGroup.alpha = 1;
		    GameManager.OnWin += OnWin;

		    eventData = new Dictionary<string, object>();
		}

		public void OnDestroy()
		{
		    GameManager.OnWin -= OnWin;
		}

		private void OnWin(WordPuzzle pair)
		{
			string puzzleId = pair.Id;
			
			AskInfo askInfo = Asks.Find(ask => ask.LevelId.Equals(puzzleId));
			
			if(askInfo != null)
			{
				currentAsk = askInfo;
				
				switch(askInfo.AskType)
				{
					case AskType.USER_INPUT:
						InputBox.text = string.Empty;
						InputBox.gameObject.SetActive(true);
						CancelButton.gameObject.SetActive(false);
						RectTransform acceptTrans = (RectTransform) AcceptButton.transform;
						acceptTrans.anchoredPosition3D = new Vector3(0, -135);
						break;
					default:
						InputBox.gameObject.SetActive(false);
						CancelButton.gameObject.SetActive(true);
						RectTransform normTrans = (RectTransform) AcceptButton.transform;
						normTrans.anchoredPosition3D = new Vector3(87, -99);
						break;
				}
				
				QuestionBox.text = LocaleManager.GetLocalizedString(askInfo.QuestionTextKey);
				
				DialogManager.Instance.ShowDialog(DialogId.TESTER_SURVEY, OverlayId.DEFAULT, null);
			}
		}
		
		public void OnAnswerClick(bool answer)
		{
			Hide();

			if(currentAsk.AskType == AskType.USER_INPUT)
			{
				string answerText = InputBox.text;

				evil.analytics.AnalyticsManager.Instance.UpdateUserData("name", answerText);
				PlayerSaveManager.Instance.DoSaveData(models.PlayerSaveProperty.player_name, answerText);
			}
			else
			{
				eventData.Clear();
				eventData.Add("puzzle_id", currentAsk.LevelId);
		    	eventData.Add("total_puzzles_completed", PlayerSaveManager.Instance.GetSaveProperty<int>(models.PlayerSaveProperty.puzzles_completed));

		    	eventData.Add("question", currentAsk.QuestionTextKey.ToString());
		    	eventData.Add("answer", answer);

				evil.analytics.AnalyticsManager.Instance.SendEvent(evil.analytics.EventType.ASK_USER, eventData);
			}
		}
	}
}
