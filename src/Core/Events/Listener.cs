namespace Core.Events
{
    /// <summary>
    /// A registered callback with its priority; two listeners match when their callbacks are the
    /// same method on the same object.
    /// </summary>
    public class Listener
    {
        private EventListener callback;

        public int Priority
        {
            get;
            private set;
        }

        public Listener(EventListener callback, int priority)
        {
            this.callback = callback;
            this.Priority = priority;
        }

        public bool Match(EventListener listener)
        {
            return this.callback == listener;
        }

        public void Callback(AppEvent evt)
        {
            this.callback(evt);
        }
    }
}
