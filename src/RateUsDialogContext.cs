/// <summary>
/// Carries an optional key to the rate-us dialog and passes from to the base.
/// </summary>
public class RateUsDialogContext : DialogContext
{
    public string Key { get; private set; }

    public RateUsDialogContext(string key = null, string from = null) : base(from)
    {
        Key = key;
    }
}
