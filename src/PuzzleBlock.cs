/*
 * A tile of the sliding puzzle. Init sets its picture and owning Jigsaw and can make it fully
 * transparent. A pointer press forwards its slot to Jigsaw unless its move tween is running, and
 * MoveAnim tweens it to a world position over 0.5 s.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using DG.Tweening;

public class PuzzleBlock : MonoBehaviour,IPointerDownHandler
{
    public Vector2 arrayPos;
    public Vector3 currentPos;
    public Vector2 id;
    public RectTransform myTransform;

    [SerializeField]
    Jigsaw jiasaw;

    [SerializeField]
    Image myImage;

    /// <summary>
    /// Cleared by MoveAnim and set again by that tween's final callback.
    /// </summary>
    bool isAnimStop = true;

    public void Init(Sprite mySprite, Jigsaw jiasaw,bool isAlpha = false)
    {
        myImage.sprite = mySprite;
        this.jiasaw = jiasaw;

        if (isAlpha)
        {
            myImage.DOFade(0, 0);
        }
    }
    
    //响应点击
    public void OnPointerDown(PointerEventData pointerEventData)
    {
        if(isAnimStop)
            jiasaw.OnPuzzleBlockClicked(arrayPos);
    }

    public void MoveAnim(Vector3 endPos)
    {
        currentPos = endPos;
        isAnimStop = false;
        Sequence seq = DOTween.Sequence();

        seq.Append(transform.DOMove(currentPos, 0.5f));
        seq.AppendCallback(() =>
        {
            isAnimStop = true;
        });
    }
}
