/*
 * A click on the line button shows its repaired image, grows the light mask to 220 by 220, fades
 * the light in over 0.5 s and reports one completed task to the shared win checker.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class Level95Line : MonoBehaviour
{
    [SerializeField] private Button line;
    [SerializeField] private Image fixLine;
    [SerializeField] private Level95GameCheck _check;
    [SerializeField] private Image lightMask;
    [SerializeField] private Image light;

    private void Start()
    {
        line.onClick.AddListener(OnClickLine);
    }

    private void OnDestroy()
    {
        line.onClick.RemoveAllListeners();
    }

    private void OnClickLine()
    {
        // A line is repaired once, so it counts as one task.
        line.onClick.RemoveListener(OnClickLine);
        fixLine.gameObject.SetActive(true);
        lightMask.rectTransform.DOSizeDelta(new Vector2(220, 220), 0.5f);
        light.DOFade(1, 0.5f);
        _check.ReachNewMission();
    }
}
