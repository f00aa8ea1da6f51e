/*
 * Drives a desk lamp. When the base effect calls Callback, the lamp plays its particles, fades in
 * the glow and message and fades out a mask over 0.7 seconds, then pulses the glow without end.
 * TriggerElectricLamp hides the glow and message when given true and shows them when given false.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class Level100_Light : ElectronicEffect
{
   [SerializeField] private Image light = null;
   [SerializeField] private ParticleSystem _particleSystem = null;
   [SerializeField] private Image mask2 = null;
   [SerializeField] private Image message = null;

   // 是否亮了
   private bool isOpen = false;
   // 台灯灯的动画
   private Sequence lightSequence;

   // 可以开灯的时候调用
   public override void Callback()
   {
      LightOn();
   }

   // 台灯根据开关状态开关
   public void TriggerElectricLamp(bool open)
   {
      if (open)
      {
         light.enabled = false;
         message.enabled = false;
      }
      else
      {
         light.enabled = true;
         message.enabled = true;
      }
   }

   // 台灯第一次开灯
   void LightOn()
   {
      isOpen = true;
      _particleSystem.Play();
      lightSequence = ResetSequence(lightSequence);
      lightSequence.Append(light.DOFade(0.8f, 0.7f));
      lightSequence.Join(mask2.DOFade(0, 0.7f));
      lightSequence.Join(message.DOFade(1, 0.7f));
      lightSequence.OnComplete(DoLight);
   }

   // 台灯灯一直闪烁动画
   void DoLight()
   {
      lightSequence = ResetSequence(lightSequence);
      lightSequence.Append(light.DOFade(1, 0.3f));
      lightSequence.Append(light.DOFade(0.8f, 0.3f));
      lightSequence.Append(light.DOFade(1, 0.3f));
      // -1 repeats without end; each loop fades 1, 0.8, 1 and lasts 0.9 seconds.
      lightSequence.SetLoops(-1);
   }

   Sequence ResetSequence(Sequence sequence)
   {
      if (null != sequence)
      {
         // Kill(false) stops the old sequence without completing it, so its OnComplete does not
         // fire when it is replaced.
         sequence.Kill(false);
      }
      sequence = DG.Tweening.DOTween.Sequence();
      return sequence;
   }
}
