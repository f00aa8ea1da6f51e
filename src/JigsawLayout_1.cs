/*
 * Fills a 4 x 4 layout in which each cell's id is its own (row, column), except the last two cells
 * of the bottom row, which hold each other's ids.
 */
using UnityEngine;

public class JigsawLayout_1 : JigsawLayout
{
    public override void Init()
    {
        jigsawPlace = new Vector2[,] {
            { new Vector2(0,0),new Vector2(0,1),new Vector2(0,2),new Vector2(0,3) },
            { new Vector2(1,0),new Vector2(1,1),new Vector2(1,2),new Vector2(1,3) },
            { new Vector2(2,0),new Vector2(2,1),new Vector2(2,2),new Vector2(2,3) },
            { new Vector2(3,0),new Vector2(3,1), new Vector2(3,3),new Vector2(3,2) }};
    }
}
