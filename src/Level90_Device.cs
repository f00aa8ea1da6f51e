/*
 * Equipment buttons feed their list positions into a rolling code string. Once the string holds as
 * many characters as the configured answer, it is compared and cleared. A match flashes the tip
 * light with the correct sprite and starts the water pipe's liquid animation, and a mismatch
 * flashes the error sprite. Each flash restarts one shared DOTween sequence.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using System.Linq;

public class Level90_Device : MonoBehaviour
{
    [SerializeField] private List<Button> equipmentButtons;
    [SerializeField] private Level90_WaterPipe _waterPipe;

    [SerializeField] private Image tipLight;
    [SerializeField] private Sprite trueLight;
    [SerializeField] private Sprite errorLight;
    [SerializeField] private Sprite defaultLight;
    private Sequence lightSequence;

    [SerializeField] private string answer;
    private string currentAnswer;

    private void Start()
    {
        AddGameEvents();
    }

    private void OnDestroy()
    {
        RemoveGameEvents();
    }

    private void AddGameEvents()
    {
        // Each lambda captures its own button, so a click reports that button and list order
        // defines the digit it adds.
        foreach (Button btn in equipmentButtons)
            btn.onClick.AddListener(() => { OnClickEquipmentButton(btn); });
    }

    private void RemoveGameEvents()
    {

    }

    private void OnClickEquipmentButton(Button btn)
    {
        // The digit is the button's position in the list, e.g. the third button adds "2".
        int index = equipmentButtons.IndexOf(btn);
        AddAnswer(index.ToString());
    }

    private void DoLight(int type)
    {
        // Any other type keeps the current sprite but still flashes.
        switch (type)
        {
            case 1:
                tipLight.sprite = trueLight;
                break;
            case 2:
                tipLight.sprite = errorLight;
                break;
        }

        lightSequence = ResetSequence(lightSequence);
        
        // Fades in over 0.3 s, holds 0.8 s and fades out over 0.3 s, a 1.4 s flash in all.
        lightSequence.Append(tipLight.DOFade(1, 0.3f));
        lightSequence.AppendInterval(0.8f);
        lightSequence.Append(tipLight.DOFade(0, 0.3f));
    }

    private void AddAnswer(string input)
    {
        currentAnswer += input;
        // Trims from the front so the string never exceeds the answer length. Because it is
        // cleared whenever it reaches that length, single-digit inputs are checked in blocks, e.g.
        // with a three-character answer, presses 4, 1, 2 give "412", which is checked and cleared.
        while (currentAnswer.Length > answer.Length)
        {
            currentAnswer = currentAnswer.Remove(0, 1);
        }

        if (currentAnswer.Length == answer.Length)
        {
            if (CheckAnswer())
            {
                currentAnswer = "";
                
                DoLight(1);

                _waterPipe.DoLiquid();
            }
            else
            {
                currentAnswer = "";

                DoLight(2);
            }
        }
    }

    private bool CheckAnswer()
    {
        //要检测创建的字符串，与真实答案是否一致
        if (answer.SequenceEqual(currentAnswer))
        {
            return true;
        }
        return false;
    }

    private Sequence ResetSequence(Sequence sequence)
    {
        // Killing the running sequence first makes a new flash cut off the previous one instead of
        // overlapping it.
        sequence?.Kill();
        sequence = DOTween.Sequence();
        return sequence;
    }
}
