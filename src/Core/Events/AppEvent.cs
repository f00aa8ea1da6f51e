/*
 * Holds an event's type, an optional boxed payload set through Create, and a cancel flag and
 * dispatch target.
 */
namespace Core.Events
{
    public class AppEvent
    {
        public AppEventType Type { get; private set; }
        internal bool IsCancelNow = false;
        internal IEventDispatcher Target = null;
        private object value = null;
        
        public static AppEvent Create<T>(AppEventType type, T value = default(T)) =>
            new AppEvent(type) { value = value };

        public AppEvent(AppEventType type)
        {
            Type = type;
        }

        /// <summary>
        /// Copies only Type; the payload, cancel flag and target are left at their defaults.
        /// </summary>
        public virtual AppEvent Clone()
        {
            return new AppEvent(Type);
        }

        public void StopPropagation()
        {
            IsCancelNow = true;
        }
        
        /// <summary>
        /// The cast throws when T does not match the stored payload.
        /// </summary>
        public T GetValue<T>()
        {
            return (T)value;
        }
    }
}
