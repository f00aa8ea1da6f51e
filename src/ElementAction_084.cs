/*
 * Keeps the paper button disabled until the action plays. The action then fades the fire out and,
 * once the fade is done, hides the fire and enables the button.
 */
using DG.Tweening;
using Escape.Core;
using UnityEngine;
using UnityEngine.UI;

public class ElementAction_084 : ElementAction
{
    [SerializeField] private Image fire;
    [SerializeField] private Button paperBtn;

    void Start()
    {
        // Disabling the Button component blocks clicks while the fire is still shown.
        paperBtn.enabled = false;
    }
    public override void PlayElementAction()
    {
        var sq = DOTween.Sequence();
        sq.Append(fire.DOFade(0f, 0.75f).SetEase(Ease.OutSine));
        sq.OnComplete(() =>
        {
            fire.gameObject.SetActive(false);
            paperBtn.enabled = true;
        });
    }
}
