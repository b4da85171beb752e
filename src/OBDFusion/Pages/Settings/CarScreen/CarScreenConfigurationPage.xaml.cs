/*
 * Prepares the car screen configuration grid once its data template supplies a non-empty list of
 * row view models. While a row is swiped, columns are sized automatically, and afterwards they fit
 * their cells. Rows not in an edit mode are moved to Value mode. For each row, the first three
 * configuration items are wired to view model callbacks that receive the row's index, and the two
 * no-data settings are loaded from AppSettings.
 */
using CommunityToolkit.Maui.Markup;
using Syncfusion.Maui.DataSource;
using CommunityToolkit.Maui.Extensions;
using OBDFusion.Pages.Common;

namespace OBDFusion.Pages.Settings.CarScreen;

public sealed partial class CarScreenConfigurationPage : ContentPage
{
    public CarScreenConfigurationPage(CarScreenConfigurationViewModel viewModel)
    {
        BindingContext = viewModel;
        InitializeComponent();

        this.OnDataTemplateUsed(items =>
        {
            // Anything other than a List of CarScreenRowViewModel with at least one row leaves the
            // grid untouched.
            if (items is not
                List<CarScreenRowViewModel>
                {
                    Count: > 0
                } carScreenRows)
            {
                return;
            }

            // The swipe offset is set to the row count, so three rows give an offset of 3.
            CarScreenDataGrid.SwipeOffset = carScreenRows.Count;

            CarScreenDataGrid.SwipingStarted += (sender, args) =>
            {
                if (sender is not Syncfusion.Maui.DataGrid.SfDataGrid dataGrid)
                {
                    return;
                }

                dataGrid.RemoveHandler(ContentView.BindingContextProperty);
                // ReSharper disable once AccessToModifiedClosure
                dataGrid.ColumnsWidthMode = Syncfusion.Maui.DataGrid.ColumnWidthMode.Auto;
            };
            CarScreenDataGrid.SwipingEnded += (sender, _) =>
            {
                if (sender is not Syncfusion.Maui.DataGrid.SfDataGrid dataGrid)
                {
                    return;
                }

                // Visible rows are rebound before the width mode goes back to FitByCell.
                dataGrid.RebindVisibleRows();

                // ReSharper disable once AccessToModifiedClosure
                dataGrid.ColumnsWidthMode = Syncfusion.Maui.DataGrid.ColumnWidthMode.FitByCell;
            };
            
            foreach (var carScreenRow in carScreenRows)
            {
                // Rows already in an edit mode other than None keep it.
                if (carScreenRow.CurrentRowInEditMode == CarScreenConfigurationRowEditMode.None)
                {
                    carScreenRow.CurrentRowInEditMode = CarScreenConfigurationRowEditMode.Value;
                }
            }

            for (var i = 0; i < carScreenRows.Count; i++)
            {
                var carScreenRow = carScreenRows[i];
                // A per-iteration copy of i. The for-loop variable is shared by every iteration,
                // so lambdas capturing i directly would all see Count, for example 3 with three
                // rows.
                var index = i;

                #region Configuration Items

                // Items are taken by position, so each row needs at least three configuration
                // items. Positions 0, 1 and 2 feed the units toggle, dashes and dots callbacks.
                var toggleUnitsButtonConfigItem = carScreenRow.ConfigurationItems[0];
                toggleUnitsButtonConfigItem.PropertyChanged += (_, args) =>
                {
                    if (args.PropertyName != nameof(CarScreenConfigurationItem.Value))
                    {
                        return;
                    }

                    viewModel.ToggleUnitsButtonConfigItemSwitched(index);
                };

                var noDataDashesConfigItem = carScreenRow.ConfigurationItems[1];
                noDataDashesConfigItem.PropertyChanged += (_, args) =>
                {
                    if (args.PropertyName != nameof(CarScreenConfigurationItem.Value))
                    {
                        return;
                    }
                    
                    viewModel.NoDataDashesConfigItemSwitched(index);
                };

                // The handler is attached before this assignment, so any PropertyChanged raised
                // while loading the stored value also reaches NoDataDashesConfigItemSwitched. The
                // setting is read by screen id and row position.
                noDataDashesConfigItem.Value = AppSettings.GetDisplayNoDataAsDashes(carScreenRow.ScreenId, i);

                var noDataDotsConfigItem = carScreenRow.ConfigurationItems[2];
                noDataDotsConfigItem.PropertyChanged += (_, args) =>
                {
                    if (args.PropertyName != nameof(CarScreenConfigurationItem.Value))
                    {
                        return;
                    }
                    
                    viewModel.NoDataDotsConfigItemSwitched(index);
                };
                
                // The dots setting is loaded the same way, after its handler is attached.
                noDataDotsConfigItem.Value = AppSettings.GetDisplayNoDataAsDots(carScreenRow.ScreenId, i);

                #endregion
            }
        });
    }
}
