using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Claw of MiniGame35_1: holds the gift it grasped and shows itself closed or open.
/// </summary>
public class Manipulator : MonoBehaviour
{
    public MiniGame35_Gift gift;
    [SerializeField]
    private Image clawImage;
    [SerializeField]
    private Sprite graspSprite;
    [SerializeField]
    private Sprite releaseSprite;

    public void DoGrasp()
    {
        clawImage.sprite = graspSprite;
    }

    public void DoRelease()
    {
        clawImage.sprite = releaseSprite;
    }
}
