/*
 * Shop dialog that starts hidden with full alpha and can lock its ad-free button.
 */
using UnityEngine;
using DG.Tweening;
using PathologicalGames;
using TMPro;
using UnityEngine.UI;
using evil;
using evil.purchasing;
using evil.words.purchasing;
using evil.purchasing.models;
using evil.analytics;

namespace evil.words.ui
{
public class ShopScreen : Dialog
{
    public Button AdFreeButton;

    public void SetAdFree(bool isAdFree)
    {
        // Only true changes the button; passing false leaves an already locked button grey and
        // disabled.
        if(isAdFree)
        {
            AdFreeButton.interactable = false;
            AdFreeButton.GetComponentInChildren<Image>().color = new Color32(128, 128, 128, 255);
        }
    }

    public override void Awake()
    {
        base.Awake();
        gameObject.SetActive(false);
        RenderCanvas.alpha = 1.0f;
    }
}

}
