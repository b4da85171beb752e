/*
 * Turns a data log into colored map waypoints for one chosen logged value. Choosing a log fills
 * the item list, leaving out the coordinate columns, and selects the first item. Every item
 * selection rebuilds the waypoints from readings that carry a position. It also sets the minimum
 * and maximum of the chosen value and maps each value to a color across that range.
 */
using System.Collections.ObjectModel;
using System.Globalization;
using CommunityToolkit.Mvvm.ComponentModel;
using OCTech.AppCore.Maps;
using OCTech.Graphing;
using OCTech.Utilities.Logging;
using OCTech.Utilities.Logging.Data;

namespace OCTech.Mvvm.ViewModels.Maps;

using Color = Microsoft.Maui.Graphics.Color;

public sealed record MapWaypoint(double Latitude, double Longitude, string Label, Color? Color = null);

public sealed class MapsViewModel(LoggingManager loggingManager) : ObservableObject
{
    readonly ColorMap colorMap = new(true, GraphMapping.Vertical);
    List<DataLogFileMetadata> files = [];
    List<DataLogItem> items = [];
    int selectedLogIndex = -1, selectedItemIndex = -1;

    public ObservableCollection<string> LogFileNames { get; } = [];

    public ObservableCollection<string> ItemNames { get; } = [];

    public int SelectedLogIndex
    {
        get => selectedLogIndex;
        set
        {
            if (SetProperty(ref selectedLogIndex, value) && value >= 0 && value < files.Count)
            {
                // LAT and LON supply the coordinates, so they are not offered as values to show.
                items = [.. files[value].Items.Where(i => i.Key is not ("LAT" or "LON"))];
                ItemNames.Clear();
                items.ForEach(i => ItemNames.Add(i.ToString()));
                // Selecting the first item runs Update through the SelectedItemIndex setter.
                SelectedItemIndex = items.Count > 0 ? 0 : -1;
            }
        }
    }

    public int SelectedItemIndex
    {
        get => selectedItemIndex;
        set
        {
            // Update runs even when the index did not change, so setting the same index again
            // rebuilds the waypoints.
            SetProperty(ref selectedItemIndex, value);
            Update();
        }
    }

    public double MinValue { get; private set; }

    public double MaxValue { get; private set; } = 100;

    public IReadOnlyList<MapWaypoint> Waypoints { get; private set; } = [];

    public void OnSetup()
    {
        files = [.. loggingManager.DataLogFiles];
        LogFileNames.Clear();
        files.ForEach(f => LogFileNames.Add(f.Name));
    }

    void Update()
    {
        // Does nothing until a log and a valid item are chosen, and the previous waypoints stay.
        if (selectedLogIndex < 0 || selectedItemIndex < 0 || selectedItemIndex >= items.Count)
        {
            return;
        }

        var item = items[selectedItemIndex];
        // Keeps only readings that have a latitude and a value for the chosen item.
        var readings = files[selectedLogIndex].Entries.Where(e => e.V.ContainsKey("LAT") && e.V.ContainsKey(item.Key)).ToList();
        MinValue = readings.Count > 0 ? readings.Min(e => e.V[item.Key]) : 0;
        // Keeps the range at least one unit wide, e.g. readings that are all 50 give 50 to 51;
        // with no readings the range is 0 to 100.
        MaxValue = readings.Count > 0 ? Math.Max(readings.Max(e => e.V[item.Key]), MinValue + 1) : 100;
        colorMap.CurrentRange = new(MinValue, MaxValue);
        // Each waypoint gets a label with at most two decimals and the unit, and the color of its
        // value within the current range.
        Waypoints = [.. readings.Select(e => new MapWaypoint(e.V["LAT"], e.V["LON"],
            string.Create(CultureInfo.CurrentCulture, $"{e.V[item.Key]:0.##} {item.Unit}").TrimEnd(), colorMap.ColorOf(e.V[item.Key])))];
        OnPropertyChanged(nameof(MinValue));
        OnPropertyChanged(nameof(MaxValue));
        OnPropertyChanged(nameof(Waypoints));
    }
}
