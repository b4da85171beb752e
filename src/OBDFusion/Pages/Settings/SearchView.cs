using System.Collections;
using OCTech.Utilities.Settings;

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
/// A search box over the parameters: the text filters the list, and a tap on a parameter turns its logging on or off.
/// </summary>
public sealed class SearchView : ContentView
{
    private readonly Entry search = new();
    private readonly CollectionView results = new() { SelectionMode = SelectionMode.Single };

    public SearchView()
    {
        results.ItemTemplate = new DataTemplate(() =>
        {
            var check = new CheckBox();
            check.SetBinding(CheckBox.IsCheckedProperty, new Binding(nameof(LoggedPid.IsLogged), BindingMode.TwoWay));
            var name = new Label();
            name.SetBinding(Label.TextProperty, nameof(LoggedPid.Name));
            return new HorizontalStackLayout { Children = { check, name } };
        });
        results.SelectionChanged += (_, e) =>
        {
            if (e.CurrentSelection.FirstOrDefault() is LoggedPid pid)
            {
                pid.IsLogged = !pid.IsLogged;
                results.SelectedItem = null;
            }
        };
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
            results.ItemsSource = value?.OfType<LoggedPid>().Where(pid => pid.Name.Contains(search.Text ?? string.Empty, StringComparison.OrdinalIgnoreCase)).ToList();
        }
    }
}
