/*
 * Layouts hold a fixed grid of integers in jigsawPlace. The base Init leaves it null, and
 * NumJigsawLayout_1 fills it with a 10-row by 11-column table.
 */
using UnityEngine;

public class NumJigsawLayout : MonoBehaviour
{
    public int[,] jigsawPlace;
    public virtual void Init()
    {

    }
}

public class NumJigsawLayout_1 : NumJigsawLayout
{
    public override void Init()
    {
        jigsawPlace = new int[,]
        {
            {10,10,4,6,7,7,7,7,7,6,4},
            {2,2,0,1,1,0,0,0,1,1,0},
            {4,4,1,1,1,1,0,1,1,1,1},
            {10,9,1,1,1,1,1,1,1,1,1},
            {10,9,1,1,1,1,1,1,1,1,1},
            {10,9,1,1,1,1,1,1,1,1,1},
            {10,7,0,1,1,1,1,1,1,1,0},
            {10,5,0,0,1,1,1,1,1,0,0},
            {10,3,0,0,0,1,1,1,0,0,0},
            {10,11,0,0,0,0,1,0,0,0,0}
        };
    }
}
