/*
 * A clickable tile that flips its image between two sprites on each click, and notifies the owning
 * minigame whenever the displayed sprite equals its answer sprite.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class MiniGame68_2Item : MonoBehaviour
{
    [SerializeField] private Button selfBtn;
    [SerializeField] private Image selfImage;

    [SerializeField] private Sprite openSprite;
    [SerializeField] private Sprite hideSprite;

    [SerializeField] private Sprite answer;
    
    [SerializeField] private MiniGame68_2 _miniGame;
    
    /// <summary>
    /// Starts true, so the first click shows hideSprite.
    /// </summary>
    bool isOpen = true;
    private void Awake()
    {
        selfBtn.onClick.AddListener(OnClickBtn);
    }

    private void OnDestroy()
    {
        selfBtn.onClick.RemoveAllListeners();
    }

    void OnClickBtn()
    {
        isOpen = !isOpen;
        selfImage.sprite = isOpen ? openSprite : hideSprite;
        // The minigame is notified only when this item matches.
        if (CheckAnswer())
        {
            _miniGame.CheckAnswer();
        }
    }

    public bool CheckAnswer()
    {
        // Compares sprite references, not their pixels.
        return answer == selfImage.sprite;
    }
}
