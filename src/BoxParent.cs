/*
 * Runs a three-column stacking puzzle in which each column is a list ordered from bottom to top,
 * and a solved column holds ids from Count-1 at the bottom down to 0 at the top. GetBoxCanMove
 * reports whether a box is a column top. GetBoxPosition picks the column nearest a drop point,
 * computes the landing position and moves the box between lists through ChangeBox. After each move
 * IsSuccess looks for one column holding every box in order; on success a coloured light flashes,
 * and the now non-null tweener refuses all further moves until the stage win is reported.
 */
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;
using Escape.Core;

public class BoxParent : MonoBehaviour
{
    /// <summary>
    /// Number (1 to 3) of the column IsSuccess found solved; ChangeBox picks the light colour from
    /// it.
    /// </summary>
    private int theWinnerBoxList = 1;

    [SerializeField]
    private List<Box> boxList_1 = new List<Box>();
    [SerializeField]
    private List<Box> boxList_2 = new List<Box>();
    [SerializeField]
    private List<Box> boxList_3 = new List<Box>();
    [SerializeField]
    private RectTransform boxListRect_1;
    [SerializeField]
    private RectTransform boxListRect_2;
    [SerializeField]
    private RectTransform boxListRect_3;
    [SerializeField]
    private GameHUD gameHud;
    [SerializeField]
    private Image yellowLightImg;
    [SerializeField]
    private Image blueLightImg;
    [SerializeField]
    private Image redLightImg;

    private float ratio;

    /// <summary>
    /// Null until a column is solved; once set, GetBoxCanMove refuses every box.
    /// </summary>
    Sequence tweener;
    // Start is called before the first frame update
    void Start()
    {
        // The lights stay invisible until the win sequence in ChangeBox fades one in.
        yellowLightImg.SetAlpha(0);
        blueLightImg.SetAlpha(0);
        redLightImg.SetAlpha(0);

        // Screen height is scaled to a 1080-wide reference, then 1920 is divided by it: 1080x1920
        // gives 1, and 1080x2400 gives 1920/2400 = 0.8. Box heights are scaled by this when
        // landing positions are computed.
        ratio = 1920f / ((1080f / Screen.width) * Screen.height);
    }

