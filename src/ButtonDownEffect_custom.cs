/*
 * On Awake, records the object's scale and points the inherited button reference at triggerBtn.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class ButtonDownEffect_custom : ButtonDownEffect
{
    [SerializeField]
    private Button triggerBtn;


    private void Awake()
    {
        originalScale = transform.localScale;
        selfButton = triggerBtn;
    }
}
