/// <summary>
/// Holds a toast's message and how long it stays shown, one second by default.
/// </summary>
public class ToastContext : DialogContext
{
    public string ShowMessage { get; private set; }
    public float Delay { get; private set; }

    public ToastContext(string showMessage, float delay = 1f, string from = null) : base(from)
    {
        this.ShowMessage = showMessage;
        this.Delay = delay;
    }
}
