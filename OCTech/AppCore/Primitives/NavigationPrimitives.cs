/*
 * Data holders for dashboard gauge style lists and dialog results, plus a completion source for
 * awaiting a close.
 */
namespace OCTech.AppCore.Primitives;

public class DashboardGaugeStyleRow
{
    public string Name { get; set; } = string.Empty;

    public Dashboards.Bindable.Gauges.DashboardGaugeStyle Style { get; set; } = new();

    public override string ToString() => Name;
}

public class DashboardGaugeStyleRowGroup : List<DashboardGaugeStyleRow>
{
    public string Title { get; set; } = string.Empty;
}

public sealed class ManuallyAddVehicleResult(bool wasSaved)
{
    public bool WasSaved { get; set; } = wasSaved;
}

public sealed class ClosedCompletionSource : Interfaces.INotifyClosed
{
    /// <summary>
    /// Asynchronous continuations keep code that awaits Task from running inside the NotifyClosed
    /// call. TrySetResult turns later closes into no-ops.
    /// </summary>
    readonly TaskCompletionSource completion = new(TaskCreationOptions.RunContinuationsAsynchronously);

    public Task Task => completion.Task;

    public void SetClosed() => completion.TrySetResult();

    public void NotifyClosed() => SetClosed();
}

public sealed class HtmlWebViewDisplayOptions
{
    public bool IsModal { get; set; }

    public bool WaitForClosedEvent { get; set; }

    public ClosedCompletionSource? WaitForCloseCompletionSource { get; set; }

    public Page? CustomPage { get; set; }

    public bool InjectEnkoTapScript { get; set; }
}
