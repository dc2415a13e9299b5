/*
 * Debug dialog that exists only in sandbox builds. Outside the sandbox it destroys itself in
 * Awake; inside, it starts hidden and offers these tools: hint grants and deletion, an FPS
 * counter, a switch that holds purchases uncompleted, a forced crash, a daily-hint interval field
 * and a level picker. OnEnable builds the level buttons, and picking one passes the level to
 * GameManager and closes the list.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using TMPro;
using DG.Tweening;
using evil.purchasing;
using evil.analytics;
using evil.words.purchasing;
using evil.words.models;

namespace evil.words.ui
{
public class DeveloperScreen : Dialog
{

	public TextMeshProUGUI versionText;
	public Toggle fpsToggle;
	public Toggle dontCompletePurchaseToggle;
	public GameObject FPSCounterPrefab;

	public ScrollRect levelScrollRect;
	public GameObject itemTemplate;

	public TMP_InputField dailyHintIntervalInput;

	private TextMeshProUGUI fpsCounterText;

	public override void Awake()
	{
		base.Awake();
		if(EvilPlatform.isSandbox)
		{

			gameObject.SetActive(false);
			RenderCanvas.alpha = 1.0f;

			// The bundle code is appended in parentheses, so version 1.2 with code 34 reads
			// "v1.2(34)".
			string codestring = "(" + CurrentBundleVersion.AndroidBundleVersionCode +")";

			versionText.text = "v" + Application.version + codestring;

			// The field is filled before the listener is attached, so this initial value does not
			// go back through OnDailyHintIntervalChanged.
			dailyHintIntervalInput.text = DailyHintManager.Instance.DailyHintsIntervalHours.ToString();
			dailyHintIntervalInput.onValueChanged.AddListener(OnDailyHintIntervalChanged);
		}
		else 
		{
			// Destroy is deferred to the end of the frame, so the line after this block still runs
			// on this object.
			Destroy(gameObject);
		}

		levelScrollRect.gameObject.SetActive(false);
	}

	public void AddHints()
	{
		HintManager.AddHints(5, false, true);
	}

	public void OnDeleteHints()
	{
		HintManager.Instance.DeleteHints();
	}

	public void OnToggleFPS()
	{
		if(fpsToggle.isOn)
		{
			// The counter is created once, under this dialog's parent, and later toggles reuse it.
			if(fpsCounterText == null)
			{
				GameObject fpsCounter = Instantiate(FPSCounterPrefab);
				fpsCounter.transform.SetParent(transform.parent, false);

				fpsCounterText = fpsCounter.GetComponent<TextMeshProUGUI>();
			}

			fpsCounterText.gameObject.SetActive(true);
		}
		else
		{
			fpsCounterText.gameObject.SetActive(false);
		}
	}

	public void OnToggleCompletePurchase()
	{
		PurchaseManager.DontCompletePurchase = dontCompletePurchaseToggle.isOn;
	}

	public void ForceCrash()
	{
		string str = null;
		str.ToLower(); // force a null reference exception
	}

	public void OnShowLevelSelection()
	{
		levelScrollRect.gameObject.SetActive(!levelScrollRect.gameObject.activeSelf);
	}

	private void OnEnable()
	{
		// A non-empty list means the buttons were built on an earlier enable, and building again
		// would duplicate them.
		if(levelScrollRect.content.childCount > 0) return;
		int numLevels = GameManager.Instance.numPuzzles;
		for(int i = 0; i < numLevels; i++)
		{
			GameObject item = Instantiate(itemTemplate);
			item.transform.SetParent(levelScrollRect.content, false);
			item.SetActive(true);

			item.GetComponentInChildren<TextMeshProUGUI>(true).text = "LVL " + (i + 1);
			// The lambda captures a copy made in each iteration; capturing i would give every
			// button its final value. The button labelled "LVL 1" selects level 0.
			int level = i;
			item.GetComponent<Button>().onClick.AddListener(()=>
			{
				SelectLevel(level);
			});
		}
	}

	private void SelectLevel(int level)
	{
		GameManager.Instance.OnLevelSelected(level);
		levelScrollRect.gameObject.SetActive(false);
	}

	private void OnDailyHintIntervalChanged(string text)
	{
		float intervalHours;
		// Text that fails to parse, such as an empty field during editing, leaves the interval
		// unchanged.
		if(!float.TryParse(text, out intervalHours)) return;

		DailyHintManager.Instance.DailyHintsIntervalHours = intervalHours;
	}
}

}
