/*
 * A bubble button that passes clicks to callback with itself and stores where it started and where
 * it was collected.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 場景31: 吸取泡泡的泡泡項目
/// </summary>
public class MiniGame31_GetBubbleItem : MonoBehaviour
{
    public RectTransform selfRectTransform;
    public Button selfButton;
    public Vector3 OrigPos;
    public Vector3 targetCollectPos; // 登記已集合的座標
    public Action<MiniGame31_GetBubbleItem> callback;

    public void Init()
    {
        selfButton.onClick.AddListener(() =>
        {
            // callback is read at click time, so it may be set after Init but must be set before a
            // click.
            callback.Invoke(this);
        });
    }
}
