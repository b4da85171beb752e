/*
 * Shows the PIDs each ECU supports as expandable groups: each ECU view model becomes one section
 * whose header appends its PID count, so a header "ECU 1" with 12 PIDs reads "ECU 1 (12)".
 */
using OBDFusion.Components;
using OCTech.Utilities;
using OCTech.Utilities.VehicleReporting;
using Syncfusion.Maui.ListView;

namespace OBDFusion.Pages.Settings;

public sealed partial class SupportedPidsPage : ContentPage
{
    public SupportedPidsPage(List<EcuSupportedItemsViewModel> ecuPidCollections)
    {
        InitializeComponent();
        var expandableCollections =
            from item in ecuPidCollections
            select new ExpandableCollection {
                Items = [.. item.Pids.Select(a => new ExpandableSnapshotItem(a, PidSource.ParameterId))],
                Header = $"{item.Header} ({item.Pids.Count})"
            };

        ecuPidsSfl.ItemsSource = expandableCollections.ToList();
    }
}
