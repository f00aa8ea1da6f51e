/*
 * Playing the action hides the wood image and activates the whole-wood element and the slug
 * element; all three references must be assigned.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using DG;
using Escape.Core;

/// <summary>
/// 完整的木头
/// </summary>
public class ElementAction_Wood : ElementAction
{
    [SerializeField]
    private Image wood;
    [SerializeField]
    private Element allWood;
    [SerializeField]
    private Element slug;

    public override void PlayElementAction()
    {
        wood.gameObject.SetActive(false);
        allWood.gameObject.SetActive(true);
        slug.gameObject.SetActive(true);
    }

}
