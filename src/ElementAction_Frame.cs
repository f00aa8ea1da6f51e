/*
 * When the action plays, the frame shows its hidden item and turns off interaction and collision
 * on the closing element. It also enables the shown element, its collider and the smoke effect,
 * each only when assigned.
 */
using Escape.Core;
using UnityEngine;

/// <summary>
/// 开启相框
/// </summary>
public class ElementAction_Frame : ElementAction
{
    [SerializeField]
    private GameObject showItem;
    [SerializeField]
    private Element closeElement;
    [SerializeField]
    private BoxCollider2D elementCollider;
    [SerializeField]
    private Element showElement;
    [SerializeField]
    private BoxCollider2D showCollider;
    [SerializeField]
    private ParticleSystem smoke;

    public override void PlayElementAction()
    {
        showItem.SetActive(true); //显示物品
        closeElement.enabled = false;//禁用关闭元素的交互
        elementCollider.enabled = false; //禁用元素的碰撞体
        // Only showItem, closeElement and elementCollider are required here; the other three
        // references are null-checked.
        if (null != showElement)
        {
            showElement.enabled = true;//开启要显示元素的交互
        }
        if (null != showCollider)
        {
            showCollider.enabled = true;//开启要显示元素的碰撞体
        }
        if (null != smoke)
        {
            smoke.Play();
        }
    }

}
