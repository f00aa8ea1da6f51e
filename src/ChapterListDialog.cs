/*
 * Shows one item per chapter in a horizontal strip and pages through the items with mouse swipes.
 * currentIndex picks the page, and the content is tweened to x = -currentIndex * moveLength. Each
 * item gets RefreshList as a callback, which rewrites every item from fresh chapter data. The dot
 * animation moves only when a swipe actually changes the index. Closing either returns to the home
 * scene or closes the dialog, depending on where it was opened from.
 */
using Core;
using DG.Tweening;
using Escape.Core;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class ChapterListDialog : DialogBase<ChapterListDialogContext> {
    [SerializeField]
    private ChapterListDotAnim chapterListDotAnim;
    [SerializeField]
    private RectTransform content;
    [SerializeField]
    private ChapterListItem itemPre;
    [SerializeField]
    private Button closeBtn;

    private List<ChapterListItem> items;
    /// <summary>
    /// Width of the item prefab, so page i sits at x = -i * moveLength; with width 800, page 2 is
    /// at -1600.
    /// </summary>
    private float moveLength;
    /// <summary>
    /// Holds the previous page, so the dot animation steps only on a real change; a swipe past
    /// either end keeps the index and just snaps back.
    /// </summary>
    private int lastIndex;
    private int currentIndex;
    private int maxLevel;
    private Dictionary<int, ChapterVO> chapters;
    private Sequence moveSequence;
    private Vector3 startPos;
    private Vector3 endPos;

    public override DialogType DialogType {
        get { return DialogType.ChapterListDialog; }
    }

    public override void Initialize(DialogContext context) {
        base.Initialize(context);
        chapters = GameData.ChaptersVos;
        InitItems();
        lastIndex = currentIndex = dialogContext.Index;
        moveLength = itemPre.GetComponent<RectTransform>().sizeDelta.x;
        // A zero duration jumps straight to the starting page with no visible slide.
        DoMoveContent(0);
        closeBtn.onClick.AddListener(OnClickCloseBtn);
    }



    private void OnDestroy() {
        moveSequence?.Kill();
        closeBtn.onClick.RemoveAllListeners();
    }

    void InitItems() {
        items = new List<ChapterListItem>();
        if (CollectionHelper.IsNullOrEmpty(chapters)) {
            return;
        }

        foreach (var kv in chapters) {
            var item = Instantiate(itemPre, content.transform);
            item.SetData(kv.Value,RefreshList,dialogContext.PlayingLevel);
            items.Add(item);
        }
    }
    /// <summary>
    /// Updates items by position, so it depends on ChaptersVos enumerating the same count and order
    /// as when InitItems built the list.
    /// </summary>
    void RefreshList() {
        chapters = GameData.ChaptersVos;
        var index = 0;
        foreach (var kv in chapters) {
            items[index].SetData(kv.Value,RefreshList,dialogContext.PlayingLevel);
            index++;
        }
    }

    void DoMoveLeft() {
        if (currentIndex > 0) {
            currentIndex--;
        }
        DoMoveContent();
        if (lastIndex != currentIndex) {
            lastIndex = currentIndex;
            chapterListDotAnim.DoLeftMove();
        }
    }
    void DoMoveRight() {
        // Clamped at the last item: with 5 items, index 4 stays 4.
        if (currentIndex < items.Count - 1) {
            currentIndex++;
        }
        DoMoveContent();
        if (lastIndex != currentIndex) {
            lastIndex = currentIndex;
            chapterListDotAnim.DoRightMove();
        }
    }
    void DoMoveContent(float duration = 0.2f) {
        // Kills the running slide first, so rapid swipes never run two moves on the content at
        // once.
        moveSequence = ResetSequence(moveSequence);
        moveSequence.Append(content.DOLocalMoveX(-currentIndex * moveLength, duration));
    }
    #region 滑动相关
    public void OnPointerDown() {
        startPos = Input.mousePosition;
    }
    public void OnPointerUp() {
        endPos = Input.mousePosition;
        CheckMove();
    }

    /// <summary>
    /// Polls button 0 every frame, so a press and release anywhere on screen become the swipe's end
    /// points.
    /// </summary>
    private void Update() {
        if (Input.GetMouseButtonDown(0)) {
            OnPointerDown();
        }
        if (Input.GetMouseButtonUp(0)) {
            OnPointerUp();
        }
    }
    void CheckMove() {
        // A leftward drag of more than 100 px goes to the next item, e.g. start 500 and end 350
        // give -150. Any gap from -100 to 100 snaps back to the current page.
        if (endPos.x - startPos.x < -100) {
            DoMoveRight();
        } else if (endPos.x - startPos.x > 100) {
            DoMoveLeft();
        } else {
            DoMoveContent();
        }
    }
    #endregion
    void OnClickCloseBtn() {
        // When not opened from home, closing loads the home scene with a flash transition instead
        // of closing the dialog.
        if (!dialogContext.IsFromHome) {
            SceneNavigator.GoHome(TransitionType.Flash);
            return;
        }
        Close();
    }

    protected override void DoOpenAction() {
        canvasGroup.alpha = 0;
        tweener = DOTween.Sequence();
        tweener.Append(canvasGroup.DOFade(1, 0.35f));
        tweener.AppendCallback(() => {
            chapterListDotAnim.Init();
        });
        // Runs on unscaled time, so the 0.35 s fade and the dot setup after it play even when
        // timeScale is 0.
        tweener.SetUpdate(true);
    }
    public override void OnEscapeClose() {
        OnClickCloseBtn();
    }
    Sequence ResetSequence(Sequence sequence) {
        if (sequence != null) {
            sequence.Kill(false);
        }
        sequence = DOTween.Sequence();
        return sequence;
    }
}
