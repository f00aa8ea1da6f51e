/*
 * A clickable grid point at row and column that reports itself through action and checks whether
 * the bubble on it matches its colour.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 場景31: 轉球點
/// </summary>
public class MiniGame31_BubbleRotatePoint : MonoBehaviour
{
    public MiniGame31_BubbleRotateItem bubbleRotateItem;
    public int row;
    public int column;
    public Button button;
    public System.Action<MiniGame31_BubbleRotatePoint> action;
    public bool isBlackPoint; // 此點顏色, true : 黑色, false : 白色

    public Vector3 Pos => transform.position;

    private void Start()
    {
        button.onClick.AddListener(() =>
        {
            // action must be assigned before the first click, since invoking a null delegate this
            // way throws.
            action.Invoke(this);
        });
    }

    private void OnDestroy()
    {
        button.onClick.RemoveAllListeners();
    }

    /// <summary>
    /// True when the point and its bubble share a colour, black with black or white with white.
    /// </summary>
    public bool IsBubbleInRightSide()
    {
        return isBlackPoint == bubbleRotateItem.isBlackBubble;
    }
}
