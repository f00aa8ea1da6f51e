/*
 * Implements a dial lock. Each rotate click steps a clock hand one slot, and each OK click appends
 * the current slot number to the entered code. The entry is checked after every OK: a matching
 * prefix flashes the light for that slot, and a mismatch clears the entry. A full match closes the
 * mini game and calls StageBase.Instance.Win().
 */
using DG.Tweening;
using Escape.Core;
using UnityEngine;
using UnityEngine.UI;


public class ClockPasswordInput_073 : MonoBehaviour
{
    [SerializeField] private Button rotateButton;
    [SerializeField] private Button okButton;
    [SerializeField] private Image clockHand;
    [SerializeField] private Image[] lights;
    [SerializeField] private MiniGame miniGame;
    [SerializeField] private string answer;
    [SerializeField] private int maxIndex;

    private string currentAnswer;
    private int currentIndex;
    private float stepAngle;

    void Start()
    {
        // Negative so the hand turns clockwise; with maxIndex 12 each step is -30 degrees, so slot
        // 3 sits at -90.
        stepAngle = -360f / maxIndex;
        rotateButton.onClick.AddListener(OnRotateClick);
        okButton.onClick.AddListener(OnOkClick);
    }

    void OnDestroy()
    {
        rotateButton.onClick.RemoveAllListeners();
        okButton.onClick.RemoveAllListeners();
    }

    void OnRotateClick()
    {
        currentIndex++;
        // Slots run from 0 to maxIndex-1; with maxIndex 12, the click after slot 11 returns the
        // hand to 0.
        currentIndex = currentIndex == maxIndex ? 0 : currentIndex;
        clockHand.transform.DORotate(new Vector3(0, 0, currentIndex * stepAngle), 0.3f);
    }

    void OnOkClick()
    {
        currentAnswer += currentIndex.ToString();

        // Each entry is checked against the answer as soon as it is entered, every digit of it (10 and
        // 11 add two); one wrong digit clears all input.
        if (!answer.StartsWith(currentAnswer))
        {
            currentAnswer = string.Empty;
        }
        else
        {
            // Copied so the delayed fade-out dims the light that was lit even if the hand moves
            // during the flash; lights needs one entry per slot.
            int index = currentIndex;
            lights[currentIndex].DOFade(1, 0.15f).SetLoops(4, LoopType.Restart).OnComplete(() =>
            {
                lights[index].DOFade(0, 0.15f);
            });
        }
        
        
        if (currentAnswer == answer)
        {
            miniGame.Close();
            StageBase.Instance.Win();
        }
    } 
}
