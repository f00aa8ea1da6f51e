/*
 * Finds the cup that a dragged cup was dropped onto.
 */
using UnityEngine;
using UnityEngine.UI;

public class CupParent : MonoBehaviour
{
    [SerializeField] Cup[] cups;

    public Cup JudgeTrigger(Vector3 endPos)
    {
        for (int i = 0; i < cups.Length; i++)
        {
            // The lower bound of 0.1 skips the dragged cup itself, whose position equals endPos.
            // The first cup within 1.2 units in array order wins.
            if (Vector3.Distance(cups[i].transform.position, endPos) < 1.2f && Vector3.Distance(cups[i].transform.position, endPos) > 0.1f)
            {
                return cups[i];
            }
        }
        return null;
    }
}
