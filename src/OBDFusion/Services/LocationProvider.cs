#if IOS
using CoreLocation;
using Foundation;
using OCTech.Core.UI;
using UIKit;
#endif

using Microsoft.Maui.Devices.Sensors;
using OCTech.AppCore.Services;
using OCTech.Core.Logging;
using OCTech.Utilities;
using OCTech.Utilities.Locations;
using OCTech.Utilities.Services;
using Location = OCTech.Utilities.Locations.Location;

namespace OBDFusion.Services;

#if MACCATALYST || ANDROID || IOS
internal sealed class MauiLocationProvider
{
    static bool shouldPromptForLocationPermission;

    static IGeolocation Geolocation
    {
        get;
    } = Microsoft.Maui.Devices.Sensors.Geolocation.Default;

    async Task<Location> UpdateLocationAsync(IPermissionService permissionService)
    {
        PermissionResult permissionsResult = await permissionService.RequestPermissionAsync(typeof(Microsoft.Maui.ApplicationModel.Permissions.LocationWhenInUse));
        PermissionDetails permissionDetails = await permissionService.CheckPermissionAsync(typeof(Microsoft.Maui.ApplicationModel.Permissions.LocationWhenInUse));

        if (permissionDetails.PermissionStatus is PermissionStatus.Denied or PermissionStatus.Unknown)
        {
            if (permissionDetails.ShouldShowRationale)
            {
                permissionsResult = await permissionService.RequestPermissionAsync(typeof(Microsoft.Maui.ApplicationModel.Permissions.LocationWhenInUse), "Permission is required to get current coordinates", "OBDFusion would like to request your permission to make use of your location.");
                permissionDetails = await permissionService.CheckPermissionAsync(typeof(Microsoft.Maui.ApplicationModel.Permissions.LocationWhenInUse));

                if (permissionDetails.PermissionStatus is PermissionStatus.Denied or PermissionStatus.Unknown)
                {
                    return null;
                }
            }
            else
            {
                return null;
            }
        }

        // Get cached location.
        Microsoft.Maui.Devices.Sensors.Location lastKnownLocation = await Geolocation.GetLastKnownLocationAsync();
        return lastKnownLocation is null ? null : new Location(lastKnownLocation.Latitude, lastKnownLocation.Longitude);
    }
}
#endif

#if IOS
internal sealed class AppleLocationProvider : IPlatformLocationProvider
{
    readonly IMainThreadService mainThreadService;
    readonly IMessageLogService messageLogService;

    CLLocationManager locationManager;
    LocationManagerDelegate locationManagerDelegate;
    EventHandler<LocationEventArgs> _locationChanged;

    internal AppleLocationProvider(IMainThreadService mainThreadService, IMessageLogService messageLogService)
    {
        this.mainThreadService = mainThreadService;
        this.messageLogService = messageLogService;
    }

    public bool IsRunning
    {
        get => locationManager != null;
    }

    void RequestWhenInUseAuthorization()
    {
        locationManager.RequestWhenInUseAuthorization();
    }

    public event EventHandler<LocationEventArgs> LocationChanged
    {
        add
        {
            _locationChanged += value;
        }
        remove
        {
            _locationChanged -= value;
        }
    }

    void OnLocationChanged(Location location)
    {
        _locationChanged?.Invoke(this, new LocationEventArgs(location));
    }

    void StartLocationManager()
    {
        locationManagerDelegate = new LocationManagerDelegate(OnLocationChanged, messageLogService, StopLocationManager);
        locationManager = new CLLocationManager { Delegate = locationManagerDelegate };
        RequestWhenInUseAuthorization();
        locationManager.StartUpdatingLocation();
    }

    void StopLocationManager()
    {
        locationManager?.StopUpdatingLocation();
        locationManager = null;
    }

    public Task StartAsync(bool onlyOnce = true)
    {
        if (!IsRunning)
        {
            StartLocationManager();
        }

        return Task.CompletedTask;
    }

    public Task StopAsync()
    {
        StopLocationManager();
        return Task.CompletedTask;
    }

    internal sealed class LocationManagerDelegate : CLLocationManagerDelegate
    {
        readonly Action<Location> onLocationUpdated;
        readonly IMessageLogService messageLogService;
        readonly Action onStopped;

        public LocationManagerDelegate(Action<Location> onLocationUpdated, IMessageLogService messageLogService, Action onStopped)
        {
            this.onLocationUpdated = onLocationUpdated;
            this.messageLogService = messageLogService;
            this.onStopped = onStopped;
        }

        public override void LocationsUpdated(CLLocationManager manager, CLLocation[] locations)
        {
            CLLocation last = locations[^1];
            onLocationUpdated(new Location(last.Coordinate.Latitude, last.Coordinate.Longitude) { Speed = last.Speed });
        }

        public override void Failed(CLLocationManager manager, NSError error)
        {
            messageLogService.Log($"Location not available: {error.LocalizedDescription}");
            manager.StopUpdatingLocation();
            onStopped();
        }
    }
}
#endif
