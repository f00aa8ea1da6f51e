/*
 * Runs a balance-scale puzzle with eight weights, all worth 10 except one random weight worth 9.
 * The player drags weights between a waiting area and two pans and may weigh twice; each weighing
 * sums both pans and tilts the beam. After the second weighing, a pick zone fades in, and dropping
 * a weight there checks for the 9. A wrong pick shows a toast and reshuffles through ResetGame,
 * and the right one reveals the reward element and keeps the puzzle from reopening.
 */
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
using Random = UnityEngine.Random;

public class MiniGame43_1 : MiniGame
{
    [Header("弹窗动画")] 
    [SerializeField] 
    RectTransform viewRect;

    [SerializeField] [Header("天枰动画")] 
    RectTransform balanceBar;

    [SerializeField] RectTransform leftStructRect;          //左边的长度
    [SerializeField] RectTransform rightStructRect;         //右边的长度

    [Header("砝码定位")] 
    [SerializeField] RectTransform leftFrayRect;            //左边砝码的位置
    [SerializeField] RectTransform rightFrayRect;           //右边砝码的位置
    [SerializeField] RectTransform checkLightestWeightRect;        //挑选最轻砝码的位置
    [SerializeField] CanvasGroup checkLightestWeightGroup;  //挑选最轻砝码的布标
    [SerializeField] RectTransform checkLightestWeightPoint;       //极其投砝码的位置
    
    [SerializeField] RectTransform leftFrayContent;         //左边的界限
    [SerializeField] RectTransform rightFrayContent;        //右边的界限
    [SerializeField] RectTransform waitingAreaContent;      //总载位置
    [SerializeField] RectTransform onDragParent;            //拖拽载体

    [SerializeField] MiniGame43_1_Weight weightPre;         //砝码载体
    
    [Header("其它功能")] 
    
    [SerializeField] Button resetButton;   //重置
    [SerializeField] Button checkBalanceButton;   //天枰使用按钮
    [SerializeField] Text lastTryTimesText;        //可挑选次数
    /// <summary>
    /// Weighings left; it starts at 2, and the pick zone accepts a weight only once it reaches 0.
    /// </summary>
    int lastTryTimes;                                       //可挑选次数

    [SerializeField] [Header("Element获取")]
    Escape.Core.Element weightElement;                                       //可获取

    /// <summary>
    /// Every spawned weight in id order; ResetGame walks it to return all weights and choose a new
    /// light one.
    /// </summary>
    public List<MiniGame43_1_Weight> allWeightsList;    //总砝码表
    private List<MiniGame43_1_Weight> leftFrayWeightsList = new List<MiniGame43_1_Weight>();  //左边天枰上的表
    private List<MiniGame43_1_Weight> rightFrayWeightsList = new List<MiniGame43_1_Weight>(); //右边天枰上的表
    private List<MiniGame43_1_Weight> waitingAreaWeightsList = new List<MiniGame43_1_Weight>(); //总料表
    /// <summary>
    /// Weight last dropped on the pick zone, read by CheckWin.
    /// </summary>
    private MiniGame43_1_Weight lightestWeight;

    Sequence balanceAnimSeq;
    Sequence checkLightestWeightAnimSeq;

    /// <summary>
    /// Set on a correct pick so that Open no longer shows the puzzle.
    /// </summary>
    bool isWin;

    public override void Init()
    {
       base.Init();
        GenerateWeights();
        lastTryTimes = 2;
        lastTryTimesText.text = lastTryTimes.ToString();
        weightElement.gameObject.SetActive(false);
        checkLightestWeightRect.gameObject.SetActive(false);
    }

    protected override void AddGameEvents()
    {
        base.AddGameEvents();
        resetButton.onClick.AddListener(ResetGame);
        checkBalanceButton.onClick.AddListener(ChangeBalanceState);
    }

    protected override void RemoveGameEvents()
    {
        base.RemoveGameEvents();
        resetButton.onClick.RemoveAllListeners();
        checkBalanceButton.onClick.RemoveAllListeners();
    }
    
    public override void Open()
    {
        if(isWin) return;
        base.Open();
    }
    
