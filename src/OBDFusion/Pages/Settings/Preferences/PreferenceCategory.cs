/*
 * Groups preferences under a title and an optional footer, and can be enumerated over them. Adding
 * a preference makes this category its parent unless it already has one. Becoming the parent
 * subscribes the preference to this category's property changes, so a Refresh notice refreshes it;
 * RefreshPreferences refreshes each preference directly.
 */
using System.Collections;

namespace OBDFusion.Pages.Settings;

public sealed class PreferenceCategory : OCTech.Mvvm.Core.ViewModels.ObservableViewModel, IEnumerable<Preference>
{
    private readonly string title;
    private readonly string footer;
    private readonly List<Preference> preferences = [];
    private bool isVisible = true;

    public PreferenceCategory(string title, string footer = null)
    {
        // A null title throws ArgumentException, not ArgumentNullException.
        this.title = title ?? throw new ArgumentException(nameof(title));
        this.footer = footer;
    }

    public string Title => title;

    public string Footer => footer;

    public List<Preference> Preferences => preferences;

    public bool IsVisible
    {
        get => isVisible;
        set => SetProperty(ref isVisible, value);
    }

    public void Add(Preference preference)
    {
        // A parent set earlier is kept, and the preference is added either way.
        preference.Parent ??= this;
        preferences.Add(preference);
    }

    public void Add(IEnumerable<Preference> preferences)
    {
        foreach (var preference in preferences)
            Add(preference);
    }

    internal void RefreshPreferences()
    {
        preferences.ForEach(item => item.RefreshValue());
    }

    IEnumerator<Preference> IEnumerable<Preference>.GetEnumerator() => preferences.GetEnumerator();

    IEnumerator IEnumerable.GetEnumerator() => preferences.GetEnumerator();
}
