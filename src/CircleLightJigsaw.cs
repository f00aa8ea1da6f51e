/*
 * Extends the ring check with a light whose angle follows the RotateNormalJigsaw's rotate counter
 * in 40° steps and which shows only while that puzzle reports success.
 */
using DG.Tweening;
using Escape.Core;
using UnityEngine;
using UnityEngine.UI;

public class CircleLightJigsaw : CircleJigsaw {
    [SerializeField]
    private Image showLight;
    [SerializeField]
    private Image light;
    [SerializeField]
    private RotateNormalJigsaw normalJigsaw;

    [SerializeField]
    private int rotate;

    public void ShowLight() {
        if (normalJigsaw.GetIsSuccess()) {
            showLight.gameObject.SetActive(true);
        } else {
            showLight.gameObject.SetActive(false);
        }
        showLight.rectTransform.localRotation =
            Quaternion.Euler(new Vector3(0, 0, normalJigsaw.GetRotateCount() * 40));
        light.rectTransform.localRotation = showLight.rectTransform.localRotation;
        CheckSuccess();
    }

    public override void CheckSuccess() {
        // Solved only when the light and every item have a world z rotation approximately equal to
        // the rotate field. The light then fades in over 0.3 s before the minigame closes, and Win
        // runs after 0.7 s.
        if (!Mathf.Approximately(rotate, showLight.rectTransform.rotation.eulerAngles.z))
            return;

        foreach (CircleJigsawItem item in items) {
            if (!Mathf.Approximately(rotate, item.rectTransform.rotation.eulerAngles.z)) {
                return;
            }
        }

        PlaySuccessAnim();

        Timer.Schedule(0.7f, () => {
            StageBase.Instance.Win();
        }, this);
    }

    private void PlaySuccessAnim() {
        light.DOFade(1, 0.3f).OnComplete(() => {
            minigame.Close();
        });
    }
}
