/*
 * A clickable puzzle piece. On pointer down it turns 90 degrees over 0.5 s and notifies whichever
 * owner it was initialised with, a RotateJigsaw or a RotateNormalJigsaw. endRotate holds the
 * target angle; Init sets it from the starting rotation and each click updates it. Clicks while a
 * turn is running are ignored.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using UnityEngine.EventSystems;

public class RotatePuzzleBlock : MonoBehaviour , IPointerDownHandler
{
    public RectTransform myTransform;
    [SerializeField] private RotateJigsaw jiasaw;
    [SerializeField] private RotateNormalJigsaw normalJigsaw;
    [SerializeField] private Image myImage;
    [SerializeField] private bool isSuccess;
    public bool isFree;
    public Vector3 endRotate;

    public void Init(Sprite mySprite, RotateJigsaw jiasaw)
    {
        endRotate = myTransform.rotation.eulerAngles;
        myImage.sprite = mySprite;
        this.jiasaw = jiasaw;
    }

    public void Init(Sprite mySprite, RotateNormalJigsaw jiasaw)
    {
        endRotate = myTransform.rotation.eulerAngles;
        myImage.sprite = mySprite;
        this.normalJigsaw = jiasaw;
    }

    public void OnPointerDown(PointerEventData pointerEventData)
    {
        if (isAnimStop)
        {
            SoundHelper.PlaySound("item_click_hard");
            RotateAnim();
            // The RotateJigsaw owner is checked first, so a block set up with both owners only
            // notifies that one.
            if (null != jiasaw)
            {
                jiasaw.OnPuzzleBlockClicked();
                return;
            }
            if (null != normalJigsaw)
            {
                normalJigsaw.OnPuzzleBlockClicked();
                return;
            }
        }
    }
    private bool isAnimStop = true;
    private void RotateAnim()
    {
        // The target is the current angle plus 90. For example, 270 becomes 360, which is stored
        // as 0 so an upright piece reads as z 0 in the owner's check.
        endRotate = myTransform.rotation.eulerAngles + new Vector3(0, 0, 90);
        if (endRotate == new Vector3(0, 0, 360))
        {
            endRotate = Vector3.zero;
        }
        isAnimStop = false;
        Sequence rotateAnim = DOTween.Sequence();
        rotateAnim.Append(transform.DORotate(endRotate, 0.5f));
        rotateAnim.AppendCallback(() => { isAnimStop = true; });
    }

    public bool GetSuccess()
    {
        return isSuccess;
    }
    public void SetSuccess(bool success)
    {
        isSuccess = success;
    }
}
