/*
 * Backs a popup picker. It wraps the string entries of an options list as picker items, tracks the
 * chosen index, and closes through CloseAsync after either a selection or a cancel. The outcome is
 * read from SelectedIndex and IsCanceled, both of which are set before closing.
 */
namespace OBDFusion.Views.Picker;

using System.Collections;

public sealed partial class PickerPopupViewModel : ICloseableAsync
{
    readonly IErrorService errorService;

    readonly string title;
    int selectedIndex;
    readonly PickerItem[] items;
    bool canceled;

    void SetSelectedItem(PickerItem item)
    {
        // IndexOf returns -1 when the item is not in this instance's array.
        this.SelectedIndex = Array.IndexOf(this.items, item);
    }

    public PickerPopupViewModel(string title, IList options, int selectedIndex,
        IErrorService errorService)
    {
        this.errorService = errorService;

        this.title = title;
        // Non-string entries are dropped, so item positions match the options list only when every
        // entry is a string.
        this.items = options.OfType<string>().Select(x => new PickerItem(x)).ToArray();

        // The caller's index is stored as given, with no range check against Items.
        this.SelectedIndex = selectedIndex;

        this.selectItemCommand = new AsyncRelayCommand<PickerItem>(this.ItemSelectedAsync);
        this.cancelCommand = new AsyncRelayCommand(this.CancelAsync);
    }

    public string Title => this.title;

    public int SelectedIndex
    {
        get => this.selectedIndex;
        private set => this.SetProperty(ref this.selectedIndex, value);
    }

    public PickerItem[] Items => this.items;

    public bool IsCanceled
    {
        get => this.canceled;
        private set => this.SetProperty(ref this.canceled, value);
    }

    AsyncEventHandler closeRequested;

    public event AsyncEventHandler CloseRequested
    {
        add => this.closeRequested += value;
        remove => this.closeRequested -= value;
    }

    AsyncRelayCommand<PickerItem> selectItemCommand;
    AsyncRelayCommand cancelCommand;

    void HandleItemSelected(SingleOptionItem option)
    {
        // The cast throws if a SingleOptionItem other than a PickerItem arrives.
        this.SetSelectedItem((PickerItem)option.ThrowIfNull());
    }

    async Task ItemSelectedAsync(PickerItem item)
    {
        this.HandleItemSelected(item);

        await this.CloseAsync();
    }

    async Task CancelAsync()
    {
        // Set before closing, so close handlers can tell a cancel from a selection.
        this.IsCanceled = true;

        await this.CloseAsync();
    }

    public IAsyncRelayCommand<PickerItem> SelectItemCommand => this.selectItemCommand;

    public IAsyncRelayCommand CancelCommand => this.cancelCommand;
}
