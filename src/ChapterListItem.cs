/*
 * Shows one chapter card. SetData fills its artwork, lock state, label and name from a ChapterVO.
 * A click on the card or its name opens the chapter's level list when the chapter is unlocked, or
 * the unlock dialog when it is not. The caller's action runs after the level list opens, and is
 * handed to the unlock dialog's context otherwise. Pay chapters get a gold lock sprite, a pay
 * label and a name tint, and play particles once unlocked.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using DG.Tweening;

public class ChapterListItem : MonoBehaviour
{
    #region ParentObject
    #endregion

    #region 组件
    [SerializeField] Image chapterImage;
    [SerializeField] Text chapterName;
    [SerializeField] Image chapterLabel;
    [SerializeField] Sprite normalLevelLabel;
    [SerializeField] Sprite payLevelLabel;
    [SerializeField] Button levelListButton;
    [SerializeField] Button chapterNameButton;
    [SerializeField] Image lockObject;
    [SerializeField] Sprite goldLockSprite;
    [SerializeField] Sprite[] itemSprites;
    [SerializeField] ParticleSystem starParticle;
    [SerializeField] ParticleSystem dotParticle;
    #endregion

    #region 私有变量
    ChapterVO chapterVo;
    Action onClickAction;
    Color lockColor;
    Color unlockColor;
    int playingLevel;
    #endregion

    #region 公有变量

    #endregion

    #region 成员属性
    [HideInInspector] public bool isUnLock;
    [HideInInspector] public float price;
    #endregion

    #region 编辑器调整信息
    #endregion

    private void Start()
    {
        levelListButton.onClick.AddListener(OnClickLevelListBtn);
        chapterNameButton.onClick.AddListener(OnClickLevelListBtn);
    }

    private void OnDestroy()
    {
        levelListButton.onClick.RemoveAllListeners();
        chapterNameButton.onClick.RemoveAllListeners();
    }

    public void SetData(ChapterVO chapterVo, Action action, int playingLevel)
    {
        this.chapterVo = chapterVo;
        this.onClickAction = action;
        // The colours are parsed before SetLock because SetLock applies them.
        ColorUtility.TryParseHtmlString("#9D9D9D", out lockColor);
        ColorUtility.TryParseHtmlString("#FFFFFF", out unlockColor);
        SetImage(chapterVo.ChapterId);
        SetLock(chapterVo);
        SetLabel(chapterVo);
        price = chapterVo.Price;
        this.playingLevel = playingLevel;
    }

    private void SetImage(int picId)
    {
        // Ids past the end of the sprite array reuse the last sprite: with 10 sprites, chapter 12
        // maps to index 9.
        chapterImage.sprite = itemSprites[picId - 1 > itemSprites.Length - 1 ? itemSprites.Length - 1 : picId - 1];
        chapterImage.SetNativeSize();
    }

    private void SetLock(ChapterVO chapterVo)
    {
        // Stored in the public isUnLock, which the click handler reads to choose which dialog to
        // open.
        isUnLock = GameData.GetChapterUnlockState(chapterVo.ChapterId);
        lockObject.gameObject.SetActive(!isUnLock);
        if(chapterVo.ChapterType == ChapterType.PAY)
        {
            lockObject.sprite = goldLockSprite;
            lockObject.SetNativeSize();
        }
        // Locked cards tint image and label grey (#9D9D9D), and unlocked ones reset to white. A
        // later SetData call after unlocking therefore clears the grey.
        if (!isUnLock)
        {
            chapterImage.color = lockColor;
            chapterLabel.color = lockColor;
        }
        else
        {
            chapterImage.color = unlockColor;
            chapterLabel.color = unlockColor;
            if(chapterVo.ChapterType == ChapterType.PAY)
            {
                starParticle.Play();
                dotParticle.Play();
            }
        }
    }

    private void SetLabel(ChapterVO chapterVo)
    {
        chapterName.text = "Chapter " + chapterVo.ChapterId.ToString();
        chapterLabel.sprite = chapterVo.ChapterType == ChapterType.PAY ? payLevelLabel : normalLevelLabel;
        Color nameColor;
        ColorUtility.TryParseHtmlString("#D9D9D9", out nameColor);
        // Only pay chapters get the lighter name colour; normal chapters keep the Text's existing
        // colour.
        if(chapterVo.ChapterType == ChapterType.PAY)
        {
            chapterName.color = nameColor;
        }
    }

    private void OnClickLevelListBtn()
    {
        if (isUnLock)
        {
            // The level list is stacked on top and is given ChapterListDialog along with the
            // playing level stored by SetData.
            DialogManager.ShowDialog(DialogType.LevelListDialog, new LevelListDialogContext(chapterVo, DialogType.ChapterListDialog, playingLevel), DialogShowOption.STACK);
            onClickAction?.Invoke();
        }
        else
        {
            DialogManager.ShowDialog(DialogType.OpenChapterDialog, new OpenChapterDialogContext(chapterVo, onClickAction, DialogType.Null), DialogShowOption.STACK);
        }
    }
}
