/*
 * After the base stage setup, hands the password input this stage and its answer.
 */
using DG.Tweening;
using Escape.Core;
using UnityEngine;
using UnityEngine.UI;

public class Stage006 : StageBase
{
    [SerializeField] private PassWordInput passWordInput;
    protected override void Awake()
    {
        base.Awake();

        passWordInput.Init(this, answer);
    }

}
