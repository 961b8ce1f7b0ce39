// Stand-in for Android.OS.Looper: the app's main-thread loop. The thread that calls Prepare and
// then Loop runs every posted action in order, with a SynchronizationContext that posts back to
// it, so awaits on the main thread resume there. An exception that escapes an action ends Loop,
// as it ends the app on a device.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Threading;

namespace Android.OS
{
    public sealed class Looper
    {
        [ThreadStatic]
        static Looper current;

        readonly BlockingCollection<Action> queue = new BlockingCollection<Action>();
        readonly HashSet<Timer> timers = new HashSet<Timer>();
        readonly Thread thread = Thread.CurrentThread;
        volatile bool quitting;

        // Raised on the loop's thread after each action (what a renderer does between frames).
        public event Action Dispatched;

        Looper()
        {
        }

        public bool IsCurrentThread => Thread.CurrentThread == thread;

        public static Looper MyLooper() => current;

        public static Looper Prepare()
        {
            current = new Looper();
            SynchronizationContext.SetSynchronizationContext(new LooperSynchronizationContext(current));
            return current;
        }

        public void Loop()
        {
            foreach (var action in queue.GetConsumingEnumerable())
            {
                if (quitting)
                    break;
                action();
                Dispatched?.Invoke();
            }
        }

        // Actions posted after Quit are dropped.
        public void Post(Action action)
        {
            try
            {
                queue.Add(action);
            }
            catch (InvalidOperationException)
            {
            }
        }

        public void PostDelayed(Action action, TimeSpan delay)
        {
            var timer = new Timer(t =>
            {
                lock (timers)
                    timers.Remove((Timer)t);
                ((Timer)t).Dispose();
                Post(action);
            });
            lock (timers)
                timers.Add(timer);
            timer.Change(delay, Timeout.InfiniteTimeSpan);
        }

        // Ends Loop after the running action; actions still queued are dropped.
        public void Quit()
        {
            quitting = true;
            queue.CompleteAdding();
            lock (timers)
            {
                foreach (var timer in timers)
                    timer.Dispose();
                timers.Clear();
            }
        }

        sealed class LooperSynchronizationContext : SynchronizationContext
        {
            readonly Looper looper;

            public LooperSynchronizationContext(Looper looper) => this.looper = looper;

            public override void Post(SendOrPostCallback d, object state) => looper.Post(() => d(state));

            public override void Send(SendOrPostCallback d, object state)
            {
                if (looper.IsCurrentThread)
                {
                    d(state);
                    return;
                }
                using var done = new ManualResetEventSlim();
                looper.Post(() =>
                {
                    try
                    {
                        d(state);
                    }
                    finally
                    {
                        done.Set();
                    }
                });
                done.Wait();
            }

            public override SynchronizationContext CreateCopy() => this;
        }
    }
}
