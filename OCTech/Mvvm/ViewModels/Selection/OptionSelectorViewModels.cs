/*
 * Modal pickers for choosing one option or several. Callers first call UpdateList to set the title
 * and the item source, then LoadItems, which fills SelectableItems on the main thread and then
 * runs the caller's callback. The single picker closes itself with the chosen item as soon as a
 * selection is made; the multiple picker reports every selected item as its Result.
 */
using System.Collections.ObjectModel;
using System.Windows.Input;
using CommunityToolkit.Mvvm.Input;
using Microsoft.Maui.ApplicationModel;
using OCTech.Mvvm.Core.Primitives;

namespace OCTech.Mvvm.ViewModels.Selection;

public class SingleOptionSelectorViewModel : ModalViewModel
{
    /// <summary>
    /// Item source run by LoadItems; by default it yields nothing.
    /// </summary>
    Func<Task<IEnumerable<SingleOptionItem>>> loadItems = () => Task.FromResult(Enumerable.Empty<SingleOptionItem>());
    SingleOptionItem? selectedItem;

    /// <summary>
    /// Exposes the view model itself as a property for bindings that need the whole object.
    /// </summary>
    public SingleOptionSelectorViewModel Value => this;

    public string PageTitle { get; private set; } = string.Empty;

    public ObservableCollection<SingleOptionItem> SelectableItems { get; } = [];

    public Action<SingleOptionItem>? SelectedItemChanged { get; set; }

    public SingleOptionItem? SelectedItem
    {
        get => selectedItem;
        set
        {
            // Only a change to a non-null item acts: it is marked selected, reported to
            // SelectedItemChanged, then the dialog closes with it as result. Picking the already
            // selected item again does nothing, because SetProperty returns false.
            if (SetProperty(ref selectedItem, value) && value != null)
            {
                value.IsSelected = true;
                SelectedItemChanged?.Invoke(value);
                Close(true, value);
            }
        }
    }

    public ICommand CancelSelectionCommand => new RelayCommand(() => Close(false));

    public Task UpdateList(Func<Task<List<(Uri url, string title)>>> filterItems, string title)
    {
        PageTitle = title;
        // The caller's function runs each time LoadItems runs, not here; each tuple becomes an
        // item with the title and the URL text as detail.
        loadItems = async () => (await filterItems()).Select(i => new SingleOptionItem { Title = i.title, Detail = i.url.ToString() });
        return Task.CompletedTask;
    }

    public void UpdateList(IEnumerable<SingleOptionItem> items, string title)
    {
        PageTitle = title;
        loadItems = () => Task.FromResult(items);
    }

    /// <summary>
    /// Runs on the main thread because it changes a bound collection; the callback gets the filled
    /// list.
    /// </summary>
    public Task LoadItems(Func<IList<SingleOptionItem>, Task> _onUiAvailable) => MainThread.InvokeOnMainThreadAsync(async () =>
    {
        SelectableItems.Clear();
        foreach (var item in await loadItems())
        {
            SelectableItems.Add(item);
        }

        await _onUiAvailable(SelectableItems);
    });
}

public class MultipleOptionSelectorViewModel : ModalViewModel
{
    /// <summary>
    /// Snapshot of the items given to UpdateList. Reload rebuilds the visible list from it, and
    /// because the same item objects are reused, their IsSelected state survives a reload.
    /// </summary>
    IReadOnlyList<MultipleOptionItem> items = [];
    bool isRefreshing;

    public MultipleOptionSelectorViewModel Value => this;

    public string PageTitle { get; private set; } = string.Empty;

    public ObservableCollection<MultipleOptionItem> SelectableItems { get; } = [];

    public bool IsRefreshing
    {
        get => isRefreshing;
        set => SetProperty(ref isRefreshing, value);
    }

    public ICommand ReloadCommand => new RelayCommand(Reload);

    public ICommand MarkAllSelectedCommand => new RelayCommand(() => Mark(true));

    public ICommand UnmarkAllSelectedCommand => new RelayCommand(() => Mark(false));

    /// <summary>
    /// Only items that are currently listed and selected.
    /// </summary>
    public override object? Result => SelectableItems.Where(i => i.IsSelected).ToArray();

    public Task UpdateList<T>(IEnumerable<T> items, string title)
        where T : MultipleOptionItem
    {
        this.items = [.. items];
        PageTitle = title;
        return Task.CompletedTask;
    }

    public Task LoadItems(Func<Task> _onUiAvailable) => MainThread.InvokeOnMainThreadAsync(() =>
    {
        Reload();
        return _onUiAvailable();
    });

    void Reload()
    {
        SelectableItems.Clear();
        foreach (var item in items)
        {
            SelectableItems.Add(item);
        }

        // Clears the refreshing flag so a pull-to-refresh indicator stops.
        IsRefreshing = false;
    }

    void Mark(bool isSelected)
    {
        foreach (var item in SelectableItems)
        {
            item.IsSelected = isSelected;
        }
    }
}
