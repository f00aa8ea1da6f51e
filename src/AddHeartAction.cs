/*
 * Shows a "+N" label and flies N heart sprites from a start point to a heart icon fixed in the
 * dialog's own layout, as a stacked dialog that closes when done. The static AddHearts builds the
 * context and shows the dialog, and Initialize copies its values into fields. DoOpenAction builds
 * one DOTween sequence whose per-heart timing matches AddCreditsAction: scale and fade in, push
 * out by a random offset, fly to the target, then play a sound and destroy the heart on landing.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class AddHeartActionContext : DialogContext
{
    public int AddHearts { get; private set; }
    public Vector3 StartPos { get; private set; }
    public AddHeartActionContext(int addHearts, Vector3 startPos, string from = null) : base(from)
    {
        AddHearts = addHearts;
        StartPos = startPos;
    }
}
public class AddHeartAction : DialogBase<AddHeartActionContext>
{
    [SerializeField] private Transform defaultParent = null;
    [SerializeField] private GameObject heartPrefab = null;
    [SerializeField] private Text heartsText = null;
    /// <summary>
    /// A serialized icon in the dialog, unlike AddCreditsAction where the caller passes the target
    /// image.
    /// </summary>
    [SerializeField] private Image target = null;
    private int addHearts = 0;
    private Vector3 startPos;

    /// <summary>
    /// Visual only; the caller must change the heart count itself, as HeartNotEnoughDialog does
    /// with StrengthController.
    /// </summary>
    public static void AddHearts(int hearts, Vector3 startPos)
    {
        var openContext = new AddHeartActionContext(hearts, startPos);
        DialogManager.ShowDialog(DialogType.AddHeartAction, openContext, DialogShowOption.STACK);
    }
    public override DialogType DialogType
    {
        get { return DialogType.AddHeartAction; }
    }

    public override void Initialize(DialogContext context)
    {
        base.Initialize(context);
        addHearts = dialogContext.AddHearts;
        startPos = dialogContext.StartPos;
    }
    protected override void DoOpenAction()
    {
        DoAddAction();
    }

    private void DoAddAction()
    {
        // One sprite per heart added. With 0 the loop spawns nothing, and the sequence holds only
        // the label tween before it completes and closes.
        int maxCount = addHearts;

        SoundHelper.PlaySound("strength_appear");

        tweener = DOTween.Sequence();

        heartsText.text = "";
        heartsText.text = ("+ " + addHearts.ToString());
        // A zero-duration tween snaps the label to scale 0 so the appended tween grows it in over
        // 0.5s.
        heartsText.transform.DOScale(0, 0);
        tweener.Append(heartsText.transform.DOScale(1, 0.5f));

        var endPos = target.transform.position;
        var fire_interval = 0.1f;
        // Chosen once for the whole batch, so every heart flies for the same time.
        var every_travel_dur = UnityEngine.Random.Range(0.2f, 0.5f);

        for (int i = 0; i < maxCount; i++)
        {
            var go = GameObject.Instantiate(heartPrefab, defaultParent);
            if (i % 2 == 0) {
                go.GetComponent<RectTransform>().position = startPos;
            } else {
                go.GetComponent<RectTransform>().position = startPos;
            }
            // A jitter of up to half a world unit around startPos for each heart.
            var randomX = UnityEngine.Random.Range(-0.5f, 0.5f);
            var randomY = UnityEngine.Random.Range(-0.5f, 0.5f);
            Vector3 shiftingPos = Vector3.one;
            GetShiftingPos(out shiftingPos);

            go.transform.position = new Vector3(go.transform.position.x + randomX, go.transform.position.y + randomY, 0);

            go.transform.localScale = Vector3.zero;

            var img = go.GetComponent<Image>();
            img.DOFade(0, 0);
            // Heart i appears at i * 0.1s. With 3 hearts they appear at 0s, 0.1s and 0.2s, and
            // start flying at 1.05s, 1.15s and 1.25s.
            tweener.Insert(i * fire_interval, go.transform.DOScale(1, 0.5f));
            tweener.Insert(i * fire_interval, img.DOFade(1, 0.7f));

            tweener.Insert(i * fire_interval + 0.5f, go.transform.DOLocalMove(go.transform.localPosition + shiftingPos, 0.25f).SetEase(Ease.OutSine));

            tweener.Insert(i * fire_interval + 0.8f + 0.25f, go.transform.DOMove(endPos, every_travel_dur));
            // Plays the collect sound and removes the sprite when that heart reaches the icon.
            tweener.InsertCallback(i * fire_interval + 0.8f + 0.25f + every_travel_dur, () => {
                SoundHelper.PlaySound("strength_collect");
                Destroy(go);
            });
        }
        // Closes the dialog after the last heart has landed.
        tweener.OnComplete(Close);
    }

    /// <summary>
    /// Gives the random pixel offset each heart pops out by before flying; y is -100..-50 or
    /// 50..100.
    /// </summary>
    private void GetShiftingPos(out Vector3 shiftingPos)
    {
        // Integer Random.Range excludes the max, so the result is 1 or 2.
        int xPlusOrMinus = UnityEngine.Random.Range(1, 3);
        int yPlusOrMinus = UnityEngine.Random.Range(1, 3);
        int xDistance = 0;
        int yDistance = 0;
        if (xPlusOrMinus == 1)
        {
            xDistance = UnityEngine.Random.Range(-50, -150);
        }
        else
        {
            xDistance = UnityEngine.Random.Range(50, 150);
        }

        if (yPlusOrMinus == 1) {
            yDistance = UnityEngine.Random.Range(-100, -50);
        } else {
            yDistance = UnityEngine.Random.Range(50, 100);
        }
        shiftingPos = new Vector3(xDistance, yDistance, 0);
    }
}
