/*
 * Checks the event dispatcher's run order, its handling of listeners added or removed
 * mid-dispatch, stop-propagation and multi-value payloads. Each test gets a new dispatcher and
 * log, because xUnit builds a fresh instance per test. Listeners only append their name to the
 * shared log, and Dispatch returns a copy of one GAME_WIN pass, so each assertion reads the exact
 * run order of a single pass.
 */
using System.Collections.Generic;
using Core;
using Core.Events;
using Xunit;

namespace Game.Tests
{
    public class EventDispatcherTests
    {
        const AppEventType Type = AppEventType.GAME_WIN;

        readonly EventDispatcher dispatcher = new EventDispatcher();
        readonly List<string> log = new List<string>();

        /// <summary>
        /// Builds a listener that ignores the event and records only the given name.
        /// </summary>
        EventListener Log(string name) => e => log.Add(name);

        List<string> Dispatch()
        {
            // Clearing first keeps earlier passes out of the result, and the copy keeps later
            // passes from changing a list already returned.
            log.Clear();
            dispatcher.DispatchEvent(Type);
            return new List<string>(log);
        }

        [Fact]
        public void HigherPriorityRunsFirstEqualInAddOrderAndDuplicatesAreIgnored()
        {
            // a is added twice, and the expected order shows the second add at priority 10 is
            // ignored. a keeps the default priority, which runs below 5, and it runs ahead of c
            // because it was added first.
            EventListener a = Log("a");
            dispatcher.AddEventListener(Type, a);
            dispatcher.AddEventListener(Type, Log("b"), 5);
            dispatcher.AddEventListener(Type, Log("c"));
            dispatcher.AddEventListener(Type, Log("d"), 5);
            dispatcher.AddEventListener(Type, a, 10);

            Assert.Equal(new[] { "b", "d", "a", "c" }, Dispatch());
        }

        [Fact]
        public void ListenerRemovedDuringDispatchSkipsNoneRepeatsNoneAndDoesNotRunLater()
        {
            // b removes itself, a (already run) and d (not yet run). In this pass d is skipped and
            // c is neither skipped nor repeated. In the next pass only c is left.
            EventListener a = Log("a"), c = Log("c"), d = Log("d");
            EventListener b = null;
            b = e => {
                log.Add("b");
                dispatcher.RemoveEventListener(Type, b);
                dispatcher.RemoveEventListener(Type, a);
                dispatcher.RemoveEventListener(Type, d);
            };
            foreach (var l in new[] { a, b, c, d })
                dispatcher.AddEventListener(Type, l);

            Assert.Equal(new[] { "a", "b", "c" }, Dispatch());
            Assert.Equal(new[] { "c" }, Dispatch());
        }

        [Fact]
        public void ListenerAddedDuringDispatchRunsFromTheNextPass()
        {
            EventListener c = Log("c");
            // The priority-10 listener added here does not run in the current pass, but it leads
            // the next one.
            dispatcher.AddEventListener(Type, e => {
                log.Add("a");
                dispatcher.AddEventListener(Type, Log("new"), 10);
                // A removal after the pass copied its list still keeps c from running.
                dispatcher.RemoveEventListener(Type, c);
            });
            dispatcher.AddEventListener(Type, Log("b"));
            dispatcher.AddEventListener(Type, c);

            Assert.Equal(new[] { "a", "b" }, Dispatch());
            Assert.Equal(new[] { "new", "a", "b" }, Dispatch());
        }

        [Fact]
        public void StopPropagationStopsTheRemainingListeners()
        {
            dispatcher.AddEventListener(Type, Log("a"), 1);
            // b halts the pass so c never runs. The second pass gives the same result, which shows
            // the stop holds for that pass only and removes no listener.
            dispatcher.AddEventListener(Type, e => { log.Add("b"); e.StopPropagation(); });
            dispatcher.AddEventListener(Type, Log("c"));

            Assert.Equal(new[] { "a", "b" }, Dispatch());
            Assert.Equal(new[] { "a", "b" }, Dispatch());
        }

        [Fact]
        public void SeveralValuesArriveAsMultiValueInArgumentOrder()
        {
            MultiValue<int, string> pair = null;
            MultiValue<int, string, bool, float, char> five = null;
            // Several values after the event type arrive as one MultiValue whose v1..vN follow
            // argument order, so listeners must ask for the matching generic arity.
            dispatcher.AddEventListener(AppEventType.PAYMENT_SUCCEED, e => pair = e.GetValue<MultiValue<int, string>>());
            dispatcher.AddEventListener(AppEventType.PAYMENT_FAILED, e => five = e.GetValue<MultiValue<int, string, bool, float, char>>());

            dispatcher.DispatchEvent(AppEventType.PAYMENT_SUCCEED, 7, "msg");
            dispatcher.DispatchEvent(AppEventType.PAYMENT_FAILED, 1, "two", true, 4f, '5');

            Assert.Equal((7, "msg"), (pair.v1, pair.v2));
            Assert.Equal((1, "two", true, 4f, '5'), (five.v1, five.v2, five.v3, five.v4, five.v5));
        }
    }
}
