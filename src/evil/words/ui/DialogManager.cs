using UnityEngine;
using System.Collections.Generic;

using evil.purchasing;
using evil.analytics;
using evil.words.models;

namespace evil.words.ui
{
    public class DialogManager : MonoBehaviour
    {
        public static event BackButtonEvent OnBackButton;
        public static PathologicalGames.SpawnPool PrefabPool;
        public static Transform DefaultOverlayPrefab;
        public static Transform CelebrationOverlayPrefab;

        static DialogManager _instance;
        public static DialogManager Instance { get { return _instance; } }

        public DialogConditionInfo[] AutoDialogs;
        List<Dialog> activeDialogs = new List<Dialog>();

        Dictionary<DialogId, Transform> dialogs;
        Dictionary<OverlayId, Transform> overlays;

        /// <summary>
        /// Shows the dialog with the specified attributes in its properties.
        /// </summary>
        /// <param name="dialogId">Dialog identifier.</param>
        /// <param name="overlayId">Overlay identifier.</param>
        /// <param name="userData">Data that is passed to the Dialog, not used by all dialogs.</param>
        /// <param name="newParent">Parent Transform of the dialog.</param>
        public void ShowDialog(DialogId dialogId, OverlayId overlayId, object userData, Transform newParent)
        {
            //the prefab to use
            RectTransform prefab = (RectTransform)dialogs[dialogId];
            //get the dialog
            RectTransform instance = (RectTransform)PrefabPool.Spawn(prefab);
            // get the component from it
            Dialog dialog = instance.GetComponent<Dialog>();
            //change the parent
            instance.SetParent(newParent, false);
            //adjust the transform
            instance.offsetMin = prefab.offsetMin;
            // Copies the prefab's anchored offsets because a reparented pooled instance may keep
            // the offsets from its previous use.
            instance.offsetMax = prefab.offsetMax;

            //get the overlay, and add it to the dialog
            Transform overlay = PrefabPool.Spawn(overlays[overlayId]);
            // The overlay is spawned per dialog and returned to the pool in OnOverlayClosed.
            dialog.SetOverlay(overlay);

            //add the instance to the active dialog list, and to the backbutton handler
            activeDialogs.Add(dialog);
            // Handlers are added in show order; Update walks them newest first, so the topmost
            // dialog handles Back first.
            OnBackButton += dialog.OnBack;

            //Tell the dialog to show itself.
            dialog.Show(userData);
        }

        /// <summary>
        /// Shows the dialog with the specified attributes in its properties.
        /// </summary>
        /// <param name="dialogId">Dialog identifier.</param>
        /// <param name="overlayId">Overlay identifier.</param>
        /// <param name="data">Data that is passed to the Dialog, not used by all dialogs.</param>
        public void ShowDialog(DialogId dialogId, OverlayId overlayId = OverlayId.DEFAULT, object data = null)
        {
            ShowDialog(dialogId, overlayId, data, transform);
        }

        public void ShowDialog(LocaleKeys titleText, LocaleKeys bodyText, LocaleKeys buttonText, SystemAlertTag alertTag)
        {
            SystemAlertData data = new SystemAlertData(titleText, bodyText, buttonText, alertTag);
            ShowDialog(DialogId.SYSTEM_ALERT, OverlayId.DEFAULT, data);
        }

        public void ShowDialog(LocaleKeys titleText, LocaleKeys bodyText, LocaleKeys cancelButtonText,
            LocaleKeys confirmButtonText, SystemAlertTag alertTag)
        {
            SystemAlertData data = new SystemAlertData(titleText, bodyText, cancelButtonText, confirmButtonText, alertTag, null, null);
            ShowDialog(DialogId.SYSTEM_ALERT, OverlayId.DEFAULT, data);
        }

        public void ShowDialog(LocaleKeys titleText, LocaleKeys bodyText, LocaleKeys cancelButtonText,
            LocaleKeys confirmButtonText, SystemAlertTag alertTag, SVGImporter.SVGAsset headerImage, Sprite headerSprite, object userData)
        {
            SystemAlertData data = new SystemAlertData(titleText, bodyText, cancelButtonText,
                confirmButtonText, alertTag, headerImage, headerSprite);
            data.UserData = userData;

            ShowDialog(DialogId.SYSTEM_ALERT, OverlayId.DEFAULT, data);
        }


        /// <summary>
        /// Simple neutral dialog system
        /// </summary>
        /// <param name="titleText"></param>
        /// <param name="bodyText"></param>
        public void ShowDialog(LocaleKeys titleText, LocaleKeys bodyText)
        {
            SystemAlertData data = new SystemAlertData(titleText, bodyText);
            ShowDialog(DialogId.SYSTEM_ALERT, OverlayId.DEFAULT, data);
        }

