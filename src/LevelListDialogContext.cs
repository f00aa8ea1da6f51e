/// <summary>
/// Hands the level list dialog a chapter, the dialog it came from and the playing level, which
/// default to DialogType.Null and -1; base receives null.
/// </summary>
public class LevelListDialogContext : DialogContext
{
    public int                   PlayingLevel  { get; private set; }
    public ChapterVO             ChapterVo     { get; private set; }
    public DialogType            FromDialog    { get; private set; }

    public LevelListDialogContext(ChapterVO chapterVo, DialogType fromDialog = DialogType.Null, int playingLevel = -1 ) : base(null)
    {
        ChapterVo = chapterVo;
        FromDialog = fromDialog;
        PlayingLevel = playingLevel;
    }
}
