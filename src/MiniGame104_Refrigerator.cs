/*
 * Toggles the fridge between its open and closed images. Both buttons call the same handler, which
 * flips isDoorOpen, so exactly one of doorOpen and doorClose is active. The door starts closed
 * because the bool defaults to false.
 */
using UnityEngine;
using UnityEngine.UI;

public class MiniGame104_Refrigerator : MonoBehaviour
{
    [SerializeField] private Button openDoorBtn;
    [SerializeField] private Button closeDoorBtn;
    [SerializeField] private GameObject doorOpen;
    [SerializeField] private GameObject doorClose;
    private bool isDoorOpen;

    private void Awake()
    {
        openDoorBtn.onClick.AddListener(OnDoorClick);
        closeDoorBtn.onClick.AddListener(OnDoorClick);

        doorOpen.SetActive(isDoorOpen);
        doorClose.SetActive(!isDoorOpen);
    }

    private void OnDestroy()
    {
        openDoorBtn.onClick.RemoveAllListeners();
        closeDoorBtn.onClick.RemoveAllListeners();
    }

    private void OnDoorClick()
    {
        // One shared handler works for both buttons because it always flips the state rather than
        // setting it.
        isDoorOpen = !isDoorOpen;
        doorOpen.SetActive(isDoorOpen);
        doorClose.SetActive(!isDoorOpen);
    }


}
