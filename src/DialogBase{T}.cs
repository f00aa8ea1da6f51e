/// <summary>
/// Keeps the dialog context cast to T after initializing (null if it is not a T) and clears it
/// after closing.
/// </summary>
public abstract class DialogBase<T> :
    DialogBase where T : DialogContext
{
    protected T dialogContext;

    public override void Initialize(DialogContext context)
    {
        dialogContext = context as T;
        base.Initialize(context);
    }

    protected override void DidClose()
    {
        base.DidClose();
        dialogContext = null;
    }
}
