/*
 * Runs an 11-step tutorial that points a hand sprite at the object for each step. Finished steps
 * are kept in succeedStep, and GetCurrentStep returns the lowest step not yet in it. Int values on
 * the GuideLevel event come from Update (2 and 5), GuideLevelPassword (10) and other senders.
 * UserOperationCallBack updates the picture flags and calls DoDelay, which advances only when the
 * value is the next step. DoDelay then fades out the hand and schedules DoGuide, which re-checks
 * the step so that a stale timer does nothing.
 */
using Core;
using Core.Events;
using DG.Tweening;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class GuideLevel : MonoBehaviour {
    [SerializeField]
    private Image coverPanel;
    [SerializeField]
    private Image mask;
    [SerializeField]
    private Image handIamge;
    [SerializeField]
    private Sprite handPointUp;
    [SerializeField]
    private Sprite handPointDown;
    [SerializeField]
    private Transform hand;
    [SerializeField]
    private Transform trash;
    [SerializeField]
    private Transform doorknob;
    [SerializeField]
    private Transform doorknobInCupboard;
    [SerializeField]
    private Transform cupboard;
    [SerializeField]
    private Transform painting;
    [SerializeField]
    private Transform paiGrid;
    [SerializeField]
    private Transform flip;
    [SerializeField]
    private Transform paiClose;
    [SerializeField]
    private Transform passWord;
    [SerializeField]
    private Transform arrow;

    private List<UnityEngine.Canvas> highlightTargets;
    private int CurrentStep;
    const string highSortingLayerName = "Default";
    const int highOrderInLayer = 0;
    /// <summary>
    /// At 3 units per second, a 3-unit swipe takes 1 s.
    /// </summary>
    const int handSwipeSpeed = 3;       //滑动速度为 3 米/秒
    Sequence guideSequence;
    Sequence maskSequence;

    /// <summary>
    /// One-shot flags, so Update dispatches events 2 and 5 only once each.
    /// </summary>
    bool triggerStep2 = false;
    bool triggerStep5 = false;
    /// <summary>
    /// Picture state set by events 6, 8 and 9 and read by DoGuide6 to choose a target.
    /// </summary>
    bool picForward = true;
    bool hidePic = true;


    List<int> succeedStep;
    private void Awake() {
        AddEvents();
        Init();

        // succeedStep is still empty, so GetCurrentStep gives 1 and 1 is not 1 + 1; step 1 is kept
        // and shown after 1 s.
        DoDelay(1, 1f);
    }

    private void OnDestroy() {
        RemoveEvents();
        guideSequence?.Kill();
        maskSequence?.Kill();
    }
    void Init() {
        succeedStep = new List<int>();
        ResetHand();
    }
    void AddEvents() {
        Reg.EventDispatcher.AddEventListener(AppEventType.GuideLevel, UserOperationCallBack);
    }
    void RemoveEvents() {
        Reg.EventDispatcher.RemoveEventListener(AppEventType.GuideLevel, UserOperationCallBack);
    }

    //动效开始
    void DoDelay(int step, float delay = 1f) {
        // Example: with succeedStep {1}, the current step is 2. Value 3 passes step 2 and moves to
        // 3, while value 5 keeps step 2 and restarts its hint.
        CurrentStep = GetCurrentStep();
        //判断是否是顺序操作
        if (step == CurrentStep + 1) {  //是顺序操作
            step = CurrentStep + 1;
            PassStep(CurrentStep);
        } else {
            step = CurrentStep;    //非连续直接回归
        }
        CurrentStep = step;
        StopGuideSequence();
        // Bound to this component; DoGuide ignores the call if CurrentStep changed during the
        // delay.
        Timer.Schedule(delay, () => {
            DoGuide(step);
        },this);
    }

    void DoGuide(int step) {
        if (step != CurrentStep) {
            return;
        }
        // Steps outside 1 to 11 show nothing.
        switch (step) {
            default:
                break;
            case 1:
                DoGuide1();
                break;
            case 2:
                DoGuide2();
                break;
            case 3:
                DoGuide3();
                break;
            case 4:
                DoGuide4();
                break;
            case 5:
                DoGuide5();
                break;
            case 6:
                DoGuide6();
                break;
            case 7:
                DoGuide7();
                break;
            case 8:
                DoGuide8();
                break;
            case 9:
                DoGuide9();
                break;
            case 10:
                DoGuide10();
                break;
            case 11:
                DoGuide11();
                break;
        }
    }

    void DoGuide1() {
        // Step 1 also runs PassLevel before the first swipe hint.
        PassLevel();
        DoHandSwipe(trash.position, trash.position + Vector3.left * 3);
    }
    void DoGuide2() {
        DoHandClick(doorknob.position);
    }
    void DoGuide3() {
        DoHandSwipe(doorknob.position, cupboard.position);
    }
    void DoGuide4() {
        DoHandSwipe(doorknobInCupboard.position, doorknobInCupboard.position + Vector3.left * 3);
    }
    void DoGuide5() {
        DoHandClick(painting.position);
    }
    void DoGuide6() {
        // A hidden picture points at the painting, a back-facing one at the flip button, and a
        // front-facing one at an offset of (2, -1.5) from paiGrid.
        if (hidePic) {
            DoHandClick(painting.position);
        } else if(!picForward) {
            DoHandClick(flip.position);
        } else {
            DoHandClick(paiGrid.position + new Vector3(2, -1.5f));
        }
    }
    void DoGuide7() {
        DoHandClick(flip.position);
    }
    void DoGuide8() {
        DoHandClick(paiClose.position);
    }
    void DoGuide9() {
        DoHandClick(passWord.position);
    }
    void DoGuide10() {
        // Step 10 shows a toast instead of a hand hint.
        DialogManager.ShowDialog(DialogType.Toast, new ToastContext("Try click 2364"));
    }
    void DoGuide11() {
        DoHandClick(arrow.position);
    }



    //动画相关
    void ResetHand() {
        handIamge.sprite = handPointDown;
        handIamge.SetAlpha(0f);
    }
    /// <summary>
    /// One cycle fades in for 0.2 s, toggles the sprite up and down twice at 0.2 s each, holds for
    /// 1 s, then fades out and waits 0.5 s, for 2.7 s in all; it repeats forever.
    /// </summary>
    Sequence DoHandClick(Vector3 pos) {
        ResetHand();
        handIamge.sprite = handPointDown;
        hand.position = pos;
        guideSequence = ResetSequence(guideSequence);
        guideSequence.Append(handIamge.DOFade(1f, 0.2f));
        guideSequence.AppendInterval(0.2f);
        guideSequence.AppendCallback(() => { handIamge.sprite = handPointUp; });
        guideSequence.AppendInterval(0.2f);
        guideSequence.AppendCallback(() => { handIamge.sprite = handPointDown; });
        guideSequence.AppendInterval(0.2f);
        guideSequence.AppendCallback(() => { handIamge.sprite = handPointUp; });
        guideSequence.AppendInterval(0.2f);
        guideSequence.AppendCallback(() => { handIamge.sprite = handPointDown; });
        guideSequence.AppendInterval(1f);
        guideSequence.Append(handIamge.DOFade(0f, 0.2f));
        guideSequence.AppendInterval(0.5f);
        guideSequence.SetLoops(-1);
        return guideSequence;
    }
    Sequence DoHandSwipe(Vector3 startPos, Vector3 endPos, int loops = -1) {
        ResetHand();
        hand.position = startPos;
        // Duration scales with distance, so a 6-unit swipe takes 2 s.
        float duration = Vector3.Distance(startPos, endPos) / handSwipeSpeed;
        guideSequence = ResetSequence(guideSequence);
        guideSequence.Append(handIamge.DOFade(1f, 0.2f));
        guideSequence.Append(hand.DOMove(endPos, duration));
        guideSequence.AppendInterval(0.5f);
        guideSequence.Append(handIamge.DOFade(0f, 0.2f));
        guideSequence.AppendInterval(0.5f);
        guideSequence.SetLoops(-1);
        return guideSequence;
    }


    //动画暂停
    void StopGuideSequence() {
        // Replaces the running loop with a 0.2 s fade-out, then resets the sprite and alpha.
        guideSequence = ResetSequence(guideSequence);
        guideSequence.Append(handIamge.DOFade(0, 0.2f));
        guideSequence.OnComplete(ResetHand);
    }
    void ContinueGuideSequence() {
        DoGuide(CurrentStep);
    }

    void OpenHighlight(GameObject target,bool hideHighLight = true) {
        var targets = new List<GameObject>();
        targets.Add(target);
        OpenHighlight(targets, hideHighLight);
    }
    void OpenHighlight(GameObject target1, GameObject target2, bool hideHighLight = true) {
        var targets = new List<GameObject>();
        targets.Add(target1);
        targets.Add(target2);
        OpenHighlight(targets, hideHighLight);
    }

    void OpenHighlight(List<GameObject> targets,bool hideHighLight = true) {
    }
    void HideHighlight(List<RectTransform> targets = null) {
    }

    void OpenMask() {
        mask.gameObject.SetActive(true);
        // Fades the mask to 0.6; HideMask deactivates it only after its fade finishes.
        maskSequence = ResetSequence(maskSequence);
        maskSequence.Append(mask.DOFade(0.6f, 0.2f));
    }
    void HideMask() {
        maskSequence = ResetSequence(maskSequence);
        maskSequence.Append(mask.DOFade(0f, 0.2f));
        maskSequence.OnComplete(() => {
            mask.gameObject.SetActive(false);
        });
    }
    void OpenCoverPanel() {
        coverPanel.gameObject.SetActive(true);
    }
    void HideCoverPanel() {
        coverPanel.gameObject.SetActive(false);
    }

    void UserOperationCallBack(AppEvent evt) {
        // Setting CurrentStep here is overwritten by DoDelay. With step 1 marked, GetCurrentStep
        // returns 2, so value 3 counts as the next step and passes step 2.
        if (evt.GetValue<int>() == 3) {
            PassStep(1);
            CurrentStep = 2;
        }
        // Marking step 4 lets value 6 count as the next step once steps 1 to 3 are done, so step 5
        // is passed as well.
        if (evt.GetValue<int>() == 6) {
            PassStep(4);
            CurrentStep = 5;
        }
        if (evt.GetValue<int>() == 6) {
            hidePic = false;
            picForward = true;
        } else if (evt.GetValue<int>() == 8) {
            picForward = !picForward;
        } else if (evt.GetValue<int>() == 9) {
            hidePic = true;
        }     
        // The hint after step 3 waits 2 s; every other hint waits 1 s.
        if(evt.GetValue<int>() == 3) {
            DoDelay(evt.GetValue<int>(), 2f);
        } else {
            DoDelay(evt.GetValue<int>());
        }
    }
    private void Update() {
        if (!triggerStep2) {
            // Watches objects being dragged: trash below local x 50 before step 2 dispatches 2,
            // and cupboard below -100 before step 5 dispatches 5.
            if (CurrentStep < 2 && trash.localPosition.x < 50f) {
                triggerStep2 = true;
                Reg.EventDispatcher.DispatchEvent(AppEventType.GuideLevel, 2);
            }
        }
        if (!triggerStep5) {
            if (CurrentStep < 5 && cupboard.localPosition.x < -100f) {
                triggerStep5 = true;
                Reg.EventDispatcher.DispatchEvent(AppEventType.GuideLevel, 5);
            }
        }
    }


    void PassStep(int step) {
        // Duplicates are ignored, so the list holds each step at most once.
        if (!succeedStep.Contains(step)) {
            succeedStep.Add(step);
        }
    }

    /// <summary>
    /// Example: {1, 2, 4} gives 3; when all 11 steps are done it still returns 11.
    /// </summary>
    int GetCurrentStep() {
        if (CollectionHelper.IsNullOrEmpty(succeedStep)) {
            return 1;
        }
        succeedStep.Sort();
        for(int i = 1; i <= 11; i++) {
            if (!succeedStep.Contains(i)) {
                return i;
            }
        }
        return 11;
    }

    void PassLevel() {
        // Runs only while the max passed level is 0 or less. It stores 0 and the current level,
        // saves, then calls GameData.UpdateLevel.
        if (0 >= GameData.GetMaxPassedLevel()) {       //默认解锁
            CPlayerPrefs.SetInt("max_passed_level", 0);
            CPlayerPrefs.SetInt("current_level", GameData.GetCurrentLevel());
            CPlayerPrefs.Save();
            GameData.UpdateLevel();
        }
    }
    Sequence ResetSequence(Sequence sequence) {
        if (sequence != null) {
            sequence.Kill(false);
        }
        sequence = DOTween.Sequence();
        return sequence;
    }
}
