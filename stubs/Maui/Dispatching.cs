// Stand-in for Microsoft.Maui.Dispatching and MainThread: one UI thread that runs a work queue, with a SynchronizationContext for await.
using System.Collections.Concurrent;

namespace Microsoft.Maui.Dispatching;

public interface IDispatcher
{
    bool IsDispatchRequired { get; }
    bool Dispatch(Action action);
    bool DispatchDelayed(TimeSpan delay, Action action);
    IDispatcherTimer CreateTimer();
}

public interface IDispatcherTimer
{
    TimeSpan Interval { get; set; }
    bool IsRepeating { get; set; }
    bool IsRunning { get; }
    event EventHandler? Tick;
    void Start();
    void Stop();
}

public sealed class Dispatcher : IDispatcher
{
    readonly BlockingCollection<Action> queue = new();
    int busy;
    long lastActivityTicks = DateTime.UtcNow.Ticks;
    Thread? thread;

    public static Dispatcher Main { get; private set; } = new();

    public static IDispatcher? GetForCurrentThread() => Main.thread == Thread.CurrentThread ? Main : null;

    public List<Exception> UnhandledExceptions { get; } = new();

    public event EventHandler<Exception>? UnhandledException;

    public bool IsDispatchRequired => thread != Thread.CurrentThread;

    internal bool IsRunning => thread != null && !queue.IsAddingCompleted;

    public static void Reset() => Main = new Dispatcher();

    public bool Dispatch(Action action)
    {
        if (queue.IsAddingCompleted)
        {
            return false;
        }

        Interlocked.Increment(ref busy);
        try
        {
            queue.Add(action);
        }
        catch (InvalidOperationException)
        {
            Interlocked.Decrement(ref busy);
            return false;
        }

        return true;
    }

    /// <summary>
    /// The action counts as busy from now until its delay ends, so WaitIdle won't report idle while
    /// it is pending; the result is true even if the queue has been closed when the delay ends.
    /// </summary>
    public bool DispatchDelayed(TimeSpan delay, Action action)
    {
        Interlocked.Increment(ref busy);
        Timer? timer = null;
        timer = new Timer(_ =>
        {
            timer!.Dispose();
            Dispatch(action);
            Interlocked.Decrement(ref busy);
        }, null, delay, Timeout.InfiniteTimeSpan);
        return true;
    }

    public IDispatcherTimer CreateTimer() => new DispatcherTimer(this);

    public void Run(CancellationToken cancellationToken = default)
    {
        thread = Thread.CurrentThread;
        SynchronizationContext.SetSynchronizationContext(new DispatcherSynchronizationContext(this));
        try
        {
            foreach (var action in queue.GetConsumingEnumerable(cancellationToken))
            {
                try
                {
                    action();
                }
                catch (Exception ex)
                {
                    // A failing action is caught, kept in UnhandledExceptions and reported through
                    // UnhandledException, and the loop goes on with the next action, unlike MAUI,
                    // where such an exception goes unhandled.
                    lock (UnhandledExceptions)
                    {
                        UnhandledExceptions.Add(ex);
                    }

                    UnhandledException?.Invoke(this, ex);
                }
                finally
                {
                    Interlocked.Exchange(ref lastActivityTicks, DateTime.UtcNow.Ticks);
                    Interlocked.Decrement(ref busy);
                }
            }
        }
        catch (OperationCanceledException)
        {
        }
    }

    public void Quit() => queue.CompleteAdding();

    /// <summary>
    /// Gives true once nothing is queued or running and no action has finished within the quiet
    /// span, or once Quit has drained the queue; it polls every 10 ms and gives false if the
    /// timeout passes first.
    /// </summary>
    public bool WaitIdle(TimeSpan quiet, TimeSpan timeout)
    {
        var end = DateTime.UtcNow + timeout;
        while (DateTime.UtcNow < end)
        {
            if (Volatile.Read(ref busy) == 0 && DateTime.UtcNow.Ticks - Interlocked.Read(ref lastActivityTicks) >= quiet.Ticks)
            {
                return true;
            }

            if (queue.IsAddingCompleted && queue.Count == 0)
            {
                return true;
            }

            Thread.Sleep(10);
        }

        return false;
    }

    public T Invoke<T>(Func<T> func)
    {
        if (!IsDispatchRequired)
        {
            return func();
        }

        var source = new TaskCompletionSource<T>(TaskCreationOptions.RunContinuationsAsynchronously);
        Dispatch(() =>
        {
            try
            {
                source.SetResult(func());
            }
            catch (Exception ex)
            {
                source.SetException(ex);
            }
        });
        return source.Task.GetAwaiter().GetResult();
    }

    sealed class DispatcherSynchronizationContext(Dispatcher dispatcher) : SynchronizationContext
    {
        public override void Post(SendOrPostCallback d, object? state) => dispatcher.Dispatch(() => d(state));

        public override void Send(SendOrPostCallback d, object? state) => dispatcher.Invoke(() =>
        {
            d(state);
            return true;
        });

        public override SynchronizationContext CreateCopy() => this;
    }

    sealed class DispatcherTimer(Dispatcher dispatcher) : IDispatcherTimer
    {
        Timer? timer;

        public TimeSpan Interval { get; set; }
        public bool IsRepeating { get; set; } = true;
        public bool IsRunning => timer != null;
        public event EventHandler? Tick;

        public void Start()
        {
            Stop();
            timer = new Timer(_ =>
            {
                if (!IsRepeating)
                {
                    Stop();
                }

                dispatcher.Dispatch(() => Tick?.Invoke(this, EventArgs.Empty));
            }, null, Interval, IsRepeating ? Interval : Timeout.InfiniteTimeSpan);
        }

        public void Stop()
        {
            timer?.Dispose();
            timer = null;
        }
    }
}

public static class DispatcherExtensions
{
    public static Task DispatchAsync(this IDispatcher dispatcher, Action action) =>
        dispatcher.DispatchAsync(() =>
        {
            action();
            return true;
        });

    public static Task<T> DispatchAsync<T>(this IDispatcher dispatcher, Func<T> func)
    {
        var source = new TaskCompletionSource<T>();
        dispatcher.Dispatch(() =>
        {
            try
            {
                source.SetResult(func());
            }
            catch (Exception ex)
            {
                source.SetException(ex);
            }
        });
        return source.Task;
    }

    public static Task DispatchAsync(this IDispatcher dispatcher, Func<Task> func) => dispatcher.DispatchAsync<Task>(func).Unwrap();

    public static Task<T> DispatchAsync<T>(this IDispatcher dispatcher, Func<Task<T>> func) => dispatcher.DispatchAsync<Task<T>>(func).Unwrap();

    public static void StartTimer(this IDispatcher dispatcher, TimeSpan interval, Func<bool> callback)
    {
        var timer = dispatcher.CreateTimer();
        timer.Interval = interval;
        timer.Tick += (_, _) =>
        {
            if (!callback())
            {
                timer.Stop();
            }
        };
        timer.Start();
    }
}
