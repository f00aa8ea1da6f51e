/*
 * Repairs a device by accepting an iron rod and a lemon in either order. Each item shows its part
 * in both image sets. Once both parts are present, the repaired images appear, the button mask is
 * removed, and both lights turn red.
 */
using Escape.Core;
using UnityEngine;
using UnityEngine.UI;

public class Mechanism : MultipleTriggerElement
{
    [SerializeField] private Image light1;
    [SerializeField] private Image light2;
    [SerializeField] private Sprite lightRed;
    
    [SerializeField] private GameObject ironRod;
    [SerializeField] private GameObject lemon;

    [SerializeField] private Image ironRod_Image1;
    [SerializeField] private Image lemon_Image1;
    [SerializeField] private Image repair_Image1;

    [SerializeField] private Image ironRod_Image2;
    [SerializeField] private Image lemon_Image2;
    [SerializeField] private Image repair_Image2;

    [SerializeField] private Image btnMask;
    
    public override void AddMultipleActions()
    {
        multipleActions.Add(ironRod, OnTriggerIronRod);
        multipleActions.Add(lemon, OnTriggerLemon);
    }

    void OnTriggerIronRod()
    {
        ironRod_Image1.gameObject.SetActive(true);
        ironRod_Image2.gameObject.SetActive(true);
        OnCheckRepair();
    }
    
    void OnTriggerLemon()
    {
        lemon_Image1.gameObject.SetActive(true);
        lemon_Image2.gameObject.SetActive(true);
        OnCheckRepair();
    }

    void OnCheckRepair()
    {
        // Only the first image set is checked, because both triggers always activate their two
        // images together.
        if (lemon_Image1.gameObject.activeSelf && ironRod_Image1.gameObject.activeSelf)
        {
            repair_Image1.gameObject.SetActive(true);
            repair_Image2.gameObject.SetActive(true);
            // Hiding the mask is what makes the button underneath usable.
            btnMask.gameObject.SetActive(false);
            light1.sprite = lightRed;
            light2.sprite = lightRed;
        }
    }
}
