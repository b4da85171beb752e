/*
 * Car-screen configuration that tracks one active CarPlay item configuration and creates
 * CarPlayLoggableItemConfiguration instances through the factory override. Its explicit
 * IReadPIDs.RequiredPIDsChanged event never stores subscribed handlers.
 */
namespace OBDFusion.Platforms.iOS;

using CarPlay;
using CoreLocation;
using Foundation;
using OCTech.AppCore.CarScreen;
using OCTech.OBD2.Parameters;
using OCTech.Utilities;
using OCTech.Utilities.Extensions;
using System.Diagnostics.CodeAnalysis;
using UIKit;

public sealed class CarPlayConfiguration : CarScreenConfiguration, IReadPIDs
{
    /// <summary>
    /// Null until SetActive is called; SetInactive sets it back to null.
    /// </summary>
    internal CarPlayLoggableItemConfiguration? ActiveConfiguration { get; private set; }

    internal void SetActive(CarPlayLoggableItemConfiguration configuration) => ActiveConfiguration = configuration;

    internal void SetInactive() => ActiveConfiguration = null;

    protected override CarScreenLoggableItemConfiguration CreateItemConfiguration() => new CarPlayLoggableItemConfiguration();

    event EventHandler IReadPIDs.RequiredPIDsChanged
    {
        add { }
        remove { }
    }
}
