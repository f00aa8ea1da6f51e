/*
 * Clicking the grass swaps it to the closed sprite and hides the key, which cannot be clicked; one
 * second later the key reappears and the grass opens again. A click during the wait kills the
 * pending sequence and restarts the one-second wait.
 */
using DG.Tweening;
using Escape.Core;
using UnityEngine;
using UnityEngine.UI;

public class Stage_036 : StageBase
{
    [SerializeField]
    private Button grass;
    [SerializeField]
    private Image grassImage;
    [SerializeField]
    private Sprite grassOpen;
    [SerializeField]
    private Sprite grassClose;
    [SerializeField]
    private Image key;
    [SerializeField]
    private GameObject keyParent;

    private Sequence tweener;

    protected override void Awake()
    {
        base.Awake();
        grass.onClick.AddListener(OnGrassClick);
    }

    private void OnDestroy()
    {
        grass.onClick.RemoveAllListeners();
    }

    private void OnGrassClick()
    {
        tweener?.Kill();
        tweener = DOTween.Sequence();

        grassImage.sprite = grassClose;
        key.raycastTarget = false;
        keyParent.SetActive(false);

        tweener.AppendInterval(1);
        tweener.AppendCallback(() =>
        {
            key.raycastTarget = true;
            keyParent.SetActive(true);
            grassImage.sprite = grassOpen;
        });
    }
}
