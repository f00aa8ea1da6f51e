/*
 * Runs a combination puzzle on a box: a trigger button opens a panel of dial items, each click
 * advances one item's digit, and when every item matches its expected digit the panel closes and
 * the box opens. Answers come from two parallel inspector lists, item ids and digits, which Init
 * merges into a dictionary. Opening and closing share one sequence field, and the close started by
 * a win carries a callback that disables the trigger and plays the box-opening fade. After that,
 * clicking the half tube swaps it for a full tube Element and forwards a click to it.
 */
using System;
using System.Collections.Generic;
using Escape;
using Escape.Core;
using DG.Tweening;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace EscapeHotfix
{
    /// <summary>
    /// 1002-箱子改密码大的那个
    /// </summary>
    public class ClickChangePasswordBigBox_1002 : MonoBehaviour
    {
        [SerializeField]
        private ClickChangePasswordItem[] changePasswordItems;
        [SerializeField]
        private CanvasGroup selfCanvasGroup;
        [SerializeField]
        private Button triggerBtn;

        [SerializeField]
        private Image panel;

        [SerializeField]
        private CanvasGroup viewCanvasGroup;

        [SerializeField]
        private RectTransform viewRect;

        [SerializeField]
        private Button closeBtn;

        [Header("箱子打开涉及物体")]
        [SerializeField]
        private Image bigBoxCloseImg;

        [SerializeField]
        private Image bigBoxOpenImg;

        [SerializeField]
        private Image tubeHalf;

        [SerializeField]
        private Button tubeHalfBtn;

        [SerializeField]
        private Element tubeFull;

        [Header("Answer")]
        [SerializeField]
        private List<int> itemIdList;

        [SerializeField]
        private List<int> answerNumList;


        /// <summary>
        /// Holds both the open and the close animation; each new one kills the previous, so the two
        /// never fight over the panel.
        /// </summary>
        private Sequence showAnimSeq;

        private Vector3 origViewPos;
        private Vector3 origViewScale;

        /// <summary>
        /// Set on the first full match; from then on, item clicks are ignored.
        /// </summary>
        private bool isWin = false;

        private bool isClose;
        
        private Dictionary<int, int> answerInfoDict;

        protected virtual void Start()
        {
            // Init runs before the view's position and scale are recorded, and the pose the view
            // has at Start is the pose every open animates back to.
            Init();
            AddButtonEvt();

            //记录面板原始位置
            origViewPos = viewRect.position;
            origViewScale = viewRect.localScale;

            panel.gameObject.SetActive(false);
        }

        protected virtual void Init()
        {
            for (int i = 0; i < changePasswordItems.Length; i++)
            {
                // Every item starts at digit 0. OnItemBtnClick indexes changePasswordItems with
                // the id it receives, so that id must be a valid array index.
                changePasswordItems[i].InitItem(i, OnItemBtnClick);
                changePasswordItems[i].ChangeAnswer(0);
            }

            answerInfoDict = new Dictionary<int, int>();

            // All three lengths must match and be non-zero; otherwise an error is logged and the
            // dictionary stays empty, so CheckAnswer never returns true and the puzzle cannot be
            // won.
            if (itemIdList.Count != answerNumList.Count || itemIdList.Count != changePasswordItems.Length ||
                itemIdList.Count == 0)
            {
                Debug.LogError("答案设置错误，请检查答案");
                return;
            }

            for (int i = 0; i < itemIdList.Count; i++)
            {
                // A repeated item id makes Dictionary.Add throw, which stops Init partway through.
                answerInfoDict.Add(itemIdList[i], answerNumList[i]);
            }
        }

        protected virtual void OnItemBtnClick(int itemID)
        {
            if (isWin)
                return;

            SoundHelper.PlaySound("item_click_hard");

            // Digits cycle from 0 to 9: an item showing 9 yields 10, which wraps to 0.
            int answerNum = (changePasswordItems[itemID].AnswerID + 1);
            answerNum = answerNum >= 10 ? 0 : answerNum;
            changePasswordItems[itemID].ChangeAnswer(answerNum);

            // Any item failing its check ends the click early; the win runs only once, because
            // isWin is set before OnWinner.
            for (int i = 0; i < changePasswordItems.Length; i++)
            {
                if (CheckAnswer(changePasswordItems[i].ItemID, changePasswordItems[i].AnswerID) == false)
                    return;
            }

            isWin = true;
            OnWinner();
        }

        protected virtual bool CheckAnswer(int itemID, int answerID)
        {
            // An item id with no dictionary entry counts as wrong.
            if (answerInfoDict.ContainsKey(itemID))
            {
                if (answerInfoDict[itemID] == answerID)
                    return true;
            }

            return false;
        }

        /// <summary>
        /// 赢了后的开启事件
        /// </summary>
        protected virtual void OnWinner()
        {
            SoundHelper.PlaySound("small_game_success");
            // After the 0.5 s close finishes, the callback disables the trigger, waits 0.25 s and
            // starts the box-opening fade, about 0.75 s after the win.
            this.ClosePanelAnim(() =>
            {
                var showSeq = DOTween.Sequence();
                showSeq.AppendCallback(() =>
                {
                    //宝箱的触发按钮关闭
                    triggerBtn.interactable = false;
                });
                showSeq.AppendInterval(0.25f);
                showSeq.AppendCallback(() =>
                {
                    DoOpenBoxAnim();
                });
            });
        }

        //箱子打开的动画
        private void DoOpenBoxAnim()
        {
            //开启“打开”的箱子
            bigBoxOpenImg.gameObject.SetActive(true);

            //创建动画序列
            Sequence seq = DOTween.Sequence();
            // All three fades start together: the closed box is gone by 0.35 s, the open box
            // reaches full alpha at 0.45 s and the half tube is fully shown at 0.65 s.
            seq.Append(bigBoxOpenImg.DOFade(1, 0.45f));
            seq.Join(bigBoxCloseImg.DOFade(0, 0.35f));
            seq.Join(tubeHalf.DOFade(1, 0.65f));
        }

        //剩下半个试管
        private void OnTubeHalfBtnClick()
        {
            //关闭半个试管
            tubeHalf.gameObject.SetActive(false);
            //开启另一支试管
            tubeFull.gameObject.SetActive(true);
            //丢给你一个试管
            tubeFull.OnPointerClick(null);
        }

        protected virtual void OpenPanel()
        {
            //点击开启按钮
            SoundHelper.PlaySound("item_click_down");

            OpenPanelAnim();
        }

        protected virtual void OpenPanelAnim()
        {
            isClose = false;

            SoundHelper.PlaySound("small_game_show");

            // Vector3.forward gives zero width and height, so the view grows from the trigger
            // button's position back to the pose recorded in Start.
            this.viewRect.localScale = Vector3.forward;
            this.viewRect.position = this.triggerBtn.transform.position;

            this.panel.gameObject.SetActive(true);
            this.panel.raycastTarget = true;
            // A zero-duration fade sets the alpha at once, so each open starts from transparent;
            // the backdrop then settles at 0.65 alpha, not full.
            this.panel.DOFade(0f, 0f);
            this.viewCanvasGroup.DOFade(0f, 0f);
            this.showAnimSeq?.Kill();
            this.showAnimSeq = null;
            this.showAnimSeq = DOTween.Sequence();
            this.showAnimSeq.Append(panel.DOFade(0.65f, 0.5f));
            this.showAnimSeq.Join(viewCanvasGroup.DOFade(1f, 0.5f));
            this.showAnimSeq.Join(viewRect.DOMove(origViewPos, 0.5f));
            this.showAnimSeq.Join(viewRect.DOScale(origViewScale, 0.5f));
        }

        protected virtual void ClosePanelAnim(Action endCallback = null)
        {
            // Stops a second close from the close button from replaying the sound and restarting
            // the tween; a win's close still runs, so its callback opens the box. OpenPanelAnim
            // clears this flag.
            if (isClose == true && endCallback == null)
                return;
            isClose = true;
            
            //播放关闭音效
            SoundHelper.PlaySound("small_game_hide");

            this.showAnimSeq?.Kill();
            this.showAnimSeq = null;
            this.showAnimSeq = DOTween.Sequence();
            this.showAnimSeq.Append(panel.DOFade(0f, 0.5f));
            this.showAnimSeq.Join(viewCanvasGroup.DOFade(0f, 0.5f));
            this.showAnimSeq.Join(viewRect.DOMove(triggerBtn.transform.position, 0.5f));
            this.showAnimSeq.Join(viewRect.DOScale(Vector3.forward, 0.5f));
            this.showAnimSeq.OnComplete(() =>
            {
                // The callback runs before raycasts are cleared and the panel is switched off.
                if (endCallback != null)
                    endCallback();

                // raycastTarget is cleared here and set again when the panel opens.
                panel.raycastTarget = false;
                this.panel.gameObject.SetActive(false);
            });
        }

        protected virtual void AddButtonEvt()
        {
            this.tubeHalfBtn.onClick.AddListener(OnTubeHalfBtnClick);
            this.triggerBtn.onClick.AddListener(OpenPanel);
            this.closeBtn.onClick.AddListener(OnCloseBtnClicked);
        }

        protected virtual void RemoveButtonEvt()
        {
            this.tubeHalfBtn.onClick.RemoveAllListeners();
            this.triggerBtn.onClick.RemoveAllListeners();
            this.closeBtn.onClick.RemoveAllListeners();
        }

        protected virtual void OnCloseBtnClicked()
        {
            this.ClosePanelAnim();
        }

        protected virtual void OnDestroy()
        {
            RemoveButtonEvt();
        }
    }
}
