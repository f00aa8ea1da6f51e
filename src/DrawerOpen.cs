/*
 * Toggles a drawer image. Opening shows the drawer and swaps the open button for the close button,
 * and closing reverses all three states.
 */
using UnityEngine;
using UnityEngine.UI;

public class DrawerOpen : MonoBehaviour
{

    [SerializeField]
    Button openButton;
    [SerializeField]
    Button closeButton;
    [SerializeField]
    Image drawer;

    // Use this for initialization
    void Start()
    {
        openButton.onClick.AddListener(OnOpenClick);
        closeButton.onClick.AddListener(OnCloseClick);
    }

    private void OnDestroy()
    {
        openButton.onClick.RemoveAllListeners();
        closeButton.onClick.RemoveAllListeners();
    }

    private void OnOpenClick()
    {
        drawer.gameObject.SetActive(true);
        openButton.gameObject.SetActive(false);
        closeButton.gameObject.SetActive(true);
    }

    private void OnCloseClick()
    {
        drawer.gameObject.SetActive(false);
        openButton.gameObject.SetActive(true);
        closeButton.gameObject.SetActive(false);
    }
}
