using System.Collections;
using OBDFusion.Extensions;

namespace OBDFusion.Pages.Settings;

public sealed class PreferencePage : IEnumerable<PreferenceCategory>
{
    private readonly string title;
    private readonly List<PreferenceCategory> categories = [];

    public PreferencePage(string title)
    {
        this.title = title;
    }

    public List<PreferenceCategory> Categories => categories;

    /// <summary>Gets or sets the view that shows the page.</summary>
    public PreferenceView PreferenceView { get; set; }

    /// <summary>Gets the view model that refreshes the page.</summary>
    public PreferencePageViewModel ViewModel => field ??= new(this);

    /// <summary>Gets or sets a value indicating whether the data log must be saved automatically.</summary>
    public bool IsAutoSaveLogRequired
    {
        // Reads and writes the app-wide setting directly, so App.Preferences must be set before
        // this is used.
        get => App.Preferences!.PIDs.AutoSaveLog;
        set => App.Preferences!.PIDs.AutoSaveLog = value;
    }

    public void Add(PreferenceCategory category)
    {
        ArgumentNullException.ThrowIfNull(category);

        categories.Add(category);
    }

    /// <summary>Adds a category with its preferences.</summary>
    public void Add(string title, params Preference[] preferences)
    {
        // The new category has no footer; preferences without a parent become its children.
        var category = new PreferenceCategory(title);
        category.Add(preferences);
        Add(category);
    }

    IEnumerator<PreferenceCategory> IEnumerable<PreferenceCategory>.GetEnumerator() => categories.GetEnumerator();

    IEnumerator IEnumerable.GetEnumerator() => categories.GetEnumerator();
}

/// <summary>
/// Refreshes the preferences of a page, and loads the parameters the logging page lists.
/// </summary>
public sealed class PreferencePageViewModel(PreferencePage page)
{
    /// <summary>Tells each category to refresh its preferences.</summary>
    public Task RefreshAllPreferences()
    {
        // Each category's Refresh runs on the calling thread, so the returned task is already
        // complete.
        page.Categories.ForEach(category => category.Refresh());
        return Task.CompletedTask;
    }

    /// <summary>Loads the parameters that can be logged.</summary>
    public Task InitializePIDDatabaseViewModel() => Task.Run(() => App.Preferences!.PIDs.LoggedPIDs);
}
