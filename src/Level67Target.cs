/*
 * Tags an object as a coin or a code, so that combine handlers can branch on it.
 */
using UnityEngine;

public class Level67Target : MonoBehaviour
{
    public enum ETargetType
    {
        coin,
        code
    }

    [SerializeField] public ETargetType type;
}
