/*
 * On click, moves the disc Element to this object's position, activates it and starts collecting
 * it, then hides this clickable so the disc is taken only once.
 */
using Escape.Core;
using UnityEngine;
using UnityEngine.UI;

public class Level75CompactDisc : MonoBehaviour
{
    [SerializeField] private Button selfBtn;
    [SerializeField] private Element CompactDisc;

    void Start()
    {
        selfBtn.onClick.AddListener(OnClickSelfBtn);
    }

    void OnDestroy()
    {
        selfBtn.onClick.RemoveAllListeners();
    }

    void OnClickSelfBtn()
    {
        CompactDisc.transform.position = transform.position;
        CompactDisc.gameObject.SetActive(true);
        CompactDisc.InitiativeCollectItem();
        gameObject.SetActive(false);
    }
}
