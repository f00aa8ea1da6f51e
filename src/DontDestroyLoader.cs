/*
 * Instantiates each listed prefab once per run and keeps it across scene loads. A static flag, set
 * even when the array is null, stops any later Awake from doing anything.
 */
using UnityEngine;

public class DontDestroyLoader : MonoBehaviour
{
    private static bool isLoaded = false;
    public GameObject[] prefabs;

    void Awake()
    {
        if (isLoaded)
        {
            return;
        }
        isLoaded = true;
        if (prefabs == null)
        {
            return;
        }
        foreach (GameObject prefab in prefabs)
        {
            Object.DontDestroyOnLoad(Object.Instantiate(prefab));
        }
    }
}
