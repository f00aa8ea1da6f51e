using DG.Tweening;
using Escape.Core;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Dials turned one step per click; solved once every dial shows its answer and success has been
/// allowed with SetCanSuccess.
/// </summary>
public class RotatePasswordInput : MonoBehaviour
{
    [SerializeField] private MiniGame miniGame;
    [SerializeField] private Button[] rotateButtons;
    [SerializeField] private int[] answers;
    [SerializeField] private int[] currentAnswers;
    [SerializeField] private int maxIndex;
    private float rotateAngle;
    private bool canSuccess;
    private bool isSuccess;

    private void Awake()
    {
        rotateAngle = 360f / maxIndex;
        for (int i = 0; i < rotateButtons.Length; i++)
        {
            int index = i;
            rotateButtons[i].onClick.AddListener(() => OnRotateClick(index));
        }
    }

    private void OnDestroy()
    {
        foreach (var button in rotateButtons)
        {
            button.onClick.RemoveAllListeners();
        }
    }

    /// <summary>
    /// Dials already on the answer succeed as soon as success is allowed.
    /// </summary>
    public void SetCanSuccess(bool value)
    {
        canSuccess = value;
        CheckSuccess();
    }

    private void OnRotateClick(int index)
    {
        currentAnswers[index] = currentAnswers[index] >= maxIndex - 1 ? 0 : currentAnswers[index] + 1;
        rotateButtons[index].transform.DORotate(new Vector3(0, 0, rotateAngle * currentAnswers[index]), 0.3f);
        CheckSuccess();
    }

    private void CheckSuccess()
    {
        if (!canSuccess || isSuccess)
        {
            return;
        }
        for (int i = 0; i < answers.Length; i++)
        {
            if (answers[i] != currentAnswers[i])
            {
                return;
            }
        }
        isSuccess = true;
        if (null != miniGame)
        {
            miniGame.Close();
        }
        StageBase.Instance.Win();
    }
}
