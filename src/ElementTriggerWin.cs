/// <summary>
/// Effect that wins the level as soon as it is triggered.
/// </summary>
public class ElementTriggerWin : ElectronicEffect
{
    public override void Callback()
    {
        Escape.Core.StageBase.Instance.Win();
    }
}
