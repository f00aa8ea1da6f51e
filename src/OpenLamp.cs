/*
 * Toggles a lamp with one button. Because lampOpen starts true, the first click turns it off,
 * which activates showItems and the mask and hides closeItems. The next click reverses all three.
 */
using DG.Tweening;
using Escape.Core;
using UnityEngine;
using UnityEngine.UI;

public class OpenLamp : MonoBehaviour
{
    [SerializeField]
    private Image mask;
    [SerializeField]
    private GameObject[] showItems;
    [SerializeField]
    private GameObject[] closeItems;
    [SerializeField]
    private Button lampButton;

    /// <summary>
    /// Awake doesn't apply this state, so the scene must start laid out as lit: showItems hidden,
    /// closeItems shown and the mask off.
    /// </summary>
    private bool lampOpen = true;

    private void Awake()
    {
        lampButton.onClick.AddListener(OnLampClick);
    }

    private void OnDestroy()
    {
        lampButton.onClick.RemoveAllListeners();
    }

    private void OnLampClick()
    {
        lampOpen = !lampOpen;
        // Lamp off: hidden items appear and the darkening mask comes on.
        if(!lampOpen){
            for (int i = 0; i < showItems.Length; i++)
            {
                showItems[i].gameObject.SetActive(true);
            }
            for (int i = 0; i < closeItems.Length; i++)
            {
                closeItems[i].gameObject.SetActive(false);
            }
            mask.gameObject.SetActive(true);
        }
        else{
            // Lamp on: restores the lit layout.
            for (int i = 0; i < showItems.Length; i++)
            {
                showItems[i].gameObject.SetActive(false);
            }
            for (int i = 0; i < closeItems.Length; i++)
            {
                closeItems[i].gameObject.SetActive(true);
            }
            mask.gameObject.SetActive(false);
        }
    }
}
