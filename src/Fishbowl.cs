/*
 * The fishbowl reuses Cup's state but cannot be dragged, because its drag handlers are empty. It
 * receives water only through its AddWater override, which plays a fill animation instead of
 * counting, shows the key and blocks raycasts on its text.
 */
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class Fishbowl : Cup
{
    [SerializeField] private Image water;
    [SerializeField] private Image fishDry;
    [SerializeField] private Image fishWater;
    [SerializeField] private Image key;

    public override void OnBeginDrag(PointerEventData eventData)
    {

    }


    public override void OnDrag(PointerEventData eventData)
    {

    }

    public override void OnEndDrag(PointerEventData eventData)
    {

    }

    public override void Init()
    {
        base.Init();
        showText.text = string.Empty;
        // The fish image starts transparent so the fill animation can fade it in.
        fishWater.DOFade(0, 0);
    }

    public override void AddWater(int addCount)
    {
        // The object must be active before its fade-in can show.
        fishWater.gameObject.SetActive(true);
        Sequence seq = DOTween.Sequence();
        seq.AppendInterval(0.15f);
        seq.Append(water.DOFade(1, 0.65f));
        seq.Join(fishDry.transform.DOLocalMoveY(fishWater.transform.localPosition.y + 25, 0.85f));
        seq.Join(fishDry.DOFade(0, 0.85f).SetEase(Ease.InSine));
        // Inserted at 0.35 s so the fish fades in while the water and the dry fish are still
        // animating.
        seq.Insert(0.35f, fishWater.DOFade(1, 0.85f).SetEase(Ease.InSine));
        // The key appears at once, not when the animation ends.
        key.gameObject.SetActive(true);
        showText.raycastTarget = false;
    }
}
