/*
 * Drives a looping row of indicator dots for a paged list. Each dot owns a slot index, and every
 * page step shifts all slots one way with wraparound, tweening the dots between the world
 * positions captured at Init. Init must run before any move. Slots at either edge stay
 * transparent, so only the middle dots show while the outer ones recycle out of sight.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using System.Collections.Generic;

public class ChapterListDotAnim : MonoBehaviour
{
    #region ParentObject
    
    #endregion

    #region 组件

    #endregion

    #region 私有变量
    /// <summary>
    /// The order of this list sets the starting slot: dot i starts in slot i.
    /// </summary>
    [SerializeField] List<DotAnimItem> dotAnimItemsList;
    [SerializeField] Image dotLightImage;
    /// <summary>
    /// Maps a slot index to a world position, captured once from where each dot sits when Init
    /// runs.
    /// </summary>
    Dictionary<int, Vector3> posDict;
    int frontBeginFadeIndex;
    int endBeginFadeIndex;
    Sequence lightAnimSeq;
    #endregion

    #region 公有变量
    
    #endregion

    #region 成员属性

    #endregion

    #region 编辑器调整信息
    
    #endregion

    public void Init()
    {
        posDict = new Dictionary<int, Vector3>();
        InitDot();
    }

    float animTotalTime = 0.3f;
    private void InitDot()
    {
        frontBeginFadeIndex = 1;
        // With 7 dots, slots 0–1 and 5–6 are hidden and slots 2–4 show.
        endBeginFadeIndex = dotAnimItemsList.Count - 2;
        UnityUtil.SetAlpha(dotLightImage, 1f);
        for (int i = 0; i < dotAnimItemsList.Count; i++)
        {
            dotAnimItemsList[i].Init(i, i, animTotalTime);
            posDict.Add(i, dotAnimItemsList[i].transform.position);

            if(dotAnimItemsList[i].CurPosIndex <= frontBeginFadeIndex 
                || dotAnimItemsList[i].CurPosIndex >= endBeginFadeIndex)
            {
                UnityUtil.SetAlpha(dotAnimItemsList[i].selfImg, 0);
            }
        }
    }

    public void DoLeftMove()
    {
        // Until Init runs at the end of the open fade there are no slots yet, and Init lays every
        // dot out afresh.
        if (posDict == null)
        {
            return;
        }
        foreach(DotAnimItem dotAnimItem in dotAnimItemsList)
        {
            dotAnimItem.CurPosIndex--;
            if(dotAnimItem.CurPosIndex < 0)
            {
                dotAnimItem.CurPosIndex = dotAnimItemsList.Count - 1;
            }

            int alpha = 1;
            if (dotAnimItem.CurPosIndex <= frontBeginFadeIndex 
                || dotAnimItem.CurPosIndex >= endBeginFadeIndex)
            {
                alpha = 0;
            }

            // A dot landing in slot 0 or the last slot jumps there instead of tweening across the
            // whole row. Both slots, and the slots a dot reaches them from, fall in the hidden
            // range, so the jump happens out of sight.
            if (dotAnimItem.CurPosIndex == dotAnimItemsList.Count - 1 || dotAnimItem.CurPosIndex == 0)
            {
                dotAnimItem.selfRect.position = posDict[dotAnimItem.CurPosIndex];
            }
            else
            {
                dotAnimItem.DoMoveAnim(posDict[dotAnimItem.CurPosIndex], alpha);
            }
        }
    }

    public void DoRightMove()
    {
        if (posDict == null)
        {
            return;
        }
        foreach (DotAnimItem dotAnimItem in dotAnimItemsList)
        {
            // Mirror of DoLeftMove: slots advance, and the last slot wraps to 0.
            dotAnimItem.CurPosIndex++;
            if (dotAnimItem.CurPosIndex > dotAnimItemsList.Count - 1)
            {
                dotAnimItem.CurPosIndex = 0;
            }

            int alpha = 1;
            if (dotAnimItem.CurPosIndex <= frontBeginFadeIndex
                || dotAnimItem.CurPosIndex >= endBeginFadeIndex)
            {
                alpha = 0;
            }

            if (dotAnimItem.CurPosIndex == dotAnimItemsList.Count - 1 || dotAnimItem.CurPosIndex == 0)
            {
                dotAnimItem.selfRect.position = posDict[dotAnimItem.CurPosIndex];
            }
            else
            {
                dotAnimItem.DoMoveAnim(posDict[dotAnimItem.CurPosIndex], alpha);
            }
        }
    }
}
