using CommunityToolkit.Mvvm.ComponentModel;
using OCTech.Utilities.Settings;

namespace OCTech.Mvvm.ViewModels.Settings.Appearance;

/// <summary>
/// The layout the app is shown in (mobile, legacy or laptop) and its direction; the choice is stored.
/// </summary>
public sealed class LayoutAppearanceViewModel(Preferences preferences) : ObservableObject
{
    /// <summary>Gets or sets the layout.</summary>
    public AppNavigationMode AppNavigationMode
    {
        get => preferences.Get(nameof(AppNavigationMode), AppNavigationMode.Mobile);
        set
        {
            preferences.Set(nameof(AppNavigationMode), value);
            OnPropertyChanged();
            OnPropertyChanged(nameof(IsPortrait));
            OnPropertyChanged(nameof(IsLegacy));
            OnPropertyChanged(nameof(IsLandscape));
        }
    }

    /// <summary>Gets or sets a value indicating whether the mobile (portrait) layout is chosen.</summary>
    public bool IsPortrait { get => AppNavigationMode == AppNavigationMode.Mobile; set => Choose(value, AppNavigationMode.Mobile); }

    /// <summary>Gets or sets a value indicating whether the legacy layout is chosen.</summary>
    public bool IsLegacy { get => AppNavigationMode == AppNavigationMode.Legacy; set => Choose(value, AppNavigationMode.Legacy); }

    /// <summary>Gets or sets a value indicating whether the laptop (landscape) layout is chosen.</summary>
    public bool IsLandscape { get => AppNavigationMode == AppNavigationMode.Laptop; set => Choose(value, AppNavigationMode.Laptop); }

    /// <summary>Gets or sets a value indicating whether the layout reads from right to left.</summary>
    public bool IsRTL
    {
        get => preferences.Get(nameof(IsRTL), false);
        set
        {
            preferences.Set(nameof(IsRTL), value);
            OnPropertyChanged();
        }
    }

    void Choose(bool chosen, AppNavigationMode mode)
    {
        if (chosen && AppNavigationMode != mode)
            AppNavigationMode = mode;
    }
}

/// <summary>
/// The menu-or-tabs mode being previewed.
/// </summary>
public sealed class NavigationAppearanceViewModel(Preferences preferences) : ObservableObject
{
    /// <summary>Gets the modes to choose from.</summary>
    public string[] Modes { get; } = ["Menu", "Tabs"];

    /// <summary>Gets or sets the mode previewed: "Menu" or "Tabs".</summary>
    public string MenuOrTabsMode
    {
        get;
        set => SetProperty(ref field, value);
    } = preferences.Get(nameof(AppNavigationMode), AppNavigationMode.HamburgerMenu) == AppNavigationMode.ScrollableTabs ? "Tabs" : "Menu";
}
