// The stand-in phone's view of the app's work off the UI thread (not an Android API): HTTP
// requests in flight, seen through HttpClient's diagnostics, work queued for the thread pool, and
// a short quiet spell after the last request ended or a background job returned, in which the
// work that follows (reading the answer, saving, updating a widget) ends. `wait` waits for it.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Threading;

namespace Android.Phone;

static class Background
{
    static readonly TimeSpan Quiet = TimeSpan.FromMilliseconds(150);
    static int inFlight;
    static long lastActive;

    static Background()
    {
        // A phone's background threads start at once; the host's pool would hold queued work back.
        ThreadPool.GetMinThreads(out var workers, out var io);
        ThreadPool.SetMinThreads(Math.Max(workers, 16), io);
        DiagnosticListener.AllListeners.Subscribe(new Observer<DiagnosticListener>(listener =>
        {
            if (listener.Name == "HttpHandlerDiagnosticListener")
            {
                listener.Subscribe(new Observer<KeyValuePair<string, object>>(e =>
                {
                    if (e.Key == "System.Net.Http.Request")
                    {
                        Interlocked.Increment(ref inFlight);
                    }
                    else if (e.Key == "System.Net.Http.Response")
                    {
                        Interlocked.Decrement(ref inFlight);
                        Touch();
                    }
                }), name => name.StartsWith("System.Net.Http"));
            }
        }));
    }

    // Something just ran off the UI thread; what follows it is given the quiet spell to end.
    public static void Touch() => Interlocked.Exchange(ref lastActive, DateTime.UtcNow.Ticks);

    public static bool Idle => Volatile.Read(ref inFlight) <= 0 && ThreadPool.PendingWorkItemCount == 0
        && DateTime.UtcNow.Ticks - Interlocked.Read(ref lastActive) > Quiet.Ticks;

    sealed class Observer<T> : IObserver<T>
    {
        readonly Action<T> next;

        public Observer(Action<T> next) => this.next = next;

        public void OnNext(T value) => next(value);

        public void OnError(Exception error)
        {
        }

        public void OnCompleted()
        {
        }
    }
}
