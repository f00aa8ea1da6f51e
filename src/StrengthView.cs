/*
 * Shows the player's heart count and the countdown to the next recovered heart, read from
 * StrengthController on every frame. It also plays two tween sequences when a heart is spent: an
 * icon that flies to a point and bursts, and a banner that slides in and out. Each takes an
 * optional callback run when the sequence ends. The add button opens the heart shop.
 */
using System;
using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class StrengthView : MonoBehaviour
{
    [SerializeField]
    private Image waitTimebg;

    [SerializeField]
    private Text heartCountText;

    [SerializeField]
    private Text recoverWaitTimeMinute;

    [SerializeField]
    private Text colonText;

    [SerializeField]
    private Text recoverWaitTimeSecond;

    [SerializeField]
    private Image removeHeartBg;

    [SerializeField]
    private Button addButton;

    [SerializeField]
    private StrengthAnimItem strengthAnimItemPre;

    private void Awake()
    {
        addButton.onClick.AddListener(OnShopHeartClick);
    }

    private void OnDestroy()
    {
        // Drops every listener on the button, including the one added in Awake.
        addButton.onClick.RemoveAllListeners();
    }

    private void OnShopHeartClick()
    {
        ShopDialog.ShowDialog(ShopType.Heart);
    }

    public void DoRemoveHeartAnim(Vector3 targetPos, TweenCallback onComplete = null)
    {
        // Clones the template under the template icon's parent and starts it at the template
        // icon's position.
        var animItem = Instantiate(strengthAnimItemPre, strengthAnimItemPre.strengthIconRect.parent);
        animItem.strengthIconRect.position = strengthAnimItemPre.strengthIconRect.position;
        animItem.gameObject.SetActive(true);
        Sequence seq = DOTween.Sequence();
        // The scale pulse lasts 0.4s; with the later pause, move and final wait the whole sequence
        // runs about 1.55s before onComplete.
        seq.Append(animItem.strengthIconRect.DOScale(1.5f, 0.2f));
        seq.Append(animItem.strengthIconRect.DOScale(1.1f, 0.16f));
        seq.Append(animItem.strengthIconRect.DOScale(1.2f, 0.04f));
        seq.AppendInterval(0.15f);
        seq.AppendCallback(() =>
        {
            animItem.ParticleTrails.Play();
            SoundHelper.PlaySound("strength_used_shine");
        });
        seq.Append(animItem.transform.DOMove(targetPos, 0.5f).SetEase(Ease.InQuad));
        seq.AppendCallback(() =>
        {
            SoundHelper.PlaySound("strength_used_explode");
            animItem.ParticleTrails.Stop();
            animItem.particleExplode.Play();
            animItem.strengthIcon.DOFade(0, 0.2f);
        });
        seq.AppendInterval(0.5f);
        seq.OnComplete(() =>
        {
            onComplete?.Invoke();
        });
    }

    public void DoRemoveHeartAnim(TweenCallback onComplete)
    {
        // Clones the hidden banner under the same parent and shows it.
        Image image = Instantiate(removeHeartBg, removeHeartBg.transform.parent);
        image.gameObject.SetActive(true);
        // Drop distance below the centre. Example: on a 1920-pixel-tall screen the banner moves to
        // y = -1110.
        float moveDistance = Screen.height / 2f + 150;
        Sequence seq = DOTween.Sequence();
        seq.AppendInterval(0.5f);
        // After a 0.5s delay the banner moves to y 0 while fading in over 0.25s, holds for 1s,
        // then drops out; about 2.7s in all.
        seq.Append(image.transform.DOLocalMoveY(0, 0.6f).SetEase(Ease.OutBack));
        seq.Join(image.GetComponent<CanvasGroup>().DOFade(1, 0.25f));
        seq.AppendInterval(1f);
        seq.Append(image.transform.DOLocalMoveY(-moveDistance, 0.6f).SetEase(Ease.InBack));
        seq.OnComplete(() =>
        {
            onComplete?.Invoke();
        });
    }

    private void Update()
    {
        // With hearts at or above the maximum, the timer text is cleared and its background hidden
        // at once.
        if (MonoSingleton<StrengthController>.Instance.HeartCount >= MonoSingleton<StrengthController>.Instance.HeartMaxCount)//心已满
        {
            heartCountText.text = MonoSingleton<StrengthController>.Instance.HeartCount.ToString();
            recoverWaitTimeMinute.text = string.Empty;
                colonText.text = string.Empty;
            recoverWaitTimeSecond.text = string.Empty;

            waitTimebg.DOFade(0, 0);
            return;
        }

        // Time left is the recovery interval minus the time since recovery started.
        var timeSpan = MonoSingleton<StrengthController>.Instance.UnitTimeSpan - (DateTime.Now - MonoSingleton<StrengthController>.Instance.StartRecoverTime);
        // Removes the fractional seconds by trimming the string and parsing it again. Example:
        // 00:04:07.532 becomes 00:04:07, shown as "4" and "07".
        timeSpan = TimeSpan.Parse(Regex.Replace(timeSpan.ToString(), @"\.\d+$", String.Empty));
        // Only the Minutes component is shown, so any whole hours are not displayed.
        recoverWaitTimeMinute.text = timeSpan.Minutes.ToString();
            colonText.text = ":";
        recoverWaitTimeSecond.text = timeSpan.Seconds.ToString("00");
        heartCountText.text = MonoSingleton<StrengthController>.Instance.HeartCount.ToString();

        waitTimebg.DOFade(1, 0);
    }
}