        /// <summary>
        /// Checks to see if the dialog is currently open.
        /// </summary>
        /// <returns><c>true</c>, if dialog was open, <c>false</c> otherwise.</returns>
        /// <param name="dialogId">Dialog identifier.</param>
        public bool IsOpen(DialogId dialogId)
        {
            Dialog dialog = activeDialogs.Find(x => x.dialogId.Equals(dialogId));
            if (dialog != null)
            {
                return true;
            }
            return false;
        }

        public void RegisterDialog(DialogId id, Transform dialog)
        {
            // Throws if the id is already registered, including the ids filled in Awake.
            dialogs.Add(id, dialog);
        }

        public void CloseActiveDialog()
        {

            if (activeDialogs.Count > 0)
            {                
                // Hides only the newest dialog; it leaves the list through OnDialogClosed.
                activeDialogs[activeDialogs.Count - 1].Hide();
            }

        }


        public void CloseAllDialogs()
        {

            // Walked from the back, since Hide may raise OnClosed, which removes from this list.
            for (int i = activeDialogs.Count - 1; i >= 0; i--)
            {
                activeDialogs[i].Hide();
            }

            // Avoids a crash if some assets are destroyed on scene load.
            activeDialogs.Clear();

        }

        #region INIT
        void Awake()
        {
            if (_instance == null)
            {
                _instance = this;

                // The "Dialogs" pool and these prefab names must exist before Awake, or the
                // lookups throw.
                PrefabPool = PathologicalGames.PoolManager.Pools["Dialogs"];

                DefaultOverlayPrefab = PrefabPool.prefabs["Default-Overlay"];
                CelebrationOverlayPrefab = PrefabPool.prefabs["Celebration-Overlay"];

                Dialog.OnClosed += OnDialogClosed;
                Overlay.OnCloseComplete += OnOverlayClosed;

                GameManager.OnRoundStart += OnRoundStart;
                GameManager.OnWin += OnWin;

                HintManager.OnHintsCountChanged += OnHintsChanged;

                OverworldManager.OnWorldmapLoaded += OnWorldmapLoaded;

                SystemAlertScreen.OnSystemAlertClosed += OnSystemAlertClosed;

                dialogs = new Dictionary<DialogId, Transform>
                {
                     {DialogId.WIN_LEVEL, PrefabPool.prefabs["Victory-UI"]},
                     {DialogId.DEBUG_MENU, PrefabPool.prefabs["DeveloperMenu"]},
                     {DialogId.TESTER_SURVEY, PrefabPool.prefabs["Ask-Screen"]},
                     {DialogId.HINT_MINT, PrefabPool.prefabs["Hint-Mint-Screen"]},
                     {DialogId.SYSTEM_ALERT, PrefabPool.prefabs["System-Alert"]},
                     {DialogId.BADGE, PrefabPool.prefabs["Badge-Screen"]},
                     {DialogId.POPUP_MENU, PrefabPool.prefabs["Popup-Menu"]}
                };

                overlays = new Dictionary<OverlayId, Transform>
                {
                     {OverlayId.DEFAULT, DefaultOverlayPrefab},
                     {OverlayId.CELEBRATION, CelebrationOverlayPrefab}
                };
            }
            else
            {
                // Unlike DailyHintManager, a duplicate removes its whole GameObject.
                Destroy(gameObject);
            }
        }

        void OnDestroy()
        {
            foreach (Dialog dialog in activeDialogs)
            {
                OnBackButton -= dialog.OnBack;
            }

            Dialog.OnClosed -= OnDialogClosed;
            Overlay.OnCloseComplete -= OnOverlayClosed;

            GameManager.OnRoundStart -= OnRoundStart;
            GameManager.OnWin -= OnWin;

            HintManager.OnHintsCountChanged -= OnHintsChanged;

            OverworldManager.OnWorldmapLoaded -= OnWorldmapLoaded;

            SystemAlertScreen.OnSystemAlertClosed -= OnSystemAlertClosed;
        }
        void OnOverlayClosed(Overlay overlay)
        {
            // The overlay is returned under the pool's own transform, so it leaves the dialog
            // hierarchy.
            PrefabPool.Despawn(overlay.transform, PathologicalGames.PoolManager.Pools["Dialogs"].transform);
        }

        void OnDialogClosed(Dialog dialog)
        {


            activeDialogs.Remove(dialog);
            OnBackButton -= dialog.OnBack;
        }
        #endregion

        #region AUTO DIALOG

        void OnWin(WordPuzzle pair)
        {
            CheckAutoDialogs(DialogConditionInfo.Event.ROUND_COMPLETE);
        }

        void OnHintsChanged(int numHints)
        {
            CheckAutoDialogs(DialogConditionInfo.Event.NUM_HINTS_CHANGED);
        }

        void OnWorldmapLoaded()
        {
            CheckAutoDialogs(DialogConditionInfo.Event.OPEN_MAP);
        }

        void OnRoundStart(WordPuzzle puzzle)
        {
            CheckAutoDialogs(DialogConditionInfo.Event.ROUND_START);
        }

