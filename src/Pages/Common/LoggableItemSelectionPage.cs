/*
 * Shows a loggable-item selector for one category and adds toolbar actions that change its
 * selection. The second constructor reads the view model's container and picks a single-selection
 * or multiple-selection view from IsSingleSelection. It binds that view to the container and
 * passes the container to SetPageContent, which sets the title, the content and the toolbar items.
 * While the page is visible it listens to the display service's DisplayInfoChanged and forces a
 * layout pass on each change. Every selection change the toolbar makes is delegated to the
 * container.
 */
using System.Diagnostics.CodeAnalysis;
using System.Runtime.CompilerServices;
using OCTech.AppCore.Handlers;
using OCTech.AppCore.Interfaces;
using OCTech.AppCore.PIDs;
using OCTech.AppCore.Resources;
using OCTech.AppCore.Services;
using OCTech.Mvvm.Core.Messaging;
using OCTech.Mvvm.ViewModels.LoggableItems;
using OCTech.Resources.Assets.Literals;

namespace OBDFusion.Pages.Common;

[SuppressMessage("Performance", "CA1822:Mark members as static", Justification = "Instantiated in DI")]
public sealed partial class LoggableItemSelectionPage : ContentPage, IHandleSafeArea
{
    /// <summary>
    /// Stores the services and sets placeholder texts only. No content or toolbar items exist until
    /// SetPageContent runs, and that call replaces this title with the category description.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public LoggableItemSelectionPage(
        IErrorService errorService,
        IDialogService dialogService,
        INavigationService navigationService,
        IDeviceDisplayService deviceDisplayService,
        IServiceProvider serviceProvider)
    {
        _errorService = errorService;
        _dialogService = dialogService;
        _navigationService = navigationService;
        _deviceDisplayService = deviceDisplayService;
        _serviceProvider = serviceProvider;

        Title = "Loggable PIDs & Commands";
        // Sets the back-button text that other pages show when they are pushed on top of this one.
        NavigationPage.SetBackButtonTitle(this, "Done");
    }

    public LoggableItemSelectionPage(
        LoggableItemSelector viewModel,
        IErrorService errorService,
        IDialogService dialogService,
        INavigationService navigationService,
        IDeviceDisplayService deviceDisplayService,
        IServiceProvider serviceProvider)
        : this(errorService, dialogService, navigationService, deviceDisplayService, serviceProvider)
    {
        var container = viewModel.Container;
        // The view's BindingContext is the category container, not the selector view model, so the
        // view's bindings resolve against container members.
        container.Selector = viewModel.IsSingleSelection ? new SingleLoggableItemSelectorView() : new MultipleLoggableItemSelectorView();
        container.Selector.BindingContext = container;
        // Selector must be assigned before this call, because SetPageContent uses
        // container.Selector as the page content.
        SetPageContent(container);
    }

    private readonly IErrorService _errorService;
    private readonly IDialogService _dialogService;
    private readonly INavigationService _navigationService;
    private readonly IDeviceDisplayService _deviceDisplayService;
    private readonly IServiceProvider _serviceProvider;

    /// <summary>
    /// Re-measures and re-arranges the page's current content.
    /// </summary>
    private void UpdateLayout() => ForceLayout();

    [MethodImpl(MethodImplOptions.NoInlining)]
    protected override void OnAppearing()
    {
        // Subscribes on every appearance and unsubscribes in OnDisappearing, so each visible
        // period holds exactly one handler.
        _deviceDisplayService.DisplayInfoChanged += DeviceDisplayServiceOnDisplayInfoChanged;

        base.OnAppearing();

        // Forces a layout on every appearance, which covers display changes that happened while
        // the handler was detached.
        UpdateLayout();
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    protected override void OnDisappearing()
    {
        _deviceDisplayService.DisplayInfoChanged -= DeviceDisplayServiceOnDisplayInfoChanged;

        base.OnDisappearing();
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    private void DeviceDisplayServiceOnDisplayInfoChanged(object? sender, EventArgs e)
    {
        UpdateLayout();
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void SetPageContent(LoggableItemCategoryContainer container)
    {
        // The title comes from the Description() extension on the container's category.
        Title = container.Category.Description();
        Content = container.Selector;
        // The select items are added before Done, so the toolbar ends up in this order: Select
        // All, Toggle Logging For Selected, Done.
        AddSelectToolbarItems(container);
        AddDoneButton();
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    private void AddDoneButton()
    {
        // Despite the method's name, the command pops one page through the navigation service.
        var doneToolbarItem = new ToolbarItem
        {
            Text = "Done",
            IconImageSource = IconSource.Create(MaterialSymbolsRounded.Check, Colors.White),
            Command = new Command(PopToRootPage)
        };

        // The same automation identifier serves as both help text and semantic description, and
        // the item is placed in the accessibility tree.
        doneToolbarItem.SetValue(AutomationProperties.HelpTextProperty, AutomationIdentifiers.LoggableItemSelectionPage_DoneButton);
        doneToolbarItem.SetValue(AutomationProperties.IsInAccessibleTreeProperty, true);
        doneToolbarItem.SetValue(SemanticProperties.DescriptionProperty, AutomationIdentifiers.LoggableItemSelectionPage_DoneButton);

        ToolbarItems.Add(doneToolbarItem);
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    private async void PopToRootPage()
    {
        // Because this is async void, any exception from PopAsync cannot reach the command's
        // caller.
        await _navigationService.PopAsync();
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    private void AddSelectToolbarItems(LoggableItemCategoryContainer container)
    {
        // Passes the command parameter straight to container.ToggleSelection.
        var toggleSelectionCommand = AsyncCommand.Create(async _ => await container.ToggleSelection(_));

        var checkBoxIcon = IconSource.Create(MaterialSymbolsRounded.Check_box, string.Empty, 20);
        var disabledCheckBoxIcon = IconSource.Create(MaterialSymbolsRounded.Deselect, string.Empty, 20);
        const string SELECT_WIDTH = "300";

        var toggleAllTextSource = new FormattedString();
        const string FIRST_LINE = "Deselect";
        const string SECOND_LINE = "\t all";
        // The Deselect label spans two lines: "Deselect", then a tab and "all".
        toggleAllTextSource.Spans.Add(new Span { Text = $"{FIRST_LINE}\n{SECOND_LINE}" });

        // Each action-sheet option is a rendered icon layout string followed by a label. The
        // handler below matches the chosen string by value against these same strings, so every
        // option must stay distinct. For example, the Graphs and Gauges options share
        // checkBoxLayout and differ only in their suffix.
        var selectAllOption = $"{IconSource.Create(MaterialSymbolsRounded.Select_all).CreateStackLayout(string.Empty, pixelSize: SELECT_WIDTH, spacing: 0).CreateLayoutString()} Select All";
        var deselectAllOption = $"{disabledCheckBoxIcon.CreateStackLayout(toggleAllTextSource, pixelSize: SELECT_WIDTH, spacing: 0).CreateLayoutString()}";
        var checkBoxLayout = checkBoxIcon.CreateStackLayout(string.Empty, pixelSize: SELECT_WIDTH, spacing: 0).CreateLayoutString();
        var picturesOption = $"{checkBoxLayout}  Pictures";
        var graphsOption = $"{checkBoxLayout}  Graphs";
        var gaugesOption = $"{checkBoxLayout}  Gauges";
        var progressBarsOption = $"{checkBoxLayout}  Linear Progress Bars";
        var healthBarsOption = $"{checkBoxLayout}  Health Bars";
        var textOption = $"{checkBoxLayout}  Text";

        var toggleAllToolbarItem = new ToolbarItem
        {
            Text = "Select All",
            IconImageSource = IconSource.Create(MaterialSymbolsRounded.Check, Colors.White),
            Command = AsyncCommand.Create(async () =>
            {
                // Any result that equals none of the option strings, such as Cancel, falls through
                // every branch and leaves the selection unchanged.
                var selectedOption =
                    await _dialogService.DisplayActionSheetAsync("Select all PIDs, Commands or Favorites.",
                        "Cancel", destruction: null,
                        selectAllOption,
                        deselectAllOption,
                        picturesOption,
                        graphsOption,
                        gaugesOption,
                        progressBarsOption,
                        healthBarsOption,
                        textOption);

                // Select All and Deselect All go through ToggleAllSelected with a forced state and
                // are awaited. The per-type options call ToggleAllSelectedOfType synchronously
                // with the matching option type.
                if (selectedOption == deselectAllOption)
                {
                    await container.ToggleAllSelected(forcedState: false);
                }
                else if (selectedOption == picturesOption)
                {
                    container.ToggleAllSelectedOfType(typeof(PictureOption));
                }
                else if (selectedOption == graphsOption)
                {
                    container.ToggleAllSelectedOfType(typeof(GraphOption));
                }
                else if (selectedOption == gaugesOption)
                {
                    container.ToggleAllSelectedOfType(typeof(GaugeOption));
                }
                else if (selectedOption == textOption)
                {
                    container.ToggleAllSelectedOfType(typeof(TextOption));
                }
                else if (selectedOption == progressBarsOption)
                {
                    container.ToggleAllSelectedOfType(typeof(ProgressBarOption));
                }
                else if (selectedOption == healthBarsOption)
                {
                    // The Health Bars option maps to UICircularProgressBarOption.
                    container.ToggleAllSelectedOfType(typeof(UICircularProgressBarOption));
                }
                else if (selectedOption == selectAllOption)
                {
                    await container.ToggleAllSelected(forcedState: true);
                }
            })
        };

        toggleAllToolbarItem.SetValue(AutomationProperties.HelpTextProperty, AutomationIdentifiers.LoggableItemSelectionPage_SelectAllButton);
        toggleAllToolbarItem.SetValue(AutomationProperties.IsInAccessibleTreeProperty, true);
        toggleAllToolbarItem.SetValue(SemanticProperties.DescriptionProperty, AutomationIdentifiers.LoggableItemSelectionPage_SelectAllButton);

        ToolbarItems.Add(toggleAllToolbarItem);

        // This item runs the command built at the top of the method, which toggles logging through
        // the container.
        var toggleItemToolbarItem = new ToolbarItem
        {
            Text = "Toggle Logging For Selected",
            IconImageSource = IconSource.Create(MaterialSymbolsRounded.Check_box),
            Command = toggleSelectionCommand
        };
        
        toggleItemToolbarItem.SetValue(AutomationProperties.HelpTextProperty, AutomationIdentifiers.LoggableItemSelectionPage_ToggleSelectedButton);
        toggleItemToolbarItem.SetValue(AutomationProperties.IsInAccessibleTreeProperty, true);
        toggleItemToolbarItem.SetValue(SemanticProperties.DescriptionProperty, AutomationIdentifiers.LoggableItemSelectionPage_ToggleSelectedButton);
        
        ToolbarItems.Add(toggleItemToolbarItem);
    }
}
