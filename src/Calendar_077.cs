/*
 * Runs a date-setting puzzle: four buttons each step their own counter and update a label, and
 * after every step the four counters are checked against `answer`. A match shows `newCalendar`,
 * and the next button then closes the mini game and wins the stage after a short delay. Listeners
 * are added in Start and removed in OnDestroy.
 */
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;

public class Calendar_077 : MonoBehaviour
{
    /// <summary>
    /// The four button/label pairs map one to one onto the four index fields below. The label text
    /// before the first click comes from the scene, not from this code.
    /// </summary>
    [SerializeField]
    Button weekButton;
    [SerializeField]
    Button monthButton;
    [SerializeField]
    Button dayButton_1;
    [SerializeField]
    Button dayButton_2;

    [SerializeField]
    Text weekText;
    [SerializeField]
    Text monthText;
    [SerializeField]
    Text dayText_1;
    [SerializeField]
    Text dayText_2;

    [SerializeField]
    Image newCalendar;


    [SerializeField]
    Button nextButton;
    [SerializeField]
    Button closeButton;
    [SerializeField]
    MiniGame miniGame;

    /// <summary>
    /// Compared with the plain decimal indexes joined with no separator, not with the shown
    /// abbreviations. Month indexes 10 and 11 add two digits, so the key can be four or five
    /// characters long.
    /// </summary>
    [SerializeField]
    string answer;

    /// <summary>
    /// All four indexes start at 0, so the first week click moves to 1 and shows "Tues".
    /// </summary>
    private int weekIndex;
    private int monthIndex;
    private int dayIndex_1;
    private int dayIndex_2;

    private string[] weekArray = { "Mon", "Tues", "Wed", "Thur", "Fri", "Sat", "Sun" };

    private string[] monthArray = { "Jan", "Feb", "Mar", "Apr", "May", "Jun", "Jul", "Aug", "Sept", "Oct", "Nov", "Dec" };

    private void Start()
    {
        weekButton.onClick.AddListener(OnWeekClick);
        monthButton.onClick.AddListener(OnMonthClick);
        // Each lambda passes a fixed slot number, so one handler serves both day digits.
        dayButton_1.onClick.AddListener(() => { OnDayClick(1); });
        dayButton_2.onClick.AddListener(() => { OnDayClick(2); });
        nextButton.onClick.AddListener(OnNextClick);
        closeButton.onClick.AddListener(() => { miniGame.Close(); });
    }

    private void OnDestroy()
    {
        weekButton.onClick.RemoveAllListeners();
        monthButton.onClick.RemoveAllListeners();
        dayButton_1.onClick.RemoveAllListeners();
        dayButton_2.onClick.RemoveAllListeners();
        nextButton.onClick.RemoveAllListeners();
        closeButton.onClick.RemoveAllListeners();
    }

    private void OnWeekClick()
    {
        weekIndex++;
        // Wraps 6 back to 0, which keeps the index inside the seven entries of weekArray.
        weekIndex = weekIndex == 7 ? 0 : weekIndex;
        weekText.text = weekArray[weekIndex];
        CheckAnswer();
    }

    private void OnMonthClick()
    {
        monthIndex++;
        // Wraps after 11, matching the twelve entries of monthArray.
        monthIndex = monthIndex == 12 ? 0 : monthIndex;
        monthText.text = monthArray[monthIndex];
        CheckAnswer();
    }

    private void OnDayClick(int index)
    {
        if (index == 1)
        {
            dayIndex_1++;
            // Each day digit cycles 0 to 9 on its own, so two buttons together cover 00 to 99.
            dayIndex_1 = dayIndex_1 == 10 ? 0 : dayIndex_1;
            dayText_1.text = dayIndex_1.ToString();
        }
        else if (index == 2)
        {
            dayIndex_2++;
            dayIndex_2 = dayIndex_2 == 10 ? 0 : dayIndex_2;
            dayText_2.text = dayIndex_2.ToString();
        }
        CheckAnswer();
    }

    private void OnNextClick()
    {
        miniGame.Close();
        // The 0.4 s delay lets the mini game close before the stage win is raised.
        Timer.Schedule(0.4f, () =>
        {
            Escape.Core.StageBase.Instance.Win();
        }, this);
    }

    private void CheckAnswer()
    {
        // Example: weekIndex 2, monthIndex 10, dayIndex_1 1 and dayIndex_2 5 build "21015".
        if ($"{weekIndex}{monthIndex}{dayIndex_1}{dayIndex_2}" == answer)
        {
            // Runs on every click that lands on the answer, so the fade can restart if the answer
            // is reached again.
            newCalendar.gameObject.SetActive(true);
            newCalendar.DOFade(1.0f, 0.35f);
        }
    }
}
