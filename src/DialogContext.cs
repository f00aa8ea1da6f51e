/// <summary>
/// Carries optional data into a dialog; From is free-form text describing where it was opened.
/// </summary>
public class DialogContext
{
    public string From { get; protected set; }

    public DialogContext(string from = null)
    {
        From = from;
    }

    public void SetFrom(string from)
    {
        From = from;
    }
}
