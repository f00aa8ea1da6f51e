/*
 * Runs a card-lock door puzzle in two steps that can come in either order. Callback plays the card
 * swipe and then TriggerLock, while Electrify turns the signal light yellow. Swiping with power on
 * opens the doors at once, and powering up after a swipe opens them after the short light delay.
 * Swiping without power hands back a card copy, nudges the doors and flashes the light red.
 * Opening the doors ends in a stage win.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using System.Linq;

public class Level1_gameController : ElectronicEffect
{
    #region 私有变量
    bool isElectrified = false;//通电
    [SerializeField] Image doorLeft;
    [SerializeField] Image doorRight;

    //电子锁模块
    [SerializeField] [Header("电子锁模块")] Image signalLight;
    [SerializeField] Sprite light_green;
    [SerializeField] Sprite light_yellow;
    [SerializeField] Sprite light_red;
    [SerializeField] GameHUD gameHud;
    [SerializeField] Image card;
    [SerializeField] ElectronicElement returnCard;
    Sequence doorSequence;
    Sequence lightSequence;
    Sequence cardSequence;
    bool isGetIDCard = false;
    #endregion

    #region 公有方法
    public void Electrify()
    {
        // isGetIDCard is set only by TriggerLock, so this branch means a card was swiped before
        // power came on.
        if(isGetIDCard)
        {
            ChangeLight(light_yellow, false, OpenSuccess);
        }
        else
        {
            ChangeLight(light_yellow);
        }
        isElectrified = true;
    }

    void TriggerLock()
    {
        if(isElectrified)
        {
            OpenSuccess();
        }
        else
        {
            ReturnCard();
            OpenFail();
        }

        // Set even after a failed swipe, so a later Electrify opens the doors on its own.
        isGetIDCard = true;
    }
    #endregion

    #region 私有方法
    void ChangeLight(Sprite sprite, bool flicker = false, System.Action endCallback = null)
    {
        signalLight.sprite = sprite;
        if (flicker)
        {
            lightSequence = ResetSequence(lightSequence);
            lightSequence.Append(signalLight.DOFade(0.3f, 0.3f));
            lightSequence.Append(signalLight.DOFade(1f, 0.3f));
            lightSequence.AppendInterval(0.2f);
            // Each loop fades down, back up and waits: 0.3 + 0.3 + 0.2 = 0.8 s. Three loops
            // therefore take 2.4 s before endCallback runs.
            lightSequence.SetLoops(3);
            lightSequence.OnComplete(() =>
            {
                endCallback?.Invoke();
            });
        }
        else
        {
            lightSequence = ResetSequence(lightSequence);
            // Without flicker, the callback still waits 0.15 s after the sprite swap.
            lightSequence.AppendInterval(0.15f);
            lightSequence.OnComplete(() =>
            {
                endCallback?.Invoke();
            });
        }
    }

    void OpenFail()
    {
        doorSequence = ResetSequence(doorSequence);
        // On failure the doors shift only to ±20, compared with ±150 when they open.
        doorSequence.Append(doorLeft.rectTransform.DOLocalMoveX(-20f, 0.6f).SetEase(Ease.Linear));
        doorSequence.Join(doorRight.rectTransform.DOLocalMoveX(20f, 0.6f).SetEase(Ease.Linear));

        doorSequence.OnComplete(() =>
        {
            ChangeLight(light_red, true);
        });
    }

    void OpenSuccess()
    {
        doorSequence = ResetSequence(doorSequence);
        doorSequence.Append(doorLeft.rectTransform.DOLocalMoveX(-150f, 0.5f));
        doorSequence.Join(doorRight.rectTransform.DOLocalMoveX(150f, 0.5f));

        doorSequence.OnComplete(() => 
        {
            Escape.Core.StageBase.Instance.Win();
        });
    }
    Sequence ResetSequence(Sequence sequence)
    {
        // Killing the old sequence first stops it from fighting the new one over the same target.
        sequence?.Kill();
        sequence = DOTween.Sequence();
        return sequence;
    }


    public override void Callback()
    {
        SwipeCard(TriggerLock);
    }


    void SwipeCard(System.Action callBack)
    {
        // Resets the card to local y 0 so each swipe starts from the same height before it fades
        // in, slides down 60 and fades out.
        card.rectTransform.localPosition =
            new Vector2(card.rectTransform.localPosition.x, 0);
        cardSequence = ResetSequence(cardSequence);
        cardSequence.Append(card.DOFade(1, 0.2f));
        cardSequence.Append(card.rectTransform.DOLocalMoveY(-60, 0.4f));
        cardSequence.Append(card.DOFade(0, 0.2f));
        cardSequence.OnComplete(()=>
        {
            callBack();
        });
    }

    void ReturnCard()
    {
        var card  =  Instantiate(returnCard,returnCard.transform.parent);
        card.gameObject.SetActive(true);
        //行为补偿
        card.InitiativeCollectItem();
    }
    #endregion
}
