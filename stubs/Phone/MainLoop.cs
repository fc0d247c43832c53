// Stand-in for the phone's main thread: posted work, awaits and Device timers run on it one at a
// time, in the order they come.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Threading;

namespace Phone
{
    public class MainLoop : SynchronizationContext
    {
        readonly BlockingCollection<Action> work = new BlockingCollection<Action>();
        readonly List<Timer> timers = new List<Timer>();

        class Timer
        {
            public long Due;
            public long Interval;
            public Func<bool> Callback;
        }

        public int ThreadId { get; } = Environment.CurrentManagedThreadId;

        public bool Quit { get; set; }

        public override void Post(SendOrPostCallback d, object state) => work.Add(() => d(state));

        public override void Send(SendOrPostCallback d, object state)
        {
            if (Environment.CurrentManagedThreadId == ThreadId)
            {
                d(state);
                return;
            }
            using (var done = new ManualResetEventSlim())
            {
                Post(_ => { d(state); done.Set(); }, null);
                done.Wait();
            }
        }

        public void StartTimer(TimeSpan interval, Func<bool> callback)
        {
            lock (timers)
            {
                timers.Add(new Timer { Due = Environment.TickCount64 + (long)interval.TotalMilliseconds, Interval = (long)interval.TotalMilliseconds, Callback = callback });
            }
        }

        /// <summary>Runs what is posted now, and what that posts, without waiting.</summary>
        public void Drain()
        {
            while (work.TryTake(out Action action))
            {
                action();
            }
        }

        /// <summary>Runs work and timers as they come due, until the given tick count or a quit. Timers
        /// follow the uptime clock, not the date.</summary>
        public void Run(long until)
        {
            while (!Quit && Environment.TickCount64 < until)
            {
                long next = until;
                foreach (Timer timer in DueTimers(ref next))
                {
                    if (!timer.Callback())
                    {
                        lock (timers) timers.Remove(timer);
                    }
                }
                long wait = Math.Min(next - Environment.TickCount64, 60000);
                if (work.TryTake(out Action action, (int)Math.Max(wait, 0)))
                {
                    action();
                }
            }
        }

        List<Timer> DueTimers(ref long next)
        {
            var due = new List<Timer>();
            long now = Environment.TickCount64;
            lock (timers)
            {
                foreach (Timer timer in timers)
                {
                    if (timer.Due <= now)
                    {
                        due.Add(timer);
                        timer.Due = now + timer.Interval;
                    }
                    if (timer.Due < next) next = timer.Due;
                }
            }
            return due;
        }
    }
}
