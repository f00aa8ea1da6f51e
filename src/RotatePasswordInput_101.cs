/*
 * Implements a rotating-dial password. Each button advances its own counter and rotates to match.
 * After every click the counters are compared with answers, and a full match disables enterButton
 * and fades water out.
 */
using UnityEngine;
using UnityEngine.UI;
using DG;
using DG.Tweening;

/// <summary>
/// 旋转密码输入
/// </summary>
public class RotatePasswordInput_101 : MonoBehaviour
{
    [SerializeField]
    private Button enterButton = null;
    [SerializeField]
    private Image water = null;
    [SerializeField]
    private Button[] rotateButtons = null;
    //答案
    [SerializeField]
    private int[] answers;
    //当前进度
    [SerializeField]
    private int[] currentAnswers;
    //最大索引
    [SerializeField]
    private int maxIndex;
    //当前旋转角度
    private float rotateAngle = 0;

    private void Awake()
    {
        // Degrees per step; for example, maxIndex 4 gives 90°.
        rotateAngle = 360f / maxIndex;
        for (int i = 0; i < rotateButtons.Length; i++)
        {
            // Copying i gives each lambda its own index rather than the shared loop variable.
            int index = i;
            rotateButtons[i].onClick.AddListener(() =>
            {
                OnRotateClick(index);
            });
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
    /// The counter wraps from maxIndex - 1 back to 0. With maxIndex 4, value 3 becomes 0 and the
    /// dial rotates to 0°, while value 0 becomes 1 and rotates to 90°.
    /// </summary>
    private void OnRotateClick(int index)
    {
        //当前进度
        currentAnswers[index] = currentAnswers[index] >= maxIndex - 1 ? 0 : currentAnswers[index] + 1;
        //旋转
        rotateButtons[index].transform.DORotate(new Vector3(0, 0, rotateAngle * currentAnswers[index]), 0.3f);

        CheckSuccess();
    }

    /// <summary>
    /// 判断通过
    /// </summary>
    private void CheckSuccess()
    {
        // Only the first answers.Length counters are compared, and any mismatch returns early.
        for (int i = 0; i < answers.Length; i++)
        {
            if(answers[i] != currentAnswers[i])
            {
                return;
            }
        }

        enterButton.interactable = false;
        water.DOFade(0f, 0.6f).OnComplete(()=> 
        {
            water.gameObject.SetActive(false);
        });
    }
}
