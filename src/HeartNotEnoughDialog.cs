/*
 * A dialog shown when the player lacks hearts. Close dismisses it and asks the HUD to show its
 * next button. Buy spends 20 coins to add a heart, plays the heart animation and tries to enter
 * the level. After two seconds it takes the heart back and either runs the caller's callback or
 * loads the game scene. Heart counts are read once at Initialize.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

public class HeartNotEnoughDialog : DialogBase<HeartNotEnoughDialogContext>
{
    public override DialogType DialogType { get { return DialogType.HeartNotEnoughDialog;} }
    [SerializeField] Image bg;
    [SerializeField] Button closeButton;
    [SerializeField] Button buyButton;
    [SerializeField] Button videoButton;

    private int heartCount;
    private int maxHeartCount;
    private int enterLevel;
    private Action action;

    public override void Initialize(DialogContext context)
    {
        base.Initialize(context);
        action = dialogContext.Callback;
        // A snapshot taken once; OnBuyClicked compares against these values even after the real
        // counts change.
        heartCount = StrengthController.Instance.GetHeartCount();
        maxHeartCount = StrengthController.Instance.GetMaxHeartCount();
        enterLevel = dialogContext.EnterLevel;
        closeButton.onClick.AddListener(OnCloseClicked);
        buyButton.onClick.AddListener(OnBuyClicked);
    }

    protected override void WillClose()
    {
        closeButton.onClick.RemoveAllListeners();
        buyButton.onClick.RemoveAllListeners();
        base.WillClose();
    }

    /// <summary>
    /// The dialog closes first; the HUD is told only if one exists in the scene.
    /// </summary>
    void OnCloseClicked()
    {
        this.Close();
        if (null != GameHUD.Instance)
            GameHUD.Instance.OpenNextButton();
    }

    void OnBuyClicked()
    {
        // No purchase when the snapshot shows the hearts already full.
        if (heartCount >= maxHeartCount)
        {
            return;
        }

        // The fixed price is 20 coins; below that the coin shop opens and nothing is spent.
        if (GameData.GetUserCoins() < 20)
        {
            ShopDialog.ShowDialog(ShopType.Coin);
            return;
        }

        GameData.AddUserCoins(-20);
        // The heart is added before TryGotoLevel runs, and the scheduled callback removes it again
        // two seconds later.
        StrengthController.Instance.AddHeart(1);

        AddHeartAction.AddHearts(1, Vector3.zero);

        GameData.TryGotoLevel(enterLevel);
        // Passing this likely ties the timer to the dialog. The dialog closes only on the callback
        // path; otherwise the scene change takes it away.
        Timer.Schedule(2f, () =>
        {
            StrengthController.Instance.RemoveHeart(1);
            if (action != null)
            {
                action();
                Close();
            }
            else
            {
                SceneNavigator.GoGame(TransitionType.Flash);
            }
        }, this);
    }
}
