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
        // The win flag makes the fourth call win once; further calls do nothing.
        if(reachMission>=4 && !win)
        {
            win = true;
            Escape.Core.StageBase.Instance.Win();
        }
    }
}
