using System.Collections.ObjectModel;
using System.Windows.Input;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using OCTech.AppCore.Services;
using OCTech.Mvvm.Core.Primitives;
using OCTech.Mvvm.ViewModels;

namespace OCTech.Mvvm.Core.ViewModels;

/// <summary>
/// A list of name and details rows, for example a trouble code's self-help.
/// </summary>
public class NameDetailsCollectionViewModel : ObservableObject, IClosable<ClosedEventArgs>
{
    /// <summary>
    /// Initializes a new instance of the <see cref="NameDetailsCollectionViewModel"/> class.
    /// </summary>
    public NameDetailsCollectionViewModel(IErrorService errorService, IEnumerable<object> rows, string title)
    {
        Rows = [.. rows.Select(row => new { Value = row })];
        Title = title;
    }

    /// <inheritdoc />
    public event EventHandler<ClosedEventArgs>? Closed;

    /// <summary>Gets the rows, each as the Value the list shows: a group name, a name and a value.</summary>
    public IReadOnlyList<object> Rows { get; }

    /// <summary>Gets the title of the list.</summary>
    public string Title { get; }

    /// <summary>Tells that the page closed.</summary>
    public void Close(bool dialogResult) => Closed?.Invoke(this, new ClosedEventArgs(dialogResult));
}

/// <summary>
/// A grouped list of name and details rows with images.
/// </summary>
public interface INameDetailsImageGroupedViewModel
{
    /// <summary>Gets the groups of rows.</summary>
    IReadOnlyList<NameDetailsGroup> GroupedRows { get; }
}

/// <summary>
/// A grouped list of name and details rows with images.
/// </summary>
public class NameDetailsImageGroupedViewModel(IEnumerable<NameDetailsGroup> groups) : ObservableObject, INameDetailsImageGroupedViewModel, IClosable<ClosedEventArgs>
{
    /// <inheritdoc />
    public event EventHandler<ClosedEventArgs>? Closed;

    /// <inheritdoc />
    public IReadOnlyList<NameDetailsGroup> GroupedRows { get; } = [.. groups];

    /// <summary>Tells that the page closed.</summary>
    public void Close(bool dialogResult) => Closed?.Invoke(this, new ClosedEventArgs(dialogResult));
}

/// <summary>
/// A simple list the user picks from: select all, deselect all or cancel; the page's result is the selected items.
/// </summary>
public class SimpleListViewModel : ObservableObject, IClosable<ClosedEventArgs>
{
    /// <summary>
    /// Initializes a new instance of the <see cref="SimpleListViewModel"/> class.
    /// </summary>
    public SimpleListViewModel(string title, IEnumerable<SingleOptionItem> items)
    {
        Title = title;
        Items = [.. items];
        Items.CollectionChanged += (_, _) => OnPropertyChanged(nameof(ListViewEmpty));
    }

    /// <inheritdoc />
    public event EventHandler<ClosedEventArgs>? Closed;

    /// <summary>Gets the title of the list.</summary>
    public string Title { get; }

    /// <summary>Gets the items.</summary>
    public ObservableCollection<SingleOptionItem> Items { get; }

    /// <summary>Gets the selected items.</summary>
    public IEnumerable<SingleOptionItem> SelectedItems => Items.Where(i => i.IsSelected);

    /// <summary>Gets a value indicating whether the list is empty.</summary>
    public bool ListViewEmpty => Items.Count == 0;

    /// <summary>Gets or sets a value indicating whether the select all and deselect all buttons show.</summary>
    public bool ShowSelectAll { get; set; }

    /// <summary>Gets the command that selects every item.</summary>
    public ICommand MarkAllSelectedCommand => new RelayCommand(() => Items.ToList().ForEach(i => i.IsSelected = true));

    /// <summary>Gets the command that deselects every item.</summary>
    public ICommand UnmarkAllSelectedCommand => new RelayCommand(() => Items.ToList().ForEach(i => i.IsSelected = false));

    /// <summary>Gets the command that closes the page without a choice.</summary>
    public ICommand CancelSelectionCommand => new RelayCommand(() => Close(false));

    /// <summary>Tells that the page closed.</summary>
    public void Close(bool dialogResult) => Closed?.Invoke(this, new ClosedEventArgs(dialogResult));
}
