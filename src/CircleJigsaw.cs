/*
 * Reports a win once every item shares the first item's world z rotation: the minigame closes and
 * StageBase's Win follows 0.4 s later.
 */
using DG.Tweening;
using Escape.Core;
using UnityEngine;

public class CircleJigsaw : MonoBehaviour {
    [SerializeField]
    protected CircleJigsawItem[] items;
    [SerializeField]
    protected MiniGame minigame;

    public virtual void CheckSuccess() {
        float firstAngle = items[0].rectTransform.rotation.eulerAngles.z;
        foreach (CircleJigsawItem item in items) {
            if (!Mathf.Approximately(firstAngle, item.rectTransform.rotation.eulerAngles.z)) {
                return;
            }
        }
        minigame.Close();
        Timer.Schedule(0.4f, () => {
            StageBase.Instance.Win();
        }, this);
    }
}
