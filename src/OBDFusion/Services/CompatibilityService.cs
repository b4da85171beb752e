using OCTech.AppCore.Services;
using OCTech.InAppPurchasing.Services;

namespace OBDFusion.Services;

/// <summary>
/// Represents a contract for managing compatibility-related operations, such as determining if an update requires
/// compatibility checks and displaying compatibility warnings to the user.
/// </summary>
/// <remarks>This service is typically used in scenarios where application updates may introduce breaking
/// changes that require user awareness or action. It relies on the platform's version tracking to compare the
/// current and the previously run version of the app.</remarks>
public sealed partial class CompatibilityService : ICompatibilityService
{
    /// <summary>
    /// Supplies the version strings that CurrentVersion and PreviousVersion pass to Version.Parse,
    /// so each must look like "2.4.1"; any other form makes those getters throw.
    /// </summary>
    readonly IVersionTracking versionTracking;
    readonly INavigationService navigationService;
    readonly IInAppPurchaseService inAppPurchaseService;

    /// <summary>
    /// Represents a warning message for incompatible updates. 
    /// </summary>
    /// <remarks>This class encapsulates a title and multiple warning messages related to compatibility issues.</remarks>
    sealed class CompatibilityWarning
    {
        internal required string Title { get; init; }
        /// <summary>
        /// Required with init, so every warning gets its title and messages when it is created, and
        /// the array cannot be swapped for another one afterwards.
        /// </summary>
        internal required string[] Messages { get; init; }
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="CompatibilityService"/> class.
    /// </summary>
    public CompatibilityService(IVersionTracking versionTracking, INavigationService navigationService, IInAppPurchaseService inAppPurchaseService)
    {
        this.versionTracking = versionTracking;
        this.navigationService = navigationService;
        this.inAppPurchaseService = inAppPurchaseService;
    }

    /// <summary>
    /// Gets the version of the app that is currently running.
    /// </summary>
    public Version CurrentVersion => Version.Parse(versionTracking.CurrentVersion);

    /// <summary>
    /// Gets the version of the app that was run before the current one, or the current version on the first launch.
    /// </summary>
    public Version PreviousVersion => Version.Parse(versionTracking.PreviousVersion ?? versionTracking.CurrentVersion);
}
