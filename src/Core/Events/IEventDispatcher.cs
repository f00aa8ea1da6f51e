/*
 * Contract for any object that can send out an AppEvent.
 */
namespace Core.Events
{
    public interface IEventDispatcher
    {
        void DispatchEvent(AppEvent evt);
    }
}
