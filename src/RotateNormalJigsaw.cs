/*
 * Builds a grid of rotatable blocks at Awake, each given a random quarter-turn and a sprite loaded
 * by its 1-based cell number. A separate button steps a counter through nine 40° positions. After
 * each block click the grid is scanned; if no block fails, a sound plays and a success image
 * appears 0.4 s later.
 */
using DG.Tweening;
using Escape.Core;
using System;
using UnityEngine;
using UnityEngine.UI;

public class RotateNormalJigsaw : MonoBehaviour {
    [SerializeField]
    private RotatePuzzleBlock puzzleBlockPrefab;
    [SerializeField]
    private RectTransform myTransform;
    [SerializeField]
    private Vector2 layoutCount;
    [SerializeField]
    private Button rotateButton;
    [SerializeField]
    private Image rotateImage;
    [SerializeField]
    private Image rotateImageChild;
    [SerializeField]
    private Image successImage;

    private RotatePuzzleBlock[,] currentPuzzleBlocks;
    private Vector3[,] puzzleBlocksPos;
    private int rotateCount = 3;

    private Vector2 mySize;
    private int length;
    private Vector2 itemSize;
    private Sequence tweener;
    private bool isSuccess;


    private void Awake() {
        Init();
    }

    public void Init() {
        mySize = myTransform.rect.size;
        // The rect is split evenly by layoutCount (x columns, y rows), and firstPos is the centre
        // of the top-left cell relative to the rect centre: a 400x200 rect in 4x2 gives 100x100
        // cells and firstPos (-150, 50).
        float x = mySize.x / layoutCount.x;
        float y = mySize.y / layoutCount.y;
        length = ((int)layoutCount.x * (int)layoutCount.y) - 1;

        itemSize = new Vector2(x, y);
        Vector2 firstPos = new Vector2(-(mySize.x / 2 - x / 2), mySize.y / 2 - y / 2);

        currentPuzzleBlocks = new RotatePuzzleBlock[(int)layoutCount.y, (int)layoutCount.x];
        puzzleBlocksPos = new Vector3[(int)layoutCount.y, (int)layoutCount.x];

        for (int i = 0; i < currentPuzzleBlocks.GetLength(0); i++) {
            for (int j = 0; j < currentPuzzleBlocks.GetLength(1); j++) {
                if ((i * (int)layoutCount.x) + j <= length)
                {
                    // Row-major index, with the row times the column count plus the column; the
                    // array's first dimension is the rows (layoutCount.y).
                    int k = i * (int)layoutCount.x + j; //i為第幾行，需乘以橫著有幾個，在加上第幾個由列
                    RotatePuzzleBlock tempBase = Instantiate(puzzleBlockPrefab, transform);
                    // The integer Random.Range excludes its upper bound, so the start angle is 0,
                    // 90, 180 or 270.
                    tempBase.myTransform.rotation = Quaternion.Euler(new Vector3(0, 0, UnityEngine.Random.Range(0, 4) * 90));
                    tempBase.myTransform.sizeDelta = itemSize;
                    tempBase.myTransform.anchoredPosition = new Vector2(firstPos.x + (j * x), firstPos.y - (i * y));

                    // Sprite names start at 1, one more than the row-major index k.
                    Sprite sprite = Resources.Load<Sprite>(string.Format("Jigsaw/Jigsaw_51/{0}", i * (int)layoutCount.x + j + 1));
                    tempBase.Init(sprite, transform.GetComponent<RotateNormalJigsaw>());
                    tempBase.gameObject.SetActive(true);
                    tempBase.SetSuccess(IsPuzzleBlockSuccess(i,j));
                    if ((i == 0 && (j == 0 || j == 1)) || (i == 1 && j == 3))
                    {
                        tempBase.isFree = true;
                    }
               
                    currentPuzzleBlocks[i, j] = tempBase;
                    puzzleBlocksPos[i, j] = currentPuzzleBlocks[i, j].transform.position;
                }
            }
        }

        rotateButton.onClick.AddListener(OnRotateClick);
    }

    private void OnDestroy()
    {
        rotateButton.onClick.RemoveAllListeners();
    }
    public void OnPuzzleBlockClicked() {
        for (int i = 0; i < currentPuzzleBlocks.GetLength(0); i++) {
            for (int j = 0; j < currentPuzzleBlocks.GetLength(1); j++)
            {
               
                // A cell fails only when its endRotate.z is beyond ±60, it is not marked success,
                // and it is not a free cell at 180; the first failure stops both loops with
                // isSuccess false.
                if (Mathf.Approximately(180f, currentPuzzleBlocks[i, j].endRotate.z) && currentPuzzleBlocks[i, j].isFree) //允許轉到180就可以
                {
                    isSuccess = true;
                }
                else if (Mathf.Abs(currentPuzzleBlocks[i, j].endRotate.z) > 60 && !currentPuzzleBlocks[i, j].GetSuccess())
                {
                    isSuccess = false;
                    break;
                }
                else
                {
                    isSuccess = true;
                }
            }
            if (!isSuccess)
            {
                break;
            }
        }

        if (isSuccess)
        {
            OnSuccess();
        }
    }

    private void OnSuccess() {
        SoundHelper.PlaySound("small_game_success");
        Timer.Schedule(0.4f, () => {
            OnSuccessAnim();
        }, this);
    }

    private void OnSuccessAnim() {
        successImage.gameObject.SetActive(true);

    }

    private void OnRotateClick() {
        // Counts from 0 to 8 and then wraps, giving nine 40° steps that make a full turn: from 8
        // the next click gives 0, taking the image from 320° back to 0°. The counter starts at 3.
        if (rotateCount == 8)
        {
            rotateCount = 0;
        } else
        rotateCount++;

        rotateImage.transform.localRotation = Quaternion.Euler(new Vector3(0, 0, 40 * rotateCount));
    }
    public bool GetIsSuccess()
    {
        return isSuccess;
    }

    public int GetRotateCount()
    {
        return rotateCount;
    }

    /// <summary>
    /// True for row 0 column 3, row 1 columns 0 and 1, and every cell from row 2 on; false for the
    /// rest of rows 0 and 1.
    /// </summary>
    private bool IsPuzzleBlockSuccess(int row, int column) //不用轉的方塊
    {
        if ((row == 0 && column != 3) || (row == 1 && (column == 2 || column == 3)))
        {
            return false;
        }
        return true;
    }
}