    /// <summary>
    /// Only the top box of a column may move, so a box with a matching id anywhere else is refused.
    /// None moves once the tower is solved and its win sequence runs.
    /// </summary>
    public bool GetBoxCanMove(int boxId)
    {
        if (tweener != null)
        {
            return false;
        }
        if ((boxList_1.Count != 0 && boxList_1[boxList_1.Count - 1].id == boxId) 
            || (boxList_2.Count != 0 && boxList_2[boxList_2.Count - 1].id == boxId) 
            || (boxList_3.Count != 0 && boxList_3[boxList_3.Count - 1].id == boxId))
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// Returns false and a zero position when the drop is refused; otherwise returns the landing
    /// position, with the box already moved into the chosen list.
    /// </summary>
    public bool GetBoxPosition(Vector3 boxPos, Vector3 boxSize, int boxId, out Vector3 newBoxPos)
    {
        Vector3 pos; 
        Vector3 size; 
        // The column with the smallest horizontal distance wins, with ties going to column 1 and
        // then 2 because of the <= order. That column must still lie within its sizeDelta width
        // divided by 100.
        float changeX_1 = Mathf.Abs(boxListRect_1.position.x - boxPos.x); //1
        float changeX_2 = Mathf.Abs(boxListRect_2.position.x - boxPos.x); //2
        float changeX_3 = Mathf.Abs(boxListRect_3.position.x - boxPos.x); //3
        if (changeX_1 <= changeX_2 && changeX_1 <= changeX_3 && changeX_1 <= boxListRect_1.sizeDelta.x / 100f) //與1最近
        {
            // A box may only go on a top with a larger id; dropped back on its own column, it
            // meets itself as the top and is refused.
            if (boxList_1.Count > 0 && boxList_1[boxList_1.Count - 1].id > boxId) //List不為0，且新加入的id小於最上面的id
            {
                pos = boxList_1[boxList_1.Count - 1].rectTransform.position;
                size = boxList_1[boxList_1.Count - 1].rectTransform.sizeDelta;
                // Top box centre plus half of each box's scaled height, minus an overlap that
                // grows 5 units per id above 4: a top with id 4 overlaps by 55/100*ratio, and one
                // with id 6 by 65/100*ratio.
                newBoxPos = pos + new Vector3(0, (size.y / 100f * ratio) / 2f, 0) + new Vector3(0, (boxSize.y / 100f * ratio) / 2f, 0) -
                    new Vector3(0,(55 + (boxList_1[boxList_1.Count - 1].id - 4) * 5) / 100f * ratio, 0); //取得下一個生成位置
                ChangeBox(boxId, boxList_1); //將對應id的box移動到index中，之後取得最後一次修改
                return true;
            }
            else if (boxList_1.Count == 0) //List為0
            {
                // When the moving box sits in one of the other columns, at least one of them is
                // non-empty, so the longer one has a bottom box at index 0; equal counts pick the
                // lower-numbered column.
                List<Box> maxList = boxList_3.Count > boxList_2.Count ? boxList_3 : boxList_2; //取大值備用
                float x = boxListRect_1.position.x; 
                // Lowers the centre by half the size difference so both bottoms line up.
                float y_offset = (maxList[0].rectTransform.sizeDelta.y - boxSize.y) / (2 * 100 * ratio);
                float y = maxList[0].rectTransform.position.y - y_offset; //用底部當Y，高度撐大

                newBoxPos = new Vector3(x, y, maxList[0].rectTransform.position.z);
                ChangeBox(boxId, boxList_1);
                return true;
            }
        }
        else if (changeX_2 <= changeX_1 && changeX_2 <= changeX_3 && changeX_2 <= boxListRect_2.sizeDelta.x / 100f) //與2最近
        {
            if (boxList_2.Count > 0 && boxList_2[boxList_2.Count - 1].id > boxId) //List不為0
            {
                pos = boxList_2[boxList_2.Count - 1].rectTransform.position;
                size = boxList_2[boxList_2.Count - 1].rectTransform.sizeDelta;
                newBoxPos = pos + new Vector3(0, (size.y / 100f * ratio) / 2f, 0) + new Vector3(0, (boxSize.y / 100f * ratio) / 2f, 0) -
                    new Vector3(0, (55 + (boxList_2[boxList_2.Count - 1].id - 4) * 5) / 100f * ratio, 0);
                ChangeBox(boxId, boxList_2);
                return true;
            }
            else if (boxList_2.Count == 0)
            {
                List<Box> maxList = boxList_3.Count > boxList_1.Count ? boxList_3 : boxList_1;
                float x = boxListRect_2.position.x;
                float y_offset = (maxList[0].rectTransform.sizeDelta.y - boxSize.y) / (2 * 100 * ratio);
                float y = maxList[0].rectTransform.position.y - y_offset;
                newBoxPos = new Vector3(x, y, maxList[0].rectTransform.position.z);
                ChangeBox(boxId, boxList_2);
                return true;
            }
        }
        else if (changeX_3 <= changeX_1 && changeX_3 <= changeX_2 && changeX_3 <= boxListRect_3.sizeDelta.x / 100f) //與3最近
        {
            if (boxList_3.Count > 0 && boxList_3[boxList_3.Count - 1].id > boxId) //List不為0
            {
                pos = boxList_3[boxList_3.Count - 1].rectTransform.position;
                size = boxList_3[boxList_3.Count - 1].rectTransform.sizeDelta;
                newBoxPos = pos + new Vector3(0, (size.y / 100f * ratio) / 2f, 0) + new Vector3(0, (boxSize.y / 100f * ratio) / 2f, 0) -
                    new Vector3(0, (55 + (boxList_3[boxList_3.Count - 1].id - 4) * 5) / 100f * ratio, 0);
                ChangeBox(boxId, boxList_3);
                return true;
            }
            else if(boxList_3.Count == 0)
            {
                List<Box> maxList = boxList_2.Count > boxList_1.Count ? boxList_2 : boxList_1;
                float x = boxListRect_3.position.x;
                float y_offset = (maxList[0].rectTransform.sizeDelta.y - boxSize.y) / (2 * 100 * ratio);
                float y = maxList[0].rectTransform.position.y - y_offset;
                newBoxPos = new Vector3(x, y, maxList[0].rectTransform.position.z);
                ChangeBox(boxId, boxList_3);
                return true;
            }
        }
        // Reached when no column is close enough or the nearest column's top is not larger; no
        // list changes.
        newBoxPos = Vector3.zero;
        return false;
    }

    /// <summary>
    /// Searches columns 1, 2 and 3 in order and returns the first match; an unknown id yields
    /// column 1 and index 0.
    /// </summary>
    private List<Box> GetBoxList(int boxId, out int index) //尋找id對應的Box list 及 index
    {
        //尋找與move box對應的id
        for(int j=0;j<boxList_1.Count;j++)
        {
            if(boxId == boxList_1[j].id)
            {
                index = j;
                return boxList_1;
            }    
        }
        for (int j = 0; j < boxList_2.Count; j++)
        {
            if (boxId == boxList_2[j].id)
            {
                index = j;
                return boxList_2;
            }
        }
        for (int j = 0; j < boxList_3.Count; j++)
        {
            if (boxId == boxList_3[j].id)
            {
                index = j;
                return boxList_3;
            }
        }
        index = 0;
        return boxList_1;
    }

    private void ChangeBox(int boxId, List<Box> newBoxList) //改變id對應的Box所在的box list
    {
        int index;
        List<Box> target_boxList = GetBoxList(boxId, out index);
        Box target_box = target_boxList[index];
        // Removing and appending makes the box the new top of the target column, which is what
        // GetBoxCanMove and the stacking maths read next.
        target_boxList.RemoveAt(index);
        newBoxList.Add(target_box);

        if (IsSuccess())
        {
            Image lightImg;
            switch (theWinnerBoxList)
            {
                case 1:
                    lightImg = yellowLightImg;
                    break;
                case 2:
                    lightImg = blueLightImg;
                    break;
                case 3:
                    lightImg = redLightImg;
                    break;
                default:
                    lightImg = blueLightImg;
                    break;
            }
            // Flash: fade in for 0.65 s, hold for 0.2 s, fade out for 0.65 s; then a 1 s fade in
            // and a 0.4 s wait, so the sound and Win come about 2.9 s after the move.
            var lightTweener = DOTween.Sequence();
            lightTweener.Append(lightImg.DOFade(1, 0.65f).SetEase(Ease.InSine));
            lightTweener.AppendInterval(0.2f);
            lightTweener.Append(lightImg.DOFade(0, 0.65f).SetEase(Ease.InSine));
            tweener = DOTween.Sequence();
            tweener.Append(lightTweener);
            tweener.Append(lightImg.DOFade(1,1).SetEase(Ease.InSine));
            tweener.AppendInterval(0.4f);
            tweener.AppendCallback(() =>
            {
                SoundHelper.PlaySound("small_game_success");
                StageBase.Instance.Win();
            });
        }
    }

    /// <summary>
    /// Columns are tried in order 1, 2, 3; a column counts only when its ids match the expected
    /// order and both other columns are empty.
    /// </summary>
    private bool IsSuccess()
    {
        // Before each column's loop success is false, so an empty column, whose loop does not run,
        // is never reported as solved.
        bool success = false;
        for (int i=0;i< boxList_1.Count;i++)
        {
            // The expected id is Count - i - 1, so with three boxes the column reads [2, 1, 0]
            // from bottom to top; the first mismatch breaks with success false.
            if(boxList_1[i].id == (boxList_1.Count - i - 1))
            {
                success = true;
                continue;
            }
            else
            {
                success = false;
                break;
            }
        }
        if (success)
        {
            if(boxList_2.Count == 0 && boxList_3.Count == 0)
            {
                success = true;
                theWinnerBoxList = 1; //由box1堆疊成功
                return success;
            }
            else
            {
                success = false;
            }
        }

        for (int i = 0; i < boxList_2.Count; i++)
        {
            if (boxList_2[i].id == (boxList_2.Count - i - 1))
            {
                success = true;
                continue;
            }
            else
            {
                success = false;
                break;
            }
        }
        if (success)
        {
            if (boxList_1.Count == 0 && boxList_3.Count == 0)
            {
                success = true;
                theWinnerBoxList = 2; //由box2堆疊成功
                return success;
            }
            else
            {
                success = false;
            }
        }

        for (int i = 0; i < boxList_3.Count; i++)
        {
            if (boxList_3[i].id == (boxList_3.Count - i - 1))
            {
                success = true;
                continue;
            }
            else
            {
                success = false;
                break;
            }
        }
        if (success)
        {
            if (boxList_1.Count == 0 && boxList_2.Count == 0)
            {
                success = true;
                theWinnerBoxList = 3; //由box3堆疊成功
                return success;
            }
            else
            {
                success = false;
            }
        }
        return success;
    }
}
