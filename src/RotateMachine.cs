/*
 * Tracks which of three wheels are set to their answers. Wheels 1 and 2 together slide the left
 * box, and wheel 3 alone lowers the cover. Ids other than 1, 2 and 3 are ignored.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class RotateMachine : MonoBehaviour
{
    private bool wheel1_repair;
    private bool wheel2_repair;
    
    private bool wheel3_repair;

    [SerializeField] private Image box_L;

    [SerializeField] private Image box_R;

    [SerializeField] private Image cover;

    public void RepairWheel(int id)
    {
        switch(id)
        {
            case 1:
                this.wheel1_repair = true;
                this.CheckWheel1_2();
                break;
            case 2:
                this.wheel2_repair = true;
                this.CheckWheel1_2();
                break;
            case 3:
                this.wheel3_repair = true;
                this.CheckWheel_3();
                break;
        }
    }

    private void CheckWheel1_2()
    { 
        if(this.wheel1_repair && this.wheel2_repair)
        {
            // The offset is taken from the current local position, so each qualifying call moves
            // the box another 167 left.
            this.box_L.rectTransform.DOLocalMoveX(this.box_L.rectTransform.localPosition.x - 167f, 0.3f);
        }
    }

    private void CheckWheel_3()
    {
        if(this.wheel3_repair)
        { 
            // The cover moves down 200 from its current local y in the same relative way.
            this.cover.rectTransform.DOLocalMoveY(this.cover.rectTransform.localPosition.y - 200f, 0.3f);
        }
    }
}
