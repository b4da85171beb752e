/*
 * View models for list dialogs that report closing through a Closed event carrying the dialog
 * result: a titled row list, a grouped row list, and a selectable option list with select-all and
 * cancel commands.
 */
using System.Collections.ObjectModel;
using System.Windows.Input;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using OCTech.AppCore.Services;
using OCTech.Mvvm.Core.Primitives;
using OCTech.Mvvm.ViewModels;

namespace OCTech.Mvvm.Core.ViewModels;

public class NameDetailsCollectionViewModel : ObservableObject, IClosable<ClosedEventArgs>
{
    public NameDetailsCollectionViewModel(IErrorService errorService, IEnumerable<object> rows, string title)
    {
        // Each row is wrapped in an anonymous object with a Value property, so bindings read rows
        // through Value.
        Rows = [.. rows.Select(row => new { Value = row })];
        Title = title;
    }

    public event EventHandler<ClosedEventArgs>? Closed;

    public IReadOnlyList<object> Rows { get; }

    public string Title { get; }

    public void Close(bool dialogResult) => Closed?.Invoke(this, new ClosedEventArgs(dialogResult));
}

public interface INameDetailsImageGroupedViewModel
{
    IReadOnlyList<NameDetailsGroup> GroupedRows { get; }
}

public class NameDetailsImageGroupedViewModel(IEnumerable<NameDetailsGroup> groups) : ObservableObject, INameDetailsImageGroupedViewModel, IClosable<ClosedEventArgs>
{
    public event EventHandler<ClosedEventArgs>? Closed;

    /// <summary>
    /// The groups are copied into a list once, at construction.
    /// </summary>
    public IReadOnlyList<NameDetailsGroup> GroupedRows { get; } = [.. groups];

    public void Close(bool dialogResult) => Closed?.Invoke(this, new ClosedEventArgs(dialogResult));
}

public class SimpleListViewModel : ObservableObject, IClosable<ClosedEventArgs>
{
    public SimpleListViewModel(string title, IEnumerable<SingleOptionItem> items)
    {
        Title = title;
        Items = [.. items];
        // Any add or remove announces ListViewEmpty again, since it is derived from the count.
        Items.CollectionChanged += (_, _) => OnPropertyChanged(nameof(ListViewEmpty));
    }

    public event EventHandler<ClosedEventArgs>? Closed;

    public string Title { get; }

    public ObservableCollection<SingleOptionItem> Items { get; }

    /// <summary>
    /// Evaluated on each enumeration, so it reflects the current IsSelected flags.
    /// </summary>
    public IEnumerable<SingleOptionItem> SelectedItems => Items.Where(i => i.IsSelected);

    public bool ListViewEmpty => Items.Count == 0;

    public bool ShowSelectAll { get; set; }

    /// <summary>
    /// Each read of these command properties returns a new RelayCommand.
    /// </summary>
    public ICommand MarkAllSelectedCommand => new RelayCommand(() => Items.ToList().ForEach(i => i.IsSelected = true));

    public ICommand UnmarkAllSelectedCommand => new RelayCommand(() => Items.ToList().ForEach(i => i.IsSelected = false));

    /// <summary>
    /// Cancelling closes with a false result.
    /// </summary>
    public ICommand CancelSelectionCommand => new RelayCommand(() => Close(false));

    public void Close(bool dialogResult) => Closed?.Invoke(this, new ClosedEventArgs(dialogResult));
}
