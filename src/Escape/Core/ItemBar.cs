/*
 * Manages the fixed cells of the item bar. cellPositions and cellImages are parallel lists, so
 * index i in one matches index i in the other. On Awake, each cell shows its first child whose
 * name is in the current level's ShowItemName list. HaveSpace and GetEmptyCell report free cells,
 * and ChooseItem and UnChooseItem swap cell backgrounds to mark the selected one.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Escape.Core
{
    public class ItemBar : MonoBehaviour
    {
        public List<Transform> cellPositions;
        public List<Image> cellImages;

        [SerializeField]
        private Sprite cellSprite;

        [SerializeField]
        private Sprite activeCellSprite;



        private void Awake()
        {
            LevelVO _vo = GameData.GetLevelVoByLevel(GameData.GetCurrentLevel());

            foreach (var x in cellPositions)
            {
                for (int i = 0; i < x.childCount; i++)
                {
                    // Only the first matching child in each cell is activated; the break leaves
                    // any later match inactive.
                    if (_vo.ShowItemName.Contains(x.GetChild(i).name))
                    {
                        x.GetChild(i).gameObject.SetActive(true);
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// 获取Bar中空的位置
        /// </summary>
        /// <returns></returns>
        public Transform GetEmptyCell()
        {
            foreach (var x in cellPositions)
            {
                bool isEmpty = true;
                // GetEmptyCell is looser than HaveSpace: a cell that has children still counts as
                // empty if no active Image is found under it.
                foreach (var y in x.GetComponentsInChildren<Image>())
                {
                    if (y.gameObject.activeSelf)
                    {
                        isEmpty = false;
                        break;
                    }
                }
                if (x.childCount == 0 || isEmpty)
                {
                    return x;
                }
            }
            return null;
        }

        public bool ChooseItem(Element item, bool isChoose)
        {
            for (int i = 0; i < cellPositions.Count; i++)
            {
                // An item belongs to a cell only when its parent is that cell's transform. An item
                // placed anywhere else changes no sprite and returns false.
                if (item.transform.parent == cellPositions[i])
                {
                    cellImages[i].sprite = isChoose ? activeCellSprite : cellSprite;
                    return true;
                }
            }
            return false;
        }

        public void UnChooseItem()
        {
            for (int i = 0; i < cellPositions.Count; i++)
            {
                cellImages[i].sprite = cellSprite;
            }
        }

        /// <summary>
        /// 是否有空位
        /// </summary>
        /// <returns></returns>
        public bool HaveSpace()
        {
            foreach (var x in cellPositions)
            {
                if (x.childCount == 0)
                {
                    return true;
                }
            }
            return false;
        }
    }
}
