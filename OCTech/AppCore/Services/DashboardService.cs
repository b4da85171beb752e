/*
 * Keeps each vehicle's dashboards in a locked in-memory cache. A vehicle's list is loaded from a
 * JSON file in the app data folder on first request, and every cached list is written back on
 * PersistAsync. Callers get the cached list itself, so their changes are what PersistAsync saves.
 * Items linked to another vehicle take their page from that vehicle's item of the same name.
 */
using Microsoft.Maui.Storage;
using Newtonsoft.Json;
using OCTech.Dashboards;
using OCTech.Utilities.VehicleManagement;

namespace OCTech.AppCore.Services;

public interface IDashboardService
{
    List<DashboardItem> GetDashboards(Vehicle vehicle);

    IEnumerable<string> GetVehicleNames();

    List<DashboardItem> GetDashboards(string vehicleName);

    Task PersistAsync();
}

public sealed class DashboardService : IDashboardService
{
    readonly Dictionary<string, List<DashboardItem>> dashboards = new();

    static string Folder => Path.Combine(FileSystem.AppDataDirectory, "Dashboards");

    /// <summary>
    /// Vehicle names are escaped for file names, e.g. "My Car" becomes "My%20Car.json".
    /// </summary>
    static string FileOf(string vehicleName) => Path.Combine(Folder, Uri.EscapeDataString(vehicleName) + ".json");

    public List<DashboardItem> GetDashboards(Vehicle vehicle) => GetDashboards(vehicle.Name);

    public List<DashboardItem> GetDashboards(string vehicleName)
    {
        lock (dashboards)
        {
            if (!dashboards.TryGetValue(vehicleName, out var items))
            {
                var file = FileOf(vehicleName);
                // A missing file gives one default dashboard, and a JSON null gives an empty list.
                // The list is cached before links are resolved, so vehicles linking to each other
                // stop instead of recursing, and the lock is re-entrant on the same thread.
                dashboards[vehicleName] = items = File.Exists(file) ? JsonConvert.DeserializeObject<List<DashboardItem>>(File.ReadAllText(file)) ?? new() : [CreateDefault()];
                foreach (var linked in items.Where(i => i.LinkedVehicle is not null && i.LinkedVehicle != vehicleName))
                {
                    linked.Page = GetDashboards(linked.LinkedVehicle!).FirstOrDefault(i => i.Name == linked.Name)?.Page ?? linked.Page;
                }
            }

            return items;
        }
    }

    public IEnumerable<string> GetVehicleNames()
    {
        var saved = Directory.Exists(Folder) ? Directory.GetFiles(Folder, "*.json").Select(f => Uri.UnescapeDataString(Path.GetFileNameWithoutExtension(f))) : [];
        lock (dashboards)
        {
            // Union also removes names that are both saved and cached.
            return saved.Union(dashboards.Keys).ToList();
        }
    }

    public Task PersistAsync()
    {
        Directory.CreateDirectory(Folder);
        lock (dashboards)
        {
            // Only cached vehicles are written; files of vehicles not loaded in this session stay
            // untouched.
            foreach (var (vehicle, items) in dashboards)
            {
                File.WriteAllText(FileOf(vehicle), JsonConvert.SerializeObject(items, Formatting.Indented));
            }
        }

        return Task.CompletedTask;
    }

    static DashboardItem CreateDefault() => new()
    {
        Name = "Dashboard 1",
        Page = new()
        {
            Gauges =
            [
                new() { GaugeType = GaugeType.Radial, PidId = 0x0C, Maximum = 8000 },
                new() { GaugeType = GaugeType.Digital, PidId = 0x0D, Maximum = 240, Portrait = new(0.5, 0) },
                new() { GaugeType = GaugeType.Arc, PidId = 0x05, Minimum = -40, Maximum = 215, Portrait = new(0, 0.25) },
            ],
        },
    };
}
