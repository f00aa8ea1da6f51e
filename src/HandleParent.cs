/*
 * Initialises every handle at Start and removes their click listeners on destroy; CheckAnswer,
 * which each handle calls after its rotation tween, wins the stage only when every handle is on
 * its target step.
 */
using Escape.Core;
using UnityEngine;
using Random = UnityEngine.Random;

public class HandleParent : MonoBehaviour
{
    [SerializeField] private Handle_040[] handles;
    [SerializeField] private MiniGame miniGame;

    void Start()
    {
        foreach (var item in handles)
        {
            item.Init();
        }
    }

    void OnDestroy()
    {
        foreach (var item in handles)
        {
            item.Dispose();
        }
    }

    public void CheckAnswer()
    {
        for (var i = 0; i < handles.Length; i++)
        {
            if (!handles[i].IsEquation())
            {
                return;
            }
        }
        miniGame.Close();
        StageBase.Instance.Win();
    }
}
