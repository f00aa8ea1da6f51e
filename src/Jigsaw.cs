/*
 * Builds and runs a sliding picture puzzle. Init asks the JigsawLayout for each cell's target id.
 * It then creates a PuzzleBlock per cell with its sprite and slot, and records each slot's world
 * position. A block press calls OnPuzzleBlockClicked, which uses TryChangePos to find the empty
 * tile among the four neighbours. It swaps the two blocks in currentPuzzleBlocks, tweens them to
 * the recorded slot positions, and then checks whether every block sits at its own id.
 * GetPuzzleBlockSize and GetPuzzleBlocksPos give other views the tile size and the current grid,
 * so they are only meaningful after Init.
 */
using System.Collections.Generic;
using UnityEngine;
using Core;

public class Jigsaw : MonoBehaviour
{
    [SerializeField]
    RectTransform myTransform;
    [SerializeField]
    PuzzleBlock puzzleBlockPrefab;

    [SerializeField]
    JigsawLayout jigsawLayout;
    
    /// <summary>
    /// Blocks indexed [row, column] by the slot they currently occupy; two entries are swapped on
    /// every move.
    /// </summary>
    PuzzleBlock[,] currentPuzzleBlocks;
    /// <summary>
    /// World position of each slot, captured once in Init; after a swap, blocks tween to these.
    /// </summary>
    Vector3 [,] puzzleBlocksPos;
    Vector2 mySize;
    int length;
    Vector2 itemSize;

    bool isSuccess;
    public bool IsSuccess => isSuccess;

    public void Init()
    {
        jigsawLayout.Init();
        
        mySize = myTransform.rect.size;
        
        var widthPerblock = mySize.x / jigsawLayout.jigsawX;
        var heightPerblock = mySize.y / jigsawLayout.jigsawY;
        
        // Index of the last cell in row-major order, e.g. a 4 x 4 grid gives 15.
        length = jigsawLayout.jigsawX * jigsawLayout.jigsawY - 1;
        itemSize = new Vector2(widthPerblock, heightPerblock);
        
        // Centre of the top-left cell relative to the rect's centre, e.g. a 400 x 400 rect on a 4
        // x 4 grid gives 100-unit cells and a start of (-150, 150).
        Vector2 startPos = new Vector2(-(mySize.x/2 - widthPerblock/2), mySize.y/2 - heightPerblock/2);

        currentPuzzleBlocks = new PuzzleBlock[jigsawLayout.jigsawX, jigsawLayout.jigsawY];
        puzzleBlocksPos = new Vector3[jigsawLayout.jigsawX, jigsawLayout.jigsawY];

        for (int y = 0; y < currentPuzzleBlocks.GetLength(0); y++)
        {
            for (int x = 0; x < currentPuzzleBlocks.GetLength(1); x++)
            {
                if(y * jigsawLayout.jigsawX + x <= length)
                {
                    var block = Instantiate(puzzleBlockPrefab, transform);
                    block.id = jigsawLayout.jigsawPlace[y,x];
                    // arrayPos is (row, column), the order that OnPuzzleBlockClicked and the grid
                    // arrays use.
                    block.arrayPos = new Vector2(y, x);
                    block.myTransform.sizeDelta = itemSize;
                    block.myTransform.anchoredPosition = new Vector2(startPos.x + x * widthPerblock, startPos.y - y * heightPerblock);
                    
                    // The sprite number comes from the target id, not the slot: id (2, 1) on a
                    // 4-wide grid gives 2 * 4 + 1 + 1 = 10 and loads 1_10.
                    var sprite = Resources.Load<Sprite>(string.Format("Jigsaw/Jigsaw_1/1_{0}", (int)block.id.x * jigsawLayout.jigsawX + (int)block.id.y + 1));
                    // The tile whose sprite number is 16, which is id (3, 3) on a 4 x 4 grid, is
                    // drawn fully transparent and serves as the empty tile.
                    block.Init(sprite, GetComponent<Jigsaw>(), (int)block.id.x * jigsawLayout.jigsawX + (int)block.id.y + 1 == 16);

                    currentPuzzleBlocks[y, x] = block;
                    puzzleBlocksPos[y, x] = currentPuzzleBlocks[y, x].transform.position;
                }
            }
        }
    }

