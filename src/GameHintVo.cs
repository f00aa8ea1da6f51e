/*
 * Serializable container holding a list of HintVO entries.
 */
using System.Collections.Generic;

[System.Serializable]
public class GameHintVo
{
    public List<HintVO> HintVos;
}
