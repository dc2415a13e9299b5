/*
 * Drop-down menu dialog with entries for the hint shop, a sound toggle and a feedback mail. It
 * replaces the base dialog animations with its own. Showing stretches the panel open and reveals
 * the four entries one after another. Hiding slides it down and returns it to DialogManager's
 * pool.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using TMPro;
using DG.Tweening;
using evil;
using evil.purchasing;
using evil.analytics;
using evil.words.models;
using evil.words.purchasing;

namespace evil.words.ui
{
public class PopupMenu : Dialog
{
    public CanvasGroup CloseButtonCanvas;
    public CanvasGroup HintMintCanvas;
    public CanvasGroup SoundCanvas;
    public CanvasGroup FeedbackCanvas;

    public Toggle Toggle;
    public CanvasGroup SoundIcon;

    public TextMeshProUGUI HintMintText;
    public TextMeshProUGUI SoundText;
    public TextMeshProUGUI FeedbackText;

    private RectTransform transf;

    public override void Awake()
    {
        base.Awake();
        transf = GetComponent<RectTransform>();
        // Both base animations are off because OnShowing and OnHiding run their own tweens.
        enableCloseAnimation = false;
        enableOpenAnimation = false;
    }

    public void OpenHintMint()
    {
        DialogManager.Instance.ShowDialog(DialogId.HINT_MINT, OverlayId.DEFAULT, null);
    }

    public void OnSendFeedback()
    {
        SendFeedbackEmail();
    }

    /// <summary>
    /// Static so the mail can be sent without a menu instance. The leading breaks leave room above
    /// the appended app name, version, bundle code, platform and user id.
    /// </summary>
    public static void SendFeedbackEmail()
    {
        string body = string.Format("<br><br><br>{0} v{1} ({2}) {3}<br>Robot Food: {4}", 
                                    Application.productName, 
                                    Application.version, 
                                    CurrentBundleVersion.AndroidBundleVersionCode, 
                                    EvilPlatform.platform.ToString(),
                                    PlayerSaveManager.Instance.GetSaveProperty<string>(PlayerSaveProperty.user_id));
        UM_ShareUtility.SendMail("Dirty Birdy Feedback", body, "feedback@gamehelp.example"); 
    }

    public void ToggleSound()
    {
        // An on toggle means muted: the icon fades to 0.6 alpha and sound is disabled.
        SoundIcon.DOFade(Toggle.isOn ? 0.6f : 1.0f, 0.4f);
        SoundManager.Instance.EnableSound(!Toggle.isOn);
    }

    protected override void OnShowing(object userData)
    {
        // Input stays off until the whole sequence completes.
        RenderCanvas.interactable = false;
        transf.localScale = new Vector3(1, 0, 1);
        CanvasGroup[] entries = new CanvasGroup[] { CloseButtonCanvas, HintMintCanvas, SoundCanvas, FeedbackCanvas };
        foreach(CanvasGroup canvas in entries)
        {
            canvas.alpha = 0.0f;
        }

        // The panel grows from zero height over 0.5s, then the entries appear at about 0.6s,
        // 0.65s, 0.7s and 0.75s.
        DOTween.Sequence()
               .Append(transf.DOScaleY(1, 0.5f).SetEase(Ease.InOutBack))
               .AppendInterval(0.1f)
               .AppendCallback(() => entries[0].alpha = 1.0f)
               .AppendInterval(0.05f)
               .AppendCallback(() => entries[1].alpha = 1.0f)
               .AppendInterval(0.05f)
               .AppendCallback(() => entries[2].alpha = 1.0f)
               .AppendInterval(0.05f)
               .AppendCallback(() => entries[3].alpha = 1.0f)
               .OnComplete(()=>RenderCanvas.interactable = true);
    }

    protected override void OnHiding()
    {
        RenderCanvas.interactable = false;
        // Slides down by its own height over 0.5s. The state change, deactivation and despawn wait
        // for the slide so the panel stays visible while it moves.
        transf.DOAnchorPosY(-transf.sizeDelta.y, 0.5f)
              .OnComplete(() =>
              {
                  CurrentState = DialogState.CLOSED;
                  gameObject.SetActive(false);
                  DialogManager.PrefabPool.Despawn(transf, DialogManager.PrefabPool.transform);
              });
    }

    private void Start()
    {
        HintMintText.text = LocaleManager.GetLocalizedString(LocaleKeys.HINT_MINT);
        SoundText.text = LocaleManager.GetLocalizedString(LocaleKeys.SOUND);
        FeedbackText.text = LocaleManager.GetLocalizedString(LocaleKeys.FEEDBACK);
        // Inverted to match ToggleSound, where on means muted.
        Toggle.isOn = !PlayerSaveManager.Instance.GetSaveProperty<bool>(PlayerSaveProperty.enable_sound);
    }
}

}
