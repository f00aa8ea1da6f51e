/*
 * Keeps, per event type, a priority-ordered list of listeners and calls them in order when an
 * event of that type is dispatched. Adding and removing keep each type's listener list paired with
 * a list of DispatchIterator objects, so that any iterator still walking that list is told about
 * changes made from inside a running callback. Both maps are created on the first add. Both are
 * set back to null once the last type is removed, so an empty dispatcher holds no maps.
 */
using System.Collections.Generic;

namespace Core.Events
{
    public class EventDispatcher : IEventDispatcher
    {
        /// <summary>
        /// When set, this is stamped as Target on events that arrive without one, in place of this
        /// dispatcher.
        /// </summary>
        private IEventDispatcher targetDispatcher;

        private Dictionary<AppEventType, List<Listener>> eventMap;
        /// <summary>
        /// Keeps the same keys as eventMap. Entry 0 is created together with the list and is reused
        /// by dispatches while it is not Active.
        /// </summary>
        private Dictionary<AppEventType, List<DispatchIterator>> iterators;

        public EventDispatcher(IEventDispatcher target = null)
        {
            if(target != null)
                this.targetDispatcher = target;
        }

        public void AddEventListener(AppEventType type, EventListener listener, int priority = 0)
        {
            if(listener == null)
                return;

            if(eventMap == null) {
                this.eventMap = new Dictionary<AppEventType, List<Listener>>();
                this.iterators = new Dictionary<AppEventType, List<DispatchIterator>>();
            }

            // A listener that Match reports as already present is ignored, so adding it twice
            // leaves one entry with the first priority.
            if(eventMap.ContainsKey(type)) 
            {
                List<Listener> listeners = eventMap[type];
                int count = listeners.Count;
                for(int i = 0; i < count; i++)
                {
                    if(listeners[i].Match(listener))
                        return;
                }

                // Every Active iterator for this type is told to Copy before the list is changed.
                foreach(var it in iterators[type])
                {
                    if(it.Active)
                        it.Copy();
                }

                AddEventListenerByPriority(listeners, new Listener(listener, priority));
            }
            else
            {
                List<Listener> listeners = new List<Listener>();
                listeners.Add(new Listener(listener, priority));
                this.eventMap.Add(type, listeners);

                DispatchIterator it = new DispatchIterator(listeners);
                this.iterators.Add(type, new List<DispatchIterator>{it});
            }
        }

        public virtual bool HasListener(AppEventType type) 
        {
            return eventMap != null && eventMap.ContainsKey(type);
        }

        public virtual void RemoveAllEventListeners() 
        {
            this.eventMap = null;
            this.iterators = null;
        }

        public virtual void RemoveEventListener(AppEventType type, EventListener listener = null) 
        {
            if(eventMap == null || !eventMap.ContainsKey(type))
                return;

            List<Listener> listeners = eventMap[type];
            if(listeners == null)
                return;

            List<DispatchIterator> its = iterators[type];
            int count = listeners.Count;
            if(listener != null) 
            {
                // Only the first matching entry is removed. The type is dropped once its list is
                // empty.
                for(int i = 0; i < count; i++) {
                    if(listeners[i].Match(listener)) {
                        foreach(var it in its)
                            it.Remove(listeners[i], i);
                        listeners.RemoveAt(i);
                        break;
                    }
                }

                if(listeners.Count == 0) {
                    eventMap.Remove(type);
                    iterators.Remove(type);
                }
            }
            else
            {
                // Walking from the end keeps each index i valid for the iterators and for RemoveAt
                // as entries drop out.
                for(int i = count - 1; i >= 0; i--) 
                {
                    foreach(var it in its)
                        it.Remove(listeners[i], i);
                    listeners.RemoveAt(i);
                }

                eventMap.Remove(type);
                iterators.Remove(type);
            }

            // Removing the last type drops both maps, which returns the dispatcher to its state
            // before any add.
            if(eventMap.Count == 0) 
            {
                this.eventMap = null;
                this.iterators = null;
            }
        }

        public virtual void DispatchEvent(AppEvent evt)
        {
            if(eventMap == null || evt == null)
                return;

            AppEventType type = evt.Type;
            if(!eventMap.ContainsKey(type))
                return;

            List<Listener> listeners = eventMap[type];
            if(evt.Target == null) 
            {
                // Only fills a missing Target, so a Target set by the caller is kept.
                evt.Target = this.targetDispatcher != null ? this.targetDispatcher : this;
            }

            List<DispatchIterator> its = iterators[type];
            // If the cached iterator is Active, a fresh one is made and appended for this call, so
            // the walk already running is left untouched.
            DispatchIterator it = its[0];
            if(it.Active) {
                it = new DispatchIterator(listeners);
                its.Add(it);
            }

            it.Start();
            while(it.HasNext())
            {
                Listener l = it.Next();
                if(l != null) {
                    l.Callback(evt);
                    // IsCancelNow stops the remaining lower-priority listeners, and Stop and the
                    // cleanup below still run after the break.
                    if(evt.IsCancelNow) {
                        break;
                    }
                }
            }
            it.Stop();

            // A temporary iterator is discarded, while the cached one is reset to the list for the
            // next dispatch.
            if(it != its[0])
                its.Remove(it);
            else
                it.Reset(listeners);
        }

        /// <summary>
        /// Inserts before the first listener of strictly lower priority, so higher priorities run
        /// first and equal priorities keep their add order. Example: priorities 5,3,0 plus a new 3
        /// gives pos 2 and the order 5,3,3,0.
        /// </summary>
        void AddEventListenerByPriority(List<Listener> listeners, Listener listener) {
            int count = listeners.Count;
            int pos = count;
            for (int i = 0; i < count; i++) {
                if(listeners[i].Priority < listener.Priority) {
                    pos = i;
                    break;
                }
            }
            listeners.Insert(pos, listener);
        }
    }
}
