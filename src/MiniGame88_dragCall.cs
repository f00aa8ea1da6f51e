/*
 * When the drag mini game succeeds, the key appears, the door slides to local x -175 and the drag
 * game closes.
 */
using DG.Tweening;


using UnityEngine;
using UnityEngine.UI;

public class MiniGame88_dragCall : MiniGameDragCall
{
    [SerializeField] private Image door;
    [SerializeField] private GameObject key;
    [SerializeField] private MiniGame_Drag mini;

    public override void Succeed(System.Action call)
    {
        this.key.gameObject.SetActive(true);
        this.door.transform.DOLocalMoveX(-175f, 0.3f);
        mini.Close();
    }
}