    public void OnPuzzleBlockClicked(Vector2 arrayPos)
    {
        // Once solved, further presses change nothing.
        if (isSuccess) return;
        
        int posX = (int)arrayPos.x;
        int posY = (int)arrayPos.y;

        var emptyPos = TryChangePos(posX, posY);
        int changeX = (int)emptyPos.x;
        int changeY = (int)emptyPos.y;
        
        // TryChangePos returns (-1, -1) when no neighbour is the empty tile, so nothing moves,
        // though the solved check below still runs.
        if(emptyPos != Vector2.one * -1)
        {
            var temp = currentPuzzleBlocks[posX, posY];
            currentPuzzleBlocks[posX, posY] = currentPuzzleBlocks[changeX, changeY];
            currentPuzzleBlocks[changeX, changeY] = temp;

            // Each block's arrayPos must follow its new slot so that its next press reports the
            // right cell.
            currentPuzzleBlocks[posX, posY].arrayPos = arrayPos;
            currentPuzzleBlocks[changeX, changeY].arrayPos = emptyPos;
            
            currentPuzzleBlocks[posX, posY].MoveAnim(puzzleBlocksPos[posX, posY]);
            currentPuzzleBlocks[changeX, changeY].MoveAnim(puzzleBlocksPos[changeX, changeY]);
        }

        // The board is solved only when every block's id equals its (row, column); the first
        // mismatch leaves isSuccess false and ends both loops.
        for (int y = 0; y < currentPuzzleBlocks.GetLength(0); y++)
        {
            for (int x = 0; x < currentPuzzleBlocks.GetLength(1); x++)
            {
                if ((int)currentPuzzleBlocks[y, x].id.x != y || (int)currentPuzzleBlocks[y, x].id.y != x)
                {
                    isSuccess = false;
                    break;
                }

                isSuccess = true;
            }

            if (!isSuccess)
                break;
        }

        if (isSuccess)
        {
            // Reports guide step 7 before OnSuccess runs.
            Core.Reg.EventDispatcher.DispatchEvent(Core.Events.AppEventType.GuideLevel, 7);
            OnSuccess();
        }
    }

    /// <summary>
    /// Checks the neighbours at row + 1, row - 1, column + 1 and column - 1, in that order. It
    /// returns the slot of the first one whose id is (jigsawX - 1, jigsawX - 1), the empty tile.
    /// With the first layout, pressing slot (3, 3) finds the empty id at (3, 2); the swap then puts
    /// id (3, 2) there and the board is solved.
    /// </summary>
    Vector2 TryChangePos(int posX,int posY)
    {
        if(posX + 1 < jigsawLayout.jigsawX)
        {
            if(currentPuzzleBlocks[posX + 1, posY].id == Vector2.one * (jigsawLayout.jigsawX - 1))
                return new Vector2(posX + 1, posY);
        }
        
        if(posX - 1 >= 0)
        {
            if (currentPuzzleBlocks[posX - 1, posY].id == Vector2.one * (jigsawLayout.jigsawX - 1))
                return new Vector2(posX - 1, posY);
        }
        
        if(posY + 1 < jigsawLayout.jigsawX)
        {
            if (currentPuzzleBlocks[posX, posY + 1].id == Vector2.one * (jigsawLayout.jigsawX - 1))
                return new Vector2(posX, posY + 1);
        }
        
        if(posY - 1 >= 0)
        {
            if (currentPuzzleBlocks[posX, posY - 1].id == Vector2.one * (jigsawLayout.jigsawX - 1))
                return new Vector2(posX, posY - 1);
        }

        return Vector2.one * -1;
    }

    void OnSuccess()
    {
    }

    public Vector2 GetPuzzleBlockSize()
    {
        return itemSize;
    }

    /// <summary>
    /// Fills both lists in row-major slot order with each block's id and current world position, so
    /// index i of each list describes the same slot.
    /// </summary>
    public void GetPuzzleBlocksPos(out List<Vector2> allId,out List<Vector3> allPos)
    {
        List<Vector2> id = new List<Vector2>();
        List<Vector3> pos = new List<Vector3>();
        
        for (int y = 0; y < currentPuzzleBlocks.GetLength(0); y++)
        {
            for (int x = 0; x < currentPuzzleBlocks.GetLength(1); x++)
            {
                if (y * jigsawLayout.jigsawX + x <= length)
                {
                    id.Add(currentPuzzleBlocks[y,x].id);
                    pos.Add(currentPuzzleBlocks[y,x].transform.position);
                }
            }
        }

        allId = id;
        allPos = pos;
    }
}
