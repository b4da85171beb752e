/*
 * Abstracts queuing synchronous or asynchronous work onto the UI main thread.
 */
namespace OCTech.AppCore.Services;

public interface IMainThreadService
{
    void BeginInvokeOnMainThread(Action action);

    Task BeginInvokeOnMainThreadAsync(Func<Task> action);
}
