namespace OCTech.AppCore.Services;

/// <summary>Runs work on the main thread and reports its errors.</summary>
public interface IMainThreadService
{
    void BeginInvokeOnMainThread(Action action);

    Task BeginInvokeOnMainThreadAsync(Func<Task> action);
}
