/*
 * Serializable per-level record: number, pass flag and count, shown and hidden item names, and
 * passed indices.
 */
using System;
using System.Collections.Generic;

[Serializable]
public class LevelVO
{
    public int Level;
    public bool Pass = false;
    public int PassCount;
    public List<string> ShowItemName = new List<string>();
    public List<int> PassIndexs = new List<int>();
    public List<string> NotShowItemName = new List<string>();
}
