/*
 * When its electronic effect fires, slides a disc up to local y 190 and enables the screen button.
 * Each screen click then shows the linked afferent machine's answer as a series of fades, one
 * sprite per character. Clicks are ignored until that series finishes.
 */
using System.Collections.Generic;
using DG.Tweening;
using Escape.Core;
using UnityEngine;
using UnityEngine.UI;

public class Level75Monitor : ElectronicEffect
{
    [SerializeField] private Image showImage;
    [SerializeField] private List<Sprite> sprites;
    [SerializeField] private Level75AfferentMachine _afferentMachine;
    [SerializeField] private Button screen;
    [SerializeField] private Image compactDisc;

    private Sequence compactDiscSequence;
    private Sequence changeColor;
    private bool isColorAniPlaying;
    void Start()
    {
        screen.onClick.AddListener(OnScreenClick);
    }

    void OnDestroy()
    {
        screen.onClick.RemoveAllListeners();
        changeColor?.Kill();
    }

    public override void Callback()
    {
        compactDisc.gameObject.SetActive(true);
        compactDiscSequence?.Kill();
        compactDiscSequence = DOTween.Sequence();
        compactDiscSequence.Append(compactDisc.transform.DOLocalMoveY(190, 0.5f));
        screen.enabled = true;
    }

    void OnScreenClick()
    {
        DoColorAni();
    }

    void DoColorAni()
    {
        if (isColorAniPlaying)
        {
            return;
        }
        
        isColorAniPlaying = true;
        changeColor = ResetSequence(changeColor);

        string answer = _afferentMachine.answer;
        // Each character must be a digit with a sprite at that index, because int.Parse and the
        // list lookup use it directly; answer "103" shows sprites 1, 0 and 3, one second each.
        showImage.sprite = sprites[0];

        foreach (var n in answer)
        {
            changeColor.AppendCallback(() =>
            {
                showImage.sprite = sprites[int.Parse(n.ToString())];
            });
            
            changeColor.Append(showImage.DOFade(1, 0.5f));
            changeColor.Append(showImage.DOFade(0, 0.5f));
            
        }

        // The flag is cleared only when the sequence completes, which is what lets the next click
        // replay it.
        changeColor.OnComplete(() =>
        {
            isColorAniPlaying = false;
        });
    }

    Sequence ResetSequence(Sequence sequence)
    {
        sequence?.Kill();
        sequence = DOTween.Sequence();
        return sequence;
    }
}
