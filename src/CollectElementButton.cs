/*
 * Turns a UI button into a one-shot pickup: a click hides the listed items, shows the element at
 * normal scale and passes it a pointer click with no event data.
 */
using Escape.Core;

using UnityEngine;
using UnityEngine.UI;

public class CollectElementButton : MonoBehaviour
{
    [SerializeField] private Button myButton;
    [SerializeField] private Element element;
    [SerializeField] private GameObject[] closeItems;

    private void Start()
    {
        myButton.onClick.AddListener(OnCollectClick);
    }

    private void OnDestroy()
    {
        myButton.onClick.RemoveAllListeners();
    }

    private void OnCollectClick()
    {
        // closeItems may be null, and then nothing is hidden.
        if(closeItems != null)
        {
            foreach (var item in closeItems)
            {
                item.SetActive(false);
            }
        }
        element.transform.localScale = Vector3.one;
        element.gameObject.SetActive(true);
        element.OnPointerClick(null);
        // Dropping all listeners after the first click makes later clicks do nothing.
        myButton.onClick.RemoveAllListeners();
    }
}
