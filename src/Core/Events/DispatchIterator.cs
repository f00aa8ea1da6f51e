using System.Collections.Generic;

namespace Core.Events
{
    /// <summary>
    /// Walks one event type's listeners during a dispatch. It reads the dispatcher's own list until
    /// a listener is added mid-dispatch; then it walks a copy, so that pass keeps its listeners.
    /// </summary>
    public class DispatchIterator
    {
        private List<Listener> listeners;
        private bool copied = false;
        private int index = 0;

        public bool Active
        {
            get;
            private set;
        }

        public DispatchIterator(List<Listener> listeners)
        {
            this.listeners = listeners;
        }

        public void Copy()
        {
            this.listeners = new List<Listener>(listeners);
            this.copied = true;
        }

        /// <summary>
        /// Called before the dispatcher removes the listener at index from its list. A removed
        /// listener that has not run yet won't run in this pass; one that already ran moves the
        /// position back so the next listener isn't skipped.
        /// </summary>
        public void Remove(Listener listener, int index)
        {
            if(copied) {
                // The copy's indices differ from the dispatcher's list, and a listener added after
                // the copy is not in it.
                index = listeners.IndexOf(listener);
                if(index < 0)
                    return;
                listeners.RemoveAt(index);
            }

            if(index < this.index)
                this.index--;
        }

        public void Start()
        {
            this.index = 0;
            this.Active = true;
        }

        public bool HasNext()
        {
            return index < listeners.Count;
        }

        public Listener Next()
        {
            return listeners[index++];
        }

        public void Stop()
        {
            this.Active = false;
        }

        public void Reset(List<Listener> listeners)
        {
            this.listeners = listeners;
            this.copied = false;
        }
    }
}
