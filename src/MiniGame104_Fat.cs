/*
 * Handles the tap and the wine glass being used on the barrel. Until the tap is placed, the glass
 * element carries id 5 instead of its own id. Using the glass fades in the glass mini game and the
 * beer flow, then starts DoAddBeerAnim, which fades the flow out once the glass is full.
 */
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;
using Escape.Core;

public class MiniGame104_Fat : MultipleTriggerElement
{
    [SerializeField] private GameObject tap;
    [SerializeField] private GameObject wineGlass;
    [SerializeField] private GameObject tapOnFat;
    [SerializeField] private Image beerFlowImg;
    [SerializeField] private Element wineGlassElement;
    [SerializeField] private MiniGame104_WineGlass miniGame_wineGlass;
    [SerializeField] private CanvasGroup miniGame_wineGlassGroup;
    private int wineGlassElementId;

    public override void AddMultipleActions()
    {
        wineGlassElementId = wineGlassElement.id;
        // The real id is saved here and restored only by ActionTap.
        wineGlassElement.id = 5;
        multipleActions.Add(tap, ActionTap);
        multipleActions.Add(wineGlass, ActionWineGlass);
    }

    private void ActionTap()
    {
        tapOnFat.gameObject.SetActive(true);
        wineGlassElement.id = wineGlassElementId;
    }

    private void ActionWineGlass()
    {
        // Alpha is set to 0 before activation, so the group fades in from invisible.
        miniGame_wineGlassGroup.alpha = 0;
        miniGame_wineGlassGroup.gameObject.SetActive(true);
        Sequence seq = DOTween.Sequence();
        seq.Append(miniGame_wineGlassGroup.DOFade(1, 0.25f));
        seq.Append(beerFlowImg.DOFade(1, 0.25f));
        seq.AppendCallback(()=> 
        {
            miniGame_wineGlass.DoAddBeerAnim(() => 
            {
                beerFlowImg.DOFade(0, 0.15f);
            });
        });
    }
}
