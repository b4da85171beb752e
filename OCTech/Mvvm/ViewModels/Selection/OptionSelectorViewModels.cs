using System.Collections.ObjectModel;
using System.Windows.Input;
using CommunityToolkit.Mvvm.Input;
using Microsoft.Maui.ApplicationModel;
using OCTech.Mvvm.Core.Primitives;

namespace OCTech.Mvvm.ViewModels.Selection;

/// <summary>
/// A list the user picks one item from; the page closes with the picked item, or with none when cancelled.
/// </summary>
public class SingleOptionSelectorViewModel : ModalViewModel
{
    Func<Task<IEnumerable<SingleOptionItem>>> loadItems = () => Task.FromResult(Enumerable.Empty<SingleOptionItem>());
    SingleOptionItem? selectedItem;

    /// <summary>Gets the state the page shows.</summary>
    public SingleOptionSelectorViewModel Value => this;

    /// <summary>Gets the title shown above the list.</summary>
    public string PageTitle { get; private set; } = string.Empty;

    /// <summary>Gets the items to pick from.</summary>
    public ObservableCollection<SingleOptionItem> SelectableItems { get; } = [];

    /// <summary>Gets or sets the action told of the picked item.</summary>
    public Action<SingleOptionItem>? SelectedItemChanged { get; set; }

    /// <summary>Gets or sets the picked item; picking one closes the page with it.</summary>
    public SingleOptionItem? SelectedItem
    {
        get => selectedItem;
        set
        {
            if (SetProperty(ref selectedItem, value) && value != null)
            {
                value.IsSelected = true;
                SelectedItemChanged?.Invoke(value);
                Close(true, value);
            }
        }
    }

    /// <summary>Gets the command that closes the page without a pick.</summary>
    public ICommand CancelSelectionCommand => new RelayCommand(() => Close(false));

    /// <summary>Sets the title, and the addresses and titles that the items are loaded from.</summary>
    public Task UpdateList(Func<Task<List<(Uri url, string title)>>> filterItems, string title)
    {
        PageTitle = title;
        loadItems = async () => (await filterItems()).Select(i => new SingleOptionItem { Title = i.title, Detail = i.url.ToString() });
        return Task.CompletedTask;
    }

    /// <summary>Sets the title and the items.</summary>
    public void UpdateList(IEnumerable<SingleOptionItem> items, string title)
    {
        PageTitle = title;
        loadItems = () => Task.FromResult(items);
    }

    /// <summary>Loads the items on the main thread, then tells the page they are there.</summary>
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

/// <summary>
/// A list the user checks items in; the page closes with the checked items.
/// </summary>
public class MultipleOptionSelectorViewModel : ModalViewModel
{
    IReadOnlyList<MultipleOptionItem> items = [];
    bool isRefreshing;

    /// <summary>Gets the state the page shows.</summary>
    public MultipleOptionSelectorViewModel Value => this;

    /// <summary>Gets the title shown above the list.</summary>
    public string PageTitle { get; private set; } = string.Empty;

    /// <summary>Gets the items to check.</summary>
    public ObservableCollection<MultipleOptionItem> SelectableItems { get; } = [];

    /// <summary>Gets or sets a value indicating whether the list is reloading.</summary>
    public bool IsRefreshing
    {
        get => isRefreshing;
        set => SetProperty(ref isRefreshing, value);
    }

    /// <summary>Gets the command that reloads the list.</summary>
    public ICommand ReloadCommand => new RelayCommand(Reload);

    /// <summary>Gets the command that checks every item.</summary>
    public ICommand MarkAllSelectedCommand => new RelayCommand(() => Mark(true));

    /// <summary>Gets the command that unchecks every item.</summary>
    public ICommand UnmarkAllSelectedCommand => new RelayCommand(() => Mark(false));

    /// <inheritdoc />
    public override object? Result => SelectableItems.Where(i => i.IsSelected).ToArray();

    /// <summary>Sets the title and the items.</summary>
    public Task UpdateList<T>(IEnumerable<T> items, string title)
        where T : MultipleOptionItem
    {
        this.items = [.. items];
        PageTitle = title;
        return Task.CompletedTask;
    }

    /// <summary>Loads the items on the main thread, then tells the page they are there.</summary>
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
