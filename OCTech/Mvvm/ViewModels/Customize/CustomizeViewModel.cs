using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Maui.Storage;
using Newtonsoft.Json;
using OCTech.AppCore.Services;
using OCTech.InAppPurchasing.Services;

namespace OCTech.Mvvm.ViewModels.Customize;

/// <summary>
/// The vehicle's customizable features: a tap moves a feature to its next option; features marked as extra need the paid Customize extra.
/// </summary>
public sealed class CustomizeViewModel : ObservableObject
{
    /// <summary>The store's product that unlocks the features marked as extra.</summary>
    public const string CustomizeProductId = "customize";
    readonly CustomizeHistoryViewModel history;
    readonly IInAppPurchaseService? purchases;
    string message = "Tap a feature to change it.";

    /// <summary>
    /// Initializes a new instance of the <see cref="CustomizeViewModel"/> class.
    /// </summary>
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
            feature.Value = history.LastValue(feature) ?? feature.Options[0];
        }

        ChangeCommand = new AsyncRelayCommand(() => DefaultCollectionView?.SelectedItem is CustomizeFeature feature ? ChangeAsync(feature) : Task.CompletedTask);
        ShowHistoryCommand = new AsyncRelayCommand(() => services.GetService<INavigationService>()?.Customize.ShowCustomizeHistory() ?? Task.CompletedTask);
    }

    /// <summary>Gets or sets the list that shows the features; one page registers it.</summary>
    public SelectableItemsView? DefaultCollectionView { get; set; }

    /// <summary>Gets the features.</summary>
    public IReadOnlyList<CustomizeFeature> Features { get; }

    /// <summary>Gets what the last change did.</summary>
    public string Message
    {
        get => message;
        private set => SetProperty(ref message, value);
    }

    /// <summary>Gets the command that changes the feature selected in <see cref="DefaultCollectionView"/>.</summary>
    public IAsyncRelayCommand ChangeCommand { get; }

    /// <summary>Gets the command that shows the history of changes.</summary>
    public IAsyncRelayCommand ShowHistoryCommand { get; }

    /// <summary>Moves a feature to its next option and records the change, if the user owns what it needs.</summary>
    public async Task ChangeAsync(CustomizeFeature feature)
    {
        if (feature.NeedsExtra && !(purchases != null && await purchases.IsPurchasedAsync(CustomizeProductId)))
        {
            Message = $"{feature.Name} needs the Customize extra.";
        }
        else
        {
            var old = feature.Value;
            feature.Value = feature.Options[(Array.IndexOf(feature.Options, old) + 1) % feature.Options.Length];
            history.Add(new() { Module = feature.Module, Feature = feature.Name, From = old, To = feature.Value, Time = DateTime.Now });
            Message = $"{feature.Name}: {old} -> {feature.Value}";
        }

        if (DefaultCollectionView != null)
        {
            DefaultCollectionView.SelectedItem = null;
        }
    }
}

/// <summary>
/// A customizable feature of one module of the vehicle.
/// </summary>
public sealed class CustomizeFeature(string module, string name, bool needsExtra, params string[] options) : ObservableObject
{
    string value = options[0];

    /// <summary>Gets the module that holds the feature.</summary>
    public string Module { get; } = module;

    /// <summary>Gets the feature's name.</summary>
    public string Name { get; } = name;

    /// <summary>Gets a value indicating whether a change needs the Customize extra.</summary>
    public bool NeedsExtra { get; } = needsExtra;

    /// <summary>Gets the options, in the order a tap moves through them.</summary>
    public string[] Options { get; } = options;

    /// <summary>Gets or sets the current option.</summary>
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

    /// <summary>Gets the line the list shows.</summary>
    public string Summary => $"{Module}: {Name}: {Value}{(NeedsExtra ? " (extra)" : string.Empty)}";
}

/// <summary>
/// The history of the changes made to the vehicle's features, grouped by module; kept under the app's data folder.
/// </summary>
public sealed class CustomizeHistoryViewModel : ObservableObject
{
    readonly string path = Path.Combine(FileSystem.AppDataDirectory, "Customize", "History.json");
    readonly List<CustomizeHistoryItem> items;

    /// <summary>
    /// Initializes a new instance of the <see cref="CustomizeHistoryViewModel"/> class with the changes stored before.
    /// </summary>
    public CustomizeHistoryViewModel() =>
        items = File.Exists(path) ? JsonConvert.DeserializeObject<List<CustomizeHistoryItem>>(File.ReadAllText(path)) ?? [] : [];

    /// <summary>Gets the changes grouped by module, oldest first.</summary>
    public List<CustomizeHistoryItemsGroupedByModule> GroupedCustomizesByModuleCategory =>
        [.. items.GroupBy(i => i.Module).Select(g => new CustomizeHistoryItemsGroupedByModule(g.Key, g))];

    /// <summary>Gets the option a feature was last changed to, or null.</summary>
    public string? LastValue(CustomizeFeature feature) => items.LastOrDefault(i => i.Module == feature.Module && i.Feature == feature.Name)?.To;

    /// <summary>Records and stores a change.</summary>
    public void Add(CustomizeHistoryItem item)
    {
        items.Add(item);
        Directory.CreateDirectory(Path.GetDirectoryName(path)!);
        File.WriteAllText(path, JsonConvert.SerializeObject(items));
        OnPropertyChanged(nameof(GroupedCustomizesByModuleCategory));
    }
}

/// <summary>
/// One change of a feature.
/// </summary>
public sealed class CustomizeHistoryItem
{
    /// <summary>Gets or sets the module.</summary>
    public string Module { get; set; } = string.Empty;

    /// <summary>Gets or sets the feature.</summary>
    public string Feature { get; set; } = string.Empty;

    /// <summary>Gets or sets the option before the change.</summary>
    public string From { get; set; } = string.Empty;

    /// <summary>Gets or sets the option after the change.</summary>
    public string To { get; set; } = string.Empty;

    /// <summary>Gets or sets when the change was made.</summary>
    public DateTime Time { get; set; }

    /// <inheritdoc />
    public override string ToString() => $"{Time:g} {Feature}: {From} -> {To}";
}

/// <summary>
/// The changes made to one module.
/// </summary>
public sealed class CustomizeHistoryItemsGroupedByModule(string module, IEnumerable<CustomizeHistoryItem> items) : List<CustomizeHistoryItem>(items)
{
    /// <summary>Gets the module.</summary>
    public string Module { get; } = module;

    /// <inheritdoc />
    public override string ToString() => Module;
}
