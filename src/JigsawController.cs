/*
 * Opens, closes and switches the view of the jigsaw panel. The puzzle is initialised once, by
 * whichever of Start or OpenJigsawPanel runs first. At that point the panel's resting position and
 * scale are recorded, and the mirrored view is laid out over the puzzle's slot positions. Opening
 * grows the panel with DOTween from a point the caller gives to that resting pose, and closing
 * shrinks it back to the same point. The reverse button toggles the mirrored view and refreshes it
 * from the puzzle's current grid each time it is shown.
 */
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;
using Core;

public class JigsawController : MonoBehaviour
{
    [SerializeField]
    [Header("Scripts")]
    Jigsaw jigsaw;
    [SerializeField]
    JigsawReverse jigsawReverse;


    [SerializeField]
    [Header("UI")]
    Image jigsawPanelBg;
    [SerializeField]
    CanvasGroup viewCanvasGroup;
    [SerializeField]
    RectTransform viewRect;
    [SerializeField]
    Button reverseBtn;
    [SerializeField]
    Button closeBtn;


    bool initialized;

    bool isJigsawReverseOpen;

    /// <summary>
    /// Holds the running open or close tween; each new one kills the previous one so the two never
    /// animate the panel at once.
    /// </summary>
    Sequence showAnimSeq;

    Vector3 origViewPos;
    Vector3 origViewScale;
    Vector3 beginShowPos;

    private void Start()
    {
        // Start and OpenJigsawPanel can both come first, so the initialized flag keeps the tiles
        // from being created twice, and an already opened panel keeps its pose and background.
        bool opened = initialized;
        if (!opened) InitJigsaw();
        initialized = true;

        AddButtonEvt();
        if (opened) return;
        origViewPos = viewRect.position;
        origViewScale = viewRect.localScale;

        jigsawPanelBg.gameObject.SetActive(false);
    }

    public void OpenJigsawPanel(Vector3 beginPos)
    {
        if (!initialized)
        {
            InitJigsaw();
            initialized = true;
            origViewPos = viewRect.position;
            origViewScale = viewRect.localScale;
        }

        isJigsawReverseOpen = false;
        jigsawReverse.gameObject.SetActive(false);
        jigsaw.gameObject.SetActive(true);

        beginShowPos = beginPos;

        OpenJigsawPanelAnim();
    }

    void InitJigsaw()
    {
        jigsaw.Init();
        var itemSize = jigsaw.GetPuzzleBlockSize();
        jigsaw.GetPuzzleBlocksPos(out var id, out var pos);
        // The mirrored view is always laid out as 4 x 4, whatever size the puzzle layout has.
        jigsawReverse.InitReverse(new Vector2(4,4),itemSize, pos);
    }

    void OpenJigsawPanelAnim()
    {
        // Vector3.forward is (0, 0, 1), which gives zero width and height, so the panel starts
        // collapsed at beginShowPos.
        viewRect.localScale = Vector3.forward;
        viewRect.position = beginShowPos;
        jigsawPanelBg.gameObject.SetActive(true);
        jigsawPanelBg.raycastTarget = true;
        
        // Zero-duration fades set both alphas to 0 at once before the 0.65 s fade-in, during which
        // the background only reaches 0.65 alpha.
        jigsawPanelBg.DOFade(0, 0);
        viewCanvasGroup.DOFade(0, 0);
        
        showAnimSeq?.Kill();
        showAnimSeq = null;
        showAnimSeq = DOTween.Sequence();
        
        showAnimSeq.Append(jigsawPanelBg.DOFade(0.65f, 0.65f).SetEase(Ease.OutQuad));
        showAnimSeq.Join(viewCanvasGroup.DOFade(1, 0.65f).SetEase(Ease.OutQuad));
        showAnimSeq.Join(viewRect.DOMove(origViewPos, 0.65f).SetEase(Ease.InQuad));
        showAnimSeq.Join(viewRect.DOScale(origViewScale, 0.65f).SetEase(Ease.OutQuad));
    }

    void CloseJigsawPanelAnim()
    {
        showAnimSeq?.Kill();
        showAnimSeq = null;
        showAnimSeq = DOTween.Sequence();
        
        showAnimSeq.Append(jigsawPanelBg.DOFade(0, 0.5f).SetEase(Ease.InQuad));
        showAnimSeq.Join(viewCanvasGroup.DOFade(0, 0.5f).SetEase(Ease.InQuad));
        showAnimSeq.Join(viewRect.DOMove(beginShowPos, 0.5f).SetEase(Ease.OutQuad));
        showAnimSeq.Join(viewRect.DOScale(Vector3.forward, 0.5f).SetEase(Ease.InQuad));
        showAnimSeq.OnComplete(()=>
        {
            // raycastTarget is set false here and back to true when the panel opens again.
            jigsawPanelBg.raycastTarget = false;
            jigsawPanelBg.gameObject.SetActive(false);
        });
    }

    void AddButtonEvt()
    {
        reverseBtn.onClick.AddListener(OnReverseBtnClicked);
        closeBtn.onClick.AddListener(OnCloseBtnClicked);
    }

    void RemoveButtonEvt()
    {
        reverseBtn.onClick.RemoveAllListeners();
        closeBtn.onClick.RemoveAllListeners();
    }

    void OnReverseBtnClicked()
    {
        
        SoundHelper.PlaySound("item_click_swoosh");
        
        // Reports guide step 8 on every press, whether it opens or closes the view.
        Core.Reg.EventDispatcher.DispatchEvent(Core.Events.AppEventType.GuideLevel, 8);
        if (isJigsawReverseOpen)
        {
            // close
            jigsawReverse.gameObject.SetActive(false);
            isJigsawReverseOpen = false;
            return;
        }

        // open reverse show
        jigsawReverse.gameObject.SetActive(true);
        isJigsawReverseOpen = true;
        // Only the ids are passed on; the mirrored view keeps the slot positions recorded at
        // initialisation.
        jigsaw.GetPuzzleBlocksPos(out var id, out var pos);
        jigsawReverse.ChangeReverseShow(id, jigsaw.IsSuccess);
    }

    void OnCloseBtnClicked()
    {
        SoundHelper.PlaySound("item_click_swoosh");
        Core.Reg.EventDispatcher.DispatchEvent(Core.Events.AppEventType.GuideLevel, 9);
        // The reverse view is left as it is here; OpenJigsawPanel hides it on the next open.
        CloseJigsawPanelAnim();
    }

    private void OnDestroy()
    {
        RemoveButtonEvt();
    }
}
