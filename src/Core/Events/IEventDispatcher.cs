namespace Core.Events
{
    public interface IEventDispatcher
    {
        void AddEventListener(AppEventType type, EventListener listener, int priority = 0);

        void RemoveEventListener(AppEventType type, EventListener listener = null);

        void DispatchEvent(AppEvent evt);
    }
}
