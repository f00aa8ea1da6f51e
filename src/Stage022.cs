/*
 * Runs stage 22's scene interactions. A light button toggles between sun and moon; a picture
 * button shows a box on its first click and drops the picture on later clicks; a close button
 * shuts the first mini-game panel. Listeners are added in Awake and removed in OnDestroy. Each
 * switch to sun turns the sun element back on and calls the flower's Sunlight, which only has an
 * effect after watering.
 */
using DG.Tweening;
using Escape.Core;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class Stage022 : StageBase {
    [SerializeField] private L22_Flower flower;
    [SerializeField] private GameObject element_sun;

    [SerializeField] private Image lightImage;
    [SerializeField] private Sprite light_sun;
    [SerializeField] private Sprite light_moon;
    [SerializeField] private Button lightBtn;
    [SerializeField] private Button picBtn;
    private Sequence picSequence;


    /// <summary>
    /// Starts as sun, so the first click switches to moon.
    /// </summary>
    private bool isSunLight = true;
    int picClickCount = 0;

    [Header ("miniGame_1")]
    [SerializeField] private Button game1_CloseBtn;
    [SerializeField] private RectTransform game1_Rect;
    [SerializeField] private CanvasGroup myGroup;
    [SerializeField] private L22_Box box;
    protected override void Awake() {
        base.Awake ();
        AddEvents ();
    }

    private void OnDestroy () {
        RemoveEvents ();
        picSequence?.Kill ();
    }

    private void AddEvents () {
        lightBtn.onClick.AddListener (OnClickLightBtn);

        picBtn.onClick.AddListener (OnClickPicBtn);
        AddGame1Events ();
    }

    private void RemoveEvents () {
        lightBtn.onClick.RemoveAllListeners ();
        picBtn.onClick.RemoveAllListeners ();
        RemoveGame1Events ();
    }

    private void OnClickLightBtn () {

        isSunLight = !isSunLight;
        if (isSunLight) {
            lightImage.sprite = light_sun;
            element_sun.SetActive (true);
            flower.Sunlight ();
        } else {
            lightImage.sprite = light_moon;
            element_sun.SetActive (false);
        }
    }

    private void OnClickPicBtn () {
        picClickCount++;
        // Example: click 1 shows the box and tilts the picture; click 2 replays the drop, and once
        // it finishes the button has no listeners left.
        if (picClickCount < 2) {
            DoPicSequence1 ();
        } else {
            DoPicSequence2 ();
        }
    }

    private void DoPicSequence1 () {
        box.gameObject.SetActive (true);
        picSequence = ResetSequence (picSequence);
        picSequence.Append (picBtn.transform.DORotate (Vector3.forward * -20f, 0.7f).SetEase (Ease.InOutBack));
    }

    private void DoPicSequence2 () {
        picSequence = ResetSequence (picSequence);
        picSequence.Append (picBtn.GetComponent<RectTransform> ().DOLocalMoveY (-190f, 0.3f));
        picSequence.Append (picBtn.transform.DORotate (Vector3.forward * 5f, 0.2f).SetEase (Ease.OutBack));
        picSequence.Append (picBtn.GetComponent<RectTransform> ().DOLocalMoveY (-200f, 0.2f).SetEase (Ease.OutBack));
        // The drop's OnComplete removes all listeners, so the drop ends the picture button's role;
        // RemoveEvents clears the button again on destroy.
        picSequence.OnComplete (picBtn.onClick.RemoveAllListeners);
    }

    private void AddGame1Events () {
        // Closing also deselects the box, so its chosen state does not stay active after the panel
        // hides.
        game1_CloseBtn.onClick.AddListener (() => {
            CloseRect (game1_Rect, myGroup);
            box.UnChooseItem ();
        });
    }

    private void RemoveGame1Events () {
        game1_CloseBtn.onClick.RemoveAllListeners ();
    }
    public void OpenMission1 () {
        OpenRect (game1_Rect, myGroup);
    }
    public void CloseMission1 () {
        CloseRect (game1_Rect, myGroup);
    }

    /// <summary>
    /// Activates the panel, then tweens scale to 1, world position to the origin and alpha to 1
    /// together over 0.5 s. These tweens are not stored, so nothing stops them if the panel is
    /// closed mid-open.
    /// </summary>
    private void OpenRect (RectTransform rect, CanvasGroup group) {
        rect.gameObject.SetActive (true);
        rect.DOScale (1, 0.5f);
        rect.DOMove (Vector3.zero, 0.5f);
        group.DOFade (1, 0.5f);
    }
    /// <summary>
    /// Only shrinks and fades the panel; it stays active, so OpenRect can tween it back from its
    /// current state.
    /// </summary>
    private void CloseRect (RectTransform rect, CanvasGroup group) {
        rect.DOScale (0, 0.5f);
        group.DOFade (0, 0.5f);
    }

    private Sequence ResetSequence (Sequence sequence) {
        if (sequence != null) {
            sequence.Kill ();
        }
        sequence = DOTween.Sequence ();
        return sequence;
    }
}
