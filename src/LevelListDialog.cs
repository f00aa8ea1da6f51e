using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The levels of one chapter. Passed and next-to-play levels can be entered (a heart is spent by
/// the item); later levels are locked, levels past the last one are coming soon.
/// </summary>
public class LevelListDialog : DialogBase<LevelListDialogContext>
{
    [SerializeField] private RectTransform content;
    [SerializeField] private LevelListItem itemPre;
    [SerializeField] private Button closeBtn;

    private List<LevelListItem> items;
    private ChapterVO chapterVo;

    public override DialogType DialogType
    {
        get { return DialogType.LevelListDialog; }
    }

    public override void Initialize(DialogContext context)
    {
        base.Initialize(context);
        chapterVo = dialogContext.ChapterVo;
        InitItems();
        closeBtn.onClick.AddListener(OnClickCloseBtn);
    }

    private void OnDestroy()
    {
        closeBtn.onClick.RemoveAllListeners();
        if (items == null)
        {
            return;
        }
        foreach (var item in items)
        {
            if (item != null)
                item.Dispose();
        }
    }

    void InitItems()
    {
        items = new List<LevelListItem>();
        for (int level = chapterVo.StartLevel; level <= chapterVo.EndLevel; level++)
        {
            var item = Instantiate(itemPre, content.transform);
            item.Init(GetState(level), level, OnGoGame, level == dialogContext.PlayingLevel);
            items.Add(item);
        }
    }

    /// <summary>
    /// Free chapters follow the max passed level, paid chapters their own best level; the level
    /// after the best one is the one to play next.
    /// </summary>
    LevelListItemState GetState(int level)
    {
        if (level > GameData.GetMaxLevelCount())
        {
            return LevelListItemState.ComingSoon;
        }

        int maxPassed = chapterVo.ChapterType == ChapterType.PAY
            ? LevelProgressManager.GetMaxPassLevelInPayChapter(chapterVo)
            : GameData.GetMaxPassedLevel();
        if (level <= maxPassed)
        {
            return LevelListItemState.Pass;
        }
        if (level == maxPassed + 1)
        {
            return LevelListItemState.Deblocking;
        }
        return LevelListItemState.Lock;
    }

    void OnGoGame(LevelListItem item)
    {
        SceneNavigator.GoGame(TransitionType.Flash);
    }

    void OnClickCloseBtn()
    {
        SoundHelper.PlaySound("button_click");
        Close();
    }
}
