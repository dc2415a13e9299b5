/*
 * Alert dialog that shows localized title and body text, optional header art and zero, one or two
 * buttons, then reports how it closed. Callers pass a SystemAlertData as the dialog's user data.
 * OnShowing picks the layout from which button keys are set. OnButtonClick raises
 * OnSystemAlertClosed with the alert's tag, the confirm flag and the caller's UserData before
 * hiding.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using DG.Tweening;

namespace evil.words.ui
{
/// <summary>
/// Keys left out by the shorter constructors keep the enum's default value. OnShowing treats a
/// button key as absent only when it equals __NONE.
/// </summary>
public class SystemAlertData
{
    public LocaleKeys TitleKey;
    public LocaleKeys BodyKey;

    public LocaleKeys CancelKey;
    public LocaleKeys ConfirmKey;

    public SystemAlertTag AlertTag;
    public SVGImporter.SVGAsset HeaderImageSVG;
    public Sprite HeaderSprite;

    /// <summary>
    /// No constructor sets this; assign it after construction to get it back in
    /// OnSystemAlertClosed.
    /// </summary>
    public object UserData;

    public SystemAlertData(LocaleKeys title, LocaleKeys body, LocaleKeys cancel, LocaleKeys confirm, SystemAlertTag alertTag, SVGImporter.SVGAsset headerImage, Sprite headerSprite)
    {
        TitleKey = title;
        BodyKey = body;
        CancelKey = cancel;
        ConfirmKey = confirm;
        AlertTag = alertTag;
        HeaderImageSVG = headerImage;
        HeaderSprite = headerSprite;
    } 

    public SystemAlertData(LocaleKeys title, LocaleKeys body, LocaleKeys cancel, SystemAlertTag alertTag)
    {
        TitleKey = title;
        BodyKey = body;
        CancelKey = cancel;
        AlertTag = alertTag;
    } 

    public SystemAlertData(LocaleKeys title, LocaleKeys body)
    {
        TitleKey = title;
        BodyKey = body;
    }  
}

public class SystemAlertScreen : Dialog
{
    /// <summary>
    /// Receives the alert's tag, whether the confirm path was taken, and the UserData from the
    /// shown SystemAlertData.
    /// </summary>
    public static event Action<SystemAlertTag, bool, object> OnSystemAlertClosed;

    public enum Mode
    {
        SINGLE,
        DOUBLE,
        INPUT,
        BUTTON_FREE
    }

    public SVGImporter.SVGImage HeaderImage;
    public Image HeaderSprite;
    public TextMeshProUGUI TitleText;
    public TextMeshProUGUI BodyText;

    public TextMeshProUGUI LeftButtonText;
    public TextMeshProUGUI RightButtonText;

    public GameObject LeftButton;
    public GameObject RightButton;
    public GameObject DashedLines;

    public Mode CurrentMode
    {
        // Write-only; it switches which buttons and the divider are visible. INPUT shows the same
        // single left button as SINGLE, and BUTTON_FREE hides both buttons.
        set
        {
            if(value == Mode.SINGLE || value == Mode.INPUT)
            {
                DashedLines.SetActive(false);
                LeftButton.SetActive(true);
                RightButton.SetActive(false);
            }
            else if(value == Mode.DOUBLE)
            {
                DashedLines.SetActive(true);
                LeftButton.SetActive(true);
                RightButton.SetActive(true);
            }
            else
            {
                DashedLines.SetActive(false);
                LeftButton.SetActive(false);
                RightButton.SetActive(false);
            }
        }
    }

    private SystemAlertTag AlertTag;
    private object UserData;

    public void OnButtonClick(bool isConfirm)
    {
        // A second tap while the alert closes is ignored, so listeners hear each alert close once.
        if(CurrentState == DialogState.BUSY)
            return;

        if(OnSystemAlertClosed != null)
        {
            OnSystemAlertClosed.Invoke(AlertTag, isConfirm, UserData);
        }

        Hide();
    }

    /// <summary>
    /// Back closes the alert as the left button does, so listeners hear it close.
    /// </summary>
    public override bool OnBack()
    {
        OnButtonClick(false);
        return true;
    }

    private void SetText(LocaleKeys title, LocaleKeys body)
    {
        TitleText.text = LocaleManager.GetLocalizedString(title);
        BodyText.text = LocaleManager.GetLocalizedString(body);
        CurrentMode = Mode.BUTTON_FREE;
    }

    private void SetText(LocaleKeys title, LocaleKeys body, LocaleKeys leftButton)
    {
        TitleText.text = LocaleManager.GetLocalizedString(title);
        BodyText.text = LocaleManager.GetLocalizedString(body);
        LeftButtonText.text = LocaleManager.GetLocalizedString(leftButton);
        CurrentMode = Mode.SINGLE;
    }

    private void SetText(LocaleKeys title, LocaleKeys body, LocaleKeys leftButton, LocaleKeys rightButton)
    {
        TitleText.text = LocaleManager.GetLocalizedString(title);
        BodyText.text = LocaleManager.GetLocalizedString(body);
        LeftButtonText.text = LocaleManager.GetLocalizedString(leftButton);
        RightButtonText.text = LocaleManager.GetLocalizedString(rightButton);
        CurrentMode = Mode.DOUBLE;
    }

    protected override void OnShowing(object userData)
    {
        // The cast requires SystemAlertData; other user data throws InvalidCastException.
        SystemAlertData data = (SystemAlertData)userData;
        AlertTag = data.AlertTag;
        UserData = data.UserData;

        HeaderImage.vectorGraphics = data.HeaderImageSVG;
        HeaderSprite.sprite = data.HeaderSprite;
        UpdateHeaderImage();

        // Cancel maps to the left button and confirm to the right. With confirm set but cancel
        // left as __NONE, the double layout is still chosen and the left button gets the localized
        // text for __NONE.
        if(data.CancelKey.Equals(LocaleKeys.__NONE) && data.ConfirmKey.Equals(LocaleKeys.__NONE))
        {
            SetText(data.TitleKey, data.BodyKey);
        }
        else if(data.ConfirmKey.Equals(LocaleKeys.__NONE))
        {
            SetText(data.TitleKey, data.BodyKey, data.CancelKey);
        }
        else
        {
            SetText(data.TitleKey, data.BodyKey, data.CancelKey, data.ConfirmKey);
        }
    }

    private void UpdateHeaderImage()
    {
        bool hasImage = HeaderImage.vectorGraphics != null || HeaderSprite.sprite != null;
        // Header art sits near the top edge with 3 units of padding; without art the title gets
        // 20.
        GetComponent<VerticalLayoutGroup>().padding.top = hasImage ? 3 : 20;

        HeaderImage.gameObject.SetActive(HeaderImage.vectorGraphics != null);
        HeaderSprite.gameObject.SetActive(HeaderSprite.sprite != null);

        if(HeaderImage.vectorGraphics != null)
        {
            ResizeToFillWidth(HeaderImage.GetComponent<LayoutElement>(), HeaderImage.vectorGraphics.bounds.size);
        }

        if(HeaderSprite.sprite != null)
        {
            ResizeToFillWidth(HeaderSprite.GetComponent<LayoutElement>(), HeaderSprite.sprite.bounds.size);
        }
    }

    private void ResizeToFillWidth(LayoutElement element, Vector3 imageSize)
    {
        // Forces a layout pass so the rect width read below is current.
        Canvas.ForceUpdateCanvases();
        RectTransform transf = GetComponent<RectTransform>();
        VerticalLayoutGroup group = GetComponent<VerticalLayoutGroup>();
        float imageRatio = imageSize.y / imageSize.x;
        // The image spans the inner width and keeps its aspect ratio. A 200x100 image in a
        // 600-wide dialog with 20 padding on each side gets 560 by 280.
        element.preferredWidth = transf.rect.size.x - group.padding.left - group.padding.right;
        element.preferredHeight = imageRatio * element.preferredWidth;
    }
}

}
