/*
 * Adds DispatchEvent overloads to IEventDispatcher that take an event type and zero to five
 * payload values. Each overload builds an AppEvent and hands it to the dispatcher's own
 * DispatchEvent. When there are two or more values, they are first packed into a single
 * MultiValue, so a listener gets one payload object in every case.
 */
using Core.Events;

namespace Core
{
    public static class EventDispatcherExtension
    {
        /// <summary>
        /// With no payload, the event is built directly from its type.
        /// </summary>
        public static void DispatchEvent(this IEventDispatcher eventDispatcher, AppEventType type)
        {
            eventDispatcher.DispatchEvent(new AppEvent(type));
        }

        /// <summary>
        /// A single value becomes the payload of the event as it is, without a MultiValue wrapper.
        /// </summary>
        public static void DispatchEvent<T>(this IEventDispatcher eventDispatcher, AppEventType type, T value)
        {
            eventDispatcher.DispatchEvent(AppEvent.Create(type, value));
        }

        public static void DispatchEvent<T1, T2>(this IEventDispatcher eventDispatcher, AppEventType type, T1 value1, T2 value2)
        {
            // The two values are packed in argument order, and listeners unpack them from that one
            // object.
            var value = MultiValue.Create(value1, value2);
            eventDispatcher.DispatchEvent(AppEvent.Create(type, value));
        }

        public static void DispatchEvent<T1, T2, T3>(this IEventDispatcher eventDispatcher, AppEventType type, T1 value1, T2 value2, T3 value3)
        {
            var value = MultiValue.Create(value1, value2, value3);
            eventDispatcher.DispatchEvent(AppEvent.Create(type, value));
        }

        public static void DispatchEvent<T1, T2, T3, T4>(this IEventDispatcher eventDispatcher, AppEventType type, T1 value1, T2 value2, T3 value3, T4 value4)
        {
            var value = MultiValue.Create(value1, value2, value3, value4);
            eventDispatcher.DispatchEvent(AppEvent.Create(type, value));
        }

        public static void DispatchEvent<T1, T2, T3, T4, T5>(this IEventDispatcher eventDispatcher, AppEventType type, T1 value1, T2 value2, T3 value3, T4 value4, T5 value5)
        {
            var value = MultiValue.Create(value1, value2, value3, value4, value5);
            eventDispatcher.DispatchEvent(AppEvent.Create(type, value));
        }
    }
}
