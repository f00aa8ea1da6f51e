/*
 * Shows the magnet, then turns each compass hand over half a second until it points at the magnet.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class ElementAction_097 : ElementAction
{
    [SerializeField] private Image[] compassHands = null;
    [SerializeField] private Image magnet = null;

    public override void PlayElementAction()
    {
        magnet.gameObject.SetActive(true);
        for (int i = 0; i < compassHands.Length; i++)
        {
            // 转向磁铁
            Vector3 compassHand2magnet = magnet.transform.localPosition - compassHands[i].transform.localPosition;
            // 求出要转向的角度
            float angle = Vector2.Angle(new Vector2(0, 1).normalized, compassHand2magnet.normalized);
            // 方向不一定左右，x方向可能为负，所以校正一下
            angle = compassHand2magnet.x > 0 ? -angle : angle;
            // 开始旋转
            compassHands[i].transform.DOLocalRotate(new Vector3(0, 0, angle), 0.5f);
        }

    }
}
