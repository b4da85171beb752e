// Stand-in for MainThread: runs work on the dispatcher's UI thread.
using Microsoft.Maui.Dispatching;

namespace Microsoft.Maui.ApplicationModel;

public static class MainThread
{
    public static bool IsMainThread => !Dispatcher.Main.IsDispatchRequired;

    public static void BeginInvokeOnMainThread(Action action)
    {
        if (IsMainThread)
        {
            action();
        }
        else
        {
            Dispatcher.Main.Dispatch(action);
        }
    }

    public static Task InvokeOnMainThreadAsync(Action action) => IsMainThread ? Run(action) : Dispatcher.Main.DispatchAsync(action);

    public static Task<T> InvokeOnMainThreadAsync<T>(Func<T> func) => IsMainThread ? Task.FromResult(func()) : Dispatcher.Main.DispatchAsync(func);

    public static Task InvokeOnMainThreadAsync(Func<Task> funcTask) => IsMainThread ? funcTask() : Dispatcher.Main.DispatchAsync(funcTask);

    public static Task<T> InvokeOnMainThreadAsync<T>(Func<Task<T>> funcTask) => IsMainThread ? funcTask() : Dispatcher.Main.DispatchAsync(funcTask);

    static Task Run(Action action)
    {
        action();
        return Task.CompletedTask;
    }
}
