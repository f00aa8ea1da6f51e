/*
 * Pages through the paid chapters one card at a time. Initialize builds a card for each pay
 * chapter under content, jumps to the context's index and hooks up the close button. The open fade
 * then initialises the dot row. Mouse presses and releases polled in Update become swipes, which
 * move content by one card width and step the dots in the same direction.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using DG.Tweening;

public class PayChapterDialog : DialogBase<PayChapterDialogContext>
{
    #region ParentObject
    #endregion

    #region 组件
    [SerializeField] private ChapterListDotAnim chapterListDotAnim;
    [SerializeField] RectTransform content;
    [SerializeField] private ChapterListItem itemPre;
    [SerializeField] private Button closeBtn;

    #endregion

    #region 私有变量
    List<ChapterListItem> items;
    float moveLength;
    int lastIndex;
    int currentIndex;
    int maxLevel;
    Dictionary<int, ChapterVO> chapters;

    #endregion

    #region 公有变量
    #endregion

    #region 成员属性
    public override DialogType DialogType {
        get {
            return DialogType.PayChapterDialog;
        }
    } 
    #endregion

    #region 编辑器调整信息
    #endregion

    public override void Initialize(DialogContext context)
    {
        base.Initialize(context);
        chapters = CollectionHelper.FindAll(GameData.ChaptersVos, (x) => x.ChapterType == ChapterType.PAY);
        InitItems();
        lastIndex = currentIndex = dialogContext.Index;
        // Each page step moves content by the prefab's width, so the cards must share that width.
        moveLength = itemPre.GetComponent<RectTransform>().sizeDelta.x;
        // A duration of 0 places content at the starting card without a visible slide.
        DoMoveContent(0);
        closeBtn.onClick.AddListener(OnClickCloseBtn);
    }

    private Sequence moveSequence;
    private void OnDestroy()
    {
        moveSequence?.Kill();
        closeBtn.onClick.RemoveAllListeners();
    }

    private void InitItems()
    {
        items = new List<ChapterListItem>();
        if (CollectionHelper.IsNullOrEmpty(chapters))
        {
            return;
        }

        foreach (var chapter in chapters)
        {
            ChapterListItem item = Instantiate(itemPre, content.transform);
            item.SetData(chapter.Value, RefreshList, -1);
            items.Add(item);
        }
    }

    /// <summary>
    /// Pairs the i-th chapter of a fresh read with the i-th card, so it relies on the pay chapter
    /// set matching the one InitItems built from.
    /// </summary>
    void RefreshList()
    {
        chapters = CollectionHelper.FindAll(GameData.ChaptersVos, (x) => x.ChapterType == ChapterType.PAY);
        int i = 0;
        foreach (var chapter in chapters)
        {
            items[i].SetData(chapter.Value, RefreshList, -1);
            i++;
        }
    }

    private void DoMoveLeft()
    {
        if (currentIndex > 0)
        {
            currentIndex--;
        }
        DoMoveContent();
        // At either end the index is clamped, so content springs back and the dots stay where they
        // are.
        if (lastIndex != currentIndex)
        {
            lastIndex = currentIndex;
            chapterListDotAnim.DoLeftMove();
        }

    }

    private void DoMoveRight()
    {
        if (currentIndex < items.Count - 1)
        {
            currentIndex++;
        }
        DoMoveContent();
        if (lastIndex != currentIndex)
        {
            lastIndex = currentIndex;
            chapterListDotAnim.DoRightMove();
        }
    }

    private void DoMoveContent(float duration = 0.2f)
    {
        moveSequence = ResetSequence(moveSequence);
        // Card i sits at content x = -i * moveLength: with a width of 600, card 2 puts content at
        // -1200.
        moveSequence.Append(content.DOLocalMoveX(-currentIndex * moveLength, duration));
    }

    Vector3 startPos;
    Vector3 endPos;
    public void OnPointerDown()
    {
        startPos = Input.mousePosition;
    }

    public void OnPointerUp()
    {
        endPos = Input.mousePosition;
        CheckMove();
    }

    private void Update()
    {
        // Polled here rather than through UI events, so a drag anywhere on screen counts.
        if(Input.GetMouseButtonDown(0)) {
            OnPointerDown();
        }
        if(Input.GetMouseButtonUp(0)) {
            OnPointerUp();
        }
    }

    private void CheckMove()
    {
        // A drag of more than 100 pixels to the left shows the next card: going from x 500 to 350
        // gives -150 and calls DoMoveRight. Shorter drags re-centre the current card.
        if (endPos.x - startPos.x < -100f)
        {
            DoMoveRight();
        }
        else if (endPos.x - startPos.x > 100f)
        {
            DoMoveLeft();
        }
        else
        {
            DoMoveContent();
        }
    }

    private void OnClickCloseBtn()
    {
        // When the dialog was opened from home, closing navigates home with a flash transition;
        // otherwise only this dialog closes.
        if (dialogContext.IsFromHome)
        {
            SceneNavigator.GoHome(TransitionType.Flash);
        }
        else
        {
            Close();
        }
    }

    protected override void DoOpenAction()
    {
        canvasGroup.alpha = 0.0f;
        tweener = DOTween.Sequence();
        tweener.Append(canvasGroup.DOFade(1.0f, 0.35f));
        tweener.AppendCallback(() =>
        {
            // ChapterListDotAnim ignores page steps until this runs.
            chapterListDotAnim.Init();
        });
        //不受hit-stop影响
        tweener.SetUpdate(true);
    }

    public override void OnEscapeClose()
    {
        OnClickCloseBtn();
    }

    Sequence ResetSequence(Sequence sequence)
    {
        sequence?.Kill();
        sequence = DOTween.Sequence();
        return sequence;
    }
}
