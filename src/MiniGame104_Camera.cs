/*
 * Camera mini game. Each take-photo press plays a flash: fade in over 0.25s, then fade out over
 * 0.4s. Once the FluorescenceTrigger callback marks the lens as installed, the next photo also
 * hides the button, drops its listeners, shows picButtonMask and slides the picture button to y
 * -25.2. picBtn is enabled only when that whole sequence completes.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class MiniGame104_Camera : MonoBehaviour
{
    [SerializeField] private Image cameraLight;
    [SerializeField] private Button takePhotoBtn;
    [SerializeField] private Button picBtn;
    [SerializeField] private GameObject picButtonMask;
    [SerializeField] private RectTransform picButtonRect;
    [SerializeField] private FluorescenceTrigger trigger;
    private bool installLens;
    private Sequence cameraLightSeq;

    private void Awake()
    {
        trigger.callBack = OnTrigger;
        // The picture button stays unclickable, and its mask hidden, until the lens photo has run.
        picBtn.enabled = false;
        picButtonMask.gameObject.SetActive(false);
        takePhotoBtn.onClick.AddListener(OnTakePhotoClick);
    }

    private void OnTrigger()
    {
        installLens = true;
        takePhotoBtn.gameObject.SetActive(true);
    }

    private void OnDestroy()
    {
        takePhotoBtn.onClick.RemoveAllListeners();
    }

    private void OnTakePhotoClick()
    {
        // Presses during a running flash are ignored. A finished sequence is killed before a new
        // one is built.
        if (cameraLightSeq != null && cameraLightSeq.IsPlaying()) return;
        cameraLightSeq?.Kill();
        cameraLightSeq = DOTween.Sequence();
        cameraLightSeq.Append(cameraLight.DOFade(1, 0.25f).SetEase(Ease.OutSine));
        cameraLightSeq.Append(cameraLight.DOFade(0, 0.4f).SetEase(Ease.InSine));
        if (installLens)
        {
            takePhotoBtn.gameObject.SetActive(false);
            // Removing the listeners makes the lens photo a one-time event.
            takePhotoBtn.onClick.RemoveAllListeners();
            cameraLightSeq.AppendInterval(0.25f);
            cameraLightSeq.AppendCallback(()=> 
            {
                picButtonMask.SetActive(true);
            });
            cameraLightSeq.Append(picButtonRect.DOLocalMoveY(-25.2f, 0.8f));
            cameraLightSeq.OnComplete(()=>
            {
                picBtn.enabled = true;
            });
        }
    }
}
