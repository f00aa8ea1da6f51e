/*
 * One indicator dot: it holds its slot index and plays a combined move-and-fade tween, replacing
 * any tween still running.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class DotAnimItem : MonoBehaviour
{
    #region ParentObject
    #endregion

    #region 组件
    #endregion

    #region 私有变量
    #endregion

    #region 公有变量
    public int ID;
    public int CurPosIndex;
    public float AnimTotalTime;
    public Sequence AnimSeq;
    #endregion

    #region 成员属性
    public Image selfImg { get; private set; }
    public RectTransform selfRect { get; private set; }

    #endregion

    #region 编辑器调整信息
    #endregion

    /// <summary>
    /// Must run before DoMoveAnim, which uses the cached RectTransform and Image.
    /// </summary>
    public void Init(int id, int curPosIndex, float animTotalTime)
    {
        ID = id;
        CurPosIndex = curPosIndex;
        AnimTotalTime = animTotalTime;
        selfRect = transform.GetComponent<RectTransform>();
        selfImg = transform.GetComponent<Image>();
    }

    public void KillTween()
    {
        AnimSeq?.Kill();
        // A fresh empty sequence is left ready, so DoMoveAnim can append to it without a null
        // check.
        AnimSeq = DOTween.Sequence();
    }

    public void DoMoveAnim(Vector3 targetPos, float alpha = 1f)
    {
        KillTween();
        AnimSeq.Append(selfRect.transform.DOMove(targetPos, AnimTotalTime));
        // Join runs the fade alongside the move, so both finish after AnimTotalTime.
        AnimSeq.Join(selfImg.DOFade(alpha, AnimTotalTime));
    }
}
