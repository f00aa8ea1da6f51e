/*
 * The trigger's callback sets isGetKey, shows the open sprite and hides the trigger, and GameView
 * needs isGetKey before it enters the left room.
 */
using UnityEngine;
using UnityEngine.UI;

public class Door_Right_L1004 : MonoBehaviour
{
    [SerializeField] private FluorescenceTrigger trigger;
    [SerializeField] private Sprite doorOpen;
    [SerializeField] private Image door;
    public bool isGetKey;
    private void Start()
    {
        if (isGetKey)
        {
            door.sprite = doorOpen;
        }
        trigger.callBack = OnTrigger;
    }

    private void OnTrigger()
    {
        isGetKey = true;
        door.sprite = doorOpen;
        trigger.gameObject.SetActive(!isGetKey);
    }
}
