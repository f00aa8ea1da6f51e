/*
 * A dial button that turns one step of 360/maxAnswer degrees clockwise on each click. It starts at
 * a random step and reports to RotateParent_071 after every turn finishes. Its step is correct
 * when it equals answer.
 */
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;

public class RotateButton_071 : MonoBehaviour
{
    [SerializeField] private RotateParent_071 parent;
    [SerializeField] private Button myButton;
    [SerializeField] private int answer;
    [SerializeField] private int maxAnswer;
    private int currentAnswer;
    private float stepAngle;

    public void Init()
    {
        // A negative step turns the dial clockwise. With maxAnswer 8, each step is -45 degrees.
        stepAngle = -360f / maxAnswer;
        // The integer Range excludes its upper bound, so the start is between 1 and maxAnswer - 2.
        // With maxAnswer 8, the dial never starts at step 0 or step 7.
        currentAnswer = UnityEngine.Random.Range(1, maxAnswer - 1);
        myButton.transform.rotation = Quaternion.Euler(new Vector3(0, 0, currentAnswer * stepAngle));
        myButton.onClick.AddListener(OnMyButtonClick);
    }

    public void Dispose()
    {
        myButton.onClick.RemoveAllListeners();
    }

    void OnMyButtonClick()
    {
        currentAnswer++;
        // The step wraps from maxAnswer - 1 back to 0. The parent checks only after the 0.3 s turn
        // completes.
        currentAnswer = currentAnswer == maxAnswer ? 0 : currentAnswer;
        myButton.transform.DORotate(new Vector3(0, 0, currentAnswer * stepAngle), 0.3f).OnComplete(() =>
        {
            parent.CheckSuccess();
        });
    }

    public bool CheckAnswer()
    {
        if (currentAnswer == answer)
        {
            return true;
        }
        else
        {
            return false;
        }
    }
}
