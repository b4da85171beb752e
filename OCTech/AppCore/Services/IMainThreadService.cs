namespace OCTech.AppCore.Services;

/// <summary>
/// Runs work on the main thread and reports its errors.
/// </summary>
public interface IMainThreadService
{
    /// <summary>Runs an action on the main thread, reporting what it throws.</summary>
    void BeginInvokeOnMainThread(Action action);

    /// <summary>Runs an asynchronous action on the main thread, reporting what it throws; completes when it is done.</summary>
    Task BeginInvokeOnMainThreadAsync(Func<Task> action);
}
