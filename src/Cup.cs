/*
 * A draggable water cup holding a whole-number volume up to maxCount. On drop it resolves the
 * target in a fixed order: another cup, the pipe, the channel, then the fishbowl. Water moves
 * between cups by plain count arithmetic, and the text counts up or down one unit per 0.07 s. The
 * cup sprite follows the count. Dragging near the pipe or channel dims it as a drop hint. Every
 * drop ends with the cup tweening back to its starting position.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using UnityEngine.EventSystems;

public class Cup : MonoBehaviour, IBeginDragHandler, IDragHandler, IEndDragHandler
{
    public RectTransform rectTransform;
    [SerializeField] private CupParent cupParent;
    [SerializeField] protected Text showText;
    [SerializeField] private Canvas canvas;
    [SerializeField] private Fishbowl fishbowl;
    [SerializeField] private Transform waterPipe;
    [SerializeField] private Transform waterChannel;
    [SerializeField] private Image stopcock;
    [SerializeField] private Image myImage;

    [SerializeField] private Sprite fullSprite;
    [SerializeField] private Sprite notFullSprite;
    [SerializeField] private Sprite nullSprite;

    [SerializeField] private int maxCount;
    private int myCount;
    private Vector3 oldPosition;
    private RectTransform parentRectTransform;
    private Sequence addSeq;
    private Sequence removeSeq;
    private Sequence moveAnimSeq;

    private void Start()
    {
        Init();
    }

    public virtual void Init()
    {
        canvas = GameObject.Find("GameController").GetComponent<Canvas>();
        myCount = 0;
        showText.text = myCount.ToString();
        parentRectTransform = rectTransform.parent.GetComponent<RectTransform>();
        CupState();
        // The world position captured here is where every drop returns the cup.
        oldPosition = rectTransform.position;
    }

    public virtual void AddWater(int addCount)
    {
        // myCount changes at once while the text catches up. Example: 2 plus 3 shows 3, 4, 5
        // across about 0.21 s.
        int lastWater = myCount;
        myCount += addCount;
        addSeq = DOTween.Sequence();
        for (int i = 0; i < addCount; i++)
        {
            int index = i;
            addSeq.AppendCallback(() =>
            {
                showText.text = (lastWater + index + 1).ToString(); 
            });
            addSeq.AppendInterval(0.07f);
        }
        CupState();
    }

    public void RemoveWater(int removeCount)
    {
        int lastWater = myCount;
        myCount -= removeCount;
        removeSeq = DOTween.Sequence();
        for (int i = 0; i < removeCount; i++)
        {
            int index = i;
            removeSeq.AppendCallback(() =>
            {
                showText.text = (lastWater - index - 1).ToString();
            });
            removeSeq.AppendInterval(0.07f);
        }
        CupState();
    }

    /// <summary>
    /// Room left in the cup: maxCount 5 holding 3 gives 2.
    /// </summary>
    public int GetMaxAddWater()
    {
        return maxCount - myCount;
    }

    public int GetMaxRemoveWater()
    {
        return myCount;
    }

    public virtual void OnBeginDrag(PointerEventData eventData)
    {
        // Stops any return tween still running so it does not pull against the drag.
        moveAnimSeq?.Kill();
        SoundHelper.PlaySound("item_click_down");
        // Moving the cup to the end of the sibling list draws it above the other cups while it is
        // dragged.
        rectTransform.SetAsLastSibling();
    }

   
    public virtual void OnDrag(PointerEventData eventData)
    {
        Vector3 screenPoint = eventData.position;
        DragMove(screenPoint);
    }

    public virtual void OnEndDrag(PointerEventData eventData)
    {
        SoundHelper.PlaySound("item_click_up");
        Cup judgeCup = cupParent.JudgeTrigger(transform.position);
        if (null != judgeCup)
        {
            int addCount = judgeCup.GetMaxAddWater();
            int removeCount = GetMaxRemoveWater();
            // Pours only what both sides allow. Example: the target has room for 2 and this cup
            // holds 4, so 2 units move.
            int finalCount = Mathf.Min(addCount, removeCount);
            judgeCup.AddWater(finalCount);
            RemoveWater(finalCount);
        }
        else if(Vector3.Distance(transform.position, waterPipe.position) < 1.5f)
        {
            int addCount = this.GetMaxAddWater();
            this.AddWater(addCount);
        }
        else if (Vector3.Distance(transform.position, waterChannel.position) < 1.5f)
        {
            int removeCount = this.GetMaxRemoveWater();
            this.RemoveWater(removeCount);
        }
        else if (Vector3.Distance(transform.position, fishbowl.transform.position) < 1f)
        {
            // Accepts a pour only when the cup holds exactly 3. This cup's count stays the same.
            if(this.GetMaxRemoveWater() == 3)
            {
                fishbowl.AddWater(3);
            }
            else
            {
                ToastContext context = new ToastContext("I need three liters of water.");
                DialogManager.ShowDialog(DialogType.Toast, context);
            }
        }
        moveAnimSeq?.Kill();
        moveAnimSeq = DOTween.Sequence();
        moveAnimSeq.Append(rectTransform.DOMove(oldPosition, 0.35f).SetEase(Ease.OutSine));
    }

    public void DragMove(Vector3 screenPosition)
    {
        Vector2 local = new Vector2();
        if (RectTransformUtility.ScreenPointToLocalPointInRectangle(parentRectTransform, new Vector2(screenPosition.x, screenPosition.y), canvas.worldCamera, out local))
        {
            rectTransform.anchoredPosition = local;
        }
        // The channel is tested first, so if both are within 1.5 units only the channel dims.
        if(Vector3.Distance(transform.position, waterChannel.position) < 1.5f)
        {
            waterChannel.parent.GetComponent<Image>().DOFade(0.8f, 0f);
        }
        else if(Vector3.Distance(transform.position, waterPipe.position) < 1.5f)
        {
            waterPipe.parent.GetComponent<Image>().DOFade(0.8f, 0);
            stopcock.DOFade(0.8f, 0);
        }
        else
        {
            waterPipe.parent.GetComponent<Image>().DOFade(1, 0);
            waterChannel.parent.GetComponent<Image>().DOFade(1, 0);
            stopcock.DOFade(1, 0);
        }
    }

    private void CupState()
    {
        // When any of the three sprites is unassigned the image is never changed.
        if (null == nullSprite || null == notFullSprite || null == fullSprite)
        {
            return;
        }

        if (myCount == 0)
        {
            myImage.sprite = nullSprite;
        }
        else if (myCount < maxCount)
        {
            myImage.sprite = notFullSprite;
        }
        else if (myCount == maxCount)
        {
            myImage.sprite = fullSprite;
        }
    }
}
