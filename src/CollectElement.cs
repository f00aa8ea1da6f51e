/*
 * A button that stands in for a hidden element. Clicking it activates the element, replays the
 * element's pointer click with no event data, then hides the button.
 */
using UnityEngine;
using UnityEngine.UI;

public class CollectElement : MonoBehaviour
{
    [SerializeField]
    private Button myButton;


    [SerializeField]
    private Escape.Core.Element  element;
    // Start is called before the first frame update
    void Start()
    {
        myButton.onClick.AddListener(OnMyButtonClicked);
    }


    private void OnDestroy()
    {
        myButton.onClick.RemoveAllListeners();
    }
    void OnMyButtonClicked()
    {
        element.gameObject.SetActive(true);
        element.OnPointerClick(null);
        myButton.gameObject.SetActive(false);
    }
}
