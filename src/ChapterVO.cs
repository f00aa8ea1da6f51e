/*
 * Serializable data record for one chapter: id, type, level range, name, picture and price.
 */
using System;

[Serializable]
public class ChapterVO
{
    public int ChapterId;
    public int ChapterType;
    public int StartLevel;
    public int EndLevel;
    public string ChapterName;
    public string PicName;
    public int Price;
}
