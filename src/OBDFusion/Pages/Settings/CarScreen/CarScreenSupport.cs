using Microsoft.Maui.Storage;
using OCTech.Mvvm.Core.ViewModels;
using OCTech.OBD2.Units;
using Syncfusion.Maui.DataGrid;

namespace OBDFusion.Pages.Settings.CarScreen;

/// <summary>
/// The car screen settings' texts.
/// </summary>
internal static class AppStrings
{
    public const string StartStopDriveRecord = "Start/stop drive recording";
    public const string PauseOrResumeDataProvider = "Pause or resume the readings";
    public const string SendScreenshot = "Send a screenshot";
    public const string BackNext = "Back/next dashboard";
    public const string Select = "Select one option at a time";
    public const string Pids = "PIDs";
    public const string Screens = "screens";
    public const string NewCarScreen = "New Car Screen";
    public const string CarScreenEnterTheFullscreenName = "Enter the screen's name";
    public const string CarScreenDeleteConfirmationMessage = "Delete the screen {0}?";
    public const string CarScreenDeleteAllConfirmationMessage = "Delete all {0}?";
    public const string Delete = "Delete";
    public const string Cancel = "Cancel";
}

/// <summary>
/// The car screen pages' button texts.
/// </summary>
internal static class Strings
{
    internal static class ResourceStrings
    {
        public const string CarScreenMirrorButton_Text = "Mirror the car screen";
        public const string CarScreenMirrorButtonOff_Text = "Stop mirroring";
    }
}

/// <summary>
/// The page keys that the car screen pages open with <c>NavigateToPage</c>: the screens, and the PIDs of one screen.
/// </summary>
public sealed class CarScreenScreens;

/// <inheritdoc cref="CarScreenScreens"/>
public sealed class CarScreenConfiguring;

/// <inheritdoc cref="CarScreenScreens"/>
public sealed class CarScreenImageConfiguring;

/// <summary>
/// Closes the car screen settings once the phone is paired with the car screen and connected to it.
/// </summary>
internal static class PopOnTimeoutOrConnectToCarScreen
{
    internal static void PopPageOnConnectToCarScreen(CarScreenViewModel viewModel) => MainThread.BeginInvokeOnMainThread(() =>
    {
        if (Application.Current?.Windows.FirstOrDefault()?.Page is FlyoutPage { Detail: NavigationPage { CurrentPage.BindingContext: var context } navigation } && context == viewModel)
        {
            _ = navigation.PopAsync();
        }
    });
}

/// <summary>
/// Helpers of the car screen pages.
/// </summary>
internal static class CarScreenPageExtensions
{
    internal static Color? ColorFromResources(this Application? application, string key) =>
        application != null && application.Resources.TryGetValue(key, out var value) ? value as Color : null;

    internal static void OnDataTemplateUsed(this ContentPage page, Action<object?> itemsUsed)
    {
        void Attach()
        {
            if (page.Content is Layout layout && layout.OfType<SfDataGrid>().FirstOrDefault() is { } grid)
            {
                grid.PropertyChanged += (_, e) =>
                {
                    if (e.PropertyName == nameof(SfDataGrid.ItemsSource))
                    {
                        itemsUsed(grid.ItemsSource);
                    }
                };
                itemsUsed(grid.ItemsSource);
            }
        }

        if (page.Content == null)
        {
            page.Appearing += (_, _) => Attach();
        }
        else
        {
            Attach();
        }
    }
}

/// <summary>How a row of a car screen's PIDs is being edited.</summary>
public enum CarScreenConfigurationRowEditMode
{
    None,
    Value,
}

/// <summary>How a row of the screens list is being edited.</summary>
public enum CarScreenConfigurationScreenRowEditMode
{
    None,
    Value,
}

/// <summary>
/// A row of a car screen's PIDs with its display options: a units button, and no data shown as dashes or as dots.
/// </summary>
public sealed class CarScreenRowViewModel : ObservableViewModel
{
    internal CarScreenRowViewModel(int screenId, int index, CarScreenConfigurationItem item, UnitSystem unitSystem)
    {
        ScreenId = screenId;
        Item = item;
        ConfigurationItems = [.. Enumerable.Range(0, 3).Select(_ => new CarScreenConfigurationItem(item.LoggableItem, unitSystem))];
        ConfigurationItems[0].Value = AppSettings.GetShowUnitsButton(screenId, index);
    }

    public int ScreenId { get; }

    public CarScreenConfigurationItem Item { get; }

    public List<CarScreenConfigurationItem> ConfigurationItems { get; }

    public CarScreenConfigurationRowEditMode CurrentRowInEditMode { get; set; }
}

/// <summary>
/// The display options of each row of each car screen, kept in the app's preferences.
/// </summary>
public static class AppSettings
{
    public static bool GetShowUnitsButton(int screenId, int index) => Preferences.Default.Get(Key(screenId, index, "Units"), true);

    public static void SetShowUnitsButton(int screenId, int index, bool value) => Preferences.Default.Set(Key(screenId, index, "Units"), value);

    public static bool GetDisplayNoDataAsDashes(int screenId, int index) => Preferences.Default.Get(Key(screenId, index, "Dashes"), true);

    public static void SetDisplayNoDataAsDashes(int screenId, int index, bool value) => Preferences.Default.Set(Key(screenId, index, "Dashes"), value);

    public static bool GetDisplayNoDataAsDots(int screenId, int index) => Preferences.Default.Get(Key(screenId, index, "Dots"), false);

    public static void SetDisplayNoDataAsDots(int screenId, int index, bool value) => Preferences.Default.Set(Key(screenId, index, "Dots"), value);

    public static string GetNoDataText(int screenId, int index) =>
        GetDisplayNoDataAsDots(screenId, index) ? "..." : GetDisplayNoDataAsDashes(screenId, index) ? "--" : string.Empty;

    static string Key(int screenId, int index, string option) => $"CarScreen{screenId}.Row{index}.{option}";
}
