/*
 * Plays a "+N" label and a burst of 20 coin sprites that fly to a target image, shown as a stacked
 * dialog that closes itself when the animation ends. The static AddCredits builds the context and
 * asks DialogManager to show the dialog. Initialize copies the context values into fields, and
 * DoOpenAction then builds a single DOTween sequence. In that sequence the label scales in, and
 * each coin is spawned, faded and scaled in, pushed out by a random offset, flown to the target
 * and destroyed. Completing the sequence closes the dialog.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class AddCreditsActionContext : DialogContext
{
    /// <summary>
    /// Only sets the label text ("+ " plus this value); the number of coins flown is fixed at 20
    /// whatever this is.
    /// </summary>
    public int AddCoins { get; private set; }
    /// <summary>
    /// Its world position at the time the animation is built is where every coin flies to.
    /// </summary>
    public Image Target { get; private set; }
    public Vector3 StartPos { get; private set; }
    public AddCreditsActionContext(int addCoins, Image target, Vector3 startPos, string from = null) : base(from)
    {
        AddCoins = addCoins;
        Target = target;
        StartPos = startPos;
    }
}
public class AddCreditsAction : DialogBase<AddCreditsActionContext>
{
    [SerializeField] private Transform defaultParent = null;
    [SerializeField] private GameObject coinPrefab = null;
    [SerializeField] private Text coinsText = null;
    private int addCoins = 0;
    private Image target;
    private Vector3 startPos;

    /// <summary>
    /// The coins are not added to any balance here; callers such as HintDialog update GameData
    /// themselves and call this only for the visual effect.
    /// </summary>
    public static void AddCredits(int coins, Image target, Vector3 startPos)
    {
        var openContext = new AddCreditsActionContext(coins, target, startPos);
        DialogManager.ShowDialog(DialogType.AddCreditsAction, openContext, DialogShowOption.STACK);
    }
    public override DialogType DialogType
    {
        get { return DialogType.AddCreditsAction; }
    }

    /// <summary>
    /// The context values are copied here so DoAddAction can read them when the dialog opens.
    /// </summary>
    public override void Initialize(DialogContext context)
    {
        base.Initialize(context);
        addCoins = dialogContext.AddCoins;
        target = dialogContext.Target;
        startPos = dialogContext.StartPos;
    }
    protected override void DoOpenAction()
    {
        DoAddAction();
    }

    private void DoAddAction()
    {
        // Fixed coin count, independent of addCoins.
        int maxCount = 20;

        tweener = DOTween.Sequence();

        coinsText.text = "";
        coinsText.text = ("+ " + addCoins.ToString());
        // A zero-duration tween sets the scale to 0 at once, so the appended 0.5s tween grows the
        // label from nothing.
        coinsText.transform.DOScale(0, 0);
        tweener.Append(coinsText.transform.DOScale(1, 0.5f));

        SoundHelper.PlaySound("coin_appear");

        // Read once, so a target that moves during the animation is not followed.
        var endPos = target.transform.position;
        // Coin i starts at i * 0.1s, so the 20 coins start over 0s to 1.9s.
        var fire_interval = 0.1f;
        // Drawn once for the whole burst, so every coin takes the same flight time to the target.
        var every_travel_dur = UnityEngine.Random.Range(0.2f, 0.5f);

        for (int i = 0; i < maxCount; i++)
        {
            var go = GameObject.Instantiate(coinPrefab, defaultParent);
            if (i % 2 == 0) {
                go.GetComponent<RectTransform>().position = startPos;
            } else {
                go.GetComponent<RectTransform>().position = startPos;
            }
            // A jitter of up to half a world unit in x and y, so the coins do not all spawn on
            // exactly one point.
            var randomX = UnityEngine.Random.Range(-0.5f, 0.5f);
            var randomY = UnityEngine.Random.Range(-0.5f, 0.5f);
            Vector3 shiftingPos = Vector3.one;
            GetShiftingPos(out shiftingPos);

            go.transform.position = new Vector3(go.transform.position.x + randomX, go.transform.position.y + randomY, 0);

            // Starts invisible (scale 0 and alpha 0); the first two inserts grow it over 0.5s and
            // fade it in over 0.7s.
            go.transform.localScale = Vector3.zero;

            var img = go.GetComponent<Image>();
            img.DOFade(0, 0);
            tweener.Insert(i * fire_interval, go.transform.DOScale(1, 0.5f));
            tweener.Insert(i * fire_interval, img.DOFade(1, 0.7f));

            // At 0.5s after its start the coin eases outward by the pixel offset from
            // GetShiftingPos, taking 0.25s.
            tweener.Insert(i * fire_interval + 0.5f, go.transform.DOLocalMove(go.transform.localPosition + shiftingPos, 0.25f).SetEase(Ease.OutSine));

            // The flight starts 1.05s after the coin's own start. Coin 19, for example, starts at
            // 1.9s, so it flies at 2.95s and lands at 2.95s plus the flight time.
            tweener.Insert(i * fire_interval + 0.8f + 0.25f, go.transform.DOMove(endPos, every_travel_dur));
            // Each coin plays the collect sound and is destroyed at the moment it lands.
            tweener.InsertCallback(i * fire_interval + 0.8f + 0.25f + every_travel_dur, () => {
                SoundHelper.PlaySound("coin_collect");
                Destroy(go);
            });
        }
        // The sequence ends after the last inserted flight and callback, so Close runs only after
        // every coin has landed.
        tweener.OnComplete(Close);
    }

    /// <summary>
    /// Returns the local-space pop-out offset for one coin; the y part is either -100..-50 or
    /// 50..100 pixels.
    /// </summary>
    private void GetShiftingPos(out Vector3 shiftingPos)
    {
        // With integer arguments Random.Range excludes the upper bound, so this is 1 or 2, a coin
        // flip for the sign.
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
