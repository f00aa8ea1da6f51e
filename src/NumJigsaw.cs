/*
 * Runs a number-block puzzle panel. Init reads a NumJigsawLayout grid, creates one NumPuzzleBlock
 * per cell sized to fill the panel, and hooks up the show, close and reset buttons. ClickFinish
 * counts the puzzle as solved only when every block reports IsEquation. OnSuccess then collapses
 * the panel and calls the stage's Win. The show and close buttons tween the panel between the
 * world origin and the position it had at Init.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class NumJigsaw : MonoBehaviour
{
    [SerializeField]
    RectTransform myTransform;
    [SerializeField]
    CanvasGroup myGroup;
    [SerializeField]
    NumPuzzleBlock puzzleBlockPrefab;
    [SerializeField]
    Button showButton, closeButton;

    [SerializeField]
    NumJigsawLayout layout;

    [SerializeField]
    Button resetButton;

    /// <summary>
    /// Holds (rows, columns) of the layout grid: x is the row count and y the column count.
    /// </summary>
    Vector2 layoutCount;

    NumPuzzleBlock[,] currentPuzzleBlocks;
    Vector3[,] puzzleBlocksPos;
    Vector2 mySize;
    int length;
    Vector2 itemSize;

    /// <summary>
    /// The panel's world position at Init, which it collapses back to on close and on success.
    /// </summary>
    Vector3 myPosition;

    Sequence tweener;

    void Start()
    {
        // Init runs from Start; each call creates a new set of blocks and adds the button
        // listeners again.
        Init();
    }

    public void Init()
    {
        layout.Init();
        layoutCount = new Vector2(layout.jigsawPlace.GetLength(0), layout.jigsawPlace.GetLength(1));

        mySize = myTransform.rect.size;
        myPosition = myTransform.position;

        // Width is divided by the column count and height by the row count, e.g. a 600 x 400 rect
        // with 2 rows and 3 columns gives 200 x 200 cells.
        var widthPerblock = mySize.x / layoutCount.y;
        var heightPerblock = mySize.y / layoutCount.x;

        length = (int)(layoutCount.x * layoutCount.y - 1);
        itemSize = new Vector2(widthPerblock, heightPerblock);

        Vector2 startPos = new Vector2(-(mySize.x / 2 - widthPerblock / 2), mySize.y / 2 - heightPerblock / 2);

        currentPuzzleBlocks = new NumPuzzleBlock[(int)layoutCount.x, (int)layoutCount.y];
        puzzleBlocksPos = new Vector3[(int)layoutCount.x, (int)layoutCount.y];

        for (int y = 0; y < currentPuzzleBlocks.GetLength(0); y++)
        {
            for (int x = 0; x < currentPuzzleBlocks.GetLength(1); x++)
            {
                // Row-major index with layoutCount.y, the column count, as row width; it covers
                // every cell.
                if (y * (int)layoutCount.y + x <= length)
                {
                    var block = Instantiate(puzzleBlockPrefab, transform);
                    block.myTransform.sizeDelta = itemSize;
                    block.myTransform.anchoredPosition = new Vector2(startPos.x + x * widthPerblock, startPos.y - y * heightPerblock);
                    block.SetId(layout.jigsawPlace[y, x]);
                    // A layout value of 1 is passed to Init as 0, while SetId keeps the raw value.
                    block.Init(layout.jigsawPlace[y, x] == 1 ? 0 : layout.jigsawPlace[y, x], this);
                    block.gameObject.SetActive(true);

                    currentPuzzleBlocks[y, x] = block;
                    puzzleBlocksPos[y, x] = currentPuzzleBlocks[y, x].transform.position;
                }
            }
        }

        // Sized to the screen's pixel width and height.
        closeButton.GetComponent<RectTransform>().sizeDelta = new Vector3(Screen.width, Screen.height);

        resetButton.onClick.AddListener(OnResetClick);
        showButton.onClick.AddListener(OnShowButtonClicked);
        closeButton.onClick.AddListener(OnCloseButtonClicked);
    }

    private void OnDestroy()
    {
        for (int y = 0; y < currentPuzzleBlocks.GetLength(0); y++)
        {
            for (int x = 0; x < currentPuzzleBlocks.GetLength(1); x++)
            {
                // Expects a block in every cell.
                currentPuzzleBlocks[y, x].Dispose();
            }
        }

        resetButton.onClick.RemoveAllListeners();
        showButton.onClick.RemoveAllListeners();
        closeButton.onClick.RemoveAllListeners();
    }

    public void ClickFinish()
    {
        // Stays false for an empty grid, so no success is reported; the first block that fails
        // IsEquation ends both loops.
        bool isSuccess = false;

        for (int y = 0; y < currentPuzzleBlocks.GetLength(0); y++)
        {
            for (int x = 0; x < currentPuzzleBlocks.GetLength(1); x++)
            {
                if (currentPuzzleBlocks[y, x].IsEquation())
                {
                    isSuccess = true;
                }
                else
                {
                    isSuccess = false;
                    break;
                }
            }

            if (!isSuccess)
                break;
        }

        if (isSuccess)
        {
            OnSuccess();
        }
    }

    void OnSuccess()
    {
        tweener = DOTween.Sequence();
        tweener.AppendInterval(0.5f);
        // After a 0.5 s pause, the panel shrinks to zero width and height while returning to
        // myPosition; Win is called only after both tweens finish.
        tweener.Append(myTransform.DOScale(Vector3.forward, 0.5f));
        tweener.Join(myTransform.DOMove(myPosition, 0.5f));
        tweener.AppendCallback(() =>
        {
            Escape.Core.StageBase.Instance.Win();
        });
    }

    void OnShowButtonClicked()
    {
        // The uniform-scale overload expands the panel to full size at the world origin.
        myTransform.DOScale(1, 0.5f);
        myTransform.DOMove(Vector3.zero, 0.5f);
        myGroup.DOFade(1, 0.5f);
    }

    void OnCloseButtonClicked()
    {
        myTransform.DOScale(Vector3.forward, 0.5f);
        myTransform.DOMove(myPosition, 0.5f);
        myGroup.DOFade(0, 0.5f);
    }

    void OnResetClick()
    {
        for (int y = 0; y < currentPuzzleBlocks.GetLength(0); y++)
        {
            for (int x = 0; x < currentPuzzleBlocks.GetLength(1); x++)
            {
                if (y * (int)layoutCount.y + x <= length)
                {
                    // Reapplies the layout values to the existing blocks the same way Init does,
                    // without creating new ones.
                    currentPuzzleBlocks[y, x].SetId(layout.jigsawPlace[y, x]);
                    currentPuzzleBlocks[y, x].Init(layout.jigsawPlace[y, x] == 1 ? 0 : layout.jigsawPlace[y, x], this);
                    currentPuzzleBlocks[y, x].gameObject.SetActive(true);
                }
            }
        }
    }
}
