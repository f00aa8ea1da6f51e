/*
 * Sets up a group of dial buttons and watches for all of them to reach their answers. On success,
 * it removes the dial listeners, enables each linked element, fires its click handler, and shows
 * the light.
 */
using UnityEngine;
using Escape.Core;
using UnityEngine.UI;

public class RotateParent_071 : MonoBehaviour
{
    [SerializeField] RotateButton_071[] rotateButtons;
    [SerializeField] Element[] elements;
    [SerializeField] private Image light;

    void Start()
    {
        foreach (var rotate in rotateButtons)
        {
            rotate.Init();
        }
    }

    private void OnDestroy()
    {
        foreach (var rotate in rotateButtons)
        {
            rotate.Dispose();
        }
    }

    public void CheckSuccess()
    {
        foreach (var rotate in rotateButtons)
        {
            // A single dial that is off its answer stops the check.
            if (!rotate.CheckAnswer())
            {
                return;
            }
        }
        
        OnSuccess();
    }

    void OnSuccess()
    {
        foreach (var rotate in rotateButtons)
        {
            // Removing the listeners stops further turns from changing a solved puzzle.
            rotate.Dispose();
        }

        foreach (var element in elements)
        {
            element.enabled = true;
            // A null event is passed, so each element's click handler runs without any pointer
            // data.
            element.OnPointerClick(null);
        }
        light.gameObject.SetActive(true);
    }
}
