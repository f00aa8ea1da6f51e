/*
 * Holds one marimba key: Init stores its id and click callback and hides both effect images. Each
 * click passes the key to the callback, and playClickEffect plays the matching note while both
 * images pulse together.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class MiniGame80_1_Key : MonoBehaviour
{
    [SerializeField]
    Image animEffectLeft;
    [SerializeField]
    Image animEffectRight;
    [SerializeField]
    Button triggerBtn;

    public int ID;

    public System.Action<MiniGame80_1_Key> BtnCallBack;

    Sequence effectAnimSeq;

    public void Init(int id,System.Action<MiniGame80_1_Key> btnCallBack)
    {
        ID = id;
        BtnCallBack = btnCallBack;
        animEffectLeft.SetAlpha(0);
        animEffectRight.SetAlpha(0);
        // Each Init call adds another listener, so calling it twice makes one click report twice.
        triggerBtn.onClick.AddListener(() => 
        {
            BtnCallBack(this);
        });
    }

    public void playClickEffect()
    {
        // The sound name is one-based: ID 0 plays "marimba_1".
        SoundHelper.PlaySound("marimba_" + (ID + 1));
        // A new click kills the running pulse and restarts it from the images' current alpha.
        effectAnimSeq?.Kill();
        effectAnimSeq = DOTween.Sequence();
        // Both images fade in over 0.35 s together, then fade out together over 0.35 s.
        effectAnimSeq.Append(animEffectLeft.DOFade(1f, 0.35f).SetEase(Ease.InSine));
        effectAnimSeq.Join(animEffectRight.DOFade(1f, 0.35f).SetEase(Ease.InSine));
        effectAnimSeq.Append(animEffectLeft.DOFade(0, 0.35f).SetEase(Ease.OutSine));
        effectAnimSeq.Join(animEffectRight.DOFade(0, 0.35f).SetEase(Ease.OutSine));
    }

    private void OnDestroy()
    {
        triggerBtn.onClick.RemoveAllListeners();
    }
}
