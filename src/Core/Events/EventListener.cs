/*
 * Signature of the callback each Listener wraps; it receives the event.
 */
namespace Core.Events
{
    public delegate void EventListener(AppEvent evt);
}