    protected override void OpenRect(RectTransform rect, CanvasGroup group)
    {
        rect.gameObject.SetActive(true);
        stateSequence = ResetSequence(stateSequence);
        // Scale, move to the world origin and fade run together over 0.5 seconds, and AfterOpen
        // fires only when all three finish.
        stateSequence.Append(viewRect.DOScale(1f, 0.5f)).Join(viewRect.DOMove(Vector3.zero, 0.5f)).Join(group.DOFade(1, 0.5f));
        stateSequence.OnComplete(AfterOpen);
    }

    protected override void CloseRect(RectTransform rect, RectTransform endRect, CanvasGroup group)
    {
        stateSequence = ResetSequence(stateSequence);
        // The fade lasts 0.5 seconds while scale and move take 0.3, so the view is deactivated
        // only after the slower fade ends.
        stateSequence.Append(viewRect.DOScale(0f, 0.3f)).Join(viewRect.DOMove(endRect.position, 0.3f)).Join(group.DOFade(0, 0.5f));
        stateSequence.OnComplete(() => rect.gameObject.SetActive(false));
    }

    private void GenerateWeights()
    {
        // Ids 0 to 7 become labels 1 to 8; every weight starts at 10 in the waiting area and
        // reports its drops to CheckWeightArea.
        for (int i = 0; i < 8; i++)
        {
            MiniGame43_1_Weight w = Instantiate(weightPre, waitingAreaContent);
            w.Init(i, 10, MiniGame43_1_WeightArea.waitingArea,
                waitingAreaContent,
                onDragParent);

            w.checkAreaAction = CheckWeightArea;
            
            w.gameObject.SetActive(true);
            allWeightsList.Add(w);
        }

        // Random.Range with ints excludes the upper bound, so with 8 weights the index is 0 to 7
        // and exactly one weight becomes the lighter 9.
        var r = Random.Range(0, allWeightsList.Count);
        allWeightsList[r].weightValue = 9;
    }

    private void CheckWeightArea(MiniGame43_1_Weight weight)
    {
        //判断放置区
        SoundHelper.PlaySound("item_click_down");

        RectTransform targetContent;
        float judgeValueX;
        float judgeValueY;
        float offsetX;
        float offsetY;

        // Zones are tried in a fixed order (waiting area, left pan, right pan, pick zone), and the
        // first one the weight overlaps takes it.
        targetContent = waitingAreaContent;

        GetOffsetValue(targetContent, weight,
            out judgeValueX, out judgeValueY,
            out offsetX, out offsetY);

        if ((offsetX <= judgeValueX) && (offsetY <= judgeValueY) ||
            (offsetX <= judgeValueX) && (offsetY <= judgeValueY))
        {
            CheckWeightList(weight, MiniGame43_1_WeightArea.waitingArea, targetContent);
            return;
        }

        targetContent = leftFrayContent;

        GetOffsetValue(targetContent, weight,
            out judgeValueX, out judgeValueY,
            out offsetX, out offsetY);
       

        if ((offsetX <= judgeValueX) && (offsetY <= judgeValueY) ||
            (offsetX <= judgeValueX) && (offsetY <= judgeValueY))
        {
            CheckWeightList(weight, MiniGame43_1_WeightArea.leftFray, targetContent);
            return;
        }

        targetContent = rightFrayContent;
        
        GetOffsetValue(targetContent, weight,
            out judgeValueX, out judgeValueY,
            out offsetX, out offsetY);
        

        if ((offsetX <= judgeValueX) && (offsetY <= judgeValueY) ||
            (offsetX <= judgeValueX) && (offsetY <= judgeValueY))
        {
            CheckWeightList(weight, MiniGame43_1_WeightArea.rightFray, targetContent);
            return;
        }
        
        targetContent = checkLightestWeightRect;
        
        GetOffsetValue(targetContent, weight,
            out judgeValueX, out judgeValueY,
            out offsetX, out offsetY);


        if ((offsetX <= judgeValueX) && (offsetY <= judgeValueY) ||
            (offsetX <= judgeValueX) && (offsetY <= judgeValueY))
        {
            // While weighings remain, the pick zone refuses the weight and sends it back to the
            // parent it was dragged from.
            if (lastTryTimes > 0)
            {
                weight.SetNewArea(weight.currentArea, weight.beforeDragParent);
                return;
            }
            // The weight is snapped onto the drop point and judged 0.1 seconds later.
            weight.rectTransform.position = checkLightestWeightPoint.position;
            lightestWeight = weight;
            Timer.Schedule(0.1f, () =>
            {
                CheckWin(weight);
            }, this);
            return;
        }
        
        // A drop outside every zone returns the weight to where its drag began and leaves its area
        // unchanged.
        weight.SetNewArea(weight.currentArea, weight.beforeDragParent);
    }

