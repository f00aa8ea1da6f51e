/*
 * Clicking the bird frame reveals BirdMissionBtn, then runs the base element click handling.
 */
using Escape.Core;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// 鸟笼,用于打开小游戏界面
/// </summary>
public class L21_BirdFrame : Element
{
    [SerializeField] private Button BirdMissionBtn;

    public override void OnPointerClick(PointerEventData eventData)
    {
        BirdMissionBtn.gameObject.SetActive(true);
        base.OnPointerClick(eventData);
    }
}
