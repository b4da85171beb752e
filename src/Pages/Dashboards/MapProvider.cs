/*
 * Map view with zoom-in and zoom-out buttons. It keeps the last center and an integer zoom factor
 * from 0 to 20, starting at 0. Every center or zoom change moves the map, on the main thread, to a
 * region whose radius in meters is 2 to the power of (20 - zoom). OnContainerViewLoaded reapplies
 * the stored center.
 */
using Microsoft.Maui.Controls.Maps;
using Microsoft.Maui.Devices.Sensors;
using Microsoft.Maui.Maps;
using OCTech.AppCore.Services;
using OCTech.Dashboards.Gauges;
using OCTech.Utilities;
using OCTech.Utilities.Settings;

namespace OBDFusion.Pages.Dashboards;

internal sealed partial class MapProvider : ContentView, IMapProvider
{
    private readonly IMainThreadService mainThreadService;
    private double zoomFactor;
    private double lastLatitude;
    private double lastLongitude;

    public MapProvider(IMainThreadService mainThreadService)
    {
        this.mainThreadService = mainThreadService;
        var zoomIn = new Button { Text = "Zoom In" };
        var zoomOut = new Button { Text = "Zoom Out" };
        zoomIn.Clicked += ZoomInButton_Clicked;
        zoomOut.Clicked += ZoomOutButton_Clicked;
        Content = new VerticalStackLayout { Map, new HorizontalStackLayout { zoomIn, zoomOut } };
    }

    internal Map Map { get; } = new();

    public void SetCenterLocation(double latitude, double longitude)
    {
        lastLatitude = latitude;
        lastLongitude = longitude;
        // Unit of measure is meter in this case
        var radius = Distance.FromMeters(Math.Pow(2, 20 - zoomFactor));
        mainThreadService.BeginInvokeOnMainThread(() =>
        {
            Map.MoveToRegion(MapSpan.FromCenterAndRadius(new Location(latitude, longitude), radius));
        });
    }

    public void SetMapType(MapDisplayMode mapDisplayMode)
    {
        // Any mode other than Satellite or Hybrid falls back to the street map.
        Map.MapType = mapDisplayMode switch
        {
            MapDisplayMode.Satellite => MapType.Satellite,
            MapDisplayMode.Hybrid => MapType.Hybrid,
            _ => MapType.Street,
        };
    }

    public void OnContainerViewLoaded()
    {
        SetCenterLocation(lastLatitude, lastLongitude);
    }

    private void ZoomOutButton_Clicked(object sender, EventArgs e)
    {
        // Zoom stays within 0..20, and the map is re-centered even when the limit is already
        // reached.
        if (zoomFactor > 0)
        {
            zoomFactor -= 1;
        }
        SetCenterLocation(lastLatitude, lastLongitude);
    }

    private void ZoomInButton_Clicked(object sender, EventArgs e)
    {
        if (zoomFactor < 20)
        {
            zoomFactor += 1;
        }
        SetCenterLocation(lastLatitude, lastLongitude);
    }
}
