namespace OCTech.AppCore.Primitives;

/// <summary>
/// A saved gauge style that the user can load, by name.
/// </summary>
public class DashboardGaugeStyleRow
{
    /// <summary>Gets or sets the name of the style.</summary>
    public string Name { get; set; } = string.Empty;

    /// <summary>Gets or sets the style.</summary>
    public Dashboards.Bindable.Gauges.DashboardGaugeStyle Style { get; set; } = new();

    /// <inheritdoc />
    public override string ToString() => Name;
}

/// <summary>
/// A group of saved gauge styles, under a title.
/// </summary>
public class DashboardGaugeStyleRowGroup : List<DashboardGaugeStyleRow>
{
    /// <summary>Gets or sets the title of the group.</summary>
    public string Title { get; set; } = string.Empty;
}

/// <summary>
/// Whether the manually added vehicle was saved.
/// </summary>
public sealed class ManuallyAddVehicleResult(bool wasSaved)
{
    /// <summary>Gets or sets a value indicating whether the vehicle was saved.</summary>
    public bool WasSaved { get; set; } = wasSaved;
}

/// <summary>
/// Completes when a page closes.
/// </summary>
public sealed class ClosedCompletionSource
{
    readonly TaskCompletionSource completion = new(TaskCreationOptions.RunContinuationsAsynchronously);

    /// <summary>Gets a task that completes when the page closes.</summary>
    public Task Task => completion.Task;

    /// <summary>Tells that the page closed.</summary>
    public void SetClosed() => completion.TrySetResult();
}

/// <summary>
/// How a web view page shows HTML.
/// </summary>
public sealed class HtmlWebViewDisplayOptions
{
    /// <summary>Gets or sets a value indicating whether the page is modal.</summary>
    public bool IsModal { get; set; }

    /// <summary>Gets or sets a value indicating whether showing the page waits for it to close.</summary>
    public bool WaitForClosedEvent { get; set; }

    /// <summary>Gets or sets the completion source that completes when the page closes.</summary>
    public ClosedCompletionSource? WaitForCloseCompletionSource { get; set; }

    /// <summary>Gets or sets a page to show instead of the plain web view page.</summary>
    public Page? CustomPage { get; set; }

    /// <summary>Gets or sets a value indicating whether the page adds the tap script to the HTML.</summary>
    public bool InjectEnkoTapScript { get; set; }
}
