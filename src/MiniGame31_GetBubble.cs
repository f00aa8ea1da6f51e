/*
 * A bubble-collecting mini game: one random bubble in bubblesList is the target, two fish turn
 * toward it, and clicking it moves it into a row in bubbleCollectContent. A wrong click sends
 * every collected bubble back to its starting spot and picks a new target, so all bubbles must be
 * found in one unbroken run. Each bubble sits in either bubblesList or collectedItems. When
 * bubblesList empties, OnWin gathers the collected ones and reveals grayBubbleElement. Init must
 * run before Open, because collectedItems is created there.
 */
using System.Collections.Generic;
using DG.Tweening;
using Escape.Core;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 場景31: 吸取泡泡
/// </summary>
public class MiniGame31_GetBubble : MiniGame
{
    [SerializeField]
    [Header("Bubble")]
    private RectTransform bubbleCollectContent;
    [SerializeField]
    private List<MiniGame31_GetBubbleItem> bubblesList;

    [SerializeField]
    [Header("Fish")]
    private RectTransform fish1;
    [SerializeField]
    private RectTransform fish2;

    [SerializeField]
    private GameObject rayMask;

    [SerializeField]
    private Element grayBubbleElement;

    private bool isInited = false;
    private List<MiniGame31_GetBubbleItem> collectedItems;
    private MiniGame31_GetBubbleItem curTargetBubble;
    private Sequence fishWatchAnimSeq;

    public override void Init()
    {
        base.Init();
        collectedItems = new List<MiniGame31_GetBubbleItem>();
        rayMask.gameObject.SetActive(false);
        grayBubbleElement.gameObject.SetActive(false);
    }

    public override void Open()
    {
        base.Open();
        Sequence seq = DOTween.Sequence();
        // Setup waits 0.5s. The first Open wires every bubble, records its start and picks the
        // first target; later Opens only snap bubbles back to their stored spots.
        seq.AppendInterval(0.5f);
        seq.AppendCallback(() =>
        {
            if (!isInited)
            {
                isInited = true;
                GetNextTarget();

                for (int i = 0; i < bubblesList.Count; i++)
                {
                    bubblesList[i].callback = OnBubbleClick;
                    bubblesList[i].Init();
                    // OrigPos is the world position at first open; wrong clicks and later reopens
                    // return bubbles here.
                    bubblesList[i].OrigPos = bubblesList[i].transform.position;
                }

                FishWatchAnim();
            }
            else
            {
                // 點錯的泡泡校準, 防止因遊戲動畫與外部UI動畫處理動畫時間剛好互相干擾導致泡泡不動
                if (bubblesList.Count > 0)
                {
                    foreach (var item in bubblesList)
                        item.transform.position = item.OrigPos;
                }

                if (collectedItems.Count > 0)
                {
                    foreach (var item in collectedItems)
                        item.transform.position = item.targetCollectPos;
                }
            }
        });
    }

    /// <summary>
    /// Rotation about z by the angle of the vector from rotatePosition to target. For example,
    /// target at (0,0) and point at (1,1) give dir (-1,-1), which is -135 degrees.
    /// </summary>
    private Quaternion GetRotation(Transform target, Vector3 rotatePosition)
    {
        Vector2 dir = target.transform.position - rotatePosition;
        return Quaternion.AngleAxis(Mathf.Atan2(dir.y, dir.x) * Mathf.Rad2Deg, Vector3.forward); 
    }

    private void OnBubbleClick(MiniGame31_GetBubbleItem item)
    {
        SoundHelper.PlaySound("item_click_soft");

        if (item == curTargetBubble)
        {
            OnClickRightBubble();
            // A collected bubble is made non-interactable until a wrong click releases it.
            item.selfButton.interactable = false;
        }
        else OnClickWrongBubble();
    }

    private void GetNextTarget()
    {
        if (bubblesList.Count <= 0)
        {
            curTargetBubble = null;
            return;
        }

        // Random.Range with ints excludes the max, so idx is always a valid index; an empty list
        // leaves curTargetBubble null instead.
        var idx = Random.Range(0, bubblesList.Count);
        curTargetBubble = bubblesList[idx];
    }

