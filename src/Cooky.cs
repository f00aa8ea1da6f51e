/*
 * Slides the cookie 200 units right and its bag 200 units left in local X over 0.35 s when the
 * button is clicked.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class Cooky : MonoBehaviour
{
    [SerializeField] private Button myButton;
    [SerializeField] private Image cooky;
    [SerializeField] private Image cookyBag;

    void Start()
    {
        myButton.onClick.AddListener(OnMyButtonClick);
    }

    void OnDestroy()
    {
        myButton.onClick.RemoveAllListeners();
    }

    void OnMyButtonClick()
    {
        cooky.transform.DOLocalMoveX(cooky.transform.localPosition.x + 200, 0.35f);
        cookyBag.transform.DOLocalMoveX(cookyBag.transform.localPosition.x - 200, 0.35f);
        // Dropping the listener makes the slide play once; another click would push both images
        // further apart.
        myButton.onClick.RemoveAllListeners();
    }
}
