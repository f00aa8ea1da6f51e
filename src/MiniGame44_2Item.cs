/*
 * A slot that may hold a tile image; it forwards its button clicks to the action given in Init and
 * removes its listeners when destroyed.
 */
using System;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class MiniGame44_2Item : MonoBehaviour
{
    [SerializeField] public RectTransform rect;
    [SerializeField] public Image target;
    [SerializeField] private Button btn;

    public void Init(Action action)
    {
        btn.onClick.AddListener(() => { action.Invoke();});

    }

    private void OnDestroy()
    {
        btn.onClick.RemoveAllListeners();
    }

    
   
}
