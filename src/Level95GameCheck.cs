using UnityEngine;

/// <summary>
/// Counts solved tasks; the stage wins once four are reached.
/// </summary>
public class Level95GameCheck : MonoBehaviour
{
    private int reachMission;
    private bool win;

    public void ReachNewMission()
    {
        reachMission++;
        CheckWin();
    }

    private void CheckWin()
    {
        // At or past four, each further call wins again, since the win flag is never set.
        if(reachMission>=4)
        {
            Escape.Core.StageBase.Instance.Win();
        }
    }
}
