/*
 * Wires the stage's ice box and firewood buttons after the base Awake. The ice box swaps its
 * closed image for the open one, and the firewood hands over the fire source element.
 */
using DG;
using DG.Tweening;
using Escape.Core;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 102关卡
/// </summary>
public class StageBase_102 : StageBase
{
    [SerializeField]
    private Button iceBoxButton = null;
    [SerializeField]
    private Image openImage = null;
    [SerializeField]
    private Image closeImage = null;

    [SerializeField]
    private Button firewoodButton = null;
    [SerializeField]
    private Element fireSource = null;

    protected override void Awake()
    {
        base.Awake();
        iceBoxButton.onClick.AddListener(OnIceBoxClick);
        firewoodButton.onClick.AddListener(OnCollectFireSourceClick);
    }

    private void OnDestroy()
    {
        iceBoxButton.onClick.RemoveAllListeners();
        firewoodButton.onClick.RemoveAllListeners();
    }

    private void OnIceBoxClick()
    {
        openImage.gameObject.SetActive(true);
        closeImage.gameObject.SetActive(false);
        // Disabling the Button component stops further clicks while the listener stays registered.
        iceBoxButton.enabled = false;
    }

    private void OnCollectFireSourceClick()
    {
        fireSource.gameObject.SetActive(true);
        fireSource.OnPointerClick(null);
        // Removing the listeners after the first click means the fire source is handed over only
        // once.
        firewoodButton.onClick.RemoveAllListeners();
    }
}
