/*
 * Stores its index as ID and wires its button to pass that index to the given callback; a null
 * callback only sets ID. Listeners are removed on destroy.
 */
using System;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class ColorPasswordItem : MonoBehaviour
{
    public int ID { get; private set; }

    [SerializeField] private Button triggerBtn;

    public void Init(int id, Action<int> triggerAction)
    {
        ID = id;
        if (triggerAction != null)
        {
            triggerBtn.onClick.AddListener(() =>
            {
                triggerAction(id);
            });
        }
    }

    private void OnDestroy()
    {
        triggerBtn.onClick.RemoveAllListeners();
    }
}
