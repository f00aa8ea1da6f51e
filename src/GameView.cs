/*
 * Moves between the main view and two rooms. Each move fades a full-screen mask in, swaps which
 * room is active and resets roomParent while the screen is covered, then fades the mask out.
 * Entering the basement needs both the ladder and curtain flags, and entering the left room needs
 * the door's key flag. When a requirement is missing, a toast is shown instead of a transition.
 * When the electric box wire is already obtained, the basement's switch is turned on as it is
 * entered.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class GameView : MonoBehaviour
{
    [SerializeField] private RoomProgress basement;
    [SerializeField] private RoomProgress leftRoom;
    [SerializeField] private GameObject main;
    [SerializeField] private HoleOnGround_L1004 holeOnGround;
    [SerializeField] private CurtainSwitch_L1004 curtainSwitch;
    [SerializeField] private Door_Right_L1004 doorLeft;
    [SerializeField] private ElectricBox_L1004 electricBox;
    [SerializeField] private Button basementEnterMain;
    [SerializeField] private Button leftRoomEnterMain;
    [SerializeField] private Button enterBasement;
    [SerializeField] private Button enterLeftRoom;
    [SerializeField] private RectTransform roomParent;
    [SerializeField] private Image mask;
    /// <summary>
    /// Holds the latest transition; each successful click builds a new sequence and overwrites this
    /// field.
    /// </summary>
    private Sequence tweener;

    private void Start()
    {
        // A zero-duration fade leaves the mask fully transparent at start, which matches the alpha
        // that each transition fades back to.
        mask.DOFade(0, 0);
        // With raycastTarget off, the transparent mask does not block clicks on the room below;
        // each transition turns it on, so no door is clicked while the fade runs.
        mask.raycastTarget = false;
        basementEnterMain.onClick.AddListener(OnEnterMainClicked);
        leftRoomEnterMain.onClick.AddListener(OnEnterMainClicked);
        enterBasement.onClick.AddListener(OnEnterBasementClicked);
        enterLeftRoom.onClick.AddListener(OnEnterLeftRoomClicked);
    }

    private void OnDestroy()
    {
        basementEnterMain.onClick.RemoveAllListeners();
        leftRoomEnterMain.onClick.RemoveAllListeners();
        enterBasement.onClick.RemoveAllListeners();
        enterLeftRoom.onClick.RemoveAllListeners();
    }

    private void OnEnterMainClicked()
    {
        mask.gameObject.SetActive(true);
        mask.raycastTarget = true;
        // A transition takes 0.5s in total. The mask fades to opaque over 0.25s, the swap callback
        // runs while the screen is covered, then the mask fades clear over 0.25s and is
        // deactivated.
        tweener = DOTween.Sequence();
        tweener.Append(mask.DOFade(1, 0.25f));
        tweener.AppendCallback(() =>
        {
            // Returns roomParent to its origin, so the newly shown view does not open at an
            // earlier offset.
            roomParent.localPosition = Vector3.zero;
            basement.gameObject.SetActive(false);
            leftRoom.gameObject.SetActive(false);
            main.gameObject.SetActive(true);
        });
        tweener.Append(mask.DOFade(0, 0.25f));
        tweener.AppendCallback(() => { mask.gameObject.SetActive(false); });
    }

    private void OnEnterBasementClicked()
    {
        // Both flags are required. The branches below pick the toast that names what is still
        // missing: for example, a found ladder with the curtain still shut gives the curtain
        // message.
        if (holeOnGround.isGetLadder && curtainSwitch.isCurtainHide)
        {
            mask.gameObject.SetActive(true);
            mask.raycastTarget = true;
            tweener = DOTween.Sequence();
            tweener.Append(mask.DOFade(1, 0.25f));
            tweener.AppendCallback(() =>
            {
                roomParent.localPosition = Vector3.zero;
                main.gameObject.SetActive(false);
                basement.gameObject.SetActive(true);
                // The switch is only turned on here, and only when the wire is already obtained; a
                // false flag leaves the basement as it was.
                if (electricBox.isGetResistanceWire)
                {
                    basement.SetSwitchState(true);
                }
            });
            tweener.Append(mask.DOFade(0, 0.25f));
            tweener.AppendCallback(() => { mask.gameObject.SetActive(false); });
        }
        else if (holeOnGround.isGetLadder)
        {
            ToastContext toastContext = new ToastContext("Please open the curtain.", 1.0f);
            DialogManager.ShowDialog(DialogType.Toast, toastContext);
        }
        else if (curtainSwitch.isCurtainHide)
        {
            ToastContext toastContext = new ToastContext("Please find the ladder.", 1.0f);
            DialogManager.ShowDialog(DialogType.Toast, toastContext);
        }
        else
        {
            ToastContext toastContext = new ToastContext("Please find the ladder and open the curtain.", 1.0f);
            DialogManager.ShowDialog(DialogType.Toast, toastContext);
        }
    }

    private void OnEnterLeftRoomClicked()
    {
        // The door's trigger callback sets this flag; without it, a toast is shown and no
        // transition runs.
        if (doorLeft.isGetKey)
        {
            mask.gameObject.SetActive(true);
            mask.raycastTarget = true;
            tweener = DOTween.Sequence();
            tweener.Append(mask.DOFade(1, 0.25f));
            tweener.AppendCallback(() =>
            {
                roomParent.localPosition = Vector3.zero;
                main.gameObject.SetActive(false);
                leftRoom.gameObject.SetActive(true);
            });
            tweener.Append(mask.DOFade(0, 0.25f));
            tweener.AppendCallback(() => { mask.gameObject.SetActive(false); });
        }
        else
        {
            ToastContext toastContext = new ToastContext("Please find the key.", 1.0f);
            DialogManager.ShowDialog(DialogType.Toast, toastContext);
        }
    }
}
