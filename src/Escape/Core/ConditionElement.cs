using UnityEngine.Events;

namespace Escape.Core
{
    /// <summary>
    /// Element with a condition; onTrueAction fires when CheckCondition finds it satisfied.
    /// </summary>
    public abstract class ConditionElement : Element
    {
        public UnityEvent onTrueAction = new UnityEvent();

        public abstract bool IsSatisfied();

        public void CheckCondition()
        {
            if (IsSatisfied())
            {
                onTrueAction.Invoke();
            }
        }
    }
}