    private void OnWin()
    {
        rayMask.gameObject.SetActive(true);

        // 順序疊加過場動畫
        Sequence seq = DOTween.Sequence();
        seq.AppendInterval(0.15f);

        foreach (var item in collectedItems)
        {
            // Every collected bubble moves to its parent's local origin in the same stretch, so
            // they end up stacked.
            seq.Join(item.selfRectTransform.DOLocalMove(Vector3.zero, 0.55f));
        }

        seq.AppendCallback(() =>
        {
            foreach (var item in collectedItems)
                item.gameObject.SetActive(false);
            grayBubbleElement.gameObject.SetActive(true);
        });
    }

    private void OnClickRightBubble()
    {
        bubblesList.Remove(curTargetBubble);
        collectedItems.Add(curTargetBubble);

        // 計算成績齊平的各泡泡定位點
        float bubRate = bubbleCollectContent.rect.x / curTargetBubble.selfRectTransform.rect.x;
        // bubRate, the scale used below, is the ratio of the two rects' x values, which with
        // matching pivots equals their width ratio.
        Vector3 bubbleCollectContentPos = bubbleCollectContent.position;
        // Each collected bubble sits further right in world units: with sizeDelta.x 90, the second
        // one lands 2 * (90 + 10) / 100 = 2 units right of the content position.
        Vector3 targetPos = new Vector3(bubbleCollectContentPos.x + collectedItems.Count * (curTargetBubble.selfRectTransform.sizeDelta.x + 10) / 100, bubbleCollectContentPos.y, bubbleCollectContentPos.z);

        // 層級置頂
        curTargetBubble.transform.SetAsLastSibling();

        // 登記泡泡的集合座標with動畫
        curTargetBubble.targetCollectPos = targetPos;
        DoBubbleMoveAnim(curTargetBubble.selfRectTransform, targetPos, bubRate);
        // The next target is chosen before the win check, so when no bubbles remain it becomes
        // null and FishWatchAnim, which reads it, is skipped.
        GetNextTarget();

        // 遊戲完成
        if (bubblesList.Count <= 0)
            OnWin();
        // 魚的attention監視動畫
        else FishWatchAnim();
    }

    private void OnClickWrongBubble()
    {
        // With nothing collected, a wrong click has no effect.
        if (collectedItems.Count <= 0) return;

        for (int i = 0; i < collectedItems.Count; i++)
        {
            var item = collectedItems[i];

            // interactive互動特性開啟
            item.selfButton.interactable = true;
            // Going to first sibling draws it behind its siblings, undoing the SetAsLastSibling
            // from collection.
            item.transform.SetAsFirstSibling();
            item.targetCollectPos = Vector3.zero;
            // Returned bubbles rejoin the candidates and move back to OrigPos at the default scale
            // 1.
            bubblesList.Add(item);

            // 歸位回到原始伸展座標
            DoBubbleMoveAnim(item.selfRectTransform, item.OrigPos);
        }

        // 清空集合
        collectedItems.Clear();
        GetNextTarget();

        FishWatchAnim();
    }

    private void DoBubbleMoveAnim(RectTransform item, Vector3 targetPos, float scale = 1f, System.Action callback = null)
    {
        Sequence seq = DOTween.Sequence();
        seq.Append(item.DOMove(targetPos, 0.45f));
        seq.Join(item.DOScale(scale, 0.45f));
        seq.OnComplete(() =>
        {
            callback?.Invoke();
        });
    }

    private void FishWatchAnim()
    {
        // Killing the previous sequence stops two turns from overlapping when clicks come faster
        // than its 0.7s.
        fishWatchAnimSeq?.Kill();
        fishWatchAnimSeq = DOTween.Sequence();
        fishWatchAnimSeq.AppendInterval(0.25f);
        fishWatchAnimSeq.Append(fish1.DORotateQuaternion(GetRotation(fish1, curTargetBubble.OrigPos), 0.45f).SetEase(Ease.InSine));
        fishWatchAnimSeq.Join(fish2.DORotateQuaternion(GetRotation(fish2, curTargetBubble.OrigPos), 0.45f).SetEase(Ease.InSine));
    }
}
