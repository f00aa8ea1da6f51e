using UnityEngine;

/// <summary>
/// Hook an element calls after it is collected or combined.
/// </summary>
public abstract class ElectronicEffect : MonoBehaviour
{
    public abstract void Callback();
}
