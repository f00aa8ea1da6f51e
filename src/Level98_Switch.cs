/*
 * A switch button that toggles an on/off flag, sends it to the pool mini game, and flips its
 * graphic upside down when off.
 */
using UnityEngine;
using UnityEngine.UI;

public class Level98_Switch : MonoBehaviour
{
    [SerializeField] private Button switchBtn = null;
    [SerializeField] private RectTransform switchRect = null;
    [SerializeField] private MIniGame98_2 pool = null;

    /// <summary>
    /// Starts false, so the first click switches the pool on.
    /// </summary>
    private bool is_open;

    private void Start()
    {
        switchBtn.onClick.AddListener(OnClickSwitchBtn);
    }

    private void OnClickSwitchBtn()
    {
        is_open = !is_open;
        pool.TriggerSwitch(is_open);
        switchRect.localScale = new Vector3(1, is_open ? 1 : -1, 1);
    }
}
