/*
 * Two one-shot buttons: the bar slides down 750 units and the window slides right 135 units, each
 * over 0.5 s.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class Window_091 : MonoBehaviour
{
    [SerializeField] private Button barButton;
    [SerializeField] private Button windowButton;

    [SerializeField] private Image bar;
    [SerializeField] private Image window;

    private bool isBarShow;

    private void Start()
    {
        barButton.onClick.AddListener(OnBarClick);
        windowButton.onClick.AddListener(OnWindowClick);
    }

    private void OnDestroy()
    {
        barButton.onClick.RemoveAllListeners();
        windowButton.onClick.RemoveAllListeners();
    }

    private void OnBarClick()
    {
        isBarShow = true;
        // The move is relative to the current position, and removing the listener after the first
        // click keeps repeated clicks from pushing the bar further.
        bar.transform.DOLocalMoveY(bar.transform.localPosition.y - 750, 0.5f);
        barButton.onClick.RemoveAllListeners();
    }

    private void OnWindowClick()
    {
        // The window button removes its own listener in the same way, so the window moves once.
        window.transform.DOLocalMoveX(window.transform.localPosition.x + 135, 0.5f);
        windowButton.onClick.RemoveAllListeners();
    }
}
