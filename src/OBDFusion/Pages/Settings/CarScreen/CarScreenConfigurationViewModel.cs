/*
 * Edits the list of loggable items shown on one car screen. The items collection mirrors the
 * configuration's items; every edit changes the configuration first and then the collection, and
 * the collection-change handler persists the configuration and rebuilds the per-row view models.
 * Configure swaps in a different screen and reloads the collection from it. Three lazily created
 * commands add, delete and replace items through the PID picker, and the switch handlers write
 * per-row display options to app settings.
 */
using System.Collections.Specialized;
using CommunityToolkit.Mvvm.Input;
using OCTech.AppCore.CarScreen;
using OCTech.AppCore.PIDs;
using OCTech.AppCore.Services;
using OCTech.Mvvm.Core.ViewModels;
using OCTech.OBD2.Units;

namespace OBDFusion.Pages.Settings.CarScreen;

public sealed class CarScreenConfigurationViewModel : ObservableViewModel
{
    private readonly IDialogService dialogService;

    private readonly IErrorService errorService;

    private readonly ICarScreenService carScreenService;

    private readonly ILoggableItemSupportService loggableItemSupportService;

    private readonly IUnitSystemProvider unitSystemProvider;

    private CarScreenLoggableItemConfiguration configuration;

    private readonly ObservableRangeCollection<CarScreenConfigurationItem> items;

    private AsyncRelayCommand addCommand;

    private AsyncRelayCommand<CarScreenConfigurationItem> deleteCommand;

    private AsyncRelayCommand<CarScreenConfigurationItem> selectPidCommand;

