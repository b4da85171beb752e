/*
 * Prepares the car screens grid once its data template supplies a non-empty list of
 * CarScreenConfigurationScreen items. It sets the grid's swipe offset to the item count and sizes
 * columns automatically while a row is swiped. When the swipe ends, it rebinds the visible rows
 * and returns the columns to FitByCell. Every screen whose edit mode is None is put into Value
 * mode. The view model's lifecycle methods and the services go to the LifecycleContentPage base.
 */
using Syncfusion.Maui.DataSource;
using CommunityToolkit.Maui.Extensions;
using CommunityToolkit.Maui.Markup;
using OBDFusion.Pages.Common;
using OBDFusion.Services.Interfaces;
using OCTech.AppCore.Services;
using OCTech.Utilities.Settings;

namespace OBDFusion.Pages.Settings.CarScreen;

public sealed partial class CarScreenScreensPage : LifecycleContentPage
{
    public CarScreenScreensPage(
        CarScreenScreensViewModel viewModel,
        INavigationService navigationService,
        INotificationService notificationService,
        IErrorService errorService,
        IDispatcherService dispatcherService,
        ILoggerService loggerService)
        : base(navigationService, notificationService, errorService, dispatcherService, loggerService
            , viewModel.OnTearDown
            , viewModel.OnSetup
            , viewModel.OnFocused
            , viewModel.OnLostFocus)
    {
        BindingContext = viewModel;
        InitializeComponent();
        
        this.OnDataTemplateUsed(items =>
        {
            // A null, an empty list or any other type returns without touching the grid.
            if (items is not
                List<CarScreenConfigurationScreen>
                {
                    Count: > 0
                } carScreenConfigViewModelScreens)
            {
                return;
            }

            // Two screens give a swipe offset of 2.
            CarScreens.SwipeOffset = carScreenConfigViewModelScreens.Count;

            CarScreens.SwipingStarted += (sender, args) =>
            {
                if (sender is not Syncfusion.Maui.DataGrid.SfDataGrid dataGrid)
                {
                    return;
                }

                // The grid switches to automatic column width for the duration of the swipe.
                dataGrid.RemoveHandler(ContentView.BindingContextProperty);
                // ReSharper disable once AccessToModifiedClosure
                dataGrid.ColumnsWidthMode = Syncfusion.Maui.DataGrid.ColumnWidthMode.Auto;
            };
            CarScreens.SwipingEnded += (sender, _) =>
            {
                if (sender is not Syncfusion.Maui.DataGrid.SfDataGrid dataGrid)
                {
                    return;
                }

                // Visible rows are rebound before the columns return to FitByCell.
                dataGrid.RebindVisibleRows();

                // ReSharper disable once AccessToModifiedClosure
                dataGrid.ColumnsWidthMode = Syncfusion.Maui.DataGrid.ColumnWidthMode.FitByCell;
            };

            foreach (var carScreen in carScreenConfigViewModelScreens)
            {
                // Screens already in an edit mode other than None are left as they are.
                if (carScreen.CurrentRowInEditMode == CarScreenConfigurationScreenRowEditMode.None)
                {
                    carScreen.CurrentRowInEditMode = CarScreenConfigurationScreenRowEditMode.Value;
                }
            }
        });
    }
}