    private void GetOffsetValue(RectTransform targetContent, MiniGame43_1_Weight weight,
        out float judgeValueX, out float judgeValueY,
        out float offsetX, out float offsetY)
    {
        // The limit is half the summed sizes plus an 80 margin, and the offset is the world
        // distance rounded to whole units and scaled by 100. A 400 by 200 zone and a 100 by 100
        // weight give a limit of 330 on x; 2.4 units away rounds to 2, so 200 passes, while 3.6
        // rounds to 4, so 400 fails.
        judgeValueX = Mathf.RoundToInt((targetContent.sizeDelta.x + weight.rectTransform.sizeDelta.x) / 2 + 80);
        judgeValueY = Mathf.RoundToInt((targetContent.sizeDelta.y + weight.rectTransform.sizeDelta.y) / 2 + 80);
        offsetX = Mathf.Abs(
            Mathf.RoundToInt(weight.transform.position.x - targetContent.position.x)) * 100;
        offsetY = Mathf.Abs(
            Mathf.RoundToInt(weight.transform.position.y -
                             targetContent.position.y)) * 100;
    }

    private void CheckWeightList(MiniGame43_1_Weight weight, MiniGame43_1_WeightArea newArea,
        RectTransform newContent)
    {
        // Takes the weight off its old area's list; List.Remove just returns false when the weight
        // is absent, as for freshly spawned weights, which are not added to
        // waitingAreaWeightsList.
        switch (weight.currentArea)
        {
            case MiniGame43_1_WeightArea.waitingArea:
                waitingAreaWeightsList?.Remove(weight);
                break;
            case MiniGame43_1_WeightArea.leftFray:
                leftFrayWeightsList?.Remove(weight);
                break;
            case MiniGame43_1_WeightArea.rightFray:
                rightFrayWeightsList?.Remove(weight);
                break;
        }

        // Adds the weight to the new area's list and reparents it, so the pan lists follow where
        // each weight sits; dropping it on the same pan moves it to the end of that list.
        switch (newArea)
        {
            case MiniGame43_1_WeightArea.waitingArea:
                waitingAreaWeightsList.Add(weight);
                weight.SetNewArea(MiniGame43_1_WeightArea.waitingArea, newContent);
                return;
            case MiniGame43_1_WeightArea.leftFray:
                leftFrayWeightsList.Add(weight);
                weight.SetNewArea(MiniGame43_1_WeightArea.leftFray, newContent);
                return;
            case MiniGame43_1_WeightArea.rightFray:
                rightFrayWeightsList.Add(weight);
                weight.SetNewArea(MiniGame43_1_WeightArea.rightFray, newContent);
                return;
        }
    }

    private void CheckWin(MiniGame43_1_Weight weight)
    {
        // Only the weight worth 9 wins: it is hidden and replaced by the reward element, whose
        // pointer-click handler is invoked directly with no event data.
        if (lightestWeight != null && lightestWeight.weightValue == 9)
        {
            weight.gameObject.SetActive(false);
            weightElement.gameObject.SetActive(true);
            weightElement.OnPointerClick(null);
            isWin = true;
           
            return;
        }
        // Any other pick shows a toast and starts a new round with fresh tries and a new light
        // weight.
        DialogManager.ShowDialog(DialogType.Toast, new ToastContext("This is not the lightest one", 1.5f),
            DialogShowOption.STACK);
        ResetGame();
    }
    
