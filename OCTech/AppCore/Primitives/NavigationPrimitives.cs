namespace OCTech.AppCore.Primitives;

/// <summary>A saved gauge style that the user can load, by name.</summary>
public class DashboardGaugeStyleRow
{
    public string Name { get; set; } = string.Empty;

    public Dashboards.Bindable.Gauges.DashboardGaugeStyle Style { get; set; } = new();

    public override string ToString() => Name;
}

/// <summary>A group of saved gauge styles, under a title.</summary>
public class DashboardGaugeStyleRowGroup : List<DashboardGaugeStyleRow>
{
    public string Title { get; set; } = string.Empty;
}

/// <summary>Whether the manually added vehicle was saved.</summary>
public sealed class ManuallyAddVehicleResult(bool wasSaved)
{
    public bool WasSaved { get; set; } = wasSaved;
}

/// <summary>Completes when a page closes.</summary>
public sealed class ClosedCompletionSource : Interfaces.INotifyClosed
{
    readonly TaskCompletionSource completion = new(TaskCreationOptions.RunContinuationsAsynchronously);

    public Task Task => completion.Task;

    public void SetClosed() => completion.TrySetResult();

    public void NotifyClosed() => SetClosed();
}

/// <summary>How a web view page shows HTML.</summary>
public sealed class HtmlWebViewDisplayOptions
{
    public bool IsModal { get; set; }

    public bool WaitForClosedEvent { get; set; }

    public ClosedCompletionSource? WaitForCloseCompletionSource { get; set; }

    public Page? CustomPage { get; set; }

    public bool InjectEnkoTapScript { get; set; }
}
