using UnityEngine;

/// <summary>
/// Level-specific success of a MiniGame_Drag board; call closes the board.
/// </summary>
public abstract class MiniGameDragCall : MonoBehaviour
{
    public abstract void Succeed(System.Action call);
}
