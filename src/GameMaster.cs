/*
 * A scene-level singleton that turns off Unity logging on Awake and, on Start, broadcasts OnInit
 * and then OnStart to its own GameObject and every child.
 */
using UnityEngine;

public class GameMaster : MonoBehaviour
{
    public static GameMaster Instance { get; private set; }

    private void Awake()
    {
        // The last instance to Awake wins, and OnDestroy clears the reference.
        Instance = this;
        Debug.unityLogger.logEnabled = false;
    }

    private void OnDestroy()
    {
        Instance = null;
    }

    private void Start()
    {
        // Every receiver gets OnInit before any receiver gets OnStart. DontRequireReceiver means
        // objects without the method are skipped without error.
        BroadcastMessage("OnInit", SendMessageOptions.DontRequireReceiver);
        BroadcastMessage("OnStart", SendMessageOptions.DontRequireReceiver);
    }
}