    public CarScreenConfigurationViewModel(
        IDialogService dialogService,
        IErrorService errorService,
        ICarScreenService carScreenService,
        ILoggableItemSupportService loggableItemSupportService,
        IUnitSystemProvider unitSystemProvider)
    {
        this.dialogService = dialogService;
        this.errorService = errorService;
        this.carScreenService = carScreenService;
        this.loggableItemSupportService = loggableItemSupportService;
        this.unitSystemProvider = unitSystemProvider;

        // Starts on the service's loggable item configuration until Configure supplies another
        // screen.
        configuration = carScreenService.Configuration.LoggableItemConfiguration;
        ScreenName = configuration.Name;

        UnitSystem unitSystem = unitSystemProvider.CurrentUnitSystem;

        items = [.. configuration.ConfigurationItems.Select(c => new CarScreenConfigurationItem(c, unitSystem))];
        // Items and items are the same collection; the field keeps the range-capable type for
        // Clear and AddRange.
        Items = items;

        Items.CollectionChanged += ItemsOnCollectionChanged;
        // A Reset is passed so that the initial load builds Rows and refreshes the add command
        // without persisting anything.
        ItemsOnCollectionChanged(Items, new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Reset));
    }

    public string ScreenName { get; private set; }

    public ObservableRangeCollection<CarScreenConfigurationItem> Items { get; }

    /// <summary>
    /// Enables Add only while the count is below the configuration's maximum.
    /// </summary>
    private bool CanAddItem => Items.Count < CarScreenLoggableItemConfiguration.MaxItemCount;

    private LoggableItemSelectionOptions LoggableItemSelectionOptions
    {
        get
        {
            return new()
            {
                IncludeCustomPidsGroup = false,
            };
        }
    }

    /// <summary>
    /// Runs for every item change: the add command re-evaluates its limit, non-Reset changes save
    /// the configuration without awaiting, and Rows is rebuilt from scratch with each item's
    /// current position as its row index.
    /// </summary>
    private void ItemsOnCollectionChanged(object? sender, NotifyCollectionChangedEventArgs e)
    {
        AddCommand.NotifyCanExecuteChanged();
        if (e.Action != NotifyCollectionChangedAction.Reset)
        {
            _ = carScreenService.UpdateConfiguration(configuration);
        }

        // Rows is replaced rather than updated, so the explicit notification below is what makes
        // bindings re-read it.
        Rows = [.. items.Select((item, index) => new CarScreenRowViewModel(configuration.Id, index, item, unitSystemProvider.CurrentUnitSystem))];
        NotifyPropertyChanged(nameof(Rows));
    }

    public List<CarScreenRowViewModel> Rows { get; private set; } = [];

    /// <summary>
    /// Swaps the configuration before touching items so that the collection changes below persist
    /// and index against the new screen.
    /// </summary>
    public void Configure(CarScreenLoggableItemConfiguration screen)
    {
        configuration = screen;
        ScreenName = screen.Name;
        NotifyPropertyChanged(nameof(ScreenName));
        items.Clear();
        items.AddRange(screen.ConfigurationItems.Select(c => new CarScreenConfigurationItem(c, unitSystemProvider.CurrentUnitSystem)));
    }

    /// <summary>
    /// The first option of a row is the show-units switch; its current value is saved under this
    /// screen id and row index.
    /// </summary>
    public void ToggleUnitsButtonConfigItemSwitched(int index) =>
        AppSettings.SetShowUnitsButton(configuration.Id, index, Rows[index].ConfigurationItems[0].Value);

    /// <summary>
    /// Options 1 and 2 are exclusive no-data styles. Example: dots on, user turns dashes on, so
    /// dashes=true is saved and option 2 is set false.
    /// </summary>
    public void NoDataDashesConfigItemSwitched(int index)
    {
        var options = Rows[index].ConfigurationItems;
        AppSettings.SetDisplayNoDataAsDashes(configuration.Id, index, options[1].Value);
        if (options[1].Value)
        {
            options[2].Value = false;
        }
    }

    /// <summary>
    /// Mirror of the dashes handler: turning dots on clears option 1.
    /// </summary>
    public void NoDataDotsConfigItemSwitched(int index)
    {
        var options = Rows[index].ConfigurationItems;
        AppSettings.SetDisplayNoDataAsDots(configuration.Id, index, options[2].Value);
        if (options[2].Value)
        {
            options[1].Value = false;
        }
    }

    /// <summary>
    /// Created on first read and cached, so every binding shares one instance and its can-execute
    /// state.
    /// </summary>
    public IAsyncRelayCommand AddCommand
    {
        get
        {
            if (addCommand is not { } c)
            {
                addCommand = c = new AsyncRelayCommand(async delegate ()
                {
                    ILoggableItemSelectionResult selectionResult = await loggableItemSupportService.SelectPid(LoggableItemSelectionOptions).ConfigureAwait(continueOnCapturedContext: true);
                    if (selectionResult is LoggableItemSelectionNewResult newResult)
                    {
                        LoggableItem newItem = newResult.LoggableItem;
                        if (newItem != null)
                        {
                            // The item goes into the configuration before the collection, so the
                            // save triggered by the collection change already includes it.
                            await configuration.AddCarScreenConfigurationItem(newItem);
                            items.Add(new CarScreenConfigurationItem(newItem, unitSystemProvider.CurrentUnitSystem));
                        }
                    }
                    else if (selectionResult is LoggableItemSelectionHistoryResult historyResult)
                    {
                        LoggableItem item = historyResult.LoggableItem;
                        if (item != null)
                        {
                            await configuration.AddCarScreenConfigurationItem(item);
                            items.Add(new CarScreenConfigurationItem(item, unitSystemProvider.CurrentUnitSystem));
                        }
                    }
                }, () => CanAddItem);
            }
            return c;
        }
    }

    public IAsyncRelayCommand<CarScreenConfigurationItem> DeleteCommand
    {
        get
        {
            if (deleteCommand is not { } c)
            {
                deleteCommand = c = new AsyncRelayCommand<CarScreenConfigurationItem>(async delegate(CarScreenConfigurationItem? item)
                {
                    if (item != null)
                    {
                        // Removal from the configuration comes first, for the same reason as in
                        // Add: the collection change then saves the reduced configuration.
                        await configuration.RemoveLoggableItem(item.LoggableItem);
                        items.Remove(item);
                    }
                });
            }
            return c;
        }
    }

    /// <summary>
    /// Replaces one row's item with whatever the picker returns; a multi-item selection expands one
    /// row into several.
    /// </summary>
    public IAsyncRelayCommand<CarScreenConfigurationItem> SelectPidCommand
    {
        get
        {
            if (selectPidCommand is not { } c)
            {
                selectPidCommand = c = new AsyncRelayCommand<CarScreenConfigurationItem>(async delegate(CarScreenConfigurationItem? item)
                {
                    if (item != null)
                    {
                        ILoggableItemSelectionResult selectionResult = await loggableItemSupportService.SelectPid(LoggableItemSelectionOptions).ConfigureAwait(continueOnCapturedContext: true);
                        if (selectionResult is LoggableItemSelectionNewResult newResult)
                        {
                            LoggableItem previousItem = item.LoggableItem;
                            await configuration.RemoveLoggableItem(previousItem);
                            // Each selected item is added, and each add triggers its own save and
                            // Rows rebuild. Example: replacing 1 of 4 items with 3 gives 7 items,
                            // then 6 once the old one goes.
                            foreach (LoggableItem selected in newResult.LoggableItems)
                            {
                                await configuration.AddCarScreenConfigurationItem(selected);
                                items.Add(new CarScreenConfigurationItem(selected, unitSystemProvider.CurrentUnitSystem));
                            }
                            items.Remove(item);
                            // An empty selection that replaced the last item leaves nothing to
                            // edit, so the page is closed.
                            if (Items.Count == 0)
                            {
                                await Shell.Current.Navigation.PopAsync();
                            }
                        }
                        else if (selectionResult is LoggableItemSelectionHistoryResult historyResult)
                        {
                            LoggableItem previousItem = item.LoggableItem;
                            await configuration.RemoveLoggableItem(previousItem);
                            foreach (LoggableItem selected in historyResult.LoggableItems)
                            {
                                await configuration.AddCarScreenConfigurationItem(selected);
                                items.Add(new CarScreenConfigurationItem(selected, unitSystemProvider.CurrentUnitSystem));
                            }
                            items.Remove(item);
                            if (Items.Count == 0)
                            {
                                await Shell.Current.Navigation.PopAsync();
                            }
                        }
                    }
                });
            }
            return c;
        }
    }
}
