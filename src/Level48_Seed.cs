/*
 * Tags a seed with the EType that Level48_flowerpot uses to match dropped seeds.
 */
using UnityEngine;

public class Level48_Seed : MonoBehaviour
{
    [SerializeField]
    public Level48_flowerpot.EType _type;
}
