/// <summary>
/// Dialog context carrying a chapter index, whether the dialog was opened from home, and a playing
/// level that defaults to -1; the origin string goes to the base context.
/// </summary>
public class ChapterListDialogContext : DialogContext
{
    public readonly int Index;
    
    public int PlayingLevel { get; private set; }
    
    public readonly bool IsFromHome = true;
    
    public ChapterListDialogContext(int index = 0, bool isFromHome = true, string from = null, int playingLevel = -1) : base(from)
    {
        Index = index;
        IsFromHome = isFromHome;
        PlayingLevel = playingLevel;
    }
}
