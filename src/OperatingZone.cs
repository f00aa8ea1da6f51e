/*
 * Builds the keypad: on Start it creates one LetterBox per character of showLetters plus a final
 * clear key, arranges them in four rows centred on centerPoint, and points each at wordPreviewer.
 * All positions are computed first into letterAnchoredPositions, then boxes are created, parented
 * under centerPoint and placed from that list. A rebuild destroys the earlier boxes first.
 */
using UnityEngine;

/// <summary>
/// 輸入裝置-操控區
/// </summary>
public class OperatingZone : MonoBehaviour
{
    public LetterBox letterBoxPrefab;

    public RectTransform centerPoint;

    public System.Collections.Generic.List<LetterBox> letterBoxes;
    public System.Collections.Generic.List<Vector3> letterAnchoredPositions;
    public System.Collections.Generic.List<Vector3> letterPositions;
    
    [SerializeField]
    private string showLetters;
    
    [SerializeField]
    private WordPreviewer wordPreviewer;
    
    private Vector2Int letterSize = new Vector2Int(132, 140);
    private int letterSpace = 15;
    private int numLetters;
    private int rowCount;

    private void Start()
    {
        Initialize();
        SetInfo();
    }

    public virtual void Initialize()
    {
        letterBoxes = new System.Collections.Generic.List<LetterBox>();
        letterAnchoredPositions = new System.Collections.Generic.List<Vector3>();
    }

    public virtual void Dispose()
    {
        letterBoxes.ForEach(x =>
        {
            x.Dispose();
            Destroy(x.gameObject);
        });
        letterBoxes.Clear();
    }

    public void SetInfo()
    {
        UpdateLetters();
    }

    protected virtual void UpdateLetters()
    {
        numLetters = showLetters.Length + 1; // 多塞一個清除用的Letterbox
        letterAnchoredPositions.Clear();
        letterBoxes.ForEach(x =>
        {
            x.Dispose();
            Destroy(x.gameObject);
        });
        letterBoxes.Clear();

        #region Letter Positions
        rowCount = 4;

        // With 9 letters plus clear and 4 rows, rows hold 3, 3, 3 and the last row the 1 left.
        int letterCountPerRow = Mathf.CeilToInt(numLetters / (rowCount * 1.0f));
        // The last row takes whatever remains and may be shorter, so it gets its own centred start
        // X.
        int letterCountInLastRow = numLetters - (rowCount - 1) * letterCountPerRow;
        float nextX = CalcStartX(letterCountPerRow);
        float nextY = CalcStartY(rowCount);
        Vector3 firstLetterPosition = new Vector3(nextX, nextY);
        letterAnchoredPositions.Add(firstLetterPosition);

        for (int i = 1; i < numLetters; i++)
        {
            // A row break comes every letterCountPerRow indices, and Y then steps down by one box
            // height plus spacing, 155.
            if (IsLetterAtRowStart(letterCountPerRow, i))
            {
                if (IsLetterInLastRow(rowCount, letterCountPerRow, i))
                    nextX = CalcStartX(letterCountInLastRow);
                else
                    nextX = CalcStartX(letterCountPerRow);
                nextY -= (letterSize.y + letterSpace);
            }
            else
            {
                nextX += (letterSize.x + letterSpace);
            }
            Vector3 letterPosition = new Vector3(nextX, nextY);
            letterAnchoredPositions.Add(letterPosition);
        }
        #endregion

        for (int i = 0; i < numLetters; i++)
        {
            LetterBox letterBox = Instantiate(letterBoxPrefab);
            letterBox.Initialize();
            letterBox.SetSize(letterSize);
            // The last index is the clear key, labelled C and wired to InputClear instead of a
            // letter.
            if (i == numLetters - 1)
            {
                letterBox.SetLetter("C");
                letterBox.SetButtonOnClicked(wordPreviewer, true);
            }
            else
            {
                letterBox.SetLetter(showLetters[i].ToString());
                letterBox.SetButtonOnClicked(wordPreviewer, false);
            }
            // worldPositionStays false keeps the prefab's local layout under centerPoint.
            letterBox.myRectTransform.SetParent(centerPoint, false);
            letterBox.myRectTransform.anchoredPosition = letterAnchoredPositions[i];
            letterPositions.Add(letterBox.transform.position);
            letterBoxes.Add(letterBox);
        }
    }

    private bool IsLetterInLastRow(int rowCount, int letterCountPerRow, int letterIndex)
    {
        // With 3 per row and 4 rows, indices 9 and up count as the last row.
        return (rowCount - 1) * letterCountPerRow <= letterIndex;
    }

    private bool IsLetterAtRowStart(int letterCountPerRow, int letterIndex)
    {
        return letterIndex % letterCountPerRow == 0;
    }

    private float CalcStartX(int letterCountPerRow)
    {
        // For 3 per row, rowWidth = 2 * 132 + 15 = 279 and the start is x - 147, giving x - 147, x
        // and x + 147 in 147 steps. For a single key, rowWidth is -15 and the start is x itself.
        int rowWidth = (letterCountPerRow - 1) * letterSize.x + (letterCountPerRow - 2) * letterSpace;
        return centerPoint.position.x - rowWidth / 2.0f - letterSpace / 2.0f;
    }

    private float CalcStartY(int rowCount)
    {
        int colHeight = rowCount * letterSize.y + (rowCount - 1) * letterSpace;
        // For 4 rows, colHeight = 4 * 140 + 3 * 15 = 605 and the start is y + 232.5, so rows land
        // at +232.5, +77.5, -77.5 and -232.5 around the centre.
        return centerPoint.position.y + colHeight / 2.0f - letterSize.y / 2.0f;
    }
}
