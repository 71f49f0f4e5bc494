/*
 * Exercises two shared services: EventEngine maps event ids to callbacks, and TimerAxis fires
 * ITimer callbacks once their interval has passed. The timer test advances the engine clock with
 * Engine.Step and polls CheckTimer after each step, so due times show up as the engine's
 * milliseconds. Parallel runs are turned off for the assembly because these tests share
 * process-wide engine state.
 */
using System.Collections.Generic;
using QualeZo;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace GameTests
{
    public class ServiceTests
    {
        enum Sample
        {
            First = 1,
            Second = 2,
        }

        [Fact]
        public void EventsReachTheirListenersAsDispatchedAndStopAfterRemoval()
        {
            EventEngine events = new EventEngine();
            List<string> got = new List<string>();
            // id and content are printed as given, so an enum id shows its name and an int id its
            // number.
            EventCallback first = (id, content) => got.Add("first " + id + " " + content);
            EventCallback other = (id, content) => got.Add("other " + id + " " + content);
            events.AddEventListener(Sample.First, first);
            events.AddEventListener((int)Sample.First, first);
            events.AddEventListener((int)Sample.Second, other);
            // first was added twice, once by enum and once by its int value, yet this dispatch is
            // expected to give only one "first" entry.
            events.DispatchEvent(Sample.First, 5);
            events.DispatchEvent((int)Sample.Second, "x");
            Assert.Equal(new[] { "first First 5", "other 2 x" }, got);
            events.RemoveEventListener(Sample.First, first);
            events.RemoveAllEventListener(Sample.Second);
            events.DispatchEvent(Sample.First, 6);
            events.DispatchEvent(Sample.Second, 7);
            Assert.Equal(2, got.Count);
        }

        class Recorder : ITimer
        {
            public readonly List<string> Fired = new List<string>();

            public void OnTimer(uint uTimerID)
            {
                // Stamps each firing with the engine time in whole milliseconds, so "2@60" means
                // timer 2 fired at 60 ms.
                Fired.Add(uTimerID + "@" + Mathf.RoundToInt(Time.time * 1000));
            }
        }

        [Fact]
        public void TimersFireInOrderOfDueTimeForTheirCountAndStopWhenKilled()
        {
            Engine.Reset();
            TimerAxis axis = new TimerAxis();
            axis.Create();
            Recorder r = new Recorder();
            axis.SetTimer(1, 100, r);
            // Timer 2 repeats every 60 ms but only twice, so it ends after 120. Timer 1 repeats
            // every 100 ms with no count.
            axis.SetTimer(2, 60, r, 2);
            for (int i = 0; i < 20; i++)
            {
                Engine.Step();
                axis.CheckTimer();
                // The expected list stops at 1@200, so killing timer 1 after the thirteenth step
                // must come before its 300 ms firing.
                if (i == 12)
                {
                    axis.KillTimer(1, r);
                }
            }
            Assert.Equal(new[] { "2@60", "1@100", "2@120", "1@200" }, r.Fired);
        }
    }
}
