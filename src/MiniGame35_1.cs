/*
 * Runs a claw-crane puzzle: two knob buttons pick a target column and row, and the grasp or
 * put-down button sends the claw there only if the travel direction set by MiniGame35_2.moveRight
 * allows it; otherwise the light on that side blinks. MoveTo chains DOTween steps that retract the
 * claw line, slide it across, stretch it down to the platform, call Manipulator at the bottom,
 * then record the new position and retract again. Manipulator moves a gift between platform and
 * claw, graspSaturated limits the claw to one gift, and every put-down runs CheckWin. Init must
 * run before any move, since it builds the position lookup and caches the claw's rest size.
 */
using DG.Tweening;
using Escape.Core;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class MiniGame35_1 : MiniGame
{
    /// <summary>
    /// Target colour of a platform; None marks a platform that must end up empty for CheckWin to
    /// pass.
    /// </summary>
    public enum EGiftType
    {
        None,
        Red,
        Green,
        Blue
    }

    [SerializeField]
    private Image alert;
    [SerializeField]
    private Image lightLeft;
    [SerializeField]
    private Image lightRight;

    [SerializeField]
    private Sprite openLightSprite;
    [SerializeField]
    private Sprite closeLightSprite;

    [SerializeField]
    private Button knobButton_x;
    [SerializeField]
    private Button knobButton_y;
    [SerializeField]
    private Button graspButton;
    [SerializeField]
    private Button putDownButton;

    [SerializeField]
    private Image clawLine;
    [SerializeField]
    private Manipulator _manipulator;

    [SerializeField]
    private List<MiniGame35_Platform> poses;
    /// <summary>
    /// Keyed by (column, row) as built in InitPosDic; MoveTo indexes it directly, so the knob
    /// indices must form a key that exists here.
    /// </summary>
    private Dictionary<Vector2, MiniGame35_Platform> posDic;

    /// <summary>
    /// 爪子满了
    /// </summary>
    private bool graspSaturated;

    /// <summary>
    /// currentIndex_* is where the claw last finished a move; chooseIndex_* is what the knobs show,
    /// and it only becomes current after a move's pause.
    /// </summary>
    private int currentIndex_x;
    private int chooseIndex_x;
    private int currentIndex_y;
    private int chooseIndex_y;

    /// <summary>
    /// Speeds are in UI units per second, and each tween's duration is distance divided by them, so
    /// a 150-unit slide takes 0.5 s.
    /// </summary>
    private const float horMove_Speed = 300f;
    private const float verScale_Speed = 300f;
    /// <summary>
    /// Rest size of the claw line, captured in Init; every retraction tweens back to it.
    /// </summary>
    private Vector2 clawOriRectSize;

    private Sequence knob_XSequence;
    private Sequence knob_YSequence;
    private Sequence clawSequence;
    private Sequence alertSequence;
    private Tween lightBlink;
    public override void Init()
    {
        base.Init();
        InitPosDic();
        clawOriRectSize = clawLine.rectTransform.sizeDelta;
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();
        knob_XSequence?.Kill();
        knob_YSequence?.Kill();
        clawSequence?.Kill();
        alertSequence?.Kill();
    }

    protected override void AddGameEvents()
    {
        base.AddGameEvents();

        knobButton_x.onClick.AddListener(OnClickKnob_XBtn);
        knobButton_y.onClick.AddListener(OnClickKnob_YBtn);
        graspButton.onClick.AddListener(() => OnClickRunBtn(true));
        putDownButton.onClick.AddListener(() => OnClickRunBtn(false));
    }

    protected override void RemoveGameEvents()
    {
        base.RemoveGameEvents();

        knobButton_x.onClick.RemoveAllListeners();
        knobButton_y.onClick.RemoveAllListeners();
        graspButton.onClick.RemoveAllListeners();
        putDownButton.onClick.RemoveAllListeners();
    }

    /// <summary>
    /// The lit light shows which way the claw may travel, read from MiniGame35_2 each time this
    /// game opens.
    /// </summary>
    public override void Open()
    {
        base.Open();
        if (MiniGame35_2.moveRight)
        {
            lightRight.sprite = openLightSprite;
            lightLeft.sprite = closeLightSprite;
        }
        else
        {
            lightRight.sprite = closeLightSprite;
            lightLeft.sprite = openLightSprite;
        }
    }

    /// <summary>
    /// Closing pulls the claw line back to its rest size.
    /// </summary>
    public override void Close()
    {
        base.Close();
        TakeBackManipulator();
    }

    private void InitPosDic()
    {
        // Rows are poses.Count / 3 wide; with 12 platforms count is 4, so list index 5 becomes (5
        // % 4, 5 / 4) = (1, 1), matching the four x-knob and three y-knob positions.
        int count = poses.Count / 3;
        posDic = new Dictionary<Vector2, MiniGame35_Platform>();
        for (int i = 0; i < poses.Count; i++)
        {
            posDic.Add(new Vector2(i % count, i / count), poses[i]);
        }
    }

    #region 摇杆
    private void OnClickKnob_XBtn()
    {
        // 点击
        chooseIndex_x = (chooseIndex_x + 1) % 4;
        knob_XSequence = ResetSequence(knob_XSequence);
        // The angle is absolute, -90° per index, so index 2 rests at -180° and wrapping 3 → 0
        // turns the knob back to 0°.
        knob_XSequence.Append(knobButton_x.transform.DORotate(Vector3.forward * -90 * chooseIndex_x, .2f));
    }

    private void OnClickKnob_YBtn()
    {
        // 点击
        chooseIndex_y = (chooseIndex_y + 1) % 3;
        knob_YSequence = ResetSequence(knob_YSequence);
        // Three positions 120° apart: index 2 rests at -240°, and wrapping to 0 returns to 0°.
        knob_YSequence.Append(knobButton_y.transform.DORotate(Vector3.forward * -120 * chooseIndex_y, .2f));
    }
    #endregion

    #region 操作爪子
    /// <summary>
    /// With moveRight the claw may only stay or move to a higher column, otherwise only stay or go
    /// lower; a refused move blinks the lit light instead. The check uses currentIndex_x, which a
    /// running move updates only after its pause.
    /// </summary>
    private void OnClickRunBtn(bool grasp)
    {
        // x
        if (MiniGame35_2.moveRight)
        {
            if (chooseIndex_x == currentIndex_x || chooseIndex_x > currentIndex_x)
            {
                MoveTo(chooseIndex_x, chooseIndex_y, grasp);
            }
            else
            {
                // An even loop count with Yoyo leaves the light at its starting alpha; a blink still
                // running is completed first, so the next one starts from that alpha too.
                lightBlink?.Kill(true);
                lightBlink = lightRight.DOFade(0, .15f).SetLoops(4, LoopType.Yoyo);
            }
        }
        else
        {
            if (chooseIndex_x == currentIndex_x || chooseIndex_x < currentIndex_x)
            {
                MoveTo(chooseIndex_x, chooseIndex_y, grasp);
            }
            else
            {
                lightBlink?.Kill(true);
                lightBlink = lightLeft.DOFade(0, .15f).SetLoops(4, LoopType.Yoyo);
            }
        }
    }

    private void MoveTo(int x, int y, bool grasp)
    {
        MiniGame35_Platform platform = posDic[new Vector2(x, y)];
        Vector2 platformPos = platform.rect.localPosition;

        // Target length is the drop from the line's anchored y to the platform's local y; a line
        // at y 200 over a platform at y -100 stretches to 300 tall.
        Vector2 newRectSize = new Vector2(clawOriRectSize.x, clawLine.rectTransform.anchoredPosition.y - platformPos.y);
        // Each duration comes from the line's size when the run is clicked, so a claw already at
        // rest retracts in zero time.
        clawSequence = ResetSequence(clawSequence);

        // 收爪
        clawSequence.Append(clawLine.rectTransform.DOSizeDelta(clawOriRectSize, Mathf.Abs(clawOriRectSize.y - clawLine.rectTransform.sizeDelta.y) / verScale_Speed).SetEase(Ease.Linear));
        // x
        clawSequence.Append(clawLine.rectTransform.DOLocalMoveX(platformPos.x, Mathf.Abs(platformPos.x - clawLine.rectTransform.localPosition.x) / horMove_Speed).SetEase(Ease.Linear));
        // y
        clawSequence.Append(clawLine.rectTransform.DOSizeDelta(newRectSize, Mathf.Abs(newRectSize.y - clawOriRectSize.y) / verScale_Speed).SetEase(Ease.Linear).OnComplete(() =>
        {
            // Runs when the downward stretch finishes, so the gift changes hands with the claw at
            // the platform.
            Manipulator(posDic[new Vector2(x, y)], grasp);
        }));
        // interval
        clawSequence.AppendInterval(.3f);
        // Position is recorded after the 0.3 s pause, not on arrival; a run click before this
        // still compares against the old column.
        clawSequence.AppendCallback(() =>
        {
            currentIndex_x = x;
            currentIndex_y = y;
        });
        // 通爪
        clawSequence.Append(clawLine.rectTransform.DOSizeDelta(clawOriRectSize, Mathf.Abs(clawOriRectSize.y - newRectSize.y) / verScale_Speed).SetEase(Ease.Linear));
    }

    /// <summary>
    /// Fades the alert in and out over 0.4 s and repeats three times, about 1.2 s in all.
    /// </summary>
    private void DoAlert()
    {
        alertSequence = ResetSequence(alertSequence);
        alertSequence.Append(alert.DOFade(1, .2f));
        alertSequence.Append(alert.DOFade(0, .2f));
        alertSequence.SetLoops(3);
    }

    /// <summary>
    /// 执行爪子动作
    /// </summary>
    /// <param name="platform"></param>
    /// <param name="grasp">真为握取 假为放下</param>
    private void Manipulator(MiniGame35_Platform platform, bool grasp)
    {
        if (grasp)
        {
            // The claw holds one gift at a time; a second grasp alerts instead.
            if (graspSaturated)
            {
                DoAlert();
                return;
            }

            // Grasping an empty platform does nothing and leaves the claw empty.
            if (platform.Gift != null)
            {
                // Reparenting under the manipulator makes the gift follow the claw's later
                // movement.
                platform.Gift.rect.SetParent(_manipulator.transform);
                _manipulator.gift = platform.Gift;

                platform.Gift = null;
                _manipulator.DoGrasp();
                graspSaturated = true;
            }
        }
        else
        {
            // Putting down onto an occupied platform alerts and keeps the held gift.
            if (platform.Gift != null)
            {
                DoAlert();
                return;
            }

            // Release plays and the claw is marked empty even if nothing was held, and the win
            // check runs after every put-down.
            _manipulator.DoRelease();

            if (_manipulator.gift != null)
            {
                _manipulator.gift.rect.SetParent(platform.rect);
                platform.Gift = _manipulator.gift;
                _manipulator.gift = null;
            }
            graspSaturated = false;
            CheckWin();
        }
    }

    /// <summary>
    /// 收回爪子
    /// </summary>
    private void TakeBackManipulator()
    {
        // Stores a single retraction in place of the claw sequence; used from Close.
        clawSequence = ResetSequence(clawSequence);
        // 通爪
        clawSequence.Append(clawLine.rectTransform.DOSizeDelta(clawOriRectSize, Mathf.Abs(clawOriRectSize.y - clawLine.rectTransform.sizeDelta.y) / verScale_Speed).SetEase(Ease.Linear));
    }

    /// <summary>
    /// Fails on the first platform that is untyped but holds a gift, or typed but empty or holding
    /// a different GiftType; only if none fails does the stage win and this game close.
    /// </summary>
    private void CheckWin()
    {
        foreach (MiniGame35_Platform item in poses)
        {
            if (item.giftType == EGiftType.None && item.Gift != null)
            {
                return;
            }
            else if (item.giftType != EGiftType.None)
            {
                if (item.Gift == null || item.giftType != item.Gift.GiftType)
                {
                    return;
                }
                else continue;
            }
        }
        StageBase.Instance.Win();
        Close();
    }
    #endregion
}
