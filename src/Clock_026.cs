/*
 * The clock puzzle. After any hand drag ends it checks both hands. When both are within tolerance
 * it closes the view and reports the stage win after a short delay.
 */
using DG.Tweening;
using UnityEngine;

public class Clock_026 : MonoBehaviour
{
    [SerializeField] private ClockHand hourHand;
    [SerializeField] private ClockHand minuteHand;
    [SerializeField] private ClickScaleAnim clickedScaleAnim;
    [SerializeField] private Stage026 stage;

    public void CheckSuccess()
    {
        if (hourHand.RotateCorrect() && minuteHand.RotateCorrect())
        {
            OnSuccess();
        }
    }

    private void OnSuccess()
    {
        clickedScaleAnim.OnCloseClicked();
        // The 0.4 s delay lets the close animation play before the win. This component is passed
        // to Timer.Schedule along with the callback.
        Timer.Schedule(0.4f, () =>
        {
            stage.Win();
        }, this);
    }
}
