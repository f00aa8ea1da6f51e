/*
 * Base for puzzle layouts: the grid size plus each cell's target id, which subclasses fill in
 * Init.
 */
using UnityEngine;

public class JigsawLayout : MonoBehaviour
{
    public int jigsawX;
    public int jigsawY;
    public Vector2[,] jigsawPlace;

    public virtual void Init()
    {

    }
}
