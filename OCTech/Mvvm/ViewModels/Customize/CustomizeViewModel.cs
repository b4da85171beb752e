/*
 * Lists vehicle module features whose values cycle through fixed options, records each change in a
 * JSON history file, and restores the last recorded value on start. Features marked as needing the
 * extra change only when a purchase service reports the customize product as bought. The history
 * view model is shared: the customize view model reads it during construction and appends to it on
 * every change, which rewrites the file and refreshes the grouped view.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Maui.Storage;
using Newtonsoft.Json;
using OCTech.AppCore.Services;
using OCTech.InAppPurchasing.Services;

namespace OCTech.Mvvm.ViewModels.Customize;

public sealed class CustomizeViewModel : ObservableObject
{
    public const string CustomizeProductId = "customize";
    readonly CustomizeHistoryViewModel history;
    readonly IInAppPurchaseService? purchases;
    string message = "Tap a feature to change it.";

    public CustomizeViewModel(CustomizeHistoryViewModel history, IServiceProvider services, IInAppPurchaseService? purchases = null)
    {
        this.history = history;
        this.purchases = purchases;
        Features =
        [
            new("Body Control Module", "Auto door lock", true, "Off", "On", "Shift out of park"),
            new("Body Control Module", "Horn chirp on lock", false, "On", "Off"),
            new("Instrument Cluster", "Seat belt chime", true, "On", "Off"),
            new("Instrument Cluster", "Display brightness", false, "Auto", "Day", "Night"),
            new("Lighting", "Daytime running lights", true, "On", "Off"),
        ];
        foreach (var feature in Features)
        {
            // Falls back to the first option when the history has no entry for the module and
            // feature.
            feature.Value = history.LastValue(feature) ?? feature.Options[0];
        }

        // Acts on the selected row of DefaultCollectionView; with no view, or with no
        // CustomizeFeature selected, the command does nothing.
        ChangeCommand = new AsyncRelayCommand(() => DefaultCollectionView?.SelectedItem is CustomizeFeature feature ? ChangeAsync(feature) : Task.CompletedTask);
        // The navigation service is looked up when the command runs; when none is registered, the
        // command completes without navigating.
        ShowHistoryCommand = new AsyncRelayCommand(() => services.GetService<INavigationService>()?.Customize.ShowCustomizeHistory() ?? Task.CompletedTask);
    }

    public SelectableItemsView? DefaultCollectionView { get; set; }

    public IReadOnlyList<CustomizeFeature> Features { get; }

    public string Message
    {
        get => message;
        private set => SetProperty(ref message, value);
    }

    public IAsyncRelayCommand ChangeCommand { get; }

    public IAsyncRelayCommand ShowHistoryCommand { get; }

    public async Task ChangeAsync(CustomizeFeature feature)
    {
        // Without a purchase service, extra features are always refused.
        if (feature.NeedsExtra && !(purchases != null && await purchases.IsPurchasedAsync(CustomizeProductId)))
        {
            Message = $"{feature.Name} needs the Customize extra.";
        }
        else
        {
            var old = feature.Value;
            // Advances to the next option and wraps: from Shift out of park, index 2 of 3, it
            // returns to Off. A value not in the list gives index -1 + 1, which is the first
            // option.
            feature.Value = feature.Options[(Array.IndexOf(feature.Options, old) + 1) % feature.Options.Length];
            history.Add(new() { Module = feature.Module, Feature = feature.Name, From = old, To = feature.Value, Time = DateTime.Now });
            Message = $"{feature.Name}: {old} -> {feature.Value}";
        }

        if (DefaultCollectionView != null)
        {
            // The selection is cleared after every attempt, whether the change was refused or
            // applied.
            DefaultCollectionView.SelectedItem = null;
        }
    }
}

public sealed class CustomizeFeature(string module, string name, bool needsExtra, params string[] options) : ObservableObject
{
    /// <summary>
    /// The options array needs at least one entry, since the value starts at its first element.
    /// </summary>
    string value = options[0];

    public string Module { get; } = module;

    public string Name { get; } = name;

    public bool NeedsExtra { get; } = needsExtra;

    public string[] Options { get; } = options;

    public string Value
    {
        get => value;
        set
        {
            if (SetProperty(ref this.value, value))
            {
                OnPropertyChanged(nameof(Summary));
            }
        }
    }

    public string Summary => $"{Module}: {Name}: {Value}{(NeedsExtra ? " (extra)" : string.Empty)}";
}

public sealed class CustomizeHistoryViewModel : ObservableObject
{
    readonly string path = Path.Combine(FileSystem.AppDataDirectory, "Customize", "History.json");
    readonly List<CustomizeHistoryItem> items;

    /// <summary>
    /// A missing file, or a null result from deserialization, starts an empty history.
    /// </summary>
    public CustomizeHistoryViewModel() =>
        items = File.Exists(path) ? JsonConvert.DeserializeObject<List<CustomizeHistoryItem>>(File.ReadAllText(path)) ?? [] : [];

    public List<CustomizeHistoryItemsGroupedByModule> GroupedCustomizesByModuleCategory =>
        [.. items.GroupBy(i => i.Module).Select(g => new CustomizeHistoryItemsGroupedByModule(g.Key, g))];

    /// <summary>
    /// The latest matching entry wins.
    /// </summary>
    public string? LastValue(CustomizeFeature feature) => items.LastOrDefault(i => i.Module == feature.Module && i.Feature == feature.Name)?.To;

    public void Add(CustomizeHistoryItem item)
    {
        items.Add(item);
        Directory.CreateDirectory(Path.GetDirectoryName(path)!);
        // The whole list is rewritten on each addition.
        File.WriteAllText(path, JsonConvert.SerializeObject(items));
        OnPropertyChanged(nameof(GroupedCustomizesByModuleCategory));
    }
}

public sealed class CustomizeHistoryItem
{
    public string Module { get; set; } = string.Empty;

    public string Feature { get; set; } = string.Empty;

    public string From { get; set; } = string.Empty;

    public string To { get; set; } = string.Empty;

    public DateTime Time { get; set; }

    public override string ToString() => $"{Time:g} {Feature}: {From} -> {To}";
}

public sealed class CustomizeHistoryItemsGroupedByModule(string module, IEnumerable<CustomizeHistoryItem> items) : List<CustomizeHistoryItem>(items)
{
    public string Module { get; } = module;

    public override string ToString() => Module;
}
