/*
 * Loops a hazard forever. The light and collider stay off for waitTime, then on for duration.
 * Example: waitTime 2 and duration 1 give a 3 s cycle that is active for the last 1 s.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
public class Enemy_027 : MonoBehaviour
{
    [SerializeField] private BoxCollider2D myCollider;
    [SerializeField] private Image light;
    [SerializeField] private float waitTime;
    [SerializeField] private float duration;

    private Sequence tweener;

    private void Start()
    {
        tweener = DOTween.Sequence();
        tweener.AppendCallback(() =>
        {
            light.gameObject.SetActive(false);
            myCollider.enabled = false;
        });
        tweener.AppendInterval(waitTime);
        tweener.AppendCallback(() =>
        {
            light.gameObject.SetActive(true);
            myCollider.enabled = true;
        });
        tweener.AppendInterval(duration);
        tweener.SetLoops(-1);
    }

    private void OnDestroy()
    {
        // Killing the infinite loop stops its callbacks from touching destroyed objects.
        tweener.Kill();
    }
}