    private void ResetGame()
    { SoundHelper.PlaySound("item_click_hard");
        // Every weight goes back to 10 and to the waiting area, and calling SetAsLastSibling in
        // list order restores the id order among siblings.
        foreach (MiniGame43_1_Weight w in allWeightsList)
        {
            w.weightValue = 10;
            w.SetNewArea(MiniGame43_1_WeightArea.waitingArea, waitingAreaContent);
            w.rectTransform.SetAsLastSibling();
        }
        lastTryTimes = 2;
        lastTryTimesText.text = lastTryTimes.ToString();
        DoCheckLightestWeightAnim(false);
        leftFrayWeightsList.Clear();
        rightFrayWeightsList.Clear();
        var r = Random.Range(0, allWeightsList.Count);
        allWeightsList[r].weightValue = 9;
    }

    private void DoCheckLightestWeightAnim(bool isShow)
    {
        // Killing the previous sequence stops a running fade-out from deactivating the zone after
        // a fade-in has begun, and the other way round.
        checkLightestWeightAnimSeq?.Kill();
        checkLightestWeightAnimSeq = DOTween.Sequence();

        if (isShow)
        {
            checkLightestWeightGroup.alpha = 0;
            checkLightestWeightRect.gameObject.SetActive(true);
            checkLightestWeightAnimSeq.Append(checkLightestWeightGroup.DOFade(1, 0.25f));
        }
        else
        {
            checkLightestWeightAnimSeq.Append(checkLightestWeightGroup.DOFade(0, 0.25f));
            checkLightestWeightAnimSeq.OnComplete(() => checkLightestWeightRect.gameObject.SetActive(false));
        }
    }
    
    //天枰状态切换
    private void ChangeBalanceState()
    {
        SoundHelper.PlaySound("item_click_hard");
        // Each press spends a try. The press that reaches 0 still weighs and also reveals the pick
        // zone, and later presses only show a toast.
        if (lastTryTimes > 0)
        {
            lastTryTimes--;
            lastTryTimesText.text = lastTryTimes.ToString();
            if (lastTryTimes == 0)
            {
                DoCheckLightestWeightAnim(true);
            }
        }
        else
        {
            DialogManager.ShowDialog(DialogType.Toast, new ToastContext("You can only use Libra twice", 1.5f),
                DialogShowOption.STACK);
            return;
        }

        // The pans are summed separately and an empty pan counts as 0, so weighing with nothing on
        // either pan leaves the beam level.
        int rightValue = 0;
        int leftValue = 0;
        if (rightFrayWeightsList.Count > 0)
        {
            foreach (MiniGame43_1_Weight weight in rightFrayWeightsList)
            {
                rightValue += weight.weightValue;
            }
        }

        if (leftFrayWeightsList.Count > 0)
        {
            foreach (MiniGame43_1_Weight weight in leftFrayWeightsList)
            {
                leftValue += weight.weightValue;
            }
        }

        DoBalanceAnim(rightValue, leftValue);
    }

    private void DoBalanceAnim(int rightValue, int leftValue)
    {
        // Equal sums keep the beam flat with both struts at 109. Otherwise the heavier side's
        // strut drops to 80 and the lighter one grows to 138, and the 6 degree tilt takes its sign
        // from the heavier side: left 30 against right 29 gives an angle of 6, left 80 and right
        // 138.
        int angle = 0;
        int rightSize = 109;
        int leftSize = 109;

        if (rightValue > leftValue)
        {
            angle = -6;
            rightSize = 80;
            leftSize = 138;
        }

        if (rightValue < leftValue)
        {
            angle = 6;
            rightSize = 138;
            leftSize = 80;
        }

        // A new press kills the running tilt, so the beam animates from its current pose to the
        // new result over 0.55 seconds.
        balanceAnimSeq?.Kill();
        balanceAnimSeq = DOTween.Sequence();
        balanceAnimSeq.Append(leftStructRect.DOSizeDelta(new Vector2(leftStructRect.sizeDelta.x, leftSize), 0.55f)
            .SetEase(Ease.InSine));
        balanceAnimSeq.Join(rightStructRect
            .DOSizeDelta(new Vector2(rightStructRect.sizeDelta.x, rightSize), 0.55f).SetEase(Ease.InSine));
        balanceAnimSeq.Join(balanceBar.DORotate(new Vector3(0, 0, angle), 0.55f).SetEase(Ease.InSine));
    }
}
