/*
 * Runs a four-digit cage lock: an open button flies a password panel out from its own position,
 * four buttons each step one digit, and matching the stored code hides the lock picture and shows
 * a bird button. The bird button flashes an image, and a separate collect button forwards one
 * click to a collection Element and then stops listening. Init and Dispose pair listener
 * registration with Start and OnDestroy. The open and close tweens share the panel transform and
 * its canvas group.
 */
using DG.Tweening;
using Escape;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Escape.Core;

namespace EscapeHotfix
{
    public class Birdcage : MonoBehaviour
    {
        /// <summary>
        /// 鸟笼的密码图标，控制密码面板出现的按钮
        /// </summary>
        [SerializeField] private Button openButton;
        /// <summary>
        /// 密码界面的关闭按钮
        /// </summary>
        [SerializeField] private Button closeButton;
        /// <summary>
        /// 密码第一个数字
        /// </summary>
        [SerializeField] private Button oneButton;
        /// <summary>
        /// 密码第二个数字
        /// </summary>
        [SerializeField] private Button twoButton;
        /// <summary>
        /// 密码第三个数字
        /// </summary>
        [SerializeField] private Button threeButton;
        /// <summary>
        /// 密码第四个数字
        /// </summary>
        [SerializeField] private Button fourButton;
        /// <summary>
        /// 四个数字对应的显示文本
        /// </summary>
        [SerializeField] private Text[] showTexts;
        /// <summary>
        /// 开启鸟笼后出现的鸟物体
        /// </summary>
        [SerializeField] private Button birdButton;
        [SerializeField] private Button collectButton;
        /// <summary>
        /// 整个密码面板
        /// </summary>
        [SerializeField] private Image myPanel;
        /// <summary>
        /// 整个密码面板的UI组，用于控制面板的淡入淡出
        /// </summary>
        [SerializeField] private CanvasGroup myGroup;
        /// <summary>
        /// 密码锁的图片展示
        /// </summary>
        [SerializeField] private Image numberLock;
        /// <summary>
        /// 点击鸟时闪烁的图片
        /// </summary>
        [SerializeField] private Image bruise;
        /// <summary>
        /// 鸟笼收集点
        /// </summary>
        [SerializeField] private Element collectElement;
        /// <summary>
        /// 密码答案的正确顺序
        /// </summary>
        private List<int> answers = new List<int>() { 2,1,7,5};
        /// <summary>
        /// 当前输入密码的数字
        /// </summary>
        private List<int> currentAnswers = new List<int>() { 0, 0, 0, 0 };
        /// <summary>
        /// Shared by the panel-open tween and the bird flash; assigning a new sequence here does
        /// not stop the one it replaces.
        /// </summary>
        private Sequence tweener;

        private void Start()
        {
            Init();
        }

