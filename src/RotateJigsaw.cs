/*
 * Builds a grid of RotatePuzzleBlock pieces, each with a sprite loaded from Resources and a random
 * starting rotation. After every click it checks whether all pieces are upright. When they are,
 * the panel shrinks into the show button, fades, and calls StageBase.Instance.Win. The show and
 * close buttons animate the panel in and out. Init runs from Awake and registers those button
 * listeners.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using Escape.Core;

public class RotateJigsaw : MonoBehaviour
{
    [SerializeField] private RectTransform myTransform;
    [SerializeField] private CanvasGroup myGroup;
    [SerializeField] private RotatePuzzleBlock puzzleBlockPrefab;
    [SerializeField] private Vector2 layoutCount;
    [SerializeField] private Button showButton;
    [SerializeField] private Button closeButton;
    [SerializeField] private Door door;
    [SerializeField] private GameHUD gameHud;
    private RotatePuzzleBlock[,] currentPuzzleBlocks;
    private Vector3[,] puzzleBlocksPos;
    private Vector2 mySize;
    private int length;
    private Vector2 itemSize;
    private Vector3 myPosition;
    private Sequence tweener;

    private void Awake()
    {
        Init();
    }

    public void Init()
    {
        mySize = myTransform.rect.size;
        myPosition = myTransform.position;
        // Each cell takes an equal share of the rect, e.g. a 300 by 300 rect with a 3 by 3
        // layoutCount gives 100 by 100 cells.
        float itemSizeX = mySize.x / layoutCount.x;
        float itemSizeY = mySize.y / layoutCount.y;
        // The highest cell index; with 3 by 3 it is 8, so the check inside the loop admits every
        // cell.
        length = (int)layoutCount.x * (int)layoutCount.y - 1;
        itemSize = new Vector2(itemSizeX, itemSizeY);
        // The centre of the top-left cell relative to the rect's centre. In the 300 by 300 example
        // it is (-100, 100), and cell x=2, y=1 lands at (100, 0).
        Vector2 defaultInitPos = new Vector2(-(mySize.x / 2 - itemSizeX / 2), (mySize.y / 2) - (itemSizeY / 2));
        // Arrays are sized [rows, columns], as they are indexed [y, x] below.
        currentPuzzleBlocks = new RotatePuzzleBlock[(int)layoutCount.y, (int)layoutCount.x];
        puzzleBlocksPos = new Vector3[(int)layoutCount.y, (int)layoutCount.x];
        for (int y = 0; y < currentPuzzleBlocks.GetLength(0); y++)
        {
            for (int x = 0; x < currentPuzzleBlocks.GetLength(1); x++)
            {
                if(y * (int)layoutCount.x + x <= length)
                {
                    RotatePuzzleBlock pieceClone = Instantiate(puzzleBlockPrefab, transform);
                    // Starts each piece at 0, 90, 180 or 270 degrees; the integer Random.Range
                    // excludes the upper bound 4.
                    pieceClone.myTransform.rotation = Quaternion.Euler(new Vector3(0, 0, Random.Range(0, 4) * 90));
                    pieceClone.myTransform.sizeDelta = itemSize;
                    pieceClone.myTransform.anchoredPosition = new Vector2(defaultInitPos.x + x * itemSizeX, defaultInitPos.y - (y * itemSizeY));

                    // Sprites are numbered from 1 in row-major order, so cell x=2, y=1 in a
                    // 3-column grid loads "6".
                    Sprite sprite = Resources.Load<Sprite>($"Jigsaw/Jigsaw_boat/{y * (int)layoutCount.x + x + 1}");
                    pieceClone.Init(sprite , transform.GetComponent<RotateJigsaw>());
                    pieceClone.gameObject.SetActive(true);
                    currentPuzzleBlocks[y, x] = pieceClone;
                    puzzleBlocksPos[y, x] = currentPuzzleBlocks[y, x].transform.position;
                }
               
            }
        }

        closeButton.GetComponent<RectTransform>().sizeDelta = new Vector3(Screen.width, Screen.height);
        showButton.onClick.AddListener(OnShowButtonClicked);
        closeButton.onClick.AddListener(OnCloseButtonClicked);
    }

    private void OnDestroy()
    {
        showButton.onClick.RemoveAllListeners();
        closeButton.onClick.RemoveAllListeners();
    }

    /// <summary>
    /// Called by a block right after it starts rotating, so endRotate already holds the target
    /// angle. A piece counts as upright only when the absolute z of endRotate is at most 60. Euler
    /// angles run from 0 to 360, so 90, 180 and 270 fail. The scan stops at the first failing
    /// piece, and success needs every piece to pass.
    /// </summary>
    public void OnPuzzleBlockClicked()
    {
        bool finish = false;
        for (int y = 0; y < currentPuzzleBlocks.GetLength(0); y++)
        {
            for (int x = 0; x < currentPuzzleBlocks.GetLength(1); x++)
            {
                if(Mathf.Abs(currentPuzzleBlocks[y , x].endRotate.z) > 60 )
                {
                    finish = false;
                    break;
                }
                finish = true;
            }
            if(finish == false)
            {
                break;
            }
        }
        if(finish == true)
        {
            OnSuccess();
        }
    }

    private void OnSuccess()
    {
        SoundHelper.PlaySound("small_game_success");
        tweener = DOTween.Sequence();
        tweener.AppendInterval(0.5f);
        // Scaling to Vector3.forward zeroes x and y, shrinking the panel to a point at the show
        // button while it fades.
        tweener.Append(myTransform.DOScale(Vector3.forward, 0.5f));
        tweener.Join(myTransform.DOMove(showButton.transform.position, 0.5f));
        tweener.Join(myGroup.DOFade(0, 0.5f));
        tweener.AppendCallback(() =>
        {
            StageBase.Instance.Win();
        });
    }

    private void OnShowButtonClicked()
    {
        // The panel starts at the show button and grows to full scale while moving to the world
        // origin.
        myTransform.position = showButton.transform.position;
        SoundHelper.PlaySound("small_game_show");
        myTransform.DOScale(1, 0.5f);
        myTransform.DOMove(Vector3.zero, 0.5f);
        myGroup.DOFade(1, 0.5f);
    }

    private void OnCloseButtonClicked()
    {
        SoundHelper.PlaySound("small_game_hide");
        myTransform.DOScale(Vector3.forward, 0.5f);
        myTransform.DOMove(showButton.transform.position, 0.5f);
        myGroup.DOFade(0, 0.5f);
    }
}
