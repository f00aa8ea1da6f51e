/*
 * A confirmation dialog for leaving a game: Yes navigates to the home scene with a flash
 * transition, and Cancel closes the dialog. Button listeners are attached in Initialize and all
 * removed in WillClose.
 */
using UnityEngine;
using UnityEngine.UI;

public class GameBackDialogContext : DialogContext
{
    /// <summary>
    /// Carries no data; it passes null as the origin to the base context.
    /// </summary>
    public GameBackDialogContext() : base(null) {}
}
public class GameBackDialog : DialogBase<GameBackDialogContext>
{
    [SerializeField] private Button yesBtn = null;
    [SerializeField] private Button cancelBtn = null;


    public override DialogType DialogType
    {
        get { return DialogType.GameBackDialog; }
    }

    public override void Initialize(DialogContext context)
    {
        base.Initialize(context);
        // Listeners are removed again in WillClose, so reopening the dialog does not stack
        // duplicate handlers.
        AddEvents();
    }

    protected override void WillClose()
    {
        base.WillClose();
        RemoveEvents();
    }

    private void AddEvents() {
        yesBtn.onClick.AddListener(OnClickYesBtn);
        cancelBtn.onClick.AddListener(OnClickCancelBtn);

    }

    private void RemoveEvents() {
        yesBtn.onClick.RemoveAllListeners();
        cancelBtn.onClick.RemoveAllListeners();
    }

    /// <summary>
    /// The dialog is not closed here; leaving the scene is relied on to take it away.
    /// </summary>
    private void OnClickYesBtn() {
        SceneNavigator.GoHome(TransitionType.Flash);
    }

    private void OnClickCancelBtn() {
        this.Close();
    }
}
