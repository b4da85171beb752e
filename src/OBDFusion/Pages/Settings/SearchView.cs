/*
 * Shows a search box above the standard PIDs that have a unit category, filtered by the search
 * text. Each row is checked when its full PID string is in the list given as DataSource. Setting
 * DataSource rebuilds the rows, and each text change assigns it to itself to filter again.
 * Toggling a row, by its check box or by a tap, edits that same list in place and writes it back
 * to App.Preferences.PIDs.LoggedPIDs.
 */
using System.Collections;
using CommunityToolkit.Mvvm.ComponentModel;
using OCTech.OBD2.Parameters;
using OCTech.OBD2.PIDs;

namespace OBDFusion.Pages.Settings;

/// <summary>
/// Where the results of a search show.
/// </summary>
public enum SearchBehavior
{
    InPlace,
    Popup,
}

/// <summary>
/// A search box over the parameters, each checked when the data source (the logged PIDs) holds it: the text filters the list,
/// and a tap on a parameter turns its logging on or off.
/// </summary>
public sealed class SearchView : ContentView
{
    private readonly Entry search = new();
    /// <summary>
    /// Selection serves only to detect taps; the handler clears it at once.
    /// </summary>
    private readonly CollectionView results = new() { SelectionMode = SelectionMode.Single };

    public SearchView()
    {
        results.ItemTemplate = new DataTemplate(() =>
        {
            var check = new CheckBox();
            check.SetBinding(CheckBox.IsCheckedProperty, new Binding(nameof(Row.IsLogged), BindingMode.TwoWay));
            var name = new Label();
            name.SetBinding(Label.TextProperty, nameof(Row.Name));
            return new HorizontalStackLayout { Children = { check, name } };
        });
        results.SelectionChanged += (_, e) =>
        {
            if (e.CurrentSelection.FirstOrDefault() is Row row)
            {
                row.IsLogged = !row.IsLogged;
                // Clearing lets the same row be tapped again. The handler then runs with an empty
                // selection and does nothing.
                results.SelectedItem = null;
            }
        };
        // Assigning the property to itself runs the setter, which applies the filter with the new
        // text.
        search.TextChanged += (_, _) => DataSource = DataSource;
        Content = new VerticalStackLayout { Children = { search, results } };
    }

    public SearchBehavior SearchBehavior { get; set; }
    public Syncfusion.Maui.Core.SfViewMode ViewMode { get; set; }
    public bool ShowClose { get; set; }
    public bool ShowClearButton { get; set; }
    public bool ShowPattern { get; set; }
    public double TextBoxHeight { get; set; }
    public double TextBoxFontSize { get; set; }
    public double TextBoxCornerRadius { get; set; }

    public string Placeholder { get => search.Placeholder; set => search.Placeholder = value; }

    public IEnumerable DataSource
    {
        get;
        set
        {
            field = value;
            // Every row shares the list passed in, so DataSource must be a List<string>; other
            // values fail the cast. A null search text matches every name.
            results.ItemsSource = StandardPIDs.All.Where(p => p.BaseUnit.Category != OCTech.OBD2.Units.UnitCategory.None && p.Name.Contains(search.Text ?? string.Empty, StringComparison.OrdinalIgnoreCase))
                .Select(p => new Row(p, (List<string>)value)).ToList();
        }
    }

    private sealed class Row(PID pid, List<string> logged) : ObservableObject
    {
        public string Name => pid.Name;

        public bool IsLogged
        {
            get => logged.Contains(pid.FullPIDString);
            set
            {
                // Stops a second write when the check box binding echoes the value back.
                if (value == IsLogged)
                    return;

                if (value)
                    logged.Add(pid.FullPIDString);
                else
                    logged.Remove(pid.FullPIDString);

                // Stores the same list instance on every change, so the preference always holds
                // the current set.
                App.Preferences!.PIDs.LoggedPIDs = logged;
                OnPropertyChanged();
            }
        }
    }
}
