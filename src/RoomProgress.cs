/*
 * Keeps a dark room blocked until its switch is on: each mask button shows a toast when clicked.
 * SetSwitchState(true) hides every mask button and swaps hideImage for showImage, and GameView
 * calls it when the wire is obtained.
 */
using UnityEngine;
using UnityEngine.UI;

public class RoomProgress : MonoBehaviour
{
    [SerializeField] private MyState[] MyStates;
    [SerializeField] private Button[] maskButtons;
    [SerializeField] private Image showImage;
    [SerializeField] private Image hideImage;
    private bool switchOpen;

    public void SetSwitchState(bool state)
    {
        switchOpen = state;
        // A false state only stores the flag and changes nothing visible.
        if (switchOpen)
        {
            foreach (var button in maskButtons)
            {
                button.gameObject.SetActive(false);
            }

            showImage.gameObject.SetActive(true);
            hideImage.gameObject.SetActive(false);
        }
    }

    
    private void Start()
    {
        Init();
    }

    private void OnDestroy()
    {
        Dispose();
    }

    public void Init()
    {
        foreach (var button in maskButtons)
        {
            // Listeners are added without a check, so each extra Init call adds one more listener
            // per button; Dispose removes all listeners at once.
            button.onClick.AddListener(OnMaskClicked);
        }
    }

    public void Dispose()
    {
        foreach (var button in maskButtons)
        {
            button.onClick.RemoveAllListeners();
        }
    }

    private void OnMaskClicked()
    {
        ToastContext toastContext = new ToastContext("Plase Open Light!",1.0f);
        DialogManager.ShowDialog(DialogType.Toast, toastContext);
    }
    
    
}
