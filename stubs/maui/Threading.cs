// Stand-in for MAUI: the app's main thread. One thread runs the posted work in order, and async code
// started on it continues on it, as on the phone. Dispatcher and MainThread hand work to it.
using System.Collections.Concurrent;

namespace Microsoft.Maui.Dispatching
{
    public interface IDispatcher
    {
        bool Dispatch(Action action);
        Task DispatchAsync(Action action);
    }

    internal sealed class UiThread : SynchronizationContext, IDispatcher
    {
        public static readonly UiThread Main = new();
        private readonly BlockingCollection<Action> queue = new();
        private Thread? thread;
        private int running;

        public static Action<Exception>? OnError;

        public static bool IsCurrent => Thread.CurrentThread == Main.thread;

        public bool IsIdle => queue.Count == 0 && running == 0;

        public void Post(Action action)
        {
            lock (queue)
            {
                if (thread == null)
                {
                    thread = new Thread(Loop) { IsBackground = true, Name = "MAUI stand-in main thread" };
                    thread.Start();
                }
            }
            queue.Add(action);
        }

        private void Loop()
        {
            SetSynchronizationContext(this);
            foreach (var action in queue.GetConsumingEnumerable())
            {
                running = 1;
                // An exception from posted work goes to OnError, or is dropped, and the loop goes
                // on. On a phone, an unhandled exception on the main thread ends the app.
                try { action(); }
                catch (Exception e) { OnError?.Invoke(e); }
                running = 0;
            }
        }

        public T Run<T>(Func<T> work) => IsCurrent ? work() : RunAsync(work).GetAwaiter().GetResult();

        private Task<T> RunAsync<T>(Func<T> work)
        {
            var done = new TaskCompletionSource<T>(TaskCreationOptions.RunContinuationsAsynchronously);
            Post(() =>
            {
                try { done.SetResult(work()); }
                catch (Exception e) { done.SetException(e); }
            });
            return done.Task;
        }

        public override void Post(SendOrPostCallback d, object? state) => Post(() => d(state));

        public override void Send(SendOrPostCallback d, object? state) => Run(() => { d(state); return 0; });

        public override SynchronizationContext CreateCopy() => this;

        public bool Dispatch(Action action)
        {
            Post(action);
            return true;
        }

        public Task DispatchAsync(Action action) => RunAsync(() => { action(); return 0; });
    }
}

namespace Microsoft.Maui.ApplicationModel
{
    using Microsoft.Maui.Dispatching;

    public static class MainThread
    {
        public static void BeginInvokeOnMainThread(Action action)
        {
            if (UiThread.IsCurrent) action();
            else UiThread.Main.Post(action);
        }
    }
}
