using OCTech.AppCore.Services;
using OCTech.Utilities;

namespace OBDFusion.Services;

internal sealed class MainThreadService : IMainThreadService
{
    readonly IErrorService errorService;

    public MainThreadService(IErrorService errorService)
    {
        this.errorService = errorService;
    }

    public void BeginInvokeOnMainThread(Action action)
    {
        MainThread.BeginInvokeOnMainThread(() =>
        {
            // We need to wrap the actions that get executed on the main thread in a try/catch
            // because in this late-stage of the pipleine, no one else is going to catch it and
            // so will cause an app crash.
            try
            {
                action();
            }
            catch (Exception ex)
            {
                errorService.HandleError("An unknown error occurred", ex);
            }
        });
    }

    /// <summary>
    /// The returned task completes without faulting even when action throws, because the exception
    /// is caught here and passed to the error service instead of reaching the caller.
    /// </summary>
    public Task BeginInvokeOnMainThreadAsync(Func<Task> action) => MainThread.InvokeOnMainThreadAsync(async () =>
    {
        try
        {
            await action();
        }
        catch (Exception ex)
        {
            errorService.HandleError("An unknown error occurred", ex);
        }
    });
}