        /// <summary>
        /// Passed the event type for the auto-dialog, and checks to see if
        /// it should be shown.
        /// </summary>
        /// <returns>The auto dialogs.</returns>
        /// <param name="eventType">Event type.</param>
        void CheckAutoDialogs(DialogConditionInfo.Event eventType)
        {
            int i = 0;
            DialogConditionInfo info;
            LocaleKeys cancelKey, okKey;

            PlayerSaveManager saveMgr = PlayerSaveManager.Instance;
            List<int> seenAutoDialogs = saveMgr.GetSaveProperty<List<int>>(PlayerSaveProperty.viewed_autodialogs);

            for (i = 0; i < AutoDialogs.Length; i++)
            {
                info = AutoDialogs[i];
                // ONCE dialogs are skipped after being seen; ALWAYS dialogs show every time their
                // event and condition match.
                bool isAllowed = !seenAutoDialogs.Contains(info.Id) || info.RepeatType == DialogConditionInfo.RepeatTypes.ALWAYS;

                if (isAllowed && info.EventType == eventType && info.CheckCondition())
                {
                    // SINGLE mode has one button, passed as cancel text with an empty confirm; the
                    // default label is OK instead of YES.
                    okKey = (info.OkButtonText == LocaleKeys.__NONE) ? LocaleKeys.OK_BUTTON : info.OkButtonText;
                    if (info.Mode == SystemAlertScreen.Mode.SINGLE)
                    {
                        // The condition info goes in as userData so OnSystemAlertClosed can run
                        // its callbacks and log analytics.
                        Instance.ShowDialog(info.DialogCopyKey, info.BodyTextKey, okKey, LocaleKeys.__NONE, info.AlertTag, info.HeaderImage, info.HeaderSprite, info);
                    }
                    else
                    {
                        cancelKey = (info.CancelButtonText == LocaleKeys.__NONE) ? LocaleKeys.NO_BUTTON : info.CancelButtonText;
                        okKey = (info.OkButtonText == LocaleKeys.__NONE) ? LocaleKeys.YES_BUTTON : info.OkButtonText;
                        Instance.ShowDialog(info.DialogCopyKey, info.BodyTextKey, cancelKey, okKey, info.AlertTag, info.HeaderImage, info.HeaderSprite, info);
                    }

                    if (info.RepeatType == DialogConditionInfo.RepeatTypes.ONCE)
                    {
                        seenAutoDialogs.Add(info.Id);
                    }
                    // Saved even for ALWAYS dialogs, when the list is unchanged.
                    saveMgr.DoSaveData(PlayerSaveProperty.viewed_autodialogs, seenAutoDialogs);

                    // At most one auto dialog per event; earlier entries in AutoDialogs win.
                    break;
                }
            }
        }
        #endregion

        void Update()
        {
            // Route our esc button events to our active dialog(s)
            if (Input.GetKeyUp(KeyCode.Escape))
            {
                // go through the chain of event handlers, responders return true if they've handled the event.
                if (OnBackButton != null)
                {
                    // go through the delegates in backwards order,
                    // backwards order would usually give the newest added event delegate first.
                    System.Delegate[] delegates = OnBackButton.GetInvocationList();
                    for (int i = delegates.Length - 1; i >= 0; i--)
                    {
                        // DynamicInvoke is used so each handler's bool can be read; a true result
                        // stops the chain.
                        if ((bool)delegates[i].DynamicInvoke())
                        {
                            return;
                        }
                    }
                }


                // With no handler consuming Back, the app moves to the background instead of
                // quitting; this uses Android's Java classes, so it runs on Android only.
                if (EvilPlatform.isAndroid)
                {
                    AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
                    AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity");
                    jo.Call<bool>("moveTaskToBack", true);
                }
            }
        }
        #region SYSTEM ALERT

        void OnSystemAlertClosed(SystemAlertTag tag, bool isConfirmed, object userData)
        {
            // System alerts opened without a DialogConditionInfo pass other userData; this cast
            // throws if it is a different type, and a null skips the block.
            DialogConditionInfo conditionData = (DialogConditionInfo)userData;
            if (conditionData != null)
            {
                // A single-button alert always counts as confirmed.
                if (isConfirmed || conditionData.Mode == SystemAlertScreen.Mode.SINGLE)
                    conditionData.OnConfirm.Invoke();
                else
                    conditionData.OnCancel.Invoke();


                Dictionary<string, object> payload = new Dictionary<string, object>();
                payload.Add("title", conditionData.DialogCopyKey);
                payload.Add("body", conditionData.BodyTextKey);
                payload.Add("accept", isConfirmed || conditionData.Mode == ui.SystemAlertScreen.Mode.SINGLE);
                AnalyticsManager.Instance.SendEvent(evil.analytics.EventType.AUTO_DIALOG, payload);
            }
        }
        #endregion



    }

}
