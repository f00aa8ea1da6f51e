/*
 * OpenLight, which the copier's open effect calls, enables the three paper images and turns the
 * floor white.
 */
using UnityEngine;
using UnityEngine.UI;

public class MiniGame94_2 : MiniGame
{
    [SerializeField] private Image paper1;
    [SerializeField] private Image paper2;
    [SerializeField] private Image paper3;
    [SerializeField] private Image floor;
    [SerializeField] private Level94_Copier _copier;

    public void OpenLight()
    {
        paper1.enabled = true;
        paper2.enabled = true;
        paper3.enabled = true;
        floor.color = Color.white;
    }
}
