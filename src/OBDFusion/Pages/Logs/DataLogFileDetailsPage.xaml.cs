/*
 * Pages through a carousel of logged values. Position 0 shows the whole log, bound to the page's
 * view model. Each later position shows one value pair taken from the view model's min/max list.
 * The left and right buttons move one item at a time, stopping at the ends. The position-changed
 * handler then rebinds the page, the cutoff slider and the map for the newly shown item.
 */
using Microsoft.Extensions.DependencyInjection;
using OCTech.AppCore.Services;
using OCTech.Mvvm.Converters;
using OCTech.Mvvm.ViewModels.Logs;
using OCTech.OBD2.Primitives.Messages;
using OCTech.Utilities;

namespace OBDFusion.Pages.Logs;

/// <summary>
///     A <see cref="ContentPage" /> that displays the data log details for a timestamped data entry collection
/// </summary>
public sealed partial class DataLogFileDetailsPage : BaseLogFileDetailsPage
{
    public DataLogFileDetailsPage(IMapLocationProvider mapLocationProvider, IMainThreadService mainThreadService,
        IErrorService errorService)
        : base(mapLocationProvider, mainThreadService, errorService)
    {
        InitializeComponent();
    }

    void NavigateLeftImageButton_OnClicked(object sender, EventArgs e)
    {
        // At position 0 a left tap does nothing, so the carousel never receives a negative target
        // from this button.
        if (CarouselView.Position > 0)
        {
            SetCarouselPosition(CarouselView.Position - 1);
        }
    }

    void NavigateRightImageButton_OnClicked(object sender, EventArgs e)
    {
        // The upper bound is Count - 1. For example, with Count 5 a right tap at position 4 does
        // nothing.
        if (CarouselView.Position < ViewModel.Count - 1)
        {
            SetCarouselPosition(CarouselView.Position + 1);
        }
    }

    void SetCarouselPosition(int position)
    {
        // Example: a right tap at position 2 passes 3, which differs from the current position, so
        // it lands in the default branch and centres item 3 with group index -1.
        switch (position)
        {
            //This doesn't always scroll in all cases, we have to force it...
            case > 0 when position == CarouselView.Position:
                // When the target equals the current position, this branch scrolls to the item
                // before it instead, so the carousel still gets a scroll request.
                CarouselView.ScrollTo(position - 1, ViewModel.Count, ScrollToPosition.Center);
                break;
            case < 0 when position == CarouselView.Position:
                CarouselView.ScrollTo(position + 1, 0, ScrollToPosition.Center);
                break;
            case < 0:
                CarouselView.ScrollTo(0, -1, ScrollToPosition.Center);
                break;
            default:
                CarouselView.ScrollTo(position, -1, ScrollToPosition.Center);
                break;
        }
    }

    void CarouselViewOnPositionChanged(object sender, EventArgs e)
    {
        // Position 0 is the whole-log view: the page, slider and map all bind back to the shared
        // view model object.
        if (CarouselView.Position == 0)
        {
            BindingContext = ViewModelObject;
            CutoffSlider.BindingContext = ViewModelObject;
            Map.BindingContext = ViewModelObject;
        }
        else
        {
            // Carousel items after the first map to the min/max list shifted by one. For example,
            // position 3 reads entry 2. A null pair throws instead of binding an empty view.
            var pair =
                    ViewModel.CollectionOfMinMaxValues[CarouselView.Position - 1].Item2
                        .CurrentItemPropertyValuePair
                ?? throw new InvalidOperationException($"{nameof(CarouselView.CurrentItem)} is null");

            // The conversion writes into the CloneDeep result, not directly into
            // ViewModel.TimestampedItem, so the whole-log view at position 0 keeps its own
            // entries.
            var timestampedItem = new TimestampedDataEntryCollectionViewModel(ViewModel.TimestampedItem.UnitsSystem)
                { EntryCollection = ViewModel.TimestampedItem.EntryCollection }.CloneDeep();

            var converter = new ObdKeyValuePairsToTimestampedDataEntryCollectionConverter { UnitsSystem = ViewModel.UnitsSystem };
            converter.ConvertToDataEntryCollection(new[] { pair }, timestampedItem);

            // Marks the converted pair as the last updated, enabled property so bindings on the
            // cloned item pick it up.
            timestampedItem.LastUpdatedItemProperty.Value = pair;
            timestampedItem.LastUpdatedItemProperty.IsEnabled = true;

            BindingContext = timestampedItem;

            // In single-value mode the slider and map bind to the page rather than to the clone.
            CutoffSlider.BindingContext = this;
            Map.BindingContext = this;
        }
    }
}
