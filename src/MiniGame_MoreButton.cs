/*
 * A mini game that opens from several buttons. Each non-null entry's click calls Open on top of
 * the base events. On removal, all listeners on those buttons are cleared.
 */
using UnityEngine;
using UnityEngine.UI;

public class MiniGame_MoreButton : MiniGame
{
    [SerializeField] private Button[] openButtons;

    protected override void AddGameEvents()
    {
        base.AddGameEvents();
        foreach (var item in openButtons)
        {
            item?.onClick.AddListener(Open);
        }
    }

    protected override void RemoveGameEvents()
    {
        base.RemoveGameEvents();
        foreach (var item in openButtons)
        {
            // RemoveAllListeners also drops any other listeners added to these buttons.
            item?.onClick.RemoveAllListeners();
        }
    }
}
