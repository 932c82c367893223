// Part of the phone stand-in (the Android/iOS platform projects are missing): the app's main thread.
// Posted work runs on the thread that calls Settle; async void work (commands, OnAppearing) is counted
// through OperationStarted/OperationCompleted, so Settle knows when the app has nothing left to do.
using System;
using System.Collections.Concurrent;
using System.Diagnostics;
using System.Threading;

namespace TorbeMex.Phone
{
    public sealed class MainLoop : SynchronizationContext
    {
        readonly BlockingCollection<(SendOrPostCallback Callback, object State)> queue = new BlockingCollection<(SendOrPostCallback, object)>();
        int running;

        public Func<bool> IsWaitingForUser { get; set; } = () => false;

        public override void Post(SendOrPostCallback d, object state) => queue.Add((d, state));

        public override void Send(SendOrPostCallback d, object state) => d(state);

        public override void OperationStarted() => Interlocked.Increment(ref running);

        public override void OperationCompleted() => Interlocked.Decrement(ref running);

        public override SynchronizationContext CreateCopy() => this;

        // Runs posted work until the app is idle (or waits for the user), at most the given time.
        public void Settle(TimeSpan limit)
        {
            SetSynchronizationContext(this);
            var clock = Stopwatch.StartNew();
            var quietSince = clock.Elapsed;
            while (clock.Elapsed < limit)
            {
                if (queue.TryTake(out var work, 20))
                {
                    work.Callback(work.State);
                    quietSince = clock.Elapsed;
                    continue;
                }
                var idle = Volatile.Read(ref running) <= 0 || IsWaitingForUser();
                if (idle && clock.Elapsed - quietSince > TimeSpan.FromMilliseconds(150))
                {
                    return;
                }
            }
        }
    }
}
