/*
 * Shows a left-to-right mirror of the puzzle board. InitReverse creates one item per cell at the
 * given slot positions; item k displays sprite k and carries the row-mirrored index of k as its
 * id. ChangeReverseShow mirrors the current ids the same way, reverses each row and moves the
 * matching items. As a result, slot i shows the tile from the horizontally opposite slot. On a
 * win, it fades in the final picture once.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class JigsawReverse : MonoBehaviour
{
    [SerializeField]
    JigsawReverseItem reverseItem;

    [SerializeField]
    Sprite[] reverseItemSprites;

    [SerializeField]
    Image finalResult;

    List<JigsawReverseItem> itemList;
    List<Vector3> itemsFixedPoints;

    Vector2 itemSize;
    Vector2 arrange;
    bool isShownFinalResult;

    public void InitReverse(Vector2 arrange, Vector2 itemSize, List<Vector3> itemsFixedPoint)
    {
        this.arrange = arrange;
        this.itemSize = itemSize;
        itemsFixedPoints = itemsFixedPoint;

        InitItems();
    }

    void InitItems()
    {
        var total = (int)arrange.x * (int)arrange.y;

        List<int> reverseNum = new List<int>();
        for (int i = 0; i < total; i++)
        {
            reverseNum.Add(i);
        }

        reverseNum = ListReverseTool(reverseNum, arrange);
        itemList = new List<JigsawReverseItem>();
        
        for (int i = 0; i < total; i++)
        {
            var item = Instantiate(reverseItem, transform);

            var count = (int) arrange.x;
            var spriteIndex = reverseNum[i];
            // Mirrors the index within its row, e.g. 3 in a 4-wide row becomes 0; because
            // reverseNum already has each row reversed, this gives spriteIndex == i.
            spriteIndex = (spriteIndex / count) * count + count - 1 - spriteIndex % count; 
            
            item.InitItem(itemSize, reverseNum[i], reverseItemSprites[spriteIndex]);
            item.SetItemPos(itemsFixedPoints[i]);

            item.gameObject.SetActive(true);
            
            itemList.Add(item);
        }
    }

    public void ChangeReverseShow(List<Vector2> id, bool isWin = false)
    {
        List<int> myId = new List<int>();

        var count = (int) arrange.x;
        for (int i = 0; i < id.Count; i++)
        {
            var temp = (int)(id[i].x * arrange.x + id[i].y);
            temp = (temp / count) * count + count - 1 - temp % count;
            myId.Add(temp);
        }

        myId = ListReverseTool(myId, arrange);

        for (int i = 0; i < myId.Count; i++)
        {
            var tid = myId[i];
            // The ids form a permutation of 0 to total - 1, so each lookup matches exactly one
            // item.
            itemList.Find(x => x.id == tid).SetItemPos(itemsFixedPoints[i]);
        }

        if (isWin)
        {
            if (!isShownFinalResult)
            {
                isShownFinalResult = true;
                // Moved to the last sibling so it draws over every item.
                finalResult.transform.SetSiblingIndex(finalResult.transform.parent.childCount - 1);
                Sequence showWinSeq = DOTween.Sequence();
                showWinSeq.AppendInterval(0.25f);
                showWinSeq.Append(finalResult.DOFade(1, 0.75f).SetEase(Ease.InQuad));
            }
        }
    }

    /// <summary>
    /// Reverses each run of arrange.x consecutive elements, for at most arrange.y runs, e.g. 0 to 7
    /// with arrange (4, 2) becomes 3, 2, 1, 0, 7, 6, 5, 4. It returns null for a null or empty
    /// list.
    /// </summary>
    List<T> ListReverseTool<T>(List<T> reverseList, Vector2 arrange)
    {
        if (reverseList == null || reverseList.Count == 0)
            return null;

        List<T> newList = new List<T>();

        int hasReverseCount = 0;
        int bigCount = 0;

        while (hasReverseCount < reverseList.Count)
        {
            bigCount++;

            for (int i = (int)arrange.x * bigCount - 1; i >= ((int)arrange.x * (bigCount - 1)); i--)
            {
                newList.Add(reverseList[i]);
                hasReverseCount += 1;
            }

            if (bigCount >= arrange.y)
                break;
        }

        return newList;
    }

    Vector2 noImagePos = new Vector2(4, 3);
}
