/*
 * Every slider change sets all images to a z rotation of the value times 90 degrees, e.g. 0.5
 * gives 45.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class RotateAnim_091 : MonoBehaviour
{
    [SerializeField] private Slider slider;
    [SerializeField] private Image[] rotates;

    private void Awake()
    {
        slider.onValueChanged.AddListener((float arg0) => { OnRotateAnim(); });
    }

    private void OnDestroy()
    {
        slider.onValueChanged.RemoveAllListeners();
    }

    private void OnRotateAnim()
    {
        foreach (Image r in rotates)
            r.transform.localRotation = Quaternion.Euler(new Vector3(0,0,slider.value*90));
        // Above 0.9 the first image's parent is hidden, and images under other parents stay
        // visible.
        if(slider.value>0.9f)
        {
            rotates[0].transform.parent.gameObject.SetActive(false);
        }
    }
}
