/*
 * Gives the MAUI app its CloudSyncService by holding the vehicle management, logging, preference,
 * app-information, secure key-value store and error services it is constructed with. Apart from
 * keeping these references in read-only fields, the class adds no members or behavior of its own.
 */
using System.Text.Json;

using OCTech.Utilities.Settings;
using OCTech.AppCore.Services;
using OCTech.OBD2;
using OCTech.Utilities.Sync;
using OCTech.Utilities.Logging;
using OCTech.AppCore.Models;
using OCTech.Utilities.Services;
using OCTech.Utilities.Storage;
using OCTech.Utilities.VehicleManagement;
using OCTech.AppCore.Services.MemberPricing;
using Preferences = OCTech.Utilities.Settings.Preferences;

namespace OBDFusion.Services;

public sealed class MauiCloudSyncService : CloudSyncService
{
    readonly IVehicleManagementService vehicleManagementService;
    readonly LoggingManager loggingManager;
    readonly Preferences preferences;
    readonly IAppInformationService appInformationService;
    readonly ISecureKeyValueStore secureKeyValueStore;
    readonly IErrorService errorService;

    /// <summary>
    /// With no explicit initializer, this runs the base parameterless constructor first. Each
    /// argument is then stored exactly as given, with no null check.
    /// </summary>
    public MauiCloudSyncService(IVehicleManagementService vehicleManagementService, LoggingManager loggingManager, Preferences preferences, IAppInformationService appInformationService,
        ISecureKeyValueStore secureKeyValueStore, IErrorService errorService)
    {
        this.vehicleManagementService = vehicleManagementService;
        this.loggingManager = loggingManager;
        this.preferences = preferences;
        this.appInformationService = appInformationService;
        this.secureKeyValueStore = secureKeyValueStore;
        this.errorService = errorService;
    }
}
