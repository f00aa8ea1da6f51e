/*
 * A toggleable key that only reports clicks. Its button invokes the callback given to Init with
 * the key itself, and the receiver decides whether to call OnTriggerBtn. OnTriggerBtn flips
 * CurState between 0 (full size, white) and 1 (90% size, gray).
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class MiniGame84_2_Key : MonoBehaviour
{
    [SerializeField] private RectTransform selfRect;
    [SerializeField] private Image selfImg;
    [SerializeField] private Button triggerBtn;

    public int ID;
    public int CurState;
    public Action<MiniGame84_2_Key> clickCallBack;

    public void Init(int id, Action<MiniGame84_2_Key> clickAction)
    {
        ID = id;
        clickCallBack = clickAction;
        // Each Init call adds another listener, so two calls would fire the callback twice per
        // click.
        this.triggerBtn.onClick.AddListener(() =>
        {
            this.clickCallBack.Invoke(this);
        });
    }

    public void OnTriggerBtn()
    { 
        this.CurState = this.CurState == 0 ? 1 : 0;

        var isNormal = this.CurState == 0;
        this.selfRect.localScale = isNormal ? Vector3.one : Vector3.one * 0.9f;
        //设置颜色, 
        var color = new Color();
        ColorUtility.TryParseHtmlString(isNormal ? "#FFFFFF" : "#B5B5B5", out color);
        this.selfImg.color = color;
    }

    private void OnDestroy()
    {
        this.triggerBtn.onClick.RemoveAllListeners();
    }
}
