/*
 * Stage that, after running the base Awake, passes itself and its answer to the password input.
 */
using UnityEngine;

public class PassWordStageBase : Escape.Core.StageBase
{
    [SerializeField]
    private PassWordInput passWordInput;


    protected override void Awake()
    {
        base.Awake();
        passWordInput.Init(this, this.answer);
    }
}
