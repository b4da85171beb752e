/*
 * Wraps a platform location provider: it subscribes to location changes when constructed and
 * forwards start and stop to the provider, passing false on start.
 */
namespace OBDFusion.Services;

public sealed partial class GeoLocationService
{
    readonly IPlatformLocationProvider locationProvider;

    internal GeoLocationService(IPlatformLocationProvider locationProvider)
    {
        this.locationProvider = locationProvider;
        locationProvider.LocationChanged += LocationProvider_LocationChanged;
    }

    public override Task StartAsync() => locationProvider.StartAsync(false);

    public override Task StopAsync() => locationProvider.StopAsync();
}
