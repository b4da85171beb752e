/*
 * Manages the list of dashboards for one vehicle as rows. The shared base builds the rows from the
 * dashboard service, restores the selection by item, asks the view to scroll to it, and saves
 * unless told not to. One subclass renames, adds, reorders and deletes a vehicle's displays. The
 * other brings in displays from other vehicles, either as independent copies made by a JSON round
 * trip or as links that share the source page and record the source vehicle. Validation messages
 * go into Error instead of being thrown to the view.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using Newtonsoft.Json;
using OCTech.AppCore.Services;
using OCTech.Dashboards;
using OCTech.Utilities.VehicleManagement;
using Syncfusion.Maui.ListView;

namespace OCTech.Mvvm.ViewModels.Dashboards.Management;

public sealed record DashboardManagementRow(DashboardItem Item, string VehicleName)
{
    /// <summary>
    /// For example, "Daily" with 3 gauges on vehicle "Car", linked to "Van", reads "Car: Daily (3
    /// gauges, linked to Van)".
    /// </summary>
    public string Text => $"{VehicleName}: {Item.Name} ({Item.Page.Gauges.Count} gauges{(Item.LinkedVehicle is { } linked ? ", linked to " + linked : string.Empty)})";

    public override string ToString() => Text;
}

public sealed class ScrollRowIntoViewEventArgs(DashboardManagementRow row) : EventArgs
{
    public DashboardManagementRow Row { get; } = row;
}

public abstract partial class DashboardListViewModel(IDashboardService dashboardService) : ObservableObject
{
    [ObservableProperty]
    [NotifyPropertyChangedFor(nameof(SelectedName))]
    DashboardManagementRow? selectedRow;

    [ObservableProperty]
    string? error;

    public event EventHandler<ScrollRowIntoViewEventArgs>? ScrollRowIntoView;

    public SfListView? CollectionView { get; set; }

    public bool IsSelected { get; set; }

    public List<DashboardManagementRow>? LeftToRight { get; private set; }

    public virtual string? SelectedName { get => SelectedRow?.Item.Name; set { } }

    protected Vehicle? Vehicle { get; private set; }

    /// <summary>
    /// Needs SetVehicle first, because of the ! on Vehicle. Add, Remove and Insert below act on
    /// this list, and Refresh then reads it again.
    /// </summary>
    protected List<DashboardItem> Items => dashboardService.GetDashboards(Vehicle!);

    protected IDashboardService DashboardService => dashboardService;

    public void SetVehicle(Vehicle vehicle)
    {
        Vehicle = vehicle;
        Refresh(null, false);
    }

    /// <summary>
    /// Rows are rebuilt as new objects, so the selection is found again by comparing items. A null
    /// select clears the selection, and the scroll event fires only when a row is found. SetVehicle
    /// passes save false, so only the initial load skips saving.
    /// </summary>
    protected void Refresh(DashboardItem? select, bool save = true)
    {
        LeftToRight = Items.Select(i => new DashboardManagementRow(i, Vehicle!.Name)).ToList();
        OnPropertyChanged(nameof(LeftToRight));
        if ((SelectedRow = LeftToRight.FirstOrDefault(r => r.Item == select)) is { } row)
        {
            ScrollRowIntoView?.Invoke(this, new(row));
        }

        if (save)
        {
            _ = dashboardService.PersistAsync();
        }
    }

    /// <summary>
    /// Appends 2, 3 and so on until the name is unused. For example, if "Dashboard" and "Dashboard
    /// 2" exist, the result is "Dashboard 3".
    /// </summary>
    protected string UniqueName(string name)
    {
        var unique = name;
        for (var i = 2; Items.Any(d => d.Name == unique); i++)
        {
            unique = $"{name} {i}";
        }

        return unique;
    }
}

public sealed partial class DashboardManagementViewModel(IDashboardService dashboardService) : DashboardListViewModel(dashboardService)
{
    public override string? SelectedName
    {
        get => base.SelectedName;
        set
        {
            // Does nothing with no selection, a name that is blank after trimming, or an unchanged
            // name. Otherwise it sets Error on a clash, or renames the item and refreshes.
            if (SelectedRow is { } row && value?.Trim() is { Length: > 0 } name && name != row.Item.Name)
            {
                Error = Items.Any(d => d.Name == name) ? $"A display is already called {name}." : null;
                if (Error is null)
                {
                    row.Item.Name = name;
                    Refresh(row.Item);
                }
            }
        }
    }

    [RelayCommand]
    void Add()
    {
        var item = new DashboardItem { Name = UniqueName("Dashboard") };
        Items.Add(item);
        Refresh(item);
    }

    [RelayCommand]
    void Up() => Move(-1);

    [RelayCommand]
    void Down() => Move(1);

    [RelayCommand]
    void Delete()
    {
        // The last display cannot be deleted. Error is cleared even when no row is selected.
        Error = Items.Count > 1 ? null : "A vehicle keeps at least one display.";
        if (Error is null && SelectedRow is { } row)
        {
            Items.Remove(row.Item);
            Refresh(null);
        }
    }

    void Move(int by)
    {
        // Moves only when the new index stays in range. For example, Up on the first item gives
        // -1, and nothing changes.
        if (SelectedRow is { } row && Items.IndexOf(row.Item) + by is var index && index >= 0 && index < Items.Count)
        {
            Items.Remove(row.Item);
            Items.Insert(index, row.Item);
            Refresh(row.Item);
        }
    }
}

public sealed partial class CopyAndLinkDashboardsViewModel(IDashboardService dashboardService) : DashboardListViewModel(dashboardService)
{
    [ObservableProperty]
    DashboardManagementRow? selectedOther;

    public List<DashboardManagementRow>? RightToLeft { get; private set; }

    public void Configure(Vehicle vehicle)
    {
        SetVehicle(vehicle);
        // Offers the displays of every other vehicle, but leaves out those that are themselves
        // links, so a linked display is not offered as a source.
        RightToLeft = DashboardService.GetVehicleNames().Where(n => n != vehicle.Name)
            .SelectMany(n => DashboardService.GetDashboards(n).Where(d => d.LinkedVehicle is null).Select(d => new DashboardManagementRow(d, n)))
            .ToList();
        OnPropertyChanged(nameof(RightToLeft));
    }

    [RelayCommand]
    void Copy() => Bring(other => new DashboardItem
    {
        Name = UniqueName(other.Item.Name),
        Page = JsonConvert.DeserializeObject<SingleDashboardPage>(JsonConvert.SerializeObject(other.Item.Page))!,
    });

    [RelayCommand]
    void Link() => Bring(other => Items.Any(d => d.Name == other.Item.Name)
        ? throw new InvalidOperationException($"This vehicle already has a display called {other.Item.Name}.")
        : new DashboardItem { Name = other.Item.Name, Page = other.Item.Page, LinkedVehicle = other.VehicleName });

    /// <summary>
    /// An InvalidOperationException from a missing selection or from make becomes Error, and
    /// nothing is added. On success Error is cleared and the new item is selected.
    /// </summary>
    void Bring(Func<DashboardManagementRow, DashboardItem> make)
    {
        try
        {
            var item = make(SelectedOther ?? throw new InvalidOperationException("Pick a display of another vehicle."));
            Items.Add(item);
            Error = null;
            Refresh(item);
        }
        catch (InvalidOperationException exception)
        {
            Error = exception.Message;
        }
    }
}
