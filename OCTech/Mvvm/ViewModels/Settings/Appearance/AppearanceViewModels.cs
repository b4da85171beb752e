/*
 * Appearance settings that read and write preferences directly, with no cached copy. The layout
 * view model presents the navigation mode as three mutually exclusive booleans for radio buttons,
 * and the navigation view model reduces the same preference to "Menu" or "Tabs".
 */
using CommunityToolkit.Mvvm.ComponentModel;
using OCTech.Utilities.Settings;

namespace OCTech.Mvvm.ViewModels.Settings.Appearance;

public sealed class LayoutAppearanceViewModel(Preferences preferences) : ObservableObject
{
    public AppNavigationMode AppNavigationMode
    {
        get => preferences.Get(nameof(AppNavigationMode), AppNavigationMode.Mobile);
        set
        {
            preferences.Set(nameof(AppNavigationMode), value);
            // Every boolean derived from the mode is announced, so all radio buttons update
            // together.
            foreach (var name in (string[])[nameof(AppNavigationMode), nameof(IsPortrait), nameof(IsLegacy), nameof(IsLandscape)])
                OnPropertyChanged(name);
        }
    }

    public bool IsPortrait { get => AppNavigationMode == AppNavigationMode.Mobile; set => Choose(value, AppNavigationMode.Mobile); }

    public bool IsLegacy { get => AppNavigationMode == AppNavigationMode.Legacy; set => Choose(value, AppNavigationMode.Legacy); }

    public bool IsLandscape { get => AppNavigationMode == AppNavigationMode.Laptop; set => Choose(value, AppNavigationMode.Laptop); }

    public bool IsRTL
    {
        get => preferences.Get(nameof(IsRTL), false);
        set
        {
            preferences.Set(nameof(IsRTL), value);
            OnPropertyChanged();
        }
    }

    /// <summary>
    /// Only a true value switches the mode; the false sent when a radio button is unchecked is
    /// ignored, as is choosing the current mode.
    /// </summary>
    void Choose(bool chosen, AppNavigationMode mode)
    {
        if (chosen && AppNavigationMode != mode)
            AppNavigationMode = mode;
    }
}

public sealed class NavigationAppearanceViewModel(Preferences preferences) : ObservableObject
{
    public string[] Modes { get; } = ["Menu", "Tabs"];

    /// <summary>
    /// "Tabs" only when the stored mode is ScrollableTabs; any other value, including the
    /// HamburgerMenu default, gives "Menu".
    /// </summary>
    public string MenuOrTabsMode { get; set => SetProperty(ref field, value); } =
        preferences.Get(nameof(AppNavigationMode), AppNavigationMode.HamburgerMenu) == AppNavigationMode.ScrollableTabs ? "Tabs" : "Menu";
}
