/*
 * Opens the package: clicking openButton fades the paper out over 0.3 seconds and then deactivates
 * it. Playing the element action activates every entry of showItems when the array is assigned.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using DG;
using Escape.Core;

/// <summary>
/// 打开包裹
/// </summary> 
public class ElementAction_101 : ElementAction
{
    [SerializeField]
    private Button openButton = null;
    [SerializeField]
    private Image paper = null;
    [SerializeField]
    private GameObject[] showItems = null;

    public override void PlayElementAction()
    {
        if (showItems != null)
        {
            foreach (var item in showItems)
            {
                item.gameObject.SetActive(true);
            }
        }
    }

    private void Awake()
    {
        openButton.onClick.AddListener(OnOpenClick);
    }

    private void OnDestroy()
    {
        openButton.onClick.RemoveAllListeners();
    }

    private void OnOpenClick()
    {
        // Deactivation waits for the fade to finish, so the paper stays visible while it fades.
        paper.DOFade(0f, 0.3f).OnComplete(() => 
        {
            paper.gameObject.SetActive(false);
        });
    }
}
