/*
 * Once both clock hands are within tolerance after a drag, closes the mini game and, 0.4 seconds
 * later, opens the bird door.
 */
using UnityEngine;

public class Clock_045 : MonoBehaviour
{
   [SerializeField] private ClockHand_045 hourHand;
   [SerializeField] private ClockHand_045 minuteHand;
   [SerializeField] private MiniGame miniGame;
   [SerializeField] private ShowBird_045 showBird;

   public void CheckSuccess()
   {
      if(hourHand.RotateCorrect() && minuteHand.RotateCorrect())
         OnSuccess();
   }

   private void OnSuccess()
   {
      miniGame.Close();
      Timer.Schedule(0.4f, () =>
      {
            showBird.ShowBirdAnim();
      },this);
   }
}
