/*
 * Shared base for log detail pages. On each appearance it builds the title bar from the view
 * model's file name and a map-marker image, then sizes the map column. Every later size change
 * sizes the column again, so the map is shown in portrait and collapsed otherwise.
 */
using Microsoft.Extensions.DependencyInjection;
using OCTech.AppCore.Services;
using OCTech.Mvvm.ViewModels.Logs;
using OCTech.OBD2.Primitives.Messages;
using OCTech.Resources;
using OCTech.Utilities;

namespace OBDFusion.Pages.Logs;

/// <summary>
///     A <see cref="ContentPage" /> that displays data for timestamped data entry collections
/// </summary>
public abstract partial class BaseLogFileDetailsPage : ContentPage
{
    /// <summary>
    ///     Constructor.
    /// </summary>
    protected BaseLogFileDetailsPage(IMapLocationProvider mapLocationProvider, IMainThreadService mainThreadService,
        IErrorService errorService)
    {
        _mainThreadService = mainThreadService;
        ErrorService = errorService;
    }

    protected sealed override void OnAppearing()
    {
        base.OnAppearing();

        // The title view is rebuilt on every appearance, so a changed FileName shows up the next
        // time the page appears.
        TitleView = createTitleView(ViewModel.FileName, LocalizedImageResources.MapMarker);

        setViewOrientation();
    }

    void setViewOrientation()
    {
        if (ViewModel.OrientationHelper.IsPortrait())
        {
            // A star width of 1 gives the map column the space left over by the other columns.
            MapColumn.Width = new GridLength(1, GridUnitType.Star);
        }
        else
        {
            // A zero absolute width hides the map column while keeping it in the grid, so
            // returning to portrait only needs the width restored.
            MapColumn.Width = new GridLength(0, GridUnitType.Absolute);
        }
    }

    /// <summary>
    /// Resizing (for example, rotating the device) does not call OnAppearing, so this handler keeps
    /// the column in step with orientation.
    /// </summary>
    void LogFileDetailsPage_SizeChanged(object sender, EventArgs e)
    {
        setViewOrientation();
    }
}
