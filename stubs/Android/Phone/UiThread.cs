// The stand-in phone's UI thread (not Android's Looper): a queue of posted work that the phone
// runs between commands, with the app's pending async operations counted so `wait` knows when
// the app is idle.
using System;
using System.Collections.Generic;
using System.Threading;

namespace Android.Phone;

public sealed class UiThread : SynchronizationContext
{
    readonly object gate = new object();
    readonly List<(DateTime Due, long Seq, SendOrPostCallback Callback, object State)> queue =
        new List<(DateTime, long, SendOrPostCallback, object)>();
    readonly AutoResetEvent posted = new AutoResetEvent(false);
    long seq;
    int operations;

    // The UI thread of the running app process, if any.
    public static UiThread Current => SynchronizationContext.Current as UiThread;

    public override SynchronizationContext CreateCopy() => this;

    public override void Post(SendOrPostCallback d, object state) => PostAt(DateTime.MinValue, d, state);

    public void Post(Action action) => Post(_ => action(), null);

    public void PostDelayed(Action action, long delayMillis) =>
        PostAt(DateTime.UtcNow.AddMilliseconds(Math.Max(0, delayMillis)), _ => action(), null);

    void PostAt(DateTime due, SendOrPostCallback d, object state)
    {
        lock (gate)
        {
            queue.Add((due, seq++, d, state));
        }
        posted.Set();
    }

    // async void methods started on this thread count as outstanding work until they end.
    public override void OperationStarted() => Interlocked.Increment(ref operations);

    public override void OperationCompleted()
    {
        Interlocked.Decrement(ref operations);
        posted.Set();
    }

    internal int Operations => Volatile.Read(ref operations);

    // Takes the next item that is due (oldest first), if any.
    bool TakeDue(out SendOrPostCallback callback, out object state)
    {
        lock (gate)
        {
            var now = DateTime.UtcNow;
            var best = -1;
            for (var i = 0; i < queue.Count; i++)
            {
                if (queue[i].Due <= now && (best < 0 || queue[i].Due < queue[best].Due
                    || (queue[i].Due == queue[best].Due && queue[i].Seq < queue[best].Seq)))
                {
                    best = i;
                }
            }
            if (best < 0)
            {
                callback = null;
                state = null;
                return false;
            }
            (_, _, callback, state) = queue[best];
            queue.RemoveAt(best);
            return true;
        }
    }

    // Runs every item that is due, including those the items post; returns how many ran.
    internal int RunDue()
    {
        var count = 0;
        while (TakeDue(out var callback, out var state))
        {
            count++;
            callback(state);
        }
        return count;
    }

    internal bool HasQueued
    {
        get
        {
            lock (gate)
            {
                return queue.Count > 0;
            }
        }
    }

    internal void WaitForPost(int millis) => posted.WaitOne(millis);
}
