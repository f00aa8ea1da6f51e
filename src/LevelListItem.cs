/*
 * Drives one button in the level list. Init sets its text, colours, lock icon and clickability
 * from a LevelListItemState, and SetSelectSate animates the selection highlight. A click asks
 * GameData whether the level can be entered, may spend a heart, then calls back the list with this
 * item. Dispose clears the click listeners, which Init only adds.
 */
using System;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class LevelListItem : MonoBehaviour
{
    [SerializeField] private Button myButton;
    [SerializeField] private Image bg;
    [SerializeField] private Image lockImage;
    [SerializeField] private Image selectImage;
    [SerializeField] private Text levelText;


    private int    myLevel;
    private bool   isSelected;

    public int MyLevel      => myLevel;
    public bool IsSelected  => isSelected;

    private Action<LevelListItem> goGameAction;

    private Sequence selectAnimSeq;
    private Color    deblockingColor;
    private Color    lockColor;
    private Color    lockBgColor;
    public void Init(LevelListItemState state, int level ,Action<LevelListItem> goGameAction, bool isSelected = false)
    {
        myLevel        = level;
        this.isSelected = isSelected;
        this.goGameAction = goGameAction;
        
        // The highlight starts fully shown or fully hidden with no animation; SetSelectSate
        // animates later changes.
        var selectImageAlpha = isSelected ? 1 : 0;
        UnityUtil.SetAlpha(selectImage, selectImageAlpha);
        selectImage.gameObject.SetActive(isSelected);
        levelText.text  = level.ToString();
        if (myLevel == 0)
        {
            levelText.text = "Guide Level";
        }

        // Unlocked and locked text share the same colour; only the background of Lock items turns
        // grey.
        ColorUtility.TryParseHtmlString("#372312", out deblockingColor);
        
        ColorUtility.TryParseHtmlString("#372312", out lockColor);
        
        ColorUtility.TryParseHtmlString("#9D9D9D", out lockBgColor);
        // Only Pass and Deblocking register a click listener, and Pass alone shows lockImage. Lock
        // and ComingSoon disable the button instead. Each Init call adds another listener, so
        // calling Dispose before re-initialising keeps one click from firing twice.
        switch (state)
        {
            case LevelListItemState.Pass :
                lockImage.gameObject.SetActive(true);
                levelText.color = deblockingColor;
                myButton.onClick.AddListener(OnChangeLevelClicked);
                break;
            case LevelListItemState.Deblocking:
                lockImage.gameObject.SetActive(false);
                levelText.color = deblockingColor;
                myButton.onClick.AddListener(OnChangeLevelClicked);
                break;
            case LevelListItemState.Lock       :
                lockImage.gameObject.SetActive(false);
                levelText.color = lockColor;
                bg.color = lockBgColor;
                myButton.interactable = false;
                break;
            case LevelListItemState.ComingSoon       :
                lockImage.gameObject.SetActive(false);
                levelText.color         = deblockingColor;
                myButton.interactable = false;
                levelText.text  = "Coming Soon";
                break;
        }
    }

    public void SetSelectSate(bool isSelected)
    {
        this.isSelected = isSelected;
        selectImage.gameObject.SetActive(isSelected);
        // Selecting starts the highlight at 1.2x. It fades in while growing to 1.35x over 0.35 s,
        // then settles to 1x over 0.2 s, 0.55 s in all. The previous sequence is killed first so
        // the tweens never overlap.
        if (isSelected)
        {
            selectImage.rectTransform.localScale = Vector3.one * 1.2f;
            selectAnimSeq?.Kill();
            
            selectAnimSeq = DOTween.Sequence();
            selectAnimSeq.Append(selectImage.DOFade(1, 0.35f));
            selectAnimSeq.Join(
                selectImage.rectTransform.DOScale(1.35f, 0.35f).SetEase(Ease.OutSine)
                );
            selectAnimSeq.Append(
                selectImage.rectTransform.DOScale(1, .20f).SetEase(Ease.InSine)
                );
        }
        else
        {
            selectAnimSeq?.Kill();
            selectAnimSeq = DOTween.Sequence();
            selectAnimSeq.Append(selectImage.DOFade(0, 0.35f));
        }
       
    }

    public void SetName(string name)
    {
        levelText.text = name;
    }

    public void Dispose()
    {
        myButton.onClick.RemoveAllListeners();
    }

    private void OnChangeLevelClicked()
    {
        SoundHelper.PlaySound("button_click");
        // Level 0 opens without costing a heart. For it, a false TryGotoLevel falls through to a
        // second call below.
        if (myLevel == 0 && GameData.TryGotoLevel(myLevel))
        {
            goGameAction?.Invoke(this);
            return;
        }
        // Any other level the game allows costs one heart. With none left, the heart-shortage
        // dialog is stacked and the level does not open. If TryGotoLevel refuses, the click does
        // nothing beyond the sound.
        if (GameData.TryGotoLevel(myLevel) )
        {
            if (MonoSingleton<StrengthController>.Instance.GetHeartCount() > 0)
            {
                MonoSingleton<StrengthController>.Instance.RemoveHeart(1);
                goGameAction?.Invoke(this);
            }
            else
            {
                var heartNotEnoughDialogContext = new HeartNotEnoughDialogContext(myLevel,null,null);
                DialogManager.ShowDialog(DialogType.HeartNotEnoughDialog, heartNotEnoughDialogContext,
                    DialogShowOption.STACK);
            }
            
        }
        
    }
}
