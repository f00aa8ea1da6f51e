/*
 * Swaps the closed door for the open one and fades the bird in over 0.15 seconds.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class ShowBird_045 : MonoBehaviour
{
    [SerializeField] private Image door;
    [SerializeField] private CanvasGroup bird;
    [SerializeField] private Image openDoor;
    public void ShowBirdAnim()
    {
        door.gameObject.SetActive(false);
        openDoor.gameObject.SetActive(true);
        bird.DOFade(1, 0.15f);
    }
}