        private void OnDestroy()
        {
            Dispose();
        }
        /// <summary>
        /// 初始化方法
        /// </summary>
        private void Init()
        {
            openButton.onClick.AddListener(OnOpenClicked);
            closeButton.onClick.AddListener(OnCloseClicked);
            // Each lambda passes a fixed index from 0 to 3 into currentAnswers and showTexts, so
            // showTexts needs at least four entries in button order.
            oneButton.onClick.AddListener(() => { OnNumButtonClicked(0);});
            twoButton.onClick.AddListener(() => { OnNumButtonClicked(1);});
            threeButton.onClick.AddListener(() => { OnNumButtonClicked(2);});
            fourButton.onClick.AddListener(() => { OnNumButtonClicked(3);});
            birdButton.onClick.AddListener(OnBirdClicked);
            collectButton.onClick.AddListener(OnCollectClicked);
        }
        /// <summary>
        /// 注销
        /// </summary>
        private void Dispose()
        {
            openButton.onClick.RemoveAllListeners();
            closeButton.onClick.RemoveAllListeners();
            oneButton.onClick.RemoveAllListeners();
            twoButton.onClick.RemoveAllListeners();
            threeButton.onClick.RemoveAllListeners();
            fourButton.onClick.RemoveAllListeners();
            birdButton.onClick.RemoveAllListeners();
            collectButton.onClick.RemoveAllListeners();
        }
        /// <summary>
        /// 点击密码面板的打开按钮，打开面板时的操作
        /// </summary>
        private void OnOpenClicked()
        {
            // A close still running is stopped, so its completion cannot hide the close button again.
            myPanel.transform.DOKill();
            myGroup.DOKill();
            closeButton.gameObject.SetActive(true); //展开的时候可以点击关闭按钮
            myPanel.transform.position = openButton.transform.position; //从拉起处出现
            // Vector3.forward is (0,0,1), so the panel starts with zero width and height and grows
            // to full size over 0.5 s while moving to the world origin, keeping its own z.
            myPanel.transform.localScale = Vector3.forward;
            //移动到中心，逐渐显示
            tweener = DOTween.Sequence();
            tweener.Append(myPanel.transform.DOMove(new Vector3(0, 0, myPanel.transform.position.z), 0.5f));
            tweener.Join(myPanel.transform.DOScale(Vector3.one, 0.5f));
            tweener.Join(myGroup.DOFade(1, 0.5f));
        }
        /// <summary>
        /// 点击密码面板的关闭按钮
        /// </summary>
        private void OnCloseClicked()
        { 
            //往打开按钮处收拢，逐渐隐藏
            myPanel.transform.DOMove(openButton.transform.position, 0.5f);
            // Only the scale tween hides the close button on completion; all three tweens last 0.5
            // s, so they finish together.
            myPanel.transform.DOScale(Vector3.forward, 0.5f).OnComplete(()=> { closeButton.gameObject.SetActive(false); }); //面板确实关上的时候关上关闭按钮
            myGroup.DOFade(0, 0.5f);
        }
        /// <summary>
        /// 数字按钮的点击方法，用于设置密码
        /// </summary>
        /// <param name="index"></param>
        private void OnNumButtonClicked(int index)
        {
            // Each click advances one digit from 0 to 9 and wraps 9 back to 0; from a fresh start
            // the code 2,1,7,5 takes 2, 1, 7 and 5 clicks on the four buttons. The whole code is
            // then compared position by position, stopping at the first mismatch.
            bool correct = true;
            if (currentAnswers[index] == 9)
            {
                currentAnswers[index] = 0;
            }
            else
            {
                currentAnswers[index]++;
            }
            //密码是否正确
            for(int i = 0; i < answers.Count; i++)
            {
                if (answers[i] != currentAnswers[i])
                {
                    correct = false;
                    break;
                }
            }
            showTexts[index].text = currentAnswers[index].ToString(); //更新对应数字的显示
            // Once solved, the lock stays hidden and the bird stays shown; later clicks still
            // change digits, but nothing here reverts that.
            if (correct)
            {
                numberLock.gameObject.SetActive(false);
                birdButton.gameObject.SetActive(true);
            }
        }
        //点击鸟物件之后的操作
        private void OnBirdClicked()
        {
            // The flash fades in over 0.2 s and out over 0.2 s, then deactivates the image; it
            // ends at alpha 0, so the next click fades up from zero again.
            bruise.gameObject.SetActive(true);
            tweener = DOTween.Sequence();
            tweener.Append(bruise.DOFade(1, 0.2f));
            tweener.Append(bruise.DOFade(0, 0.2f));
            tweener.AppendCallback(() => { bruise.gameObject.SetActive(false); }); //淡入淡出

        }
        /// <summary>
        /// 鸟笼收集点被点击
        /// </summary>
        private void OnCollectClicked()
        {
            // The Element receives the click with null event data; clearing the listeners
            // afterwards means this button forwards at most one click.
            collectElement.OnPointerClick(null);
            collectButton.onClick.RemoveAllListeners();
        }
    }
}
