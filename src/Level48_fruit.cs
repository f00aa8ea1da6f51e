/*
 * Tags a fruit with the EType that Level48_Compound matches and sums.
 */
using UnityEngine;

public class Level48_fruit : MonoBehaviour
{
    [SerializeField]
    public Level48_flowerpot.EType _type;
}
