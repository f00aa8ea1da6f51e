/*
 * Tags a scene object with a group and an id, with no behavior of its own.
 */
using UnityEngine;

/// <summary>
/// 多触发元素组成物品
/// </summary>
public class MultipleTriggerElementItem : MonoBehaviour {

    [SerializeField]
    public int group;
    [SerializeField]
    public int id;
}
